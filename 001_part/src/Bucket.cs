using UnityEngine;

/// <summary>
/// The dig and dump zone sizes and the capacity live here; the Tool base class handles the rest.
/// </summary>
public class Bucket : Tool
{
    public float digRadius = 0.5f;					   //zone used to dig
	public float dumpRadius = 1f;					   //zone use to dump, bigger than dig radius to make sure all non dig particles are dumped
	public float bucketCapacity = 0.4F;				   //size of bucket in m^3
	public float dumpCapacityScale = 1.0f;				   //to exagerate the amount of dirt output
	
	protected override void Start ()
	{
		base.Start();
	}
}
