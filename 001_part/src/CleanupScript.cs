/*
 * A hidden trigger zone becomes visible and active once subtask EnableSubtask reaches
 * EnableProcent or is complete. From then on, each vehicle in VehiclesToPark that enters adds
 * CompleationAmount to Suptask's progress, and leaving through the same collider takes it off
 * again. Progress therefore tracks how many vehicles are currently parked. EnterColider and
 * IsEntered run parallel to VehiclesToPark and are sized in Start.
 */
using UnityEngine;

public class CleanupScript : MonoBehaviour {
	
	public GameObject[] VehiclesToPark;
	
	Collider[] EnterColider;
	bool[] IsEntered;
	
	public int Suptask;
	public int CompleationAmount;
	
	public int EnableSubtask;
	public float EnableProcent;
	
	/// <summary>
	/// Never cleared once Update sets it.
	/// </summary>
	bool Enabeld;
	
	
	// Use this for initialization
	void Start () {
		EnterColider = new Collider[VehiclesToPark.Length];
		IsEntered = new bool[VehiclesToPark.Length];
		
		Enabeld = false;
		GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(Singleton<GameState>.Instance.task_progress != null){
			if(Singleton<GameState>.Instance.task_progress[EnableSubtask] >= EnableProcent || Singleton<GameState>.Instance.is_task_complete[EnableSubtask]){
				GetComponent<Renderer>().enabled = true;
				Enabeld = true;
			}
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(Enabeld){
			
			int i = 0;
			foreach(GameObject g in VehiclesToPark){
				// A vehicle that has already entered is skipped, so another of its colliders
				// entering adds nothing.
				if(!IsEntered[i]){
					Collider[] vehicleColliders = g.GetComponentsInChildren<Collider>();
					foreach(Collider vehicleCollider in vehicleColliders){
						if(vehicleCollider == other){
							EnterColider[i] = vehicleCollider;
							IsEntered[i] = true;
							Singleton<GameState>.Instance.task_progress[Suptask] += CompleationAmount;
							break;
						}
					}
				}
				i++;
			}
		}
	}
	
	
	void OnTriggerExit(Collider other){
		if(Enabeld){
			int i = 0;
			// Only the collider recorded on entry counts, so another child collider of the same
			// vehicle leaving subtracts nothing.
			foreach(Collider c in EnterColider){
				if(IsEntered[i]){
					if(c == other){
						Singleton<GameState>.Instance.task_progress[Suptask] -= CompleationAmount;
						IsEntered[i] = false;
					}
				}
				i++;
			}
		}
	}
}
