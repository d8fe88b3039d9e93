/*
 * Holds integer minimum and maximum X and Z bounds and has no behaviour of its own.
 */
using UnityEngine;

public class RestrictionChunks
{
    public int minX;
    public int minZ;
    public int maxX;
    public int maxZ;
}
