/*
 * Counts Barrel-tagged objects brought into this trigger and reports them as a percentage for one
 * game subtask. Start sorts barrels by whether they begin inside the renderer bounds. Trigger
 * enter and exit then adjust the count and the target, and each change writes progress through
 * UpdateTaskProgress.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionMissionScript : MonoBehaviour {

	public int subtask;

	int numberOfCollectables;
	int maxCollectablesOutside;

	int broughtInside;

	List<GameObject> collected = new List<GameObject>();

	// Use this for initialization
	void Start () {

		Bounds myCullArea = gameObject.renderer.bounds;

		foreach(GameObject g in GameObject.FindGameObjectsWithTag("Barrel")) {

			numberOfCollectables++;

			if(!myCullArea.Contains(g.transform.position)) {
				maxCollectablesOutside++;
			} else {

				collected.Add(g);
			}
		}
	}

	public void UpdateTaskProgress(float amount) {

		// This writes only when the progress array exists and subtask indexes into it. The value
		// is rounded up and clamped to 0–100, so 33.3 becomes 34.
		if(Singleton<GameState>.Instance.task_progress!=null && subtask<Singleton<GameState>.Instance.task_progress.Length)
			Singleton<GameState>.Instance.task_progress[subtask] = Mathf.Clamp(Mathf.CeilToInt(amount),0,100);

	}

	void OnTriggerEnter (Collider other) {

		if(collected.Contains(other.gameObject)) {
			return;
		}

		if(other.gameObject.tag!="Barrel") {
			return;
		}

		broughtInside++;

		// With four barrels outside, bringing in the second gives 100 × 2 / 4 = 50.
		UpdateTaskProgress((100.0f*(float)broughtInside)/maxCollectablesOutside);


	}

	void OnTriggerExit (Collider other) {


		if(other.gameObject.tag!="Barrel") {
			return;
		}

		// A barrel that started inside was never counted: it becomes one more to bring in.
		if(collected.Contains(other.gameObject))
			maxCollectablesOutside++;
		else
			broughtInside--;

		// Check if something is removed
		if(numberOfCollectables-broughtInside-collected.Count>maxCollectablesOutside) {

			maxCollectablesOutside++;
		}

		broughtInside = Mathf.Clamp(broughtInside,0,maxCollectablesOutside);

		UpdateTaskProgress((100.0f*(float)broughtInside)/maxCollectablesOutside);

		collected.Remove(other.gameObject);


	}
}
