/*
 * Tracks the DigArea triggers this collider overlaps and clears the wheel loader's CanLowerBucket
 * while any of them count. Entering a DigArea blocks lowering. Leaving the last one, or Update
 * finding every tracked one more than 0.7 units away vertically, allows it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheelLoaderGroundColliderHelper : MonoBehaviour 
{
	public WheelLoader wheelloader;
	
	private bool isColliding;
	private List<Collider> colliders = new List<Collider>();
	private List<Collider> collidersToRemove = new List<Collider>();
	
	
	void Update () 
	{
		if (wheelloader.CanLowerBucket == false)
		{
			if (isColliding == false || colliders.Count > 0)
			{
				if (isColliding)
				{
					foreach (Collider col in colliders)
					{
						// Distance is measured between transform y positions. Example: at y 1.0
						// against a dig area at y 0.2, the difference is 0.8, so that dig area is
						// dropped. Removal happens in a second pass because the list cannot change
						// while it is being enumerated.
						if (Mathf.Abs(col.transform.position.y - collider.transform.position.y) > 0.7f)
						{
							collidersToRemove.Add(col);
						}
					}
					
					foreach (Collider col in collidersToRemove)
					{
						colliders.Remove(col);
					}
					
					collidersToRemove.Clear();
					
					if (colliders.Count == 0)
					{
						wheelloader.CanLowerBucket = true;
					}
				}
				else
				{
					wheelloader.CanLowerBucket = true;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "DigArea")
		{
			isColliding = true;
			wheelloader.CanLowerBucket = false;
			colliders.Add(col);
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if (col.tag == "DigArea")
		{
			colliders.Remove(col);
			
			if (colliders.Count == 0)
			{
				isColliding = false;
				wheelloader.CanLowerBucket = true;
			}
		}
	}
	
	void OnTriggerStay(Collider col)
	{
		if (col.tag == "DigArea")
		{
			isColliding = true;
		}
	}
}
