using UnityEngine;

/// <summary>
/// Reports whether the bucket is touching a DigArea to the vehicle each frame.
/// </summary>
public class BucketCollisionTest : MonoBehaviour 
{
	[SerializeField]
	protected Vehicle vehicle;
	
	public bool isColliding = false;

	float lastCollisionTime = 0.0f;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Contact expires 0.5 s after the last enter or stay event, so a missed exit cannot leave
		// it stuck true.
		if(isColliding == true && (Time.time - lastCollisionTime > 0.5f)) //max 0.5s
		{
			isColliding = false;
		}
		
		if(vehicle)
			vehicle.IsTouchingGroundWithBucket = isColliding;	
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag=="DigArea")
		{
			isColliding = true;
			lastCollisionTime = Time.time;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if(col.tag=="DigArea")
		{
			isColliding = false;
		}
	}
	
	void OnTriggerStay(Collider col)
	{
		if(col.tag=="DigArea")
		{
			isColliding = true;
			lastCollisionTime = Time.time;
		}
	}
	
	void OnCollisionEnter(Collision c)
	{
		if(c.collider.tag=="DigArea")
		{
			isColliding = true;
			lastCollisionTime = Time.time;
		}
	}
	
	void OnCollisionStay(Collision c)
	{
		if(c.collider.tag=="DigArea")
		{
			isColliding = true;
			lastCollisionTime = Time.time;
		}
	}
	
	void OnCollisionExit(Collision c)
	{
		if(c.collider.tag=="DigArea")
		{
			isColliding = false;
		}
	}
}
