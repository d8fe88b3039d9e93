/*
 * Turns the transform from mouse movement each frame. MouseXAndY sets yaw to the current yaw plus
 * the horizontal delta, and pitch from an accumulated, clamped vertical value. MouseX only yaws,
 * and MouseY only pitches while keeping the yaw. Start freezes any rigidbody's rotation so physics
 * does not undo the turn.
 */
using UnityEngine;
 
/// MouseLook rotates the transform based on the mouse delta.
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	/// <summary>
	/// Pitch is kept here as a signed value, because the euler angles read back wrap to 0..360 and
	/// could not be clamped to -60..60. Example: a sensitivity of 15 with a delta of 5 gives 75,
	/// which clamps to 60.
	/// </summary>
	float rotationY = 0F;

	void Update ()
	{
		if (axes == RotationAxes.MouseXAndY)
		{		
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
		
			// The pitch is negated so that moving the mouse up tilts the view up.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		}
		else
		{
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
		
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
	
	void Start ()
	{
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}
}
