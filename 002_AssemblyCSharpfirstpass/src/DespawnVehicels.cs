using UnityEngine;

public class DespawnVehicels : MonoBehaviour {


	public string VehicalName;
	/// <summary>
	/// Destroys this vehicle when its name is not among the current job's usable vehicles; with no
	/// job, it stays.
	/// </summary>
	void Start () 
	{
		if (Singleton<GameState>.Instance.playerName != null && Singleton<GameState>.Instance.current_job != null) {
			bool match = false;
			foreach (string i in Singleton<GameState>.Instance.current_job.UsableVehicles) 
			{
				if (i == VehicalName) {
					match = true;
				}
			}
			if (match == false) 
			{
				Destroy (gameObject);
			}
		}
	}
}
