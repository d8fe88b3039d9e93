/*
 * Drives a tracked machine on the physics tick. Each FixedUpdate reads driver input for the active
 * control scheme, gates it by the inherited input permissions and passes left and right track
 * values to HandleMovement. HandleMovement sets each wheel's motor torque with a proportional
 * speed controller, ramps brakes and tyre friction while idle, and drives the engine and sound
 * hooks. It then replaces the track velocities with measured average wheel RPM, which MoveTracks
 * turns into texture scrolling or wheel rotation. Start disables the component, so none of this
 * runs until other code enables it.
 */
using UnityEngine;
using System.Collections.Generic;

// Excavator "wheel visual" demo script that maps wheel collider RPMs to mesh visuals

public class Excavator : Vehicle {
	
	private class InputData {
		public float leftTrack;
		public float rightTrack;
		public float rotation;
	}
	
	// Bool used when going forwards or backwards
    public bool invertForwardDirection = false;
    [SerializeField]
	protected float movementSpeed;
 
    // Max force wheels can apply
    [SerializeField]
    protected float maxForce = 200;
 
    // Multiplier for screen input changing tracks force
    [SerializeField]
    protected float trackForce;
 
    // Multiplier for tank tracks when spinning tank
    [SerializeField]
    protected float turnFactor = 1;
 
    // Multiplier for texture scrolling
    [SerializeField]
    protected float trackScale = 5;
	
    [SerializeField]
    protected float brakeForce;
 
    // Renderers used to apply tank track texture scrolling. If null scrolling code is skipped.
    [SerializeField]
    protected Renderer leftTrack = null;
    [SerializeField]
    protected Renderer rightTrack = null;
	
    // Bool used for inverting the scrolling direction of the track visuals.
    [SerializeField]
    protected bool invertForwardDirectionVisuals = false;

	[SerializeField]
    protected UnityEngine.GameObject coupler;
 
    // Optional  wheel "visuals"
    [SerializeField]
    protected List<Transform> wheelVisuals = new List<Transform>();
	
    public Vehicle.MoveState VehicleState {
        get;
        set;
    }
	
    // Track vars for tank track scrolling textures
    private float lTrackVel = 0;
    private float rTrackVel = 0;
	
	private float currentBrakeTorque_L = 0;
	private float currentBrakeTorque_R = 0;
	
	private bool isGettingMovementInput;
	private bool isGettingRotationInput;
	
	private UnityEngine.GameObject cap;
	
    private float epsilon = 0.0001f;
	
	/// <summary>
	/// Latest wheel RPMs: left-track wheels in slots 0 to 3, right-track wheels in 4 to 7.
	/// </summary>
	private float[] wheel_rpm = new float[8];
	
	/// <summary>
	/// Stiffness written to every wheel's forward and sideways friction: 1 while driving, rising to
	/// 10 while idle.
	/// </summary>
	private float friction_factor = 1.0f;
	
	private int gravity = 30;
	
	// OVERRIDE
    protected override void Start() {
		
		base.Start();
		
        VehicleState = Vehicle.MoveState.NONE;
		
		// A Shovel on this object is not taken as the current tool; any child tagged Tool
		// overrides this choice, and the last such child wins.
		if(GetComponent<Tool>() && GetComponent<Tool>().GetType() != typeof(Shovel)) {
			CurrentTool = GetComponent<Tool>();
		}
		
		Transform[] transforms = GetComponentsInChildren<Transform>(true);
		foreach(Transform t in transforms) {
			// Takes the first child named Coupler or Grab, and only when none was assigned in the
			// inspector; continue keeps that child from also being tested as a tool.
			if(coupler == null && (t.name == "Coupler" || t.name == "Grab")) {
				coupler = t.gameObject;
				continue;
			}

			if(t.tag == "Tool") {
				CurrentTool = t.GetComponent<Tool>();
			}
		}
		
		if(toolPrefix != string.Empty) {
			//We want to change to a specific tool
			
			GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
			
			// Each matching tool is selected in turn, so with several matches the last one found
			// stays selected.
			foreach(GameObject g in tools) {
				if(g.name.Contains("General") && g.name.StartsWith(toolPrefix) && g.GetComponent<Tool>()) {
					SelectTool(g.GetComponent<Tool>(), ToolTarget);
				}
			}
		}
		// Set center of mass position to set handling model
        rigidbody.centerOfMass = (centerOfMass) ? centerOfMass.localPosition : rigidbody.centerOfMass;
		
		// While disabled, FixedUpdate does not run, so this script applies no motor torque and no
		// extra gravity.
		this.enabled = false;
    }
	
