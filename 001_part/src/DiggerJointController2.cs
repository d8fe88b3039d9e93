/*
 * Drives one joint of an Excavator from an input axis in a simpler way than DiggerJointController,
 * with no inversion, modifier or snap-back handling. It is enabled only while its excavator is the
 * selected vehicle. Each FixedUpdate rate-limits the raw axis, turns it into a speed, and drives a
 * ConfigurableJoint if one is present, otherwise the HingeJoint's limits and motor. A stopped
 * joint is held within ±0.1 degrees of its current angle, or exactly at it on a hinge.
 */
using UnityEngine;

public class DiggerJointController2 : MonoBehaviour
{	
	public float min_angle;		// The smallest angle my joint should be at.
	public float max_angle;		// The max angle my joint should be at.
	public float motor_speed;	// How fast should I move towards max angle.
	public float motor_force; 	// How much push do I have towards max angle.
	public string inputAxis;
	public Excavator excavator;

	private float current_force;

	private float lastInput;

	private float current_target_speed = .1f;

	public Transform anchorPoint;

	private float currentAngle;
	/// <summary>
	/// Unity reports fixedDeltaTime as deltaTime inside FixedUpdate, so at 0.02 seconds per step
	/// the input moves at most 0.2 per step and reaches 1 from 0 in five steps.
	/// </summary>
	private float maxInputSpeed = 10;

	private Vector3 lastRelativeGrabAnchorPos;
	private Quaternion quatOrig = Quaternion.identity;
	
	void Start ()
	{
		if(excavator == null)
		{
			Debug.LogWarning("excavator not set on this hinge script");
		}
		
		VehicleSelected(null);
		
		GameHandler.OnSelectedVehicle += VehicleSelected;

		ConfigurableJoint j = GetComponent<ConfigurableJoint>();
		if (j != null)
		{
			// Rest rotation of the connected body relative to this transform; later angles are
			// measured from it.
			this.quatOrig = Quaternion.Inverse(this.transform.rotation) * j.connectedBody.transform.rotation;
		}
	}
	
	/// <summary>
	/// Unlike the other controller, a change of selection toggles enabled but leaves the joint
	/// untouched.
	/// </summary>
	private void VehicleSelected(GameObject vehicle)
	{
		bool state = (excavator != null && vehicle == excavator.gameObject);
		
		if(state != this.enabled)
		{
			this.enabled = state;
		}
	}
	
	void OnGUI()
	{
	}
	void FixedUpdate ()
	{
		
		float desired_force = motor_force;
		float joint_speed = 0;
		
		float input_amount = Input.GetAxis(inputAxis);
		if(input_amount > lastInput)
		{
			input_amount = Mathf.Min(input_amount, lastInput + maxInputSpeed * Time.deltaTime);
		}
		else if( input_amount < lastInput)
		{
			input_amount = Mathf.Max(input_amount, lastInput - maxInputSpeed * Time.deltaTime);
		}
		
		lastInput = input_amount;
		
		// Negated, so a positive axis turns the joint in the negative X direction.
		joint_speed = -input_amount * motor_speed;
	
		ConfigurableJoint joint = GetComponent<ConfigurableJoint>();
		if(joint) {
			Quaternion localRotationOffset = UnityEngine.Quaternion.Inverse(this.transform.rotation) * joint.connectedBody.transform.rotation;
			Quaternion localRotationDifference = UnityEngine.Quaternion.Inverse(quatOrig) * localRotationOffset;
			currentAngle = UnityEngine.Quaternion.Angle(joint.connectedBody.transform.rotation, this.transform.rotation);
			currentAngle = Quaternion.Angle(UnityEngine.Quaternion.Inverse(this.transform.rotation) * joint.connectedBody.transform.rotation, quatOrig);
			// currentAngle ends up as the X Euler angle relative to quatOrig, shifted into (-180,
			// 180].
			currentAngle = localRotationDifference.eulerAngles.x;
			if (currentAngle > 180.0f)
			{
				currentAngle -= 360.0f;
			}
			
			if(anchorPoint)
			{
				Vector3 relativeGrabAnchorPos = transform.InverseTransformPoint(anchorPoint.position);
				Vector3 velocity = (relativeGrabAnchorPos - lastRelativeGrabAnchorPos)/Time.fixedDeltaTime;
				
				joint.targetPosition = relativeGrabAnchorPos - joint.anchor;
				joint.targetVelocity = velocity;
				lastRelativeGrabAnchorPos = relativeGrabAnchorPos;
			}
			
			joint.targetAngularVelocity = new Vector3(joint_speed, 0 , 0);
			
			// Limits and drive are rebuilt only when the speed differs from the previous step.
			if(joint_speed != current_target_speed)
			{
				JointDrive angularXDrive = joint.angularXDrive;
				if(joint_speed == 0)
				{
					angularXDrive.mode = JointDriveMode.Velocity;
					joint.targetRotation = localRotationDifference;
					SoftJointLimit highLimit = joint.highAngularXLimit;
					// The hold band is ±0.1 around the current angle and is not clipped to
					// min_angle and max_angle.
					highLimit.limit = currentAngle + .1f;
					joint.highAngularXLimit = highLimit;
					
					SoftJointLimit lowLimit = joint.lowAngularXLimit;
					lowLimit.limit = currentAngle - .1f;
					joint.lowAngularXLimit = lowLimit;
				}
				else
				{
					angularXDrive.mode = JointDriveMode.Velocity;
					SoftJointLimit highLimit = joint.highAngularXLimit;
					highLimit.limit = max_angle;
					joint.highAngularXLimit = highLimit;
					
					SoftJointLimit lowLimit = joint.lowAngularXLimit;
					lowLimit.limit = min_angle;
					joint.lowAngularXLimit = lowLimit;
					
					joint.angularXMotion = ConfigurableJointMotion.Limited;
					
				}
				joint.angularXDrive = angularXDrive;
			}
			
			
			if(joint_speed == 0)
			{
				// While stopped, the target angular velocity from above is replaced with
				// motor_speed, and the tight limits keep the joint in place.
				joint.targetAngularVelocity = new Vector3(motor_speed, 0, 0);
			}
		}
		else
		{
			if(joint_speed != current_target_speed)
			{
				
				if(joint_speed == 0)
				{
					// Hinge hold: min and max both equal the current angle.
					JointLimits limits = hingeJoint.limits;
					limits.min = hingeJoint.angle ;
					limits.max = hingeJoint.angle ;
					hingeJoint.limits = limits;
				}
				else
				{
					JointLimits limits = hingeJoint.limits;
					limits.min = min_angle;
					limits.max = max_angle;
					hingeJoint.limits = limits;
				}
			}
			
			// The motor force and velocity are rewritten every step, including a zero velocity.
			JointMotor motor = hingeJoint.motor;
			motor.force = desired_force;
			motor.targetVelocity = joint_speed;
			
			hingeJoint.motor = motor;
		}
		
		current_target_speed = joint_speed;
		current_force = desired_force;
	}

	private void OnDestroy()
	{
		GameHandler.OnSelectedVehicle -= VehicleSelected;
	}
}
