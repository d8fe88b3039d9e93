/*
 * A MonoBehaviour with only an empty constructor and no behaviour of its own.
 */
using UnityEngine;

public class HandleTerrainDigCollision : MonoBehaviour
{
    public HandleTerrainDigCollision()
    {
    }
}