	// OVERRIDE
	protected override void Update(){
		base.Update();
	}
 
    // Update is called once per physics tick
    private void FixedUpdate() {
		
		Excavator.InputData input = GetInputData();
		
        if (input == null) {
            return;
        }
		
        float leftMovement = input.leftTrack * ((invertForwardDirection) ? -1 : 1);
        float rightMovement = input.rightTrack * ((invertForwardDirection) ? -1 : 1);
		
		float rotation = input.rotation;
		
        if (!CanRecieveInput) {
            leftMovement = 0;
            rightMovement = 0;
			rotation = 0;
        }
		
		// Without rotation permission the tracks may not counter-rotate. Mathf.Sign returns 1 for
		// zero, so left 0.5 with right -0.5 stops the machine, and so does left 0 with right -1.
		if(!CanRecieveRotationInput) {
			rotation = 0;
			
			if(Mathf.Sign(leftMovement) != Mathf.Sign(rightMovement)) {
				leftMovement = 0;
				rightMovement = 0;
			}
		}
		
		// The epsilon dead zone keeps tiny axis noise from counting as input.
		isGettingMovementInput = (leftMovement > epsilon || leftMovement < -epsilon || rightMovement > epsilon || rightMovement < -epsilon);

		isGettingRotationInput = (rotation > epsilon || rotation < -epsilon);
		
		if(isGettingMovementInput || isGettingRotationInput) {
			// This method only ever sets the inherited flag and never clears it.
			IsGettingMovementInput = true;
		}
		
        lTrackVel = leftMovement;
        rTrackVel = rightMovement;
        HandleMovement(leftMovement, rightMovement);
		
        MoveTracks();
		
		// Gravity times mass as a force gives 30 units/s² of extra downward acceleration whatever
		// the mass, on top of the physics engine's gravity.
		rigidbody.AddForce(new Vector3(0, -gravity * rigidbody.mass, 0));
		
		if(isGettingMovementInput || isGettingRotationInput) {
			VehicleState = Vehicle.MoveState.DRIVING;
		}else{
			VehicleState = Vehicle.MoveState.NONE;
		}
    }
	
