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
			foreach (string usableVehicle in Singleton<GameState>.Instance.current_job.UsableVehicles) 
			{
				if (usableVehicle == VehicalName) {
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
