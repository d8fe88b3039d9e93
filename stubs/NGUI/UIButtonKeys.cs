// Stands in for NGUI's UIButtonKeys: marks the button that a screen selects for keys and gamepad
// when it opens (GameGUI looks for it).
using UnityEngine;

public class UIButtonKeys : MonoBehaviour
{
    public bool startsSelected;
}