    // Handle movement
    private void HandleMovement(float leftMovement, float rightMovement) {
		
		// While idle, brake torque grows by half of brakeForce per second up to brakeForce, and
		// stiffness grows by 5 per second up to 10. With a 0.02 s tick, stiffness goes 1, 1.1, 1.2
		// … and reaches 10 after 1.8 s; brakes reach full force after 2 s. Any input resets both
		// at once.
		if(leftMovement == 0 && rightMovement == 0) {
			
			currentBrakeTorque_L = Mathf.Min(brakeForce, currentBrakeTorque_L + Time.fixedDeltaTime*brakeForce*0.5f);
			currentBrakeTorque_R = Mathf.Min(brakeForce, currentBrakeTorque_R + Time.fixedDeltaTime*brakeForce*0.5f);

			
			friction_factor = Mathf.Min(10, friction_factor + Time.fixedDeltaTime * 5);
		} else {
			currentBrakeTorque_L = 0;
			currentBrakeTorque_R = 0;
			
			friction_factor = 1;
		}
		
		foreach(WheelCollider col in wheelColliders) {
			WheelFrictionCurve wfc = col.forwardFriction;
			wfc.stiffness = friction_factor;
			col.forwardFriction = wfc;
			
			wfc = col.sidewaysFriction;
			wfc.stiffness = friction_factor;
			col.sidewaysFriction = wfc;
		}
		
		int rpm_left_count = 0;
		int rpm_right_count = 0;
		float rpm_left_sum = 0;
		float rpm_right_sum = 0;
		
        foreach(WheelCollider col in wheelColliders) {
			// Every wheel uses the first collider's radius, so all wheels are treated as the same
			// size; RPM_per_kph is 60 over that circumference.
			float wheel_circum =  2 * 3.14f * wheelColliders[0].radius;
			float RPM_per_kph = 60f / wheel_circum;
			
			float movementSpeed_inRealWorldKPH = movementSpeed;
			
			if(isWorking) {
				movementSpeed_inRealWorldKPH = movementSpeed*0.7f;
			}
			
			float wheelrpm = col.rpm;
			
			float machine_speed_rpm = 0;
			
			// Colliders whose names contain _L belong to the left track; all others are treated as
			// right-track wheels.
			if(col.name.Contains("_L")) {
				// The target is negated, so positive input asks for negative wheel RPM.
				machine_speed_rpm = (leftMovement * movementSpeed_inRealWorldKPH) * -RPM_per_kph;
				wheel_rpm[rpm_left_count++] = col.rpm;
				rpm_left_sum += col.rpm;
				col.brakeTorque = currentBrakeTorque_L;
			} else {
				machine_speed_rpm = (rightMovement * movementSpeed_inRealWorldKPH) * -RPM_per_kph;
				wheel_rpm[4 + rpm_right_count++] = col.rpm;
				rpm_right_sum += col.rpm;
				col.brakeTorque = currentBrakeTorque_R;
			}
			
			//Proportional speed controller
			
			float motorTorque = ((machine_speed_rpm - wheelrpm) * (Time.fixedDeltaTime * trackForce));
			
			motorTorque = Mathf.Max(-maxForce, Mathf.Min(motorTorque, maxForce));
			
            col.motorTorque = motorTorque;
        }
		
        if(dynamicEngine) {
 
            float totalFactor = (Mathf.Abs(leftMovement)+Mathf.Abs(rightMovement))/(10f);

            if(totalFactor > 0) {
                dynamicEngine.TracksStart();
            } else {
                dynamicEngine.TracksEnd();
            }
        }

		if(sndDrive_StartLoopStop != null) {

            // Starts the start-and-loop sound once when driving begins, and plays the ending once
            // when both tracks stop.
            bool drive = (leftMovement != 0 || rightMovement != 0);

            if(drive) {
                if(!sndDrive_StartLoopStop.IsPlaying()) {
                    sndDrive_StartLoopStop.PlayStartAndLoop();
                }
            }
            else {
                if(sndDrive_StartLoopStop.IsPlaying()) {
                    sndDrive_StartLoopStop.PlayEnd();
                }
            }
        }
		
		float tmpCurrentActivity = 0.0f;
		
		if(Mathf.Abs(leftMovement) != 0.0f || Mathf.Abs(rightMovement) != 0.0f) {
			tmpCurrentActivity = 0.5f;
		}
		
		currentEngineActivity = tmpCurrentActivity;
		
		// Overwrites the input values stored in FixedUpdate with each side's average wheel RPM,
		// which MoveTracks uses to scroll.
		lTrackVel = rpm_left_sum / rpm_left_count;
		rTrackVel = rpm_right_sum / rpm_right_count;
    }
 
    // Handle moving tracks
    private void MoveTracks() {
        // Scroll per tick is RPM over trackScale; for example, 50 RPM with trackScale 5 gives 10.
        float leftTrackScrollAmount = lTrackVel / trackScale;
        float rightTrackScrollAmount = rTrackVel / trackScale;
 
        // Rotate track and wheel collider visuals accrodingly
        if (leftTrack && rightTrack) {
            if (!invertForwardDirectionVisuals) {
                leftTrackScrollAmount = -leftTrackScrollAmount;
                rightTrackScrollAmount = -rightTrackScrollAmount;
            }
            Vector2 scroll = leftTrack.material.GetTextureOffset("_MainTex");
            // An offset within 0.005 of 1 or -1 wraps to 0 before moving, which keeps it in range.
            if (Mathf.Abs(scroll.y - 1) < .005f || Mathf.Abs(scroll.y + 1) < .005f) {
                scroll.y = 0;
            }
            // MoveTowards with a negative step moves away from the target, so reversing tracks
            // scroll toward -1 and wrap there.
            scroll.y = Mathf.MoveTowards(scroll.y, 1, leftTrackScrollAmount);
            // The same offset goes to all four maps, so colour, normal and specular textures stay
            // aligned.
            leftTrack.material.SetTextureOffset("_Normal", scroll);
            leftTrack.material.SetTextureOffset("_BumpMap", scroll);
            leftTrack.material.SetTextureOffset("_MainTex", scroll);
            leftTrack.material.SetTextureOffset("_Specular", scroll);
			   
            scroll = rightTrack.material.GetTextureOffset("_MainTex");
            if (Mathf.Abs(scroll.y - 1) < .005f || Mathf.Abs(scroll.y + 1) < .005f) {
                scroll.y = 0;
            }
            scroll.y = Mathf.MoveTowards(scroll.y, 1, rightTrackScrollAmount);
            rightTrack.material.SetTextureOffset("_Normal", scroll);
			rightTrack.material.SetTextureOffset("_BumpMap", scroll);
			rightTrack.material.SetTextureOffset("_MainTex", scroll);
			rightTrack.material.SetTextureOffset("_Specular", scroll);
			
        } else if (wheelVisuals.Count >= 4) {
            foreach (Transform t in wheelVisuals) {
                if (t.name.Contains("_L")) {
                    // Rotate them relative to self
                    // This assumes x is perpendicular to the plane of the disc
                    t.RotateAround(t.position, t.right, leftTrackScrollAmount);
                }
                else if (t.name.Contains("_R"))
                    t.RotateAround(t.position, t.right, rightTrackScrollAmount);
            }
        }
    }
 
