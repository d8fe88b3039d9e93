/*
 * Drives one excavator joint from a named input axis, either through a HingeJoint's motor and
 * limits or, when there is no hinge, through a ConfigurableJoint's angular X drive, target
 * rotation and soft limits. Start subscribes to vehicle-selection and control-scheme events, and
 * the script stays enabled only while its own vehicle is the selected one. Each FixedUpdate reads
 * the axis, zeroes or inverts it by control scheme, input mode and settings, may steer it back
 * toward zero, rate-limits it against lastInput, and then calls SetHingeLimits. A joint with no
 * speed is held by squeezing its limits into a narrow band around the current angle. Per-joint
 * input flags are written to the vehicle: Update clears IsGettingJointInput each frame and
 * LateUpdate sets it again if any physics step saw input.
 */
using System;
using UnityEngine;

public class DiggerJointController : MonoBehaviour
{
	public float min_angle;		// The smallest angle my joint should be at.
	public float max_angle;		// The max angle my joint should be at.
	public float motor_speed;	// How fast should I move towards max angle.
	public float motor_force; 	// How much push do I have towards max angle.
	public string inputAxis;
	public Vehicle vehicle;
	/// <summary>
	/// Largest change of the input per second, applied per physics step as maxInputSpeed *
	/// fixedDeltaTime; with the default 0.1 and a fixedDeltaTime of 0.02, each step moves at most
	/// 0.002, so going from 0 to full input takes 10 seconds.
	/// </summary>
	public float maxInputSpeed = .1f;
	public Transform centerOfMass;
	/// <summary>
	/// When set and there is no input, FixedUpdate feeds a synthetic input that turns the hinge
	/// back toward 0 degrees, stopping once it is within 1 degree.
	/// </summary>
	public bool snapBackToCenter;
	public DiggerAudioController audioController;
	public int audioControllerJointIdx;
	/// <summary>
	/// Strain values are written to audioController.jointStrains[audioControllerJointIdx] while the
	/// joint is driven toward a target in the positive or negative direction, and 0 is written
	/// while it is held.
	/// </summary>
	public float strainPosDir;
	public float strainNegDir;
	
	// Communication with low-frequency prefab to allow it to UI-rotate for Kinect
	public bool IsSnapping { get; set; }

	/// <summary>
	/// The nonzero start value makes the first FixedUpdate's zero speed differ from it, so the
	/// first step configures the hold, and IsJointMoving reports true until that step.
	/// </summary>
	private float current_target_angle = .1f;
	private float current_target_speed = .1f;
	private float current_force;

	private float lastInput;

	/// <summary>
	/// Distance from the hinge anchor to the connected body at Start, recorded only for Grab axes;
	/// Update compares the live distance against it.
	/// </summary>
	private float originalMagnitude = 0f;

	/// <summary>
	/// Reflects the speed commanded in the last FixedUpdate, so snap-back motion also counts as
	/// moving.
	/// </summary>
	public bool IsJointMoving()
	{
		return current_target_speed != 0;
	}
	
	public Transform anchorPoint;

	/// <summary>
	/// For the ConfigurableJoint path: currentAngle is the X rotation relative to quatOrig in
	/// degrees within (-180, 180], and lastRelativeGrabAnchorPos is the previous step's anchor
	/// position, used to derive its velocity.
	/// </summary>
	private float currentAngle;
	private Quaternion quatOrig = Quaternion.identity;
	private Vector3 lastRelativeGrabAnchorPos;
	
