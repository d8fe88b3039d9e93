using UnityEngine;

/// <summary>
/// Each LateUpdate, snaps this object onto AttachPoint. This runs after the Update movement, so the
/// object does not lag a frame behind.
/// </summary>
public class AlignToPoint : MonoBehaviour {

	public GameObject AttachPoint;

	// Use this for initialization
	void Start () {
	
		
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(AttachPoint != null)
		{
			//Disable Rigidbody of ghost
			Rigidbody rb = GetComponent<Rigidbody>();
			if(rb != null)
			{
				// The body is made kinematic so physics does not fight the forced pose; it is only
				// switched once, on the first frame.
				if(!rb.isKinematic)
                {
					rb.isKinematic = true;
					rb.useGravity = false;
                }
			}
			
			//Follow the point we want this object to be attached
			transform.position = AttachPoint.transform.position ;
			transform.rotation = AttachPoint.transform.rotation;
		}
	}
}