    // Grab input
    private Excavator.InputData GetInputData() {
        // All-zero data is returned when input is off or the scheme is not handled below, and
        // all-zero data stops the machine.
        Excavator.InputData data = new Excavator.InputData();
			
        if (Singleton<InputHandler>.Instance.InputMode == InputMode.NONE) {
 
			return data;
		}
		
		ControlScheme c_scheme = Singleton<GameHandler>.Instance.controlScheme;
		if(c_scheme == ControlScheme.KEYBOARD_NONREAL) {
			
            if (Input.GetAxis("Modifier") != 0 || Input.GetAxis("ModifierOSX") != 0)
                return data;
            
			float movement = Input.GetAxis("Movement");
			data.rotation = Input.GetAxis("Rotation");
			// Arcade mixing: movement 1 and rotation 0.5 give left 0.5 and right 1. With
			// turnFactor 2, both are multiplied by Lerp(1, 2, 0.5) = 1.5, giving 0.75 and 1.5, so
			// values can exceed 1 while turning.
			data.leftTrack = Mathf.Clamp(movement - data.rotation, -1, 1);
			data.rightTrack = Mathf.Clamp(movement + data.rotation, -1, 1);
			
			float tmpAbsRotation = Mathf.Clamp(Mathf.Abs(data.rotation), 0, 1);
			data.leftTrack *= Mathf.Lerp(1, turnFactor, tmpAbsRotation);
			data.rightTrack *= Mathf.Lerp(1, turnFactor, tmpAbsRotation);
		} else if(c_scheme == ControlScheme.KEYBOARD_REAL_TOGGLE) {
			
			// Toggle schemes drive only in DRIVE mode, and each axis controls one track directly.
			if (Singleton<InputHandler>.Instance.InputMode == InputMode.DRIVE) {
				
				data.leftTrack = Input.GetAxis("LeftTrackToggle");
				data.rightTrack = Input.GetAxis("RightTrackToggle");
				
				// Rotation is half the track difference: left 1 with right -1 gives rotation 1 and
				// the full turnFactor scaling.
				data.rotation = (data.leftTrack - data.rightTrack) * 0.5f;
				float tmpAbsRotation = Mathf.Clamp(Mathf.Abs(data.rotation), 0, 1);
				data.leftTrack *= Mathf.Lerp(1, turnFactor, tmpAbsRotation);
				data.rightTrack *= Mathf.Lerp(1, turnFactor, tmpAbsRotation);
				
			}
		} else if(c_scheme == ControlScheme.XBOX_CONTROLLER_TOGGLE) {
			
			if (Singleton<InputHandler>.Instance.InputMode == InputMode.DRIVE) {
				
				data.leftTrack = Input.GetAxis("LeftTrackToggle");
				data.rightTrack = Input.GetAxis("RightTrackToggle");
				
				data.rotation = (data.leftTrack - data.rightTrack) * 0.5f;
				float tmpAbsRotation = Mathf.Clamp(Mathf.Abs(data.rotation), 0, 1);
				data.leftTrack *= Mathf.Lerp(1, turnFactor, tmpAbsRotation);
				data.rightTrack *= Mathf.Lerp(1, turnFactor, tmpAbsRotation);
			}
		}
        return data;
    }
}