	void Start ()
	{
		if(vehicle == null)
		{
			Debug.LogWarning("'vehicle' not set on this hinge script");
		}
		
		// Passing null disables the script until its own vehicle is selected; with no vehicle set
		// it stays disabled.
		VehicleSelected(null);
		
		GameHandler.OnSelectedVehicle += VehicleSelected;

		GameHandler.OnControlSchemeChanged += ControlSchemeChanged;
		ControlSchemeChanged(Singleton<GameHandler>.Instance.controlScheme);

		// Quaternion offset setup
		ConfigurableJoint j = GetComponent<ConfigurableJoint>();
		if (j != null && j.connectedBody)
		{
			// Rest rotation of the connected body relative to this transform; every later
			// ConfigurableJoint angle is measured from it, so the starting pose counts as 0
			// degrees.
			this.quatOrig = Quaternion.Inverse(this.transform.rotation) * j.connectedBody.transform.rotation;
		}

		if(centerOfMass != null && rigidbody != null)
		{
			rigidbody.centerOfMass = centerOfMass.localPosition;
		}

		// Only a Grab axis on a hinge gets a rest distance; any other axis leaves it at 0 and
		// Update never reads it.
		if(inputAxis.Contains("Grab") && hingeJoint)
			originalMagnitude = (hingeJoint.connectedBody.transform.position - hingeJoint.transform.TransformPoint(hingeJoint.anchor)).magnitude;
	}
	
	/// <summary>
	/// A zero speed locks the hinge to desired_angle ±0.01, clipped to [min_angle, max_angle]. A
	/// nonzero speed opens the full range and, if desired_angle lies ahead in the direction of
	/// motion, moves that end's limit to desired_angle so the motor stops there. Example: during
	/// snap-back desired_angle stays 0; at angle -20 the speed is positive and 0 &gt; -20, so
	/// limits become [min_angle, 0] and the bucket halts at center. The strain value changes only
	/// when such a target lies ahead.
	/// </summary>
	void SetHingeLimits(float desired_angle, float desired_speed, float desired_force, float input_amount)
	{
		if(hingeJoint)
		{
			JointLimits new_limits = hingeJoint.limits;
			if(desired_speed == 0)
			{
				new_limits.min = Mathf.Max(desired_angle - .01f,min_angle);
				new_limits.max = Mathf.Min(desired_angle + .01f,max_angle);

				if(audioController)
					audioController.jointStrains[audioControllerJointIdx] = 0;
			}
			else
			{
				new_limits.min = min_angle;
				new_limits.max = max_angle;
				if(desired_speed > 0)
				{
					if(desired_angle > hingeJoint.angle)
					{
						new_limits.max = desired_angle;
						if(audioController)
							audioController.jointStrains[audioControllerJointIdx] = strainPosDir;
					}
				}
				else if(desired_speed<0)
				{
					if(desired_angle < hingeJoint.angle)
					{
						new_limits.min = desired_angle;
						if(audioController)
							audioController.jointStrains[audioControllerJointIdx] = strainNegDir;
					}
				}
			}

			JointMotor motor = hingeJoint.motor;
			
			// Limits are assigned before the motor, and the motor's force and target velocity are
			// rewritten on every call.
			hingeJoint.limits = new_limits;
			motor.force = desired_force;
			motor.targetVelocity = desired_speed;
			
			hingeJoint.motor = motor;
		}
		else
		{
			ConfigurableJoint joint = GetComponent<ConfigurableJoint>();
			if(joint) 
			{
				// With no connected body the joint is left free to rotate, and nothing else is
				// configured.
				if(joint.connectedBody == null)
				{
					joint.angularXMotion = ConfigurableJointMotion.Free;
					return;
					
				}
				
				joint.angularXMotion = ConfigurableJointMotion.Limited;
				
				Quaternion localRotationOffset = UnityEngine.Quaternion.Inverse(this.transform.rotation) * joint.connectedBody.transform.rotation;
				Quaternion localRotationDifference = UnityEngine.Quaternion.Inverse(quatOrig) * localRotationOffset;
				currentAngle = localRotationDifference.eulerAngles.x;
				// eulerAngles.x lies in 0..360, so values over 180 are shifted down; for example
				// 350 becomes -10, giving a signed angle that can be compared with min_angle and
				// max_angle.
				if (currentAngle > 180.0f)
				{
					currentAngle -= 360.0f;
				}


				if(anchorPoint)
				{
					// The joint's target position follows anchorPoint in this object's local
					// space, and its target velocity is the position change since the previous
					// call divided by fixedDeltaTime.
					Vector3 relativeGrabAnchorPos = transform.InverseTransformPoint(anchorPoint.position);
					Vector3 velocity = (relativeGrabAnchorPos - lastRelativeGrabAnchorPos)/Time.fixedDeltaTime;
					
					joint.targetPosition = relativeGrabAnchorPos - joint.anchor;
					joint.targetVelocity = velocity;
					lastRelativeGrabAnchorPos = relativeGrabAnchorPos;
				}
				
				// current_target_speed still holds the previous step's speed here, because
				// FixedUpdate updates it only after this call, so the drive and limits are rebuilt
				// only when the speed changes.
				if(desired_speed != current_target_speed)
				{
					JointDrive angularXDrive = joint.angularXDrive;
					if(desired_speed == 0)
					{
						angularXDrive.mode = JointDriveMode.Velocity;
						// To stop, the current relative rotation becomes the target and the limits
						// shrink to ±0.01 around currentAngle, clipped to the range.
						joint.targetRotation = localRotationDifference;
						SoftJointLimit highLimit = joint.highAngularXLimit;
						highLimit.limit = Mathf.Min(currentAngle + .01f,max_angle);
						joint.highAngularXLimit = highLimit;
						
						SoftJointLimit lowLimit = joint.lowAngularXLimit;
						lowLimit.limit = Mathf.Max(currentAngle - .01f,min_angle);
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
					}
					joint.angularXDrive = angularXDrive;
				}
				
				// The angular velocity target is rewritten on every call, even when the limits
				// were left untouched.
				joint.targetAngularVelocity = new Vector3(desired_speed,0,0);
			}
		}
	}

