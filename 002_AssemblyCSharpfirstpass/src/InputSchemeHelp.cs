/*
 * Shows the control-help panel for the current vehicle and control scheme. Refresh builds a
 * texture path from vehicle type, size and scheme, loads it, and toggles the key-hint objects.
 * Update polls GameHandler and refreshes only when the scheme or vehicle changed and the static
 * autoUpdateScheme flag allows it. In settings mode the horizontal axis browses schemes.
 * OnChangeInputScheme opens the popup, saves AZERTY and stops auto-refresh. OnSelectInputScheme
 * commits the browsed scheme and OnCancelInputScheme restores AZERTY, and both turn auto-refresh
 * back on.
 */
using System;

public class InputSchemeHelp : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Last vehicle and scheme passed to Refresh. Update compares against them to detect changes,
	/// DoNextScheme and DoPrevScheme step from current_scheme, and OnSelectInputScheme commits it.
	/// </summary>
	private Vehicle current_vehicle;

	private ControlScheme current_scheme = ControlScheme.Controller;

	public UnityEngine.GameObject objMixedKeyboard;

	public UnityEngine.GameObject objSimpleKeyboard;

	public UnityEngine.GameObject objShovelKeys;

	public UnityEngine.GameObject objForwardBucketKeys;

	public UnityEngine.GameObject objWalkKeys;

	public UnityEngine.GameObject objExcMixedKeyboard;

	public UnityEngine.GameObject objExcSimpleKeyboard;

	public UnityEngine.GameObject objBulldozerKeys;

	public UnityEngine.GameObject objDisableOnFoot;

	public UnityEngine.GameObject objInfoHolder;

	public UnityEngine.GameObject objAzertyCheckBox;

	public UnityEngine.GameObject objExtrasKeyboard;

	public UnityEngine.GameObject objExtrasController;

	public UILabel labelExtrasKeyboardTitle;

	public UnityEngine.GameObject objInputSchemePopup;

	public UnityEngine.GameObject objOtherSettingsPopup;

	/// <summary>
	/// When set, Refresh always shows the "exc_xs" excavator image, even with no vehicle.
	/// </summary>
	public bool showLastVehicleIfOnFoot;

	/// <summary>
	/// Enables axis browsing in Update; in Start a settings instance also turns auto-refresh off.
	/// </summary>
	public bool isSettings;

	/// <summary>
	/// Horizontal axis from the previous frame, so a held stick steps the scheme only once.
	/// </summary>
	private float lastSlide;

	/// <summary>
	/// Static, so it is shared by every instance; it stays false while the scheme popup is open.
	/// </summary>
	private static bool autoUpdateScheme = true;

	private void Start()
	{
		// Each Start overwrites the shared flag, so the instance that starts last decides it.
		InputSchemeHelp.autoUpdateScheme = !this.isSettings;
	}

	private void Refresh(Vehicle vehicle, ControlScheme scheme)
	{
		Vehicle.VehicleTypes vehicleTypes = Vehicle.VehicleTypes.Excavator;
		// Picks the first active excavator, otherwise the last active vehicle found; e.g. [active
		// hauler, active excavator] sets hauler, then excavator, then breaks.
		if (!vehicle && this.showLastVehicleIfOnFoot)
		{
			Vehicle[] vehicles = UnityEngine.Object.FindObjectsOfType<Vehicle>();
			for (int i = 0; i < vehicles.Length; i++)
			{
				Vehicle candidate = vehicles[i];
				if (candidate.gameObject.activeInHierarchy)
				{
					vehicle = candidate;
					if (candidate.VehicleType == Vehicle.VehicleTypes.Excavator)
					{
						break;
					}
				}
			}
		}
		// This object also carries the UITexture that receives the image below.
		this.objDisableOnFoot.SetActive(true);
		string vehiclePart = string.Empty;
		string schemePart = string.Empty;
		if (vehicle || this.showLastVehicleIfOnFoot)
		{
			if (this.showLastVehicleIfOnFoot)
			{
				vehicleTypes = Vehicle.VehicleTypes.Excavator;
				vehiclePart = "exc_xs";
			}
			else
			{
				// Vehicle types missing from the switch add no prefix, leaving only the size.
				vehicleTypes = vehicle.VehicleType;
				switch (vehicleTypes)
				{
				case Vehicle.VehicleTypes.Excavator:
					vehiclePart += "exc_";
					break;
				case Vehicle.VehicleTypes.Bulldozer:
					vehiclePart += "bull_";
					break;
				case Vehicle.VehicleTypes.Hauler:
					vehiclePart += "haul_";
					break;
				case Vehicle.VehicleTypes.BackWheel:
					vehiclePart += "wheel_";
					break;
				}
				string size = "m";
				if (vehicle)
				{
					size = vehicle.vehicleSize;
				}
				// The size is appended unchanged; e.g. Excavator with size "xl" gives "exc_xl",
				// which the forward-bucket check below matches exactly.
				vehiclePart += size;
			}
			// Any other scheme leaves schemePart empty, so the path ends in "_".
			if (scheme == ControlScheme.Simple)
			{
				schemePart = "keyboard_s";
			}
			else if (scheme == ControlScheme.Mixed)
			{
				schemePart = "keyboard_m";
			}
			else if (scheme == ControlScheme.Controller)
			{
				schemePart = "controller_m";
			}
		}
		else
		{
			// On foot, Simple and Mixed share the single "keyboard" walk image.
			vehiclePart = "walk";
			if (scheme == ControlScheme.Simple || scheme == ControlScheme.Mixed)
			{
				schemePart = "keyboard";
			}
			else if (scheme == ControlScheme.Controller)
			{
				schemePart = "controller";
			}
		}
		UITexture controlsImage = this.objDisableOnFoot.GetComponent<UITexture>();
		// Example: Excavator "s" with Mixed loads "Interface/GUI_v2/controls_exc_s_keyboard_m". A
		// missing resource loads null and leaves the image empty.
		UnityEngine.Texture mainTexture = UnityEngine.Resources.Load<UnityEngine.Texture>(string.Concat(new string[]
		{
			"Interface/GUI_v2/controls_",
			vehiclePart,
			"_",
			schemePart
		}));
		controlsImage.mainTexture = mainTexture;
		// "exc" matches every excavator size, so these hints ignore size.
		this.objMixedKeyboard.SetActive(scheme == ControlScheme.Mixed && (vehiclePart.Contains("exc") || vehiclePart.Contains("bull")));
		this.objSimpleKeyboard.SetActive(scheme == ControlScheme.Simple && vehiclePart.Contains("exc"));
		this.objExcMixedKeyboard.SetActive(scheme == ControlScheme.Mixed && vehiclePart.Contains("exc"));
		this.objExcSimpleKeyboard.SetActive(scheme == ControlScheme.Simple && vehiclePart.Contains("exc"));
		bool isKeyboard = scheme == ControlScheme.Mixed || scheme == ControlScheme.Simple;
		this.objBulldozerKeys.SetActive(isKeyboard && (vehiclePart.Contains("bull") || vehiclePart.Contains("wheel")));
		// Exact matches: only sizes xs and s get shovel keys, only xl gets forward-bucket keys,
		// and e.g. "exc_m" gets neither.
		bool hasShovelKeys = vehiclePart == "exc_xs" || vehiclePart == "exc_s" || vehiclePart.Contains("haul");
		this.objShovelKeys.SetActive(hasShovelKeys && isKeyboard);
		bool hasForwardBucketKeys = vehiclePart == "exc_xl";
		this.objForwardBucketKeys.SetActive(hasForwardBucketKeys && isKeyboard);
		// These objects are optional and skipped when unassigned; the unguarded ones above must be
		// assigned or SetActive throws.
		if (this.objWalkKeys)
		{
			this.objWalkKeys.SetActive(vehiclePart == "walk" && scheme != ControlScheme.Controller);
		}
		if (this.objInfoHolder)
		{
			this.objInfoHolder.SetActive(!Singleton<GameGUI>.Instance.SandboxLevel);
		}
		if (this.objAzertyCheckBox)
		{
			this.objAzertyCheckBox.SetActive(isKeyboard);
		}
		if (this.objExtrasKeyboard)
		{
			this.objExtrasKeyboard.SetActive(isKeyboard);
			if (isKeyboard)
			{
				// Any keyboard scheme other than Simple uses the "settings_input_scheme_mixed"
				// title.
				this.labelExtrasKeyboardTitle.text = Singleton<GameState>.Instance.TranslateString("settings_input_scheme_" + ((scheme != ControlScheme.Simple) ? "mixed" : "simple"));
			}
		}
		if (this.objExtrasController)
		{
			this.objExtrasController.SetActive(!isKeyboard);
		}
		// The checkbox children mirror InputHandler.AZERTY and are skipped when the path finds
		// nothing.
		UnityEngine.Transform checkboxOff = base.transform.Find("CheckboxToggle/CheckboxOff");
		if (checkboxOff)
		{
			checkboxOff.gameObject.SetActive(!Singleton<InputHandler>.Instance.AZERTY);
		}
		UnityEngine.Transform checkboxOn = base.transform.Find("CheckboxToggle/CheckboxOn");
		if (checkboxOn)
		{
			checkboxOn.gameObject.SetActive(Singleton<InputHandler>.Instance.AZERTY);
		}
		UnityEngine.Transform selectButton = base.transform.parent.Find("btn_Select");
		if (selectButton)
		{
			// Shown only when the browsed scheme is a keyboard one and the applied GameHandler
			// scheme is not Controller.
			selectButton.gameObject.SetActive(isKeyboard && Singleton<GameHandler>.Instance.controlScheme != ControlScheme.Controller);
		}
		// Recording both lets Update skip further refreshes until something changes.
		this.current_scheme = scheme;
		this.current_vehicle = vehicle;
	}

	private Vehicle GetCurrentVehicle()
	{
		UnityEngine.GameObject currentActor = Singleton<GameHandler>.Instance.GetCurrentActor();
		Vehicle vehicle = null;
		if (currentActor)
		{
			vehicle = currentActor.GetComponent<Vehicle>();
		}
		// Falling back to the last shown vehicle while on foot keeps Update from seeing a change
		// on every frame.
		if (vehicle == null && this.showLastVehicleIfOnFoot)
		{
			vehicle = this.current_vehicle;
		}
		return vehicle;
	}

	private void Update()
	{
		Vehicle currentVehicle = this.GetCurrentVehicle();
		ControlScheme controlScheme = Singleton<GameHandler>.Instance.controlScheme;
		if (controlScheme != this.current_scheme || currentVehicle != this.current_vehicle)
		{
			// While the popup is open this stays off, so the browsed scheme is not overwritten by
			// GameHandler's.
			if (InputSchemeHelp.autoUpdateScheme)
			{
				this.Refresh(currentVehicle, controlScheme);
			}
		}
		if (this.isSettings)
		{
			float axis = UnityEngine.Input.GetAxis("Horizontal");
			// A step happens only on the frame the axis leaves exactly zero. It passes false, so
			// GameHandler is unchanged until the player selects.
			if (this.lastSlide == 0f)
			{
				if (axis > 0f)
				{
					this.DoNextScheme(false);
				}
				if (axis < 0f)
				{
					this.DoPrevScheme(false);
				}
			}
			this.lastSlide = axis;
		}
		// Joystick button 3 clicks every active AZERTY checkbox setting under this object.
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.JoystickButton3))
		{
			SettingUpdates[] settingControls = base.GetComponentsInChildren<SettingUpdates>();
			foreach (SettingUpdates settingUpdates in settingControls)
			{
				if (settingUpdates.typeOfSetting == SettingUpdates.TypeOfSetting.AzertyCheckBox && settingUpdates.gameObject.activeSelf)
				{
					settingUpdates.OnGuiClick();
				}
			}
		}
	}

	private void OnEnable()
	{
		if (InputSchemeHelp.autoUpdateScheme)
		{
			// Reloads the saved "setting_azerty" value (nonzero means on) before Refresh, so the
			// checkbox matches.
			Singleton<InputHandler>.Instance.AZERTY = (Singleton<GameState>.Instance.GetKeyInt("setting_azerty") != 0);
			Vehicle currentVehicle = this.GetCurrentVehicle();
			ControlScheme controlScheme = Singleton<GameHandler>.Instance.controlScheme;
			this.Refresh(currentVehicle, controlScheme);
		}
		// A stick already held when the panel is enabled triggers one step on the first Update.
		this.lastSlide = 0f;
	}

	public void OnChangeInputScheme()
	{
		this.objInputSchemePopup.SetActive(true);
		this.objOtherSettingsPopup.SetActive(false);
		// Recorded here, not on each browse, so OnCancelInputScheme can restore the AZERTY value
		// that was in effect before the popup changed it.
		SettingUpdates.azertyInitialValue = Singleton<InputHandler>.Instance.AZERTY;
		// Stops Update from replacing the browsed scheme with GameHandler's while the popup is
		// open.
		InputSchemeHelp.autoUpdateScheme = false;
		this.Refresh(this.GetCurrentVehicle(), Singleton<GameHandler>.Instance.controlScheme);
	}

	public void OnCancelInputScheme()
	{
		// The scheme is not written back; with auto-refresh on again, Update sees current_scheme
		// differ from GameHandler's and redraws it.
		Singleton<InputHandler>.Instance.AZERTY = SettingUpdates.azertyInitialValue;
		this.objInputSchemePopup.SetActive(false);
		this.objOtherSettingsPopup.SetActive(true);
		InputSchemeHelp.autoUpdateScheme = true;
	}

	public void OnSelectInputScheme()
	{
		Singleton<GameHandler>.Instance.controlScheme = this.current_scheme;
		if (this.current_scheme == ControlScheme.Mixed || this.current_scheme == ControlScheme.Simple)
		{
			// Only keyboard schemes are stored here, so choosing Controller keeps the last
			// keyboard choice.
			Singleton<GameHandler>.Instance.selectedControlScheme = this.current_scheme;
		}
		this.objInputSchemePopup.SetActive(false);
		this.objOtherSettingsPopup.SetActive(true);
		InputSchemeHelp.autoUpdateScheme = true;
	}

	public void DoPrevScheme(bool apply)
	{
		// Backward cycle: Controller to Mixed to Simple, then to Controller if a joystick is
		// listed, otherwise back to Mixed.
		switch (this.current_scheme)
		{
		case ControlScheme.Simple:
			if (UnityEngine.Input.GetJoystickNames() == null || UnityEngine.Input.GetJoystickNames().Length == 0)
			{
				this.current_scheme = ControlScheme.Mixed;
			}
			else
			{
				this.current_scheme = ControlScheme.Controller;
			}
			this.Refresh(this.GetCurrentVehicle(), this.current_scheme);
			break;
		case ControlScheme.Mixed:
			this.current_scheme = ControlScheme.Simple;
			this.Refresh(this.GetCurrentVehicle(), this.current_scheme);
			break;
		case ControlScheme.Controller:
			this.current_scheme = ControlScheme.Mixed;
			this.Refresh(this.GetCurrentVehicle(), this.current_scheme);
			break;
		}
		// Only the button handlers pass true; axis browsing leaves GameHandler unchanged.
		if (apply)
		{
			Singleton<GameHandler>.Instance.controlScheme = this.current_scheme;
		}
	}

	public void OnPrevScheme()
	{
		this.DoPrevScheme(true);
	}

	public void DoNextScheme(bool apply)
	{
		// Forward cycle: Simple to Mixed, then to Controller if a joystick is listed, otherwise
		// Simple; Controller goes to Simple.
		switch (this.current_scheme)
		{
		case ControlScheme.Simple:
			this.current_scheme = ControlScheme.Mixed;
			this.Refresh(this.GetCurrentVehicle(), this.current_scheme);
			break;
		case ControlScheme.Mixed:
			if (UnityEngine.Input.GetJoystickNames() == null || UnityEngine.Input.GetJoystickNames().Length == 0)
			{
				this.current_scheme = ControlScheme.Simple;
			}
			else
			{
				this.current_scheme = ControlScheme.Controller;
			}
			this.Refresh(this.GetCurrentVehicle(), this.current_scheme);
			break;
		case ControlScheme.Controller:
			this.current_scheme = ControlScheme.Simple;
			this.Refresh(this.GetCurrentVehicle(), this.current_scheme);
			break;
		}
		if (apply)
		{
			Singleton<GameHandler>.Instance.controlScheme = this.current_scheme;
		}
	}

	public void OnNextScheme()
	{
		this.DoNextScheme(true);
	}
}
