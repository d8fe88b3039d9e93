/*
 * Bucket subclass that adds build and shovel points plus build radius and amount settings.
 */
using UnityEngine;

public class Shovel : Bucket
{
    public Transform highestBuildPoint;
    public Transform highestShovelPoint;
    public float buildRadius = 1.5f;
    public float buildAmount = 0.01f;

    protected override void Start()
    {
        base.Start();
    }
}