	/// <summary>
	/// Requests a hold at angle 0 with zero speed and force, through the same stop path that
	/// SetHingeLimits uses.
	/// </summary>
	public void Reset()
	{
		SetHingeLimits(0,0,0,0);
	}
	
	/// <summary>
	/// Enabled only when the selected object is this script's vehicle, so null or another vehicle
	/// disables it. Only a change of state locks the joint at its present angle with zero speed and
	/// force.
	/// </summary>
	private void VehicleSelected(GameObject _vehicle)
	{
		bool state = (vehicle != null && _vehicle == vehicle.gameObject);

		if(state != this.enabled)
		{
			this.enabled = state;

			SetHingeLimits(hingeJoint ? hingeJoint.angle : currentAngle, 0, 0, 0);
		}
	}
	
	void Update()
	{
		if(vehicle)
			vehicle.IsGettingJointInput = false;

		// For a Grab hinge, a drift of more than 0.08 units from the rest distance blocks all
		// input on the vehicle until the gap closes again.
		if(inputAxis.Contains("Grab") && hingeJoint){
			float anchorGap = (hingeJoint.connectedBody.transform.position - hingeJoint.transform.TransformPoint(hingeJoint.anchor)).magnitude;
			
			if(Mathf.Abs(originalMagnitude - anchorGap) > 0.08)
				vehicle.CanRecieveInput = false;
			else
				vehicle.CanRecieveInput = true;
		}


	}
	
	/// <summary>
	/// Set by any FixedUpdate in the frame that had input, then pushed to the vehicle and cleared
	/// in LateUpdate.
	/// </summary>
	private bool isGettingInput = false;
	
