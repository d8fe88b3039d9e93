/*
 * Blocks bed movement on a wheeled vehicle while this trigger touches GrabCollisionDirt or
 * GrabCollisionGround objects, and marks the vehicle as hit by the bucket. Nothing happens when
 * vehicle is unset or is not a WheeledVehicle.
 */
using UnityEngine;

public class LoadableBedColliderFix : MonoBehaviour {
	
	[SerializeField]
	protected Vehicle vehicle;
	
	void Start () {
		
	}
	
	void OnTriggerEnter(Collider col){
		
		if (vehicle && (vehicle is WheeledVehicle) 
			&& (col.gameObject.layer == LayerMask.NameToLayer("GrabCollisionDirt") || col.gameObject.layer == LayerMask.NameToLayer("GrabCollisionGround"))) {
			
			vehicle.CanMoveBed = false;
			(vehicle as WheeledVehicle).CollidedWithBucket = true;
		}
	}
	
	void OnTriggerStay(Collider col){
		
		// Stay sets the block again on every physics step while contact lasts, so it returns after
		// one of several overlapping colliders exits.
		if (vehicle && (vehicle is WheeledVehicle) 
			&& (col.gameObject.layer == LayerMask.NameToLayer("GrabCollisionDirt") || col.gameObject.layer == LayerMask.NameToLayer("GrabCollisionGround"))) {
			
			vehicle.CanMoveBed = false;
			(vehicle as WheeledVehicle).CollidedWithBucket = true;
		}
	}
	
	void OnTriggerExit(Collider col){
		
		if (vehicle && (vehicle is WheeledVehicle) 
			&& (col.gameObject.layer == LayerMask.NameToLayer("GrabCollisionDirt") || col.gameObject.layer == LayerMask.NameToLayer("GrabCollisionGround"))) {
			
			vehicle.CanMoveBed = true;
			(vehicle as WheeledVehicle).CollidedWithBucket = false;
		}
	}
}
