/*
 * Runs a tutorial for the loaded scene. A static table maps scene names to ordered lists of steps;
 * each step has an enter condition, an exit condition, an optional target object name, a
 * threshold, a vehicle-block flag, an optional control key and localization keys. Start takes the
 * scene's list and finds the tutorial window, its labels, the quit button and the player's Actor.
 * Each frame Update shows the current step once its enter condition holds, then hides it and moves
 * on once its exit condition holds. While a blocking step is shown, the player may not enter
 * vehicles. F8 or either of two joystick buttons turns the whole tutorial off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialController : Singleton<TutorialController>
{
    /// <summary>
    /// The loaded scene's list from tutorialTable, read only by index. It stays null when the scene
    /// has no entry, and Update then returns at once.
    /// </summary>
    private List<TutorialStep> steps;
    /// <summary>
    /// Index of the step whose conditions are checked. Only Hide advances it, and reaching
    /// steps.Count ends the tutorial.
    /// </summary>
    private int evaluationIndex;
    /// <summary>
    /// Index of the last step shown. Display sets it to evaluationIndex, so the enter condition is
    /// no longer checked and the step is not redrawn every frame.
    /// </summary>
    private int displayIndex;
    /// <summary>
    /// Cleared at the top of each Update and set when a ContinueKey check takes the key press. This
    /// way one press cannot satisfy both the enter and the exit condition checked in the same
    /// frame.
    /// </summary>
    private bool returnPressedThisFrame;

    /// <summary>
    /// These three public references are replaced in Start when the matching objects are found
    /// under UI Root; otherwise the assigned values are kept.
    /// </summary>
    public GameObject tutorialWindow;
    public UILabel label;
    public UILabel continueLabel;
    /// <summary>
    /// The player's Actor. Blocking steps clear its AllowedToEnter, and Hide, the quit key and
    /// OnDestroy set it back.
    /// </summary>
    private Actor actor;
    /// <summary>
    /// Pause-menu button. It is shown while a tutorial runs and hidden when the scene has none or
    /// the quit key is pressed.
    /// </summary>
    private GameObject quitTutorial;
    private UISprite hideTutorial;

    /// <summary>
    /// The two sprite names hideTutorial switches between, depending on whether the control scheme
    /// is Controller.
    /// </summary>
    private string KeyboardHideTutorial = "icon_tutorial_toggle_keys";
    private string ControllerHideTutorial = "icon_tutorial_toggle_controller";

    /// <summary>
    /// Keyed by Application.loadedLevelName, and each list runs in order. float.MinValue is used
    /// where neither condition reads the threshold. Dig and Dump thresholds must be exceeded, while
    /// a FillVehicle threshold is a bed fraction that must be reached, so 1f means full. A step
    /// with several localization keys uses the first as a format string and the rest as its
    /// arguments.
    /// </summary>
    static Dictionary<string, List<TutorialStep>> tutorialTable = new Dictionary<string, List<TutorialStep>>
    {
        { "MISSION_S1", new List<TutorialStep>() // Excavator
            {
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, false, null, new string[] { "tutorial_excavator_1", "title", string.Empty }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, false, null, new string[] { "tutorial_excavator_2" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, false, null, new string[] { "tutorial_excavator_3" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, false, null, new string[] { "tutorial_excavator_4" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "XSmall_Excavator_Root", float.MinValue, false, true, "controls_enter", new string[] { "tutorial_excavator_5" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_excavator_7" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.Dig, "_DigRestriction", 1f, false, false, null, new string[] { "tutorial_excavator_8" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.Dump, "DumpCounter", 0.1f, false, false, null, new string[] { "tutorial_excavator_9" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.Dig, "_DigRestriction", 20f, false, false, null, new string[] { "tutorial_excavator_10" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.Dig, "_DigRestriction", 55f, false, false, null, new string[] { "tutorial_excavator_11" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.Dig, "_DigRestriction", 75f, false, false, null, new string[] { "tutorial_excavator_12" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.FinishJob, null, float.MinValue, false, false, null, new string[] { "tutorial_excavator_13" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_excavator_14" }),
            }
        },
        { "MISSION_S2", new List<TutorialStep>() // Excavator
            {
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, true, "controls_f8", new string[] { "tutorial_buckets_1" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, false, null, new string[] { "tutorial_buckets_2" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.DetachBucket, "XSmall_General_Bucket", float.MinValue, false, true, "controls_f9", new string[] { "tutorial_buckets_3" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.AttachBucket, "XSmall_Wide_Bucket", float.MinValue, false, false, null, new string[] { "tutorial_buckets_4" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_buckets_5" }),
				new TutorialStep(TutorialEvent.Dig, TutorialEvent.FinishJob, "DigRestriction", 75f, false, true, "controls_f9", new string[] { "tutorial_buckets_6" }),
            }
        },
        { "MISSION_S4", new List<TutorialStep>() // Bulldozer
            {
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, true, "controls_f8", new string[] { "tutorial_bulldozer_1_alt" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "Small_Bulldozer", float.MinValue, false, false, null, new string[] { "tutorial_bulldozer_2" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_bulldozer_3" }),
				new TutorialStep(TutorialEvent.Allways, TutorialEvent.Dig, "BarrelDestinationArea", 75f, false, false, null, new string[] { "tutorial_bulldozer_4_alt" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.FinishJob, null, float.MinValue, false, false, "controls_space", new string[] { "tutorial_bulldozer_5_alt" }),
            }
        },
        { "MISSION_S7", new List<TutorialStep>() // Bulldozer
            {
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, true, "controls_f8", new string[] { "tutorial_bulldozer_1" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "Small_Bulldozer", float.MinValue, false, false, null, new string[] { "tutorial_bulldozer_2_alt" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_bulldozer_3" }),
				new TutorialStep(TutorialEvent.Allways, TutorialEvent.Tidyness, null, 75f, false, false, null, new string[] { "tutorial_bulldozer_4" }),
				new TutorialStep(TutorialEvent.Allways, TutorialEvent.FinishJob, null, float.MinValue, false, false, "controls_space", new string[] { "tutorial_bulldozer_5" }), 
			}
        },
        { "MISSION_M2", new List<TutorialStep>() // Excavator and Truck
            {
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, true, "controls_f8", new string[] { "tutorial_exc_truck_1" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "HaulTruck_Medium_Root", float.MinValue, false, false, null, new string[] { "tutorial_exc_truck_2" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_exc_truck_3" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_exc_truck_4" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.FillVehicle, "HaulTruck_Medium_Root", 1f, false, false, null, new string[] { "tutorial_exc_truck_5" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "HaulTruck_Medium_Root", float.MinValue, false, true, "controls_enter", new string[] { "tutorial_exc_truck_6" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EmptyVehicle, "HaulTruck_Medium_Root", float.MinValue, false, false, null, new string[] { "tutorial_exc_truck_7" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "Medium_Excavator_Root", float.MinValue, false, false, null, new string[] { "tutorial_exc_truck_8" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.FinishJob, null, float.MinValue, false, false, null, new string[] { "tutorial_exc_truck_9" }),
            }
        },
        { "MISSION_M4", new List<TutorialStep>() // Loader and Truck
            {
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, true, true, "controls_f8", new string[] { "tutorial_loader_truck_1" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "WheelLoader_Small_Root", float.MinValue, false, false, null, new string[] { "tutorial_loader_truck_2" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.ContinueKey, null, float.MinValue, false, false, null, new string[] { "tutorial_loader_truck_3" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.FillVehicle, "HaulTruck_Medium_Root", 1f, false, false, null, new string[] { "tutorial_loader_truck_6" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "HaulTruck_Medium_Root", float.MinValue, false, true, "controls_enter", new string[] { "tutorial_loader_truck_8" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EmptyVehicle, "HaulTruck_Medium_Root", float.MinValue, false, true, null, new string[] { "tutorial_loader_truck_9" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.EnterVehicle, "WheelLoader_Small_Root", float.MinValue, false, false, null, new string[] { "tutorial_loader_truck_10" }),
                new TutorialStep(TutorialEvent.Allways, TutorialEvent.FinishJob, null, float.MinValue, false, false, null, new string[] { "tutorial_loader_truck_11" }),
            }
        },
    };

    // Use this for initialization
    void Start()
    {
        // The tutorial belongs to its scene and ends with it, as the window it shows does.
        dontDestroyOnLoad = false;
        // displayIndex starts at -1, below evaluationIndex 0, so step 0 can be displayed on the
        // first Update.
        evaluationIndex = 0;
        displayIndex = evaluationIndex - 1;

        // Subscribes to a static event so the continue label follows the control scheme. OnDestroy
        // unsubscribes, so the event does not keep calling a destroyed controller.
        GameHandler.OnControlSchemeChanged += ControlSchemeChanged;

        returnPressedThisFrame = false;
        quitTutorial = null;
        GameObject uiRoot = GameObject.Find("UI Root");
        if(uiRoot)
        {
            // These paths are relative to UI Root. The hide icon's sprite is set once here and
            // then refreshed every Update.
            Transform tutorialButtonParent = uiRoot.transform.Find("Camera/PauseGame/Background/btn_QuitTutorial");
            quitTutorial = tutorialButtonParent.gameObject;

            Transform iconHide = uiRoot.transform.Find("Camera/Tutorial/Background/iconHide");
            hideTutorial = iconHide.gameObject.GetComponent<UISprite>();
            hideTutorial.spriteName = (Singleton<GameHandler>.Instance.controlScheme == ControlScheme.Controller) ? ControllerHideTutorial : KeyboardHideTutorial;
        }

        // With no table entry the error is logged, the quit button is hidden and Start returns
        // with steps still null. Update then does nothing until the deferred Destroy takes effect
        // and OnDestroy runs.
        if (!tutorialTable.ContainsKey(Application.loadedLevelName))
        {
            Debug.LogError("Level " + Application.loadedLevelName + " not in tutorial list");
            Destroy(gameObject);
            if (quitTutorial)
            {
                quitTutorial.SetActive(false);
            }
            return;
        }

        steps = tutorialTable[Application.loadedLevelName];

        // The window is looked up only after the scene is known to have a tutorial, and it
        // replaces the inspector value only when found.
        if(uiRoot)
        {
            Transform tutorialParent = uiRoot.transform.Find("Camera/Tutorial");
            if (tutorialParent)
            {
                tutorialWindow = tutorialParent.gameObject;
            }
        }

        if(tutorialWindow)
        {
            // Both labels are looked up relative to the window. Without a window they keep their
            // assigned values, and Display skips any that are missing.
            Transform labelParent = tutorialWindow.transform.Find("Background/Label");
            label = labelParent.GetComponent<UILabel>();

            Transform continueButtonParent = tutorialWindow.transform.Find("Background/ContinueLabel");
            continueLabel = continueButtonParent.GetComponent<UILabel>();
        }
        else
        {
            Debug.LogError("Unable to find 'Tutorial' object");
        }

        // With no object tagged Player, actor stays null and vehicle blocking is skipped
        // throughout.
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if(player)
        {
            actor = player.GetComponent<Actor>();
        }

        if(quitTutorial)
        {
            quitTutorial.SetActive(true);
        }
    }

    void Update()
    {
        // Cleared before any condition is checked, so the continue-key guard covers one frame
        // only.
        returnPressedThisFrame = false;

        // This covers both a scene without a tutorial and a tutorial that has run past its last
        // step.
        if(steps == null || evaluationIndex >= steps.Count)
        {
            return;
        }

        // The enter condition is only checked until the current step has been displayed once.
        if(displayIndex < evaluationIndex && EvaluateCondition(steps[evaluationIndex].enterCondition))
        {
            Display();
        }

        // The exit condition is checked every frame, even before the step has been shown. For
        // example, with enter Allways and exit ContinueKey, step 0 is displayed on the first
        // frame. Pressing U hides it and sets evaluationIndex to 1, and the next frame displays
        // step 1 because displayIndex 0 is below 1.
        if(EvaluateCondition(steps[evaluationIndex].exitCondition))
        {
            Hide();
        }

        // Deactivating the object stops Update but does not run OnDestroy. That is why this branch
        // restores AllowedToEnter and hides the window and quit button itself.
        if (Input.GetKeyDown(KeyCode.F8) || Input.GetKeyDown(KeyCode.JoystickButton8) || Input.GetKeyDown(KeyCode.JoystickButton11))
        {
            gameObject.SetActive(false);

            if (actor)
            {
                actor.AllowedToEnter = true;
            }
            if (tutorialWindow)
            {
                tutorialWindow.SetActive(false);
            }

            if (quitTutorial)
            {
                quitTutorial.SetActive(false);
            }
        }

        if (hideTutorial)
        {
			// Refreshed every frame so a control-scheme change shows at once.
			hideTutorial.spriteName = (Singleton<GameHandler>.Instance.controlScheme == ControlScheme.Controller) ? ControllerHideTutorial : KeyboardHideTutorial;
        }
    }

    /// <summary>
    /// Both the enter and the exit check read the current step's target and threshold, so the two
    /// conditions share them. In MISSION_S2's last step, the step appears once the DigRestriction
    /// target's progress passes 75, and it hides when the job finishes.
    /// </summary>
    bool EvaluateCondition(TutorialEvent e)
    {
        GameObject targetObject = null;
        // The target is looked up by name on every call. A missing target is logged each time and
        // leaves targetObject null.
        if(steps[evaluationIndex].targetName != null)
        {
            targetObject = GameObject.Find(steps[evaluationIndex].targetName);
            if(!targetObject)
            {
                Debug.LogError("Couldn't find tutorial target object '" + steps[evaluationIndex].targetName + "' for tutorial step " + evaluationIndex);
            }
        }

        switch(e)
        {
            case TutorialEvent.Allways:
            {
                return true;
            }
            case TutorialEvent.ContinueKey:
            {
                if(!returnPressedThisFrame)
                {
                    // GetKeyDown is true only on the frame the key goes down, so holding U does
                    // not skip several steps.
                    if (Input.GetKeyDown(KeyCode.U) || Input.GetKeyDown(KeyCode.JoystickButton4) || Input.GetKeyDown(KeyCode.JoystickButton13))
                    {
                        returnPressedThisFrame = true;
                        return true;
                    }
                }            
                return false;
            }
            case TutorialEvent.EnterVehicle:
            {
                // The component may sit on the target or on a child. The condition holds while the
                // vehicle's driver object is active.
                Vehicle vehicle = targetObject.GetComponent<Vehicle>() ?? targetObject.GetComponentInChildren<Vehicle>();
                if (vehicle != null)
                {
                    return vehicle.driver.activeSelf;
                }
                else
                {
                    Debug.LogError("Condition object or child for tutorial step " + evaluationIndex + " must be of type Vehicle");
                    // A wrong target type ends the step rather than leaving it waiting forever.
                    return true;
                }
            }
            case TutorialEvent.FillBucket:
            case TutorialEvent.Dig:
            {
                // Progress is read from GameState at the target's subtask index and must be
                // strictly greater than the threshold. With 20f, progress of exactly 20 does not
                // pass.
                if (targetObject && targetObject.GetComponent<DigRestriction>())
                {
					DigRestriction dr = targetObject.GetComponent<DigRestriction>();

					if (Singleton<GameState>.Instance.task_progress[dr.subtask] > steps[evaluationIndex].conditionValue)
                    {
                        return true;
                    }
                }
                else if (targetObject && targetObject.GetComponent<CollectionMissionScript>())
                {
                    var cms = targetObject.GetComponent<CollectionMissionScript>();
					if (Singleton<GameState>.Instance.task_progress[cms.subtask] > steps[evaluationIndex].conditionValue)
					{
						return true;
					}
				}
                else
                {
                    Debug.LogError("Condition object for tutorial step " + evaluationIndex + " must be of type DigRestriction");
                    // Prevent infinite waiting if we find a type error because no objects would match this
                    return true;
                }
                return false;
            }
            case TutorialEvent.Dump:
            {
                DumpCounter dumpCounter = targetObject.GetComponent<DumpCounter>();
                // This needs an amount strictly above the threshold. With 0.1f, any dump larger
                // than 0.1 passes.
                if(dumpCounter != null && dumpCounter.GetAmount() > steps[evaluationIndex].conditionValue)
                {
                    return true;
                }
                return false;
            }
            case TutorialEvent.FillVehicle:
            {
                Vehicle vehicle = targetObject.GetComponent<Vehicle>() ?? targetObject.GetComponentInChildren<Vehicle>();
                // Unlike EnterVehicle, a target without a Vehicle makes this wait instead of
                // passing.
                if(vehicle == null)
                {
                    return false;
                }
                MeshDepositor vehicleBed = vehicle.GetComponent<MeshDepositor>();
                // The loaded amount is divided by bed capacity and compared with >=. With a
                // threshold of 1f, the bed must be at least full.
                if(vehicleBed != null && (vehicleBed.GetLoadedAmount() / vehicleBed.bedCapacity) >= steps[evaluationIndex].conditionValue)
                {
                    return true;
                }
                return false;
            }
            case TutorialEvent.EmptyVehicle:
            {
                Vehicle vehicle = targetObject.GetComponent<Vehicle>() ?? targetObject.GetComponentInChildren<Vehicle>();
                if(vehicle == null)
                {
                    return false;
                }
                MeshDepositor vehicleBed = vehicle.GetComponent<MeshDepositor>();
                // Only an exact zero load counts as empty.
                if(vehicleBed != null && vehicleBed.GetLoadedAmount() == 0f)
                {
                    return true;
                }
                return false;
            }
            case TutorialEvent.FinishJob:
            {
                // Uses the first AppearDisappear found in the scene. The job counts as finished
                // while its Apear object is active.
                AppearDisappear success = FindObjectOfType<AppearDisappear>();
                if (success && success.Apear)
                {
                    return success.Apear.activeSelf;
                }
                return false;
            }
			case TutorialEvent.Tidyness:
			{
				// Reads subtask 0 whatever the target, which is why MISSION_S7's Tidyness step
				// names none.
				return Singleton<GameState>.Instance.task_progress[0] > steps[evaluationIndex].conditionValue;
			}
			case TutorialEvent.AttachBucket:
			{
				// Holds once the bucket on the target reports it is attached. DetachBucket below
				// is the reverse.
				Bucket bucket = targetObject.GetComponent<Bucket>();
				if(bucket != null && bucket.IsAttached())
				{
					return true;
				}
				return false;
			}
			case TutorialEvent.DetachBucket:
			{
				Bucket bucket = targetObject.GetComponent<Bucket>();
				if(bucket != null && !bucket.IsAttached())
				{
					return true;
				}
				return false;
			}
        }
        // Any event without a case above never holds, so a step using one as its exit condition
        // never advances.
        return false;
    }

    /// <summary>
    /// Maps an exit condition to the localization key shown in the continue label. Allways,
    /// Tidyness and any unlisted event get an empty key.
    /// </summary>
    string GetKeyForCondition(TutorialEvent e)
    {
        switch(e)
        {
            case TutorialEvent.AttachBucket:        { return "tutorial_equip_bucket"; }
            case TutorialEvent.FinishJob:           { return "tutorial_finish_job"; }
            case TutorialEvent.ContinueKey:         { return "tutorial_continue"; }
            case TutorialEvent.DetachBucket:        { return "tutorial_drop_bucket"; }
            case TutorialEvent.Dig:                 { return "tutorial_keep_on"; }
            case TutorialEvent.FillBucket:          { return "tutorial_fill_bucket"; }
            case TutorialEvent.Dump:                { return "tutorial_haul_dirt"; }
            case TutorialEvent.EnterVehicle:        { return "tutorial_enter_vehicle"; }
            case TutorialEvent.EmptyVehicle:        { return "tutorial_move_vehicle"; }
            default: return string.Empty;
        }
    }

    string GetContinueString(TutorialEvent e)
    {
        // This is built from the current step's exit condition. For ContinueKey, the localized
        // text is used as a format and {0} is filled with the localized name of the continue
        // button for the active scheme.
        string withoutFormat = Localization.Get(GetKeyForCondition(steps[evaluationIndex].exitCondition));
        if (steps[evaluationIndex].exitCondition == TutorialEvent.ContinueKey)
        {
            if (Singleton<GameHandler>.Instance.controlScheme == ControlScheme.Controller)
            {
                withoutFormat = string.Format(withoutFormat, Localization.Get("controls_controller_lb"));
            }
            else
            {
                withoutFormat = string.Format(withoutFormat, Localization.Get("controls_u"));
            }
        }

        return withoutFormat;
    }
    
    /// <summary>
    /// Redraws the current step in the new language; this also reapplies the vehicle block. Past the
    /// last step there is none to redraw.
    /// </summary>
    public void LanguageChanged()
    {
        if(evaluationIndex < steps.Count)
            Display();
    }

    void Display()
    {
        if(tutorialWindow)
        {
            tutorialWindow.SetActive(true);
        }

        if(label)
        {
            Debug.Log("display index " + evaluationIndex + "(" + steps[evaluationIndex].localizationKey[0] + ")");
            // The first key's text acts as a format string and every later key is localized as one
            // argument. A step with three keys fills {0} and {1}, while a step with one key shows
            // its text unchanged.
            string localized = Localization.Get(steps[evaluationIndex].localizationKey[0]);
            string[] additionalFormat = new string[steps[evaluationIndex].localizationKey.Length - 1];
            for(int i = 1; i < steps[evaluationIndex].localizationKey.Length; i++)
            {
                additionalFormat[i-1] = Localization.Get(steps[evaluationIndex].localizationKey[i]);
            }
            label.text = (additionalFormat.Length > 0) ? string.Format(localized, additionalFormat) : localized;
        }

        if(continueLabel)
        {
            // The result of GetContinueString is passed through Localization.Get once more before
            // being shown.
            continueLabel.text = Localization.Get(GetContinueString(steps[evaluationIndex].exitCondition));
        }

        // A second string.Format fills {0} in the label with the control's name. On a controller,
        // only the four listed controls are mapped to pad names and any other control gives empty
        // text. On the keyboard, the control key itself is localized.
        if(steps[evaluationIndex].control != null)
        {
            string controlLabelText = string.Empty;
            if (Singleton<GameHandler>.Instance.controlScheme == ControlScheme.Controller)
            {
                if (steps[evaluationIndex].control == "controls_enter")
                {
                    controlLabelText = Localization.Get("controls_controller_a");
                }
                else if (steps[evaluationIndex].control == "controls_space")
                {
                    controlLabelText = Localization.Get("controls_controller_x");
                }
                else if (steps[evaluationIndex].control == "controls_f9")
                {
                    controlLabelText = Localization.Get("controls_controller_b_dpad_down");
                }
                else if (steps[evaluationIndex].control == "controls_f8")
                {
                    controlLabelText = Localization.Get("controls_controller_press_left_thumbstick");
                }

            }
            else
            {
                controlLabelText = Localization.Get(steps[evaluationIndex].control);
            }
            if (label)
            {
                label.text = string.Format(label.text, controlLabelText);
            }
        }

        // The block is applied here and lifted in Hide, on the quit key or in OnDestroy.
        if(steps[evaluationIndex].blockVehicles && actor)
        {
            actor.AllowedToEnter = false;
        }

        // Marks the step as shown so Update stops checking its enter condition.
        displayIndex = evaluationIndex;
    }

    void Hide()
    {
        if(tutorialWindow)
        {
            tutorialWindow.SetActive(false);
        }

        // The block is released only when no blocking step follows, so two blocking steps in a row
        // never open a gap for entering vehicles. After the last step, the block is always
        // released.
        if(steps[evaluationIndex].blockVehicles)
        {
            if(!((evaluationIndex + 1) < steps.Count) || !steps[evaluationIndex+1].blockVehicles)
            {
                if(actor)
                {
                    actor.AllowedToEnter = true;
                }
            }
        }

        // Advancing makes displayIndex fall behind, so the next step's enter condition is checked
        // from the next frame.
        evaluationIndex++;
    }

    void ControlSchemeChanged(ControlScheme scheme)
    {
        // The bounds check skips the refresh once every step has run.
        if(continueLabel && evaluationIndex < steps.Count)
        {
            continueLabel.text = Localization.Get(GetContinueString(steps[evaluationIndex].exitCondition));
        }
    }

    void OnDestroy()
    {
        // Runs on any destruction, including the one Start requests for a scene without a
        // tutorial. It hides the window and lifts any vehicle block left by an unfinished step.
        if(tutorialWindow)
        {
            tutorialWindow.SetActive(false);
        }
        
        if (actor)
        {
            actor.AllowedToEnter = true;
        }

        GameHandler.OnControlSchemeChanged -= ControlSchemeChanged;
    }
}
