/*
 * Turns keyboard and controller input into excavator control values and game actions. The Arm,
 * Boom, Cab, Grab and Rotation properties read named input axes, choosing the "Real" axes under
 * KEYBOARD_REAL_TOGGLE and applying inversion settings loaded from GameState in Awake. Update acts
 * on at most one branch of its key chain per frame, switches InputMode among movement, camera and
 * drive while modifier buttons are held, and sets GameHandler's control scheme to the keyboard or
 * controller choice by whichever device was used last. D-pad directions fire again only after the
 * pad returns to centre, and vehicle-selection events suppress the Enter action until LateUpdate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputHandler : Singleton<InputHandler>
{
	/// <summary>
	/// Keyboard scheme chosen by the player; given to GameHandler when a key is pressed.
	/// </summary>
	private ControlScheme selectedControlScheme;

	/// <summary>
	/// Controller scheme; given to GameHandler when controller input is seen.
	/// </summary>
	private ControlScheme selectedControlSchemeXBOX;

	/// <summary>
	/// Set by the vehicle-selected event and cleared in LateUpdate; while set, Enter or button 0
	/// does not switch back to the player.
	/// </summary>
	private bool selectingVehicle;

	/// <summary>
	/// One released flag per D-pad direction: 0 left, 1 right, 2 up, 3 down, matching how Update
	/// tests them.
	/// </summary>
	private List<bool> dPadReleased = new List<bool>();

	/// <summary>
	/// Camera state to return to when the debug flying view is left.
	/// </summary>
	private CameraHandler.CameraState viewBeforeFlying;

	public bool AZERTY
	{
		get;
		set;
	}

	public float ArmInput
	{
		get
        {
            float axis;
            // StickInverted flips the sign, and AZERTY flips it again only under
            // KEYBOARD_NO_TOGGLE, so both together cancel out: an axis of 0.5 stays 0.5.
            float sign = (Singleton<InputHandler>.Instance.StickInverted ? -1f : 1f);
            sign = sign * (Singleton<InputHandler>.Instance.AZERTY && Singleton<InputHandler>.Instance.selectedControlScheme == ControlScheme.KEYBOARD_NO_TOGGLE ? -1f : 1f);

            if (this.selectedControlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
            {
                axis = Input.GetAxis("ArmReal");
            }
            else
            {
                axis = Input.GetAxis("Arm");
            }

            return axis * sign;
        }
	}

	public float BoomInput
	{
		get
        {
            float axis;
            float sign = (Singleton<InputHandler>.Instance.BoomInverted ? -1f : 1f);
            
            if (this.selectedControlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
            {
                axis = Input.GetAxis("BoomReal");
            }
            else
            {
                axis = Input.GetAxis("Boom");
            }
            return axis * sign;
		}
	}

	/// <summary>
	/// Cab input has no inversion setting.
	/// </summary>
	public float CabInput
	{
		get
		{
			if (this.selectedControlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
			{
				return Input.GetAxis("CapReal");
			}
			return Input.GetAxis("Cap");
		}
	}

	public float GrabInput
	{
		get
        {
            float axis;
            float sign = (Singleton<InputHandler>.Instance.GrabInverted ? -1f : 1f);
            
            if (this.selectedControlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
            {
                axis = Input.GetAxis("GrabReal");
            }
            else
            {
                axis = Input.GetAxis("Grab");
            }
            return axis * sign;
		}
	}

	public InputMode InputMode
	{
		get;
		set;
	}

	public bool IsGettingMovementInput
	{
		get;
		set;
	}

	public bool GrabInverted
	{
		get;
		set;
	}

	public bool StickInverted
	{
		get;
		set;
	}

	public bool BoomInverted
	{
		get;
		set;
	}

	public float RotationInput
	{
		get
		{
			// The real-toggle keyboard scheme gives no rotation input.
			if (this.selectedControlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
			{
				return 0f;
			}
			return Input.GetAxis("Rotation");
		}
	}

	public InputHandler()
	{
	}

	/// <summary>
	/// The saved settings take effect as soon as the handler exists, as the settings screen applies them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Inner arm maps to Boom, outer arm to Arm and bucket to Grab; a setting stored nowhere
		// reads 0, which means not inverted.
		this.BoomInverted = Singleton<GameState>.Instance.GetKeyInt("setting_invert_innerarm") != 0;
		this.StickInverted = Singleton<GameState>.Instance.GetKeyInt("setting_invert_outerarm") != 0;
		this.GrabInverted = Singleton<GameState>.Instance.GetKeyInt("setting_invert_bucket") != 0;
		this.AZERTY = Singleton<GameState>.Instance.GetKeyInt("setting_azerty") != 0;
	}

	protected override void Start()
	{
		this.InputMode = InputMode.MOVEMENT;
		this.IsGettingMovementInput = false;
		// Schemes are copied from GameHandler here and kept current through
		// OnControlSchemeChanged.
		this.selectedControlScheme = Singleton<GameHandler>.Instance.controlScheme;
		this.selectedControlSchemeXBOX = Singleton<GameHandler>.Instance.selectedControlSchemeXBOX;
		GameHandler.OnControlSchemeChanged += new GameHandler.GameHandlerControlSchemeEventHandler(this.ControlSchemeChanged);
		GameHandler.OnSelectedVehicle += new GameHandler.GameHandlerEventHandler(this.VehicleSelected);
		// All four directions start released so the first D-pad press acts.
		this.dPadReleased = Enumerable.ToList<bool>(Enumerable.Repeat<bool>(true, 4));
		base.Start();
	}

	/// <summary>
	/// Controller and keyboard schemes are kept apart, so switching devices later brings back each
	/// one's last choice.
	/// </summary>
	private void ControlSchemeChanged(ControlScheme controlScheme)
	{
		if (controlScheme != ControlScheme.XBOX_CONTROLLER_TOGGLE)
		{
			this.selectedControlScheme = controlScheme;
		}
		else
		{
			this.selectedControlSchemeXBOX = controlScheme;
		}
	}

	private void Update()
    {
        // While Command is held nothing is handled, not even the D-pad flags.
        if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
        {
            return;
        }
        // While Shift is held only the D-pad flags are updated, so no action fires.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            this.UpdateDPadState();
            return;
        }

        // The chain is checked in order and only the first matching branch acts, so an earlier
        // match hides later ones.
        if ((Input.GetKeyDown(KeyCode.JoystickButton3) || Input.GetKeyDown(KeyCode.F4)) && Singleton<GameHandler>.Instance.GetCurrentActor() != null)
        {
            Singleton<CameraHandler>.Instance.ChangeDrivingState();
        }
		else if ((Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) && !this.selectingVehicle)
		{
			Singleton<GameHandler>.Instance.SetCurrentActor(Singleton<GameHandler>.Instance.Player);
		}
		else if (Input.GetKeyDown(KeyCode.Tab) || (Input.GetAxis("DPadX") > 0f && !Input.GetKey(KeyCode.JoystickButton1) && this.dPadReleased[1]))
		{
			// Tab, or D-pad right without button 1, cycles vehicles; with button 1 held, D-pad
			// right toggles highlights instead.
			Singleton<GameHandler>.Instance.ToggleVehicles();
		}
		else if (Input.GetKeyDown(KeyCode.F7) || (Input.GetKey(KeyCode.JoystickButton1) && Input.GetAxis("DPadX") < 0f && this.dPadReleased[0]))
		{
			// Button 1 works as a shift for the D-pad: left toggles lights, up the in-game sheets,
			// right the highlights and down the excavator tool.
			Singleton<GameHandler>.Instance.ToggleVehicleLights();
		}
		else if (Input.GetKeyDown(KeyCode.F7) || (Input.GetKey(KeyCode.JoystickButton1) && Input.GetAxis("DPadY") > 0f && this.dPadReleased[2]))
		{
			this.ToggleInGameGUI();
		}
		else if (Input.GetKeyDown(KeyCode.F6) || (Input.GetKey(KeyCode.JoystickButton1) && Input.GetAxis("DPadX") > 0f && this.dPadReleased[1]))
		{
			DigArea.ToggleHighlights();
		}
		else if (Input.GetKeyDown(KeyCode.F9) || (Input.GetKey(KeyCode.JoystickButton1) && Input.GetAxis("DPadY") < 0f && this.dPadReleased[3]))
		{
			GameObject currentActor = Singleton<GameHandler>.Instance.GetCurrentActor();
			if (currentActor && currentActor.GetComponent<Excavator>() != null)
			{
				Excavator excavator = currentActor.GetComponent<Excavator>();
				if (excavator)
				{
					excavator.SelectTool(null, null);
				}
			}
		}
		else if (Input.GetKeyDown(KeyCode.F10) && Debug.isDebugBuild)
		{
			// Debug builds only: F10 flies the camera free, and again brings back the view in use before.
			CameraHandler cameras = Singleton<CameraHandler>.Instance;
			if (cameras.CurrentCameraState != CameraHandler.CameraState.FIRST_PERSON_FLYING)
			{
				// The flying view starts where the view in use stands.
				Transform inUse = Camera.main.transform;
				this.viewBeforeFlying = cameras.CurrentCameraState;
				cameras.SelectCameraState(CameraHandler.CameraState.FIRST_PERSON_FLYING);
				cameras.GetThirdPersonDrivingCamera().transform.position = inUse.position;
				cameras.GetThirdPersonDrivingCamera().transform.rotation = inUse.rotation;
			}
			else
			{
				cameras.SelectCameraState(this.viewBeforeFlying);
			}
		}
		else if (Input.GetKey(KeyCode.JoystickButton4))
		{
			// Holding button 4 switches to camera input; releasing it returns to movement.
			this.InputMode = InputMode.CAMERA;
		}
		else if (Input.GetKeyUp(KeyCode.JoystickButton4))
		{
			this.InputMode = InputMode.MOVEMENT;
		}
		else if (Input.GetButton("Modifier") && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer && Singleton<GameHandler>.Instance.controlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
		{
			// The drive modifier works only with the real-toggle keyboard scheme; on macOS
			// ModifierOSX is read instead of Modifier.
			this.InputMode = InputMode.DRIVE;
		}
		else if (Input.GetButton("ModifierOSX") && Singleton<GameHandler>.Instance.controlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
		{
			this.InputMode = InputMode.DRIVE;
		}
		else if (Input.GetButtonUp("Modifier") && Singleton<GameHandler>.Instance.controlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
		{
			this.InputMode = InputMode.MOVEMENT;
		}
		else if (Input.GetButtonUp("ModifierOSX") && Singleton<GameHandler>.Instance.controlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE)
		{
			this.InputMode = InputMode.MOVEMENT;
		}
		else if (Input.GetButton("RBTrigger") && Singleton<GameHandler>.Instance.controlScheme == ControlScheme.XBOX_CONTROLLER_TOGGLE)
		{
			this.InputMode = InputMode.DRIVE;
		}
		else if (Input.GetButtonUp("RBTrigger"))
		{
			// Releasing RBTrigger returns to movement under any scheme.
			this.InputMode = InputMode.MOVEMENT;
		}
		// Controller input takes precedence: any controller button or axis past 0.3 selects the
		// controller scheme, otherwise any key press selects the keyboard scheme, and a frame with
		// neither leaves the scheme unchanged.
		if (this.InputIsController())
		{
			Singleton<GameHandler>.Instance.controlScheme = this.selectedControlSchemeXBOX;
		}
		else if (Input.anyKeyDown)
		{
			Singleton<GameHandler>.Instance.controlScheme = this.selectedControlScheme;
		}
		// Under the controller scheme movement input always counts as present; otherwise any
		// nonzero driving axis counts.
		if (Singleton<GameHandler>.Instance.controlScheme == ControlScheme.XBOX_CONTROLLER_TOGGLE || Input.GetAxis("Movement") != 0f || Input.GetAxis("CapReal") != 0f || Input.GetAxis("Cap") != 0f || Input.GetAxis("Rotation") != 0f || Input.GetAxis("LeftTrack") != 0f || Input.GetAxis("RightTrack") != 0f)
		{
			this.IsGettingMovementInput = true;
		}
		else
		{
			this.IsGettingMovementInput = false;
		}
        // Runs after the actions, so a direction acts on the frame it is pressed and not again
        // until the pad returns to centre.
        this.UpdateDPadState();
	}

	private void UpdateDPadState()
	{
		float dPadX = Input.GetAxis("DPadX");
		float dPadY = Input.GetAxis("DPadY");
		bool released = false;
		// Values within 0.001 of zero count as centred; both directions on one axis share a flag.
		if (dPadX > -0.001f && dPadX < 0.001f)
		{
			released = true;
		}
		this.dPadReleased[0] = released;
		this.dPadReleased[1] = released;
		released = false;
		if (dPadY > -0.001f && dPadY < 0.001f)
		{
			released = true;
		}
		this.dPadReleased[2] = released;
		this.dPadReleased[3] = released;
	}

    /// <summary>
    /// Buttons 0 to 5 count on their press frame, and axes count only beyond 0.3 either way.
    /// </summary>
    private bool InputIsController()
	{
		return (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.JoystickButton2) || Input.GetKeyDown(KeyCode.JoystickButton3) || Input.GetKeyDown(KeyCode.JoystickButton4) || Input.GetKeyDown(KeyCode.JoystickButton5) || Input.GetAxis("RightTrackForward") > 0.3f || Input.GetAxis("RightTrackForward") < -0.3f || Input.GetAxis("LeftTrackForward") > 0.3f || Input.GetAxis("LeftTrackForward") < -0.3f || Input.GetAxis("JoystickCamZoom") > 0.3f || Input.GetAxis("JoystickCamZoom") < -0.3f || Input.GetAxis("JoystickCamX") > 0.3f || Input.GetAxis("JoystickCamX") < -0.3f || Input.GetAxis("JoystickCamY") > 0.3f || Input.GetAxis("JoystickCamY") < -0.3f || Input.GetAxis("MenuXAlt") > 0.3f || Input.GetAxis("MenuXAlt") < -0.3f || Input.GetAxis("MenuYAlt") > 0.3f || Input.GetAxis("MenuYAlt") < -0.3f || Input.GetAxis("DPadX") > 0.3f || Input.GetAxis("DPadX") < -0.3f || Input.GetAxis("DPadY") > 0.3f || Input.GetAxis("DPadY") < -0.3f);
	}

	/// <summary>
	/// Each call steps the sheets through none, help, status, status with help, then none again; it
	/// expects UI Root/Camera/InGameGUI to hold Sheet_Status and Sheet_Help.
	/// </summary>
	private void ToggleInGameGUI()
	{
        Transform inGameGUI = GameObject.Find("UI Root").transform.Find("Camera/InGameGUI");
		if (inGameGUI)
		{
			Transform statusSheet = inGameGUI.Find("Sheet_Status");
			Transform helpSheet = inGameGUI.Find("Sheet_Help");
			bool statusShown = statusSheet.gameObject.activeInHierarchy;
			bool helpShown = helpSheet.gameObject.activeInHierarchy;
			if (statusShown)
			{
				if (helpShown)
				{
					statusSheet.gameObject.SetActive(false);
					helpSheet.gameObject.SetActive(false);
				}
				else
				{
					helpSheet.gameObject.SetActive(true);
				}
			}
			else if (helpShown)
			{
				statusSheet.gameObject.SetActive(true);
				helpSheet.gameObject.SetActive(false);
			}
			else
			{
				helpSheet.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Clearing the flag at frame end limits a vehicle selection to the rest of the frame it
	/// happened in.
	/// </summary>
	private void LateUpdate()
	{
		this.selectingVehicle = false;
	}

	/// <summary>
	/// Removes the handlers added in Start.
	/// </summary>
	public override void OnDestroy()
	{
        GameHandler.OnControlSchemeChanged -= ControlSchemeChanged;
        GameHandler.OnSelectedVehicle -= VehicleSelected;
	}

	private void VehicleSelected(GameObject vehicle)
	{
		this.selectingVehicle = true;
	}
}
