using UnityEngine;

public class LookAtConstrained : MonoBehaviour {

	public Transform target;
	
	void Update () {
		if (target == null) return;
		// Works in the parent's space and drops the x offset, so the part turns only about its
		// local x axis.
		Vector3 relativePos = transform.parent.worldToLocalMatrix.MultiplyVector(target.position - transform.position);
		relativePos.x = 0;
		Vector3 relativeUp = transform.up;
		Vector3 newTargetPos = transform.parent.localToWorldMatrix.MultiplyVector(relativePos) + transform.position;
		transform.LookAt(newTargetPos, relativeUp);
	}
}
