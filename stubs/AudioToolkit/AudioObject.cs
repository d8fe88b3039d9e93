// Stands in for ClockStone AudioToolkit's AudioObject, the component type the game names
// (DiggerAudioControllerScript holds one in a field and calls nothing on it).
using UnityEngine;

public class AudioObject : MonoBehaviour
{
}