	void FixedUpdate ()
	{
		float desired_force = motor_force;
		float joint_speed = 0;
		float desired_angle = 0;
        // The axis is negated, so a positive raw axis drives toward min_angle unless the inversion
        // below flips it back.
        float input_amount = -Input.GetAxis(inputAxis);

		// Because && binds tighter than ||, input is zeroed in three cases: keyboard real-toggle
		// with an Excavator in DRIVE mode, any scheme in input mode NONE, or a Cap axis while the
		// vehicle refuses input or rotation input.
		if(Singleton<GameHandler>.Instance.controlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE &&
		   vehicle && vehicle is Excavator && Singleton<InputHandler>.Instance.InputMode == InputMode.DRIVE ||
		   Singleton<InputHandler>.Instance.InputMode == InputMode.NONE ||
		   (inputAxis.Contains("Cap") && (!vehicle.CanRecieveInput || !vehicle.CanRecieveRotationInput))) // Fixes Cap Flicker artifact from Fingers grab-toggle
		{
			input_amount = 0f;
		}
			
		// Outside the Xbox toggle scheme, Cap moves only while a modifier axis is held. ArmReal is
		// blocked while Modifier is held on non-OSX platforms, or while ModifierOSX is held on any
		// platform, so the modifier state picks which of the two responds.
		if(Singleton<GameHandler>.Instance.controlScheme != ControlScheme.XBOX_CONTROLLER_TOGGLE && 
		   (inputAxis == "Cap" && Input.GetAxis("Modifier") == 0 && Input.GetAxis("ModifierOSX") == 0 ||
		    inputAxis == "ArmReal" && Input.GetAxis("Modifier") != 0 &&
		    Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer ||
		    inputAxis == "ArmReal" && Input.GetAxis("ModifierOSX") != 0 ))
		{
			input_amount = 0f;
		}

		if(Singleton<GameHandler>.Instance.controlScheme == ControlScheme.XBOX_CONTROLLER_TOGGLE &&
		   Singleton<InputHandler>.Instance.InputMode == InputMode.DRIVE)
		{
			input_amount = 0f;
		}
		
		// Grab and Boom follow their own inversion settings. An Arm axis under KEYBOARD_TOGGLE is
		// inverted when exactly one of StickInverted and AZERTY is set; under any other scheme it
		// is inverted when either one is set.
		if((inputAxis.Contains("Grab") && Singleton<InputHandler>.Instance.GrabInverted)
			|| (inputAxis.Contains("Boom") && Singleton<InputHandler>.Instance.BoomInverted)
			|| (inputAxis.Contains("Arm") && ((Singleton<InputHandler>.Instance.StickInverted && Singleton<GameHandler>.Instance.controlScheme != ControlScheme.KEYBOARD_TOGGLE) || (Singleton<GameHandler>.Instance.controlScheme == ControlScheme.KEYBOARD_TOGGLE && Singleton<InputHandler>.Instance.StickInverted && !Singleton<InputHandler>.Instance.AZERTY) || (!Singleton<InputHandler>.Instance.StickInverted && Singleton<InputHandler>.Instance.AZERTY))))
		{
			input_amount *= -1f;
		}

		// This runs after inversion, so only the final positive Grab direction is blocked while
		// the bucket is not moveable.
		if(!Singleton<GameHandler>.Instance.bucketMoveable && inputAxis.Contains("Grab") && input_amount > 0)
		{
			input_amount = 0;
		}
		
		IsSnapping = false;


		if(input_amount == 0)
		{
			if(snapBackToCenter)
			{
				if(hingeJoint.angle < 0f)
				{
					// Snap input points toward 0, proportional to the angle and capped at
					// magnitude 1: at -20 degrees it is 1, at 3 degrees it is -1, and inside ±1
					// degree it drops to 0.
					input_amount = Mathf.Min(1f,-hingeJoint.angle);

					// Near the end stop, a leftover push in the opposite direction is dropped, so
					// the rate limiter ramps from 0 rather than climbing back from a negative
					// value.
					if(lastInput < 0 && hingeJoint.angle < min_angle +1)
						lastInput = 0;
					IsSnapping = true;
				}
				if(hingeJoint.angle > 0f)
				{
					input_amount = Mathf.Max(-1f,-hingeJoint.angle);

					if(lastInput > 0 && hingeJoint.angle > max_angle -1)
						lastInput = 0;
					IsSnapping = true;
				}
				if(Mathf.Abs(hingeJoint.angle) < 1f)
				{
					input_amount = 0;
					IsSnapping = false;
				}
			}
			else
			{
				// Without snap-back, a released axis holds the joint where it currently is.
				desired_angle = hingeJoint ? hingeJoint.angle : currentAngle;
			         }
		}
		else if(input_amount > 0) {
			desired_angle = max_angle;
			}
		else {
			desired_angle = min_angle;
		         }

		// The rate limit moves input toward the new value by at most maxInputSpeed *
		// fixedDeltaTime per step, so a jump from 0 to 1 becomes 0.002 with the defaults at 0.02
		// seconds per step.
		if(input_amount > lastInput)
		{
			input_amount = Mathf.Min(input_amount, lastInput + maxInputSpeed * Time.fixedDeltaTime);
		}
		else if( input_amount < lastInput)
		{
			input_amount = Mathf.Max(input_amount, lastInput - maxInputSpeed * Time.fixedDeltaTime);
		}
		
		lastInput = input_amount;
		
		joint_speed = input_amount * motor_speed;
		
		// Joints are reconfigured when the speed changes or while there is input, and an idle
		// joint with an unchanged zero speed is left alone. At zero input the target is the
		// present angle, which turns into a hold.
		if(joint_speed != current_target_speed || input_amount != 0)
		{
			if(input_amount == 0)
				desired_angle = hingeJoint ? hingeJoint.angle : currentAngle;

			SetHingeLimits(desired_angle,joint_speed,desired_force,input_amount);
		}

		// Stored for next step's change check in SetHingeLimits and FixedUpdate, and for
		// IsJointMoving.
		current_target_angle = desired_angle;
		current_target_speed = joint_speed;
		current_force = desired_force;

		if(input_amount != 0)
			isGettingInput = true;
		// Grab and Arm are exclusive here, while Boom is tested separately, so an axis name
		// containing Boom updates that flag as well.
		if(inputAxis.Contains("Grab"))
		{
			if(input_amount != 0)
				vehicle.IsGettingBucketInput = true;
			else
				vehicle.IsGettingBucketInput = false;
		}
		else if(inputAxis.Contains("Arm"))
		{
			if(input_amount != 0)
				vehicle.IsGettingArmInput = true;
			else
				vehicle.IsGettingArmInput = false;
		}
		if(inputAxis.Contains("Boom"))
		{
			if(input_amount != 0)
				vehicle.IsGettingBoomInput = true;
			else
				vehicle.IsGettingBoomInput = false;
		}
	}
	
