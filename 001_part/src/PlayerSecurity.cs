/*
 * Remembers the start position in Awake and returns there when ResetToSafePosition is called or
 * when the object falls below a y of -100. CheckForBoundery casts a ray from a spawn point toward
 * the object tagged "Vehicle", limited to their distance and to the layers in mask. It returns
 * true if something lies in between, and false if nothing does or no vehicle exists.
 */
using UnityEngine;

public class PlayerSecurity : MonoBehaviour {
	
	public LayerMask mask;
	Vector3 StartingPos;

	void Awake () {
		StartingPos = transform.position;
	}
	
	public void ResetToSafePosition(){
		transform.position = StartingPos;
	}
	
	
	void Update () {
		if(transform.position.y < -100)
			transform.position = StartingPos;
	}
	
	public bool CheckForBoundery(Transform SpawnPos){
		GameObject vehicle = GameObject.FindGameObjectWithTag("Vehicle");
		bool OutOfBounds = false;
		if(vehicle){
			Vector3 targetPosition = vehicle.transform.position;
				Vector3 targetDirection = (targetPosition - SpawnPos.position).normalized;
				float dist = Vector3.Distance(SpawnPos.position, targetPosition);
				RaycastHit hit;
				if (Physics.Raycast(SpawnPos.position, targetDirection, out hit, dist, mask))
				{
					OutOfBounds = true;
				}
				else {
			
					OutOfBounds = false;
				}
		}
		return OutOfBounds;
	}
}
