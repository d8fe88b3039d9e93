/*
 * Drives a wheeled vehicle once per physics step from axis input. Throttle becomes a target wheel
 * rpm, and each wheel collider gets a clamped motor torque that pushes it toward that rpm. While
 * idle the vehicle builds up brake torque and stiffer tyre friction. The wheel visuals are spun,
 * steered and lowered to match their colliders. Start records per-wheel values in lists indexed in
 * the same order as wheelColliders and wheelVisuals, then disables the component. FixedUpdate also
 * adds the estimated distance to the shared game state, switches the drive and idle sounds, and
 * eases the engine activity value.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheeledVehicle : Vehicle {

    [SerializeField]
    protected Transform[] wheelVisuals;

    [SerializeField]
    protected float maxWheelTurn;

    [SerializeField]
    protected DiggerJointController turnJointController;
    [SerializeField]
    protected string turnAxis = "HaulTruckTurn";
    [SerializeField]
    protected string driveAxis = "CarForward";

    [SerializeField]
    protected float trackForce = 50f;
    [SerializeField]
    protected float movementSpeed = 1f;
    [SerializeField]
    protected float maxForce = 200f;

    private float brake_force;    //build up braking force (makes it feel "heavier")
    private float current_steer_angle; //track the steer angle for special case use

    private float lastThrottle;
    private float lastThrottleBucketCollision;
    private bool lastThrottleSet;

    /// <summary>
    /// Filled in Start and read by index in FixedUpdate, so they must stay aligned with
    /// wheelColliders (friction) and wheelVisuals (height).
    /// </summary>
    private List<float> initialSidewaysFriction = new List<float>();
    private List<float> initialForwardFriction = new List<float>();
    private List<float> initialWheelYPosition = new List<float>();

    public MoveState VehicleState { get; set; }
    public bool CollidedWithBucket { get; set; }

    protected override void Start() {
        base.Start();

        CollidedWithBucket = false;

        VehicleState = MoveState.NONE;
        foreach(WheelCollider wheel in wheelColliders) {
            initialSidewaysFriction.Add(wheel.sidewaysFriction.stiffness);
            initialForwardFriction.Add(wheel.forwardFriction.stiffness);
        }

        foreach(Transform wheelVisual in wheelVisuals) {
            initialWheelYPosition.Add(wheelVisual.localPosition.y);
        }

        // FixedUpdate does not run until something enables this component again.
        this.enabled = false;
    }

    protected override void Update() {
        base.Update();
    }

    private void FixedUpdate() {

        //handling joystick control
        float throttle = 0f;

        if(Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.OSXPlayer) {//Mac OS
            if(Singleton<GameHandler>.Instance.controlScheme == ControlScheme.XBOX_CONTROLLER_TOGGLE) {
                // Each trigger axis is clamped to 0..1, so throttle is backward minus forward and
                // lies in -1..1.
                throttle = Mathf.Clamp(Input.GetAxis("CarBackwardOSX"), 0.0f, 1.0f) - Mathf.Clamp(Input.GetAxis("CarForwardOSX"), 0.0f, 1.0f);
            } else {
                throttle = Input.GetAxis(driveAxis);
            }
        } else {
            throttle = Input.GetAxis(driveAxis);
        }

        // Throttle is zeroed while a modifier axis is held (the non-OSX axis only off macOS),
        // while input is in menu mode, or when CanRecieveInput is false.
        if((Input.GetAxis("Modifier") != 0.0f && (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer))
            || Input.GetAxis("ModifierOSX") != 0.0f || Singleton<InputHandler>.Instance.InputMode == InputMode.MENU
            || !CanRecieveInput) {
            throttle = 0.0f;
        }

        if(ShouldStop) {
            // Input is ignored and the last throttle decays each step, e.g. 1 → 0.9 → 0.81, so the
            // vehicle coasts to a stop.
            throttle = lastThrottle * 0.9f;
            lastThrottle = throttle;
        } else {
            lastThrottle = throttle;
        }

        if(CollidedWithBucket) { // Prevent vehicle from repeatedly moving up and down when touching bucket
            // The throttle at the first step of contact is remembered until contact ends.
            if(!lastThrottleSet) {
                lastThrottleBucketCollision = throttle;
                lastThrottleSet = true;
            }
            // Throttle with the same sign as at contact is zeroed, so only reversing away from the
            // bucket moves the vehicle; if contact began at zero throttle, all throttle is
            // blocked.
            if(Mathf.Sign(throttle) == Mathf.Sign(lastThrottleBucketCollision) || lastThrottleBucketCollision == 0.0f)
                throttle = 0.0f;
        } else {
            lastThrottleSet = false;
            lastThrottleBucketCollision = 0.0f;
        }

        if(Mathf.Abs(throttle) > 0.0001f) {
            // This flag is only ever set here, never cleared.
            IsGettingMovementInput = true;
        }

        bool isSteering = false;

        if(turnJointController) {
             isSteering = turnJointController.IsJointMoving();
        }

        if(throttle == 0 && !isSteering) {
            // The brake grows by 1 each idle step up to 10, and any throttle or turn-joint
            // movement releases it at once.
            brake_force = Mathf.Min(10, brake_force + 1.0f);
        } else {
            brake_force = 0.0f;
        }

        float steeringInput = 0f;
        if(maxWheelTurn > 0f) {
            steeringInput = Input.GetAxis(turnAxis);
            if(steeringInput != 0f) {
                // At full input the angle sweeps from 0 to maxWheelTurn in one second, e.g.
                // maxWheelTurn 30 gives 30·0.02 = 0.6° per step at a 0.02 s timestep.
                current_steer_angle = Mathf.Clamp(current_steer_angle + (steeringInput * Time.fixedDeltaTime * maxWheelTurn * 1.0f), -maxWheelTurn, maxWheelTurn);
            } else {
                // this code moves he wheels back towards their zero rotation
                if(current_steer_angle > 0f) {
                    // The clamp to 0 stops the return-to-centre from overshooting past straight.
                    current_steer_angle = Mathf.Clamp(current_steer_angle - (Time.fixedDeltaTime * maxWheelTurn * 1.0f), 0f, maxWheelTurn);
                } else {
                    current_steer_angle = Mathf.Clamp(current_steer_angle + (Time.fixedDeltaTime * maxWheelTurn * 1.0f), -maxWheelTurn, 0f);
                }
            }
        }

        int index = 0;
        foreach(WheelCollider Col in wheelColliders) {

            WheelFrictionCurve sideways = Col.sidewaysFriction;
            WheelFrictionCurve forward = Col.forwardFriction;

            // Friction stays at its recorded value while driving or snapping; otherwise it is
            // raised eightfold so an idle vehicle resists sliding.
            if(throttle != 0f || (turnJointController && turnJointController.IsSnapping)) {
                sideways.stiffness = initialSidewaysFriction[index];
                forward.stiffness = initialForwardFriction[index];
            } else {
                sideways.stiffness = initialSidewaysFriction[index] * 8f;
                forward.stiffness = initialForwardFriction[index] * 8f;
            }

            Col.sidewaysFriction = sideways;
            Col.forwardFriction = forward;

            // 6.28·radius approximates the circumference, and 60/circ turns units per second into
            // rpm; radius 0.5 gives circ 3.14 and about 19.1 rpm per unit/s.
            float circ = 6.28f * Col.radius;
            float rpmPerSpeed = 60 / circ;
            float currRpm = Col.rpm;
            float trackForceApply = 0;

            float localMovementSpeed = movementSpeed;
            if(isWorking) {
                localMovementSpeed = movementSpeed * 0.6f;
            }

            // Positive throttle targets negative rpm. With throttle 1 and speed 1 at radius 0.5
            // the target is about -19.1. With trackForce 50 and a 0.02 s timestep the factor is 1,
            // so from rest the torque is -19.1, clamped to ±maxForce.
            trackForceApply = throttle * localMovementSpeed * -rpmPerSpeed;
            float flImpulse = (trackForceApply - currRpm) * (Time.fixedDeltaTime * trackForce);
            flImpulse = Mathf.Max(-maxForce, Mathf.Min(flImpulse, maxForce));

            Col.motorTorque = flImpulse;

            Col.brakeTorque = brake_force;

            // Only the first two colliders steer, and their visuals must have a parent, which
            // receives the yaw.
            if(maxWheelTurn > 0f && index < 2) {
                Col.steerAngle = current_steer_angle;
                wheelVisuals[index].parent.localRotation = Quaternion.Euler(new Vector3(0f, current_steer_angle, 0f));
            }

            if(index < wheelVisuals.Length) {

                Quaternion originalRot = wheelVisuals[index].localRotation;
                // The visual is spun by rpm·0.1 degrees about local x each step, on top of its
                // current rotation.
                wheelVisuals[index].localRotation = originalRot * Quaternion.Euler(new Vector3(Col.rpm * 0.1f, 0, 0));

                RaycastHit hit;
                float suspensionLength = Col.suspensionDistance + Col.radius;
                if(Physics.Raycast(Col.transform.position, -Col.transform.up, out hit, suspensionLength)) {
                    // The ray spans suspensionDistance plus radius, and a hit is clamped to the
                    // range radius..radius+suspensionDistance. The visual then drops from its
                    // start height by 0 when compressed and by suspensionDistance when fully
                    // extended or off the ground.
                    suspensionLength = Mathf.Clamp(hit.distance, suspensionLength - Col.suspensionDistance, suspensionLength);
                }

                wheelVisuals[index].localPosition = new Vector3(wheelVisuals[index].localPosition.x, initialWheelYPosition[index] - (suspensionLength - Col.radius), wheelVisuals[index].localPosition.z);
            }

            index += 1;
        }

        float avgTranslationalVelocity = 0;
        int numGrounded = 0;

        foreach(WheelCollider Col in wheelColliders) {
            if(Col.isGrounded) {
                numGrounded++;
                float circ = 6.28f * Col.radius;
                // circ/60 converts rpm into units per second. Only grounded wheels count, and the
                // absolute value makes reversing add distance too.
                float linVel = circ / 60;
                avgTranslationalVelocity += Col.rpm * linVel;
            }
        }

        //Distance traveled is estimated using the information from the wheel colliders
        float distanceTraveled = numGrounded > 0 ? Mathf.Abs((avgTranslationalVelocity / numGrounded) * Time.fixedDeltaTime) : 0f;

        Singleton<GameState>.Instance.distanceDriven += distanceTraveled;


        #region Engine Sound
        if(sndDrive_StartLoopStop != null) {

            // The drive loop starts only if it isn't already playing, after the idle sound is
            // stopped. On release, the idle sound takes over if it exists; otherwise the drive
            // sound plays its ending.
            bool isMoving = (throttle != 0f);

            if(isMoving) {
                if(!sndDrive_StartLoopStop.IsPlaying()) {
                    if(sndIdle_StartLoopStop) {
                        sndIdle_StartLoopStop.Stop();
                    }

                    sndDrive_StartLoopStop.PlayStartAndLoop();
                }
            } else {
                if(sndDrive_StartLoopStop.IsPlaying()) {
                    if(sndIdle_StartLoopStop) {
                        sndDrive_StartLoopStop.Stop();
                        sndIdle_StartLoopStop.PlayStartAndLoop_SpecificIndex(1); // Play Haul Truck Diesel Build 
                    } else {
                        sndDrive_StartLoopStop.PlayEnd();
                    }
                }
            }
        }
        #endregion

        // allow the engine activity to start small, this way throttling plays a factor in how much the engine revs
        if(throttle != 0f) {
            if(currentEngineActivity == 0f) {
                currentEngineActivity = Mathf.Abs(throttle * 3f);
            }
            // Engine activity stays between 1 and 3. It starts at 3|throttle| from rest, and while
            // throttling it cannot fall below 1 + |throttle|.
            currentEngineActivity = Mathf.Clamp(currentEngineActivity - Time.deltaTime, 1f + Mathf.Abs(throttle), 3f);
        } else {
            // With no throttle, activity falls by one per second of frame time down to 1.
            currentEngineActivity = Mathf.Clamp(currentEngineActivity - Time.deltaTime, 1f, 3f);
        }
    }

}