	/// <summary>
	/// Runs after every FixedUpdate and Update of the frame, so the vehicle flag cleared in Update
	/// is restored whenever any physics step saw input.
	/// </summary>
	private void LateUpdate()
	{
		if(vehicle)
		{
			if(isGettingInput)
				vehicle.IsGettingJointInput = isGettingInput;
			isGettingInput = false;
		}
	}
		
	// Inverting axes between OS / Unity versions. OSX adds the word, OSX. Windows no longer remaps all X axes
	private void ControlSchemeChanged(ControlScheme scheme)
	{
		if(scheme == ControlScheme.XBOX_CONTROLLER_TOGGLE && Application.platform != RuntimePlatform.OSXEditor
			&& Application.platform != RuntimePlatform.OSXPlayer || scheme == ControlScheme.KEYBOARD_TOGGLE)
		{
			inputAxis = inputAxis.Replace("Real", string.Empty);
			
			if(inputAxis.Contains("OSX"))
			{
				inputAxis = inputAxis.Replace("OSX", string.Empty);
			}
		}
		else if(!inputAxis.Contains("Real") && scheme != ControlScheme.XBOX_CONTROLLER_TOGGLE)
		{
			if(inputAxis.Contains("OSX"))
			{
				inputAxis = inputAxis.Replace("OSX", string.Empty);
			}
			
			bool contains_leave_alone = vehicle is WheeledVehicle && inputAxis == "HaulTruckTurn";
			
			if(!contains_leave_alone)
			{
				string _inputAxis = inputAxis;
				
				_inputAxis = _inputAxis.Insert(_inputAxis.Length,"Real");
				
				// The new name is kept only if reading that axis succeeds; a UnityException leaves
				// inputAxis as it was.
				try
				{	
					Input.GetAxis(_inputAxis);
					
					inputAxis = _inputAxis;	
				}
				catch(UnityException ex) {}
			}
		}
	}

	/// <summary>
	/// GameHandler's events are static, so the handlers must be detached here or the destroyed
	/// component would keep receiving calls.
	/// </summary>
	private void OnDestroy()
	{
		GameHandler.OnSelectedVehicle -= VehicleSelected;
		GameHandler.OnControlSchemeChanged -= ControlSchemeChanged;
	}
	
}
