/*
 * Acts as a coupling trigger on a vehicle: Awake finds the owning Vehicle and registers this
 * transform as its tool target, and OnTriggerEnter selects the tool whose ToolPoint has the
 * matching point type.
 */
using UnityEngine;

public class ToolDetector : MonoBehaviour
{
	public PointType type;
	
	public Vehicle vehicle;

	private float lastCoupling;
	private float timeBetweenCouplings = 2f;
	
	void Awake()
	{
		if(!vehicle)
		{
			GameObject parent = gameObject;
			while(parent != null)
			{
				if(parent.tag == "Vehicle")
				{
					vehicle = parent.GetComponent<Vehicle>();
					if(vehicle)
						break;
				}
				
				if(parent.transform.parent)
				{
					parent = parent.transform.parent.gameObject;
				}
				else
				{
					break;
				}
			}
		}
		
		if(vehicle)
		{
			vehicle.ToolTarget = gameObject.transform;
		}
	}
	
	void Start ()
	{
		
	}
	
	void OnTriggerEnter(Collider collider)
	{
		ToolPoint p = collider.GetComponent<ToolPoint>();
		// Couplings are spaced at least two seconds apart; because lastCoupling starts at 0, none
		// can happen before Time.time exceeds 2. Only Main detectors select a tool.
		if(p && vehicle && p.type == type && Time.time > timeBetweenCouplings + lastCoupling)
		{
			Tool t = p.GetTool();
			if(type == PointType.Main)
			{
				if(t != vehicle.CurrentTool)
				{
					vehicle.SelectTool(t, gameObject.transform);
					
					//Unlock achievement if in drive mode
					if(!Application.loadedLevelName.Contains("TestDrive") && !Application.loadedLevelName.Contains("Home"))
					{
						Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_TOOL_CHANGED);
					}
					
					lastCoupling = Time.time;
				}
			}
		}
	}
}
