/*
 * Acts as a parking zone that adds to a subtask's progress for each listed vehicle inside its
 * trigger. Start hides and disables it, then has Update called every 0.1 s. Once all
 * previousSubtasks reach 100 or are complete, the zone shows and enables itself. Each listed
 * vehicle entering adds a share of progress and each one leaving takes it back. The renderer hides
 * a second after progress reaches 100 and returns when it drops below.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParkingTask : MonoBehaviour {

	#region const
	private const float PERCENTAGE_COMPLETION = 100.0f;
	#endregion
	
	#region public
	public List<Vehicle> vehiclesToPark;
	#endregion

	#region private
	private Collider enterColider;
	private int vehiclesParked;
	public int subtaskNumber;
	public List<int> previousSubtasks;
	private float completionAmountToAdd;
	#endregion
	
	void Start () {
		enterColider = collider;
		vehiclesParked = 0;
		enabled = false;
		// A switched-off behaviour gets no Update, so the check below runs by Invoke until the zone is on.
		InvokeRepeating("Update", 0.0f, 0.1f);
		GetComponent<Renderer>().enabled = false;

		if(this.previousSubtasks == null) {
			this.previousSubtasks = new List<int>();
		}
	
		if(this.vehiclesToPark == null) {
			this.vehiclesToPark = new List<Vehicle>();
		}

		if(this.vehiclesToPark.Count > 0) {
			// The share is rounded up: three vehicles give ceil(33.33) = 34, so all three parked
			// make 102, never short of 100. An empty list leaves the share at 0.
			this.completionAmountToAdd = Mathf.Ceil(PERCENTAGE_COMPLETION / this.vehiclesToPark.Count);
		}
	}
	
	void Update () {
		// Once the zone is enabled, this check does nothing, whether Unity or the invoke calls it.
		if(enabled == false && Singleton<GameState>.Instance.task_progress != null) {
			bool canBecomeActive = true;
			// With no previous subtasks, the loop is skipped and the zone turns on at the first
			// check.
			foreach(int task in previousSubtasks) {
				bool isEnabled = Singleton<GameState>.Instance.task_progress[task] >= PERCENTAGE_COMPLETION || Singleton<GameState>.Instance.is_task_complete[task];
				if(isEnabled == false) {
					canBecomeActive = false;
					break;
				}			
			}

			if(canBecomeActive == true) {
				GetComponent<Renderer>().enabled = true;
				enabled = true;
			}
		}
	}
	
	void RendererAppear()
	{
		GetComponent<Renderer>().enabled = true;
	}
	
	void RendererDisappear()
	{
		GetComponent<Renderer>().enabled = false;
	}

	void OnTriggerEnter(Collider other){
		if(enabled == true) {
			if(other.tag == "Vehicle") {
				
				Vehicle vehicle = other.GetComponent<Vehicle>();
				if(this.vehiclesToPark.Contains(vehicle)){
					this.vehiclesParked++;
					if(Singleton<GameState>.Instance.task_progress != null) {
						Singleton<GameState>.Instance.task_progress[subtaskNumber] += completionAmountToAdd;

						if(Singleton<GameState>.Instance.task_progress[subtaskNumber] >= PERCENTAGE_COMPLETION) {
							// The one-second delay keeps the zone visible briefly after the last
							// vehicle completes it.
							this.Invoke("RendererDisappear", 1.0f);
						}
					}


				}
			}
		}
	}
	
	void OnTriggerExit(Collider other){
		if(enabled == true) {
			if(other.tag == "Vehicle") {
				
				Vehicle vehicle = other.GetComponent<Vehicle>();
				if(this.vehiclesToPark.Contains(vehicle)){
					this.vehiclesParked--;
					Singleton<GameState>.Instance.task_progress[subtaskNumber] -= completionAmountToAdd;
					if(Singleton<GameState>.Instance.task_progress[subtaskNumber] < PERCENTAGE_COMPLETION) {
						this.Invoke("RendererAppear", 0.0f);
					}
				}
			}
		}
	}
}
