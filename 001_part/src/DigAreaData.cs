using UnityEngine;

/// <summary>
/// The world bounds of a dig area's soil map, whose cells are one unit square.
/// </summary>
public class DigAreaData
{
    public Vector3 boundsMin;

    public Vector3 boundsMax;
}
