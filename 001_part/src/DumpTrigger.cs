/*
 * Forwards trigger enter, stay and exit events from a collider named Truck to the
 * Mission_02_City_a component on the mission controller, and ignores all other colliders.
 */
using UnityEngine;

public class DumpTrigger : MonoBehaviour {

	public GameObject _MissionController;
	
	public void OnTriggerEnter(Collider other){
		if(other.name == "Truck")
			_MissionController.GetComponent<Mission_02_City_a>().EnteredDumpZone();
	}

	public void OnTriggerStay(Collider other){
		if(other.name == "Truck")
			_MissionController.GetComponent<Mission_02_City_a>().InDumpZone();
	}

	public void OnTriggerExit(Collider other){
		if(other.name == "Truck")
			_MissionController.GetComponent<Mission_02_City_a>().ExitDumpZone();
	}
}
