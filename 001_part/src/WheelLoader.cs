/*
 * Wheeled vehicle whose bucket may be lowered from the start.
 */
using UnityEngine;

public class WheelLoader : WheeledVehicle
{
    public bool CanLowerBucket { get; set; }

	protected override void Start () 
    {
        CanLowerBucket = true;
        base.Start();
	}
}
