/*
 * Turns this transform, and optionally subTransform, by per-frame steps read from a named input
 * axis while the owning vehicle is selected, keeping a running total that must stay strictly
 * between min and max. Start subscribes to vehicle-selection and control-scheme events:
 * VehicleSelected decides whether this control runs, and ControlSchemeChanged rewrites the axis
 * name for the active scheme. FixedUpdate reads the axis, applies gating and speed ramps, rotates,
 * plays punch shakes at limits and on release, and sets isGettingInput, which Update and
 * LateUpdate pass to the vehicle's IsGettingJointInput each frame. ResetToSafePosition starts a
 * coroutine that turns the total back toward zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Turns this transform about rotAxis from an input axis without physics. The total turned so far
/// is kept in totalTurn, and each step must leave it strictly inside (min, max).
/// </summary>
public class NonPhysicsRotateControl : MonoBehaviour
{	
	public string inputAxis;
	public Vector3 rotAxis;
    public Transform subTransform;
    public float subMultiplier;
	public float min;
	public float max;
	public float speed;
	public float dampingDelay;
	public bool invert;
	public GameObject vehicleGameObject;
    public AudioSource sndRotatePos;
    public AudioSource sndRotateNeg;
    public AudioSource sndShake;

    /// <summary>
    /// Scales the rotAxis vector given to the iTween punch; shakeTime below is the punch duration
    /// in seconds.
    /// </summary>
    public float shakeAmount = 1.3f;
    private float shakeTime = 1.5f;

    /// <summary>
    /// totalTurn is the accumulated rotation along rotAxis. Limits and Reset read this value, not the
    /// transform's real angle.
    /// </summary>
    private float totalTurn;
    /// <summary>
    /// The last computed step; FixedUpdate and Reset both write it.
    /// </summary>
    private float turnStep;
	/// <summary>
	/// Axis value from the previous FixedUpdate; compared with the current value to detect press
	/// and release, and it sets the punch direction.
	/// </summary>
	private float lastInput;
	/// <summary>
	/// Ramps from 0 to 1 at 2 per second while input is held and drops to 0 on release, so the
	/// first held step is zero and full speed comes after 0.5 s.
	/// </summary>
	private float speedFactor;
	/// <summary>
	/// Set only by VehicleSelected; FixedUpdate does nothing while it is false.
	/// </summary>
	private bool run;
	
	private bool isResetting;
	private bool isGettingInput;
	
	/// <summary>
	/// Time.time when damping of the current press began; 0 means no press is being timed.
	/// </summary>
	private float incTimer;
	/// <summary>
	/// Speed after damping; with no damping or no input it equals speed.
	/// </summary>
	private float realSpeed;
    private bool axisMightBeShovel = false;

    /// <summary>
    /// Set on the first blocked step of a press so the limit punch and sound fire once; cleared on
    /// release.
    /// </summary>
    private bool alreadyReachedLimit = false;

    private Vehicle vehicle;
	
	void Start()
	{
        GameHandler.OnSelectedVehicle += VehicleSelected;
        GameHandler.OnControlSchemeChanged += ControlSchemeChanged;
        // The else branch of ControlSchemeChanged needs vehicleGameObject, so with none set in the
        // inspector this first call cannot append Real.
        ControlSchemeChanged(GameHandler.Instance.controlScheme);
		realSpeed = speed;
        
        // Axis names containing Grab, Arm or Shovel mark this control so that moving it sets
        // GameHandler.ShovelMoved.
        if (inputAxis.Contains("Grab") || inputAxis.Contains("Arm") || inputAxis.Contains("Shovel"))
            axisMightBeShovel = true;
	}	
	
	/// <summary>
	/// run becomes true only when the selected object is vehicleGameObject, this object or one of
	/// its ancestors; in the ancestor case that object becomes vehicleGameObject. The Vehicle
	/// component is then cached from vehicleGameObject even when this control is not the selected
	/// one.
	/// </summary>
	void VehicleSelected(GameObject _vehicle)
	{
        run = false;
		
		if (vehicleGameObject == _vehicle)
		{
			run = true;
		}
		else
		{
			GameObject searchTry = gameObject;
			
			// Walks up the parent chain from this object until it finds the selected object or
			// reaches the root.
			while (searchTry != null)
			{
				if (searchTry == _vehicle)
				{
					vehicleGameObject = _vehicle;
					run = true;
					break;
				}
				else
				{
					if (searchTry.transform.parent != null)
					{
						searchTry = searchTry.transform.parent.gameObject;
					}
					else 
					{
						break;
					}
				}
			}
		}

        if (vehicleGameObject)
        {
            vehicle = vehicleGameObject.GetComponent<Vehicle>();
        }
	}

    /// <summary>
    /// For KEYBOARD_NO_REAL, or XBOX_CONTROLLER_TOGGLE outside macOS, the OSX and Real markers are
    /// removed from the axis name. Otherwise, for a vehicle without a WheelLoader and outside the
    /// toggle scheme, OSX is removed and Real is appended if such an axis exists. Because Real is
    /// appended only when absent, repeated scheme changes never stack it.
    /// </summary>
    private void ControlSchemeChanged(ControlScheme scheme)
    {
        if (scheme == ControlScheme.KEYBOARD_NO_REAL || (scheme == ControlScheme.XBOX_CONTROLLER_TOGGLE && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer))
        {
            if (inputAxis.Contains("OSX"))
                inputAxis = inputAxis.Replace("OSX", string.Empty);
            if (inputAxis.Contains("Real"))
                inputAxis = inputAxis.Replace("Real", string.Empty);
        }
        else
        {
            if (!inputAxis.Contains("Real")
                && vehicleGameObject
                && vehicleGameObject.GetComponent<WheelLoader>() == null
                && scheme != ControlScheme.XBOX_CONTROLLER_TOGGLE)
            {
                if (inputAxis.Contains("OSX"))
                    inputAxis = inputAxis.Replace("OSX", string.Empty);

                // A wheeled vehicle keeps the plain Dumper axis.
                if (vehicleGameObject.GetComponent<WheeledVehicle>() && inputAxis == "Dumper")
                    return;

                string s = inputAxis;
                s = s.Insert(s.Length, "Real");

                // Input.GetAxis throws for an axis name not set up in the input settings, so this
                // probe leaves inputAxis unchanged when the Real variant is missing.
                try
                {
                    Input.GetAxis(s);
                    inputAxis = s;
                }
                catch (UnityException)
                {
                }

            }
        }
    }

	void FixedUpdate()
	{
        // No work unless this control runs and the input mode is neither NO_INPUT nor DRIVE.
        if (!run
            || InputHandler.Instance.InputMode == InputMode.NO_INPUT
            || InputHandler.Instance.InputMode == InputMode.DRIVE)
                return;

        // Outside XBOX_CONTROLLER_TOGGLE, Cap moves only while Modifier or ModifierOSX is held,
        // and ArmReal is blocked while ModifierOSX is held or, outside macOS, while Modifier is
        // held.
        if (InputHandler.Instance.InputMode == InputMode.NO_INPUT
            || ((inputAxis == "Cap" && Input.GetAxis("Modifier") == 0 && Input.GetAxis("ModifierOSX") == 0) || (inputAxis == "ArmReal" && Input.GetAxis("Modifier") != 0 && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer)
                || (inputAxis == "ArmReal" && Input.GetAxis("ModifierOSX") != 0))
                && GameHandler.Instance.controlScheme != ControlScheme.XBOX_CONTROLLER_TOGGLE)
                    return;
		
		float rotValue = 0;
		
		rotValue = Input.GetAxis(inputAxis);
		
		rotValue = invert ? rotValue*-1 : rotValue;

        // A wheel loader that cannot lower its bucket drops positive Grab or Arm input above 0.01;
        // negative input still passes.
        if (vehicle is WheelLoader && !((WheelLoader)vehicle).CanLowerBucket)
        {
            if (inputAxis.Contains("Grab") || inputAxis.Contains("Arm"))
            {
                if (rotValue > 0.01f)
                    rotValue = 0f;
            }
        }

        // Negative Dumper input is dropped while the vehicle cannot move its bed.
        if (!vehicle.CanMoveBed && inputAxis.Contains("Dumper") && rotValue < 0)
            rotValue = 0;

		if (rotValue > 0.0001f || rotValue < -0.0001f)
		{
			// realSpeed ramps linearly from 0 to speed over dampingDelay seconds from the start of
			// the press, e.g. speed 40 and dampingDelay 0.5 give 20 after 0.25 s and 40 from 0.5 s
			// on.
			if (dampingDelay > 0.0f)
			{
				if (incTimer == 0.0f)
				{
					incTimer = Time.time;
				}
				
				realSpeed = (speed) * ((Time.time - incTimer)/dampingDelay);
				
				if (realSpeed > speed)
				{
					realSpeed = speed;
				}
			}
			else
			{
				realSpeed = speed;
				
				incTimer = 0.0f;
			}
		}
		else
		{
			realSpeed = speed;
			
			incTimer = 0.0f;
		}
		
		// User inversion settings are applied after the vehicle gates above, so those gates act on
		// the value before this flip.
		if ((inputAxis.Contains("Grab") && InputHandler.Instance.GrabInverted) 
            || (inputAxis.Contains("Boom") && InputHandler.Instance.BoomInverted)
            || (inputAxis.Contains("Arm") && InputHandler.Instance.StickInverted))
			rotValue = rotValue*-1;

        if (rotValue != 0)
		{
            // Example: rotValue 1, realSpeed 40, deltaTime 0.02 and speedFactor 0.5 give a step of
            // 0.4 along rotAxis.
            turnStep = rotValue * realSpeed * Time.deltaTime * speedFactor;
						
			// The step is all or nothing: if it would reach or pass min or max nothing turns, so
			// the total can stop short of a limit by up to one step.
			if (totalTurn + turnStep > min && totalTurn + turnStep < max)
			{
                transform.Rotate(rotAxis * turnStep);
                totalTurn += turnStep;

                if (subTransform != null)
                    subTransform.Rotate(rotAxis * turnStep * subMultiplier);

                if (axisMightBeShovel)
                    GameHandler.Instance.ShovelMoved = true;
			}
			else if(!alreadyReachedLimit)
			{
                alreadyReachedLimit = true;

                // Punch size comes from lastInput, the previous frame's value, and the current
                // speedFactor.
                iTween.PunchRotation(this.gameObject,
                                     iTween.Hash("amount", rotAxis * shakeAmount * lastInput * speedFactor, "time", shakeTime));

                if (sndShake != null)
                {
					sndShake.Play();
                }
			}

            speedFactor = Mathf.Min(1f, speedFactor + Time.deltaTime * 2f);
		}
		else if (lastInput != 0f)
		{
            if (!alreadyReachedLimit)
            {
                iTween.PunchRotation(this.gameObject,
                                     iTween.Hash("amount", rotAxis * shakeAmount * lastInput * speedFactor, "time", shakeTime));

                if (sndShake != null)
                {
                    sndShake.Play();
                }
            }

            alreadyReachedLimit = false;
			speedFactor = 0;
		}

        // Both sounds must be assigned. A sound starts only on the frame input goes from zero to
        // non-zero; both stop when input is zero or a limit was hit in this press, and stay
        // stopped until the next press.
        if (sndRotatePos != null && sndRotateNeg != null)
        {
            if (rotValue != 0 && !alreadyReachedLimit)
            {
                if (lastInput == 0)
                {
                    if (rotValue > 0)
                    {
                        sndRotatePos.Play();
                    }
                    else
                    {
                        sndRotateNeg.Play();
                    }
                }
            }
            else
            {
                sndRotatePos.Stop();
                sndRotateNeg.Stop();
            }
        }
		
		// Stored after the punches and sounds, which read it as the previous frame's value.
		lastInput = rotValue;
		
		if (rotValue != 0)
		{
			isGettingInput = true;
		}
	}

    /// <summary>
    /// Update clears the vehicle flag each frame and LateUpdate sets it when a FixedUpdate since
    /// the last LateUpdate had input; since every Update runs before any LateUpdate and LateUpdate
    /// never writes false, the flag ends true if any control on the vehicle got input.
    /// </summary>
    void Update()
    {
        if (vehicleGameObject)
        {
            Vehicle v = vehicleGameObject.GetComponent<Vehicle>();

            if (v)
            {
                v.IsGettingJointInput = false;
            }
        }
    }
	
	void LateUpdate()
	{
        if (vehicleGameObject)
        {
            Vehicle v = vehicleGameObject.GetComponent<Vehicle>();

            if (v)
            {
                if (isGettingInput) v.IsGettingJointInput = isGettingInput;
            }

            isGettingInput = false;
        }
	}
	
	/// <summary>
	/// Starting the coroutine by name lets StopCoroutine("Reset") end it.
	/// </summary>
	public void ResetToSafePosition()
	{
		StartCoroutine("Reset");
	}
	
	/// <summary>
	/// Steps totalTurn toward zero at 0.6 × realSpeed per second, one step per frame, until within 0.1;
	/// a step never passes zero.
	/// isResetting stops a second call from running alongside. Only this transform turns;
	/// subTransform is left as it is.
	/// </summary>
	private IEnumerator Reset()
	{
		if (!isResetting)
		{			
			isResetting = true;
			
			while (Mathf.Abs(totalTurn) > 0.1f)
			{
                float posneg = 0;

                if (totalTurn > 0)
                {
                    posneg = -0.6f;
                }
                else if (totalTurn < 0)
                {
                    posneg = 0.6f;
                }

				// realSpeed is whatever FixedUpdate last left, which is speed when no input is
				// held. Example: totalTurn 0.3, realSpeed 40 and deltaTime 0.02 give -0.48,
				// clamped to -0.3, so the total lands on zero and the loop ends.
				turnStep = (posneg) * realSpeed * Time.deltaTime;
				if (Mathf.Abs(turnStep) > Mathf.Abs(totalTurn))
					turnStep = -totalTurn;
				
				// A step toward negative needs the total above min, and a step toward positive
				// needs it below max.
				if ((turnStep < 0 && totalTurn > min) || (turnStep > 0 && totalTurn < max))
				{
					transform.Rotate (rotAxis * turnStep);
					totalTurn += turnStep;
				}
				
				yield return null;
			}
			
			isResetting = false;
		}
	}

    /// <summary>
    /// Removes the static event handlers so events raised after destruction do not reach this
    /// object.
    /// </summary>
    void OnDestroy()
    {
        GameHandler.OnSelectedVehicle -= VehicleSelected;
        GameHandler.OnControlSchemeChanged -= ControlSchemeChanged;
    }
}
