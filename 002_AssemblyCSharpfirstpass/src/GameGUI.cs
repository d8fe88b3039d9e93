/*
 * Drives the game's menu and in-game GUI as a persistent singleton that also loads the tool and
 * mission tables and starts every scene load. Three public state fields (background, forground,
 * popup) are the only requests other code makes; each Update, the matching Swap method compares a
 * field with its last* copy and, when they differ, turns on one entry of BackGuiElements,
 * FrontGuiElements or PopupGuiElements. Turning on a foreground screen pauses the game by setting
 * Time.timeScale near zero, and clearing it restores the scale and re-locks the cursor. Scene
 * loads run through AsyncLoadLevel, and Update treats a load as finished once the loaded scene
 * name matches LevelToLoad and the coroutine has ended.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class GameGUI : Singleton<GameGUI>
{
    public bool SandboxLevel { get; set; }

	private bool HiddenGUI;
	public TextAsset db_tools;
    public TextAsset db_jobs;
    public List<Mission> Missions = new List<Mission> ();
	public List<DiggerTool> tools = new List<DiggerTool> ();
	/// <summary>
	/// Star thresholds indexed by the current HomeBaseStage; AddStarsToProfile reads indices 0 to
	/// 3, so the array needs at least four entries.
	/// </summary>
	public int[] StarsRecruiredToEnterLevels;
	public Transform[] playerCards;
	
	/// <summary>
	/// Scene name of the last requested load; Update compares it with the loaded scene name to
	/// detect that loading has finished.
	/// </summary>
	string LevelToLoad = string.Empty;
    /// <summary>
    /// True while a job, the home base or a sandbox scene is being played; it gates the subtask
    /// checkmarks, the play clock and the Space-to-finish input.
    /// </summary>
    bool InGame = false;
	
	/// <summary>
	/// Each value except NONE maps to a fixed index in BackGuiElements, set in BackgroundGUISwap
	/// (MainMenu 0, Map 1, IngameGUI 2, Homebase 3).
	/// </summary>
	public enum BackgroundGUI
    {
		NONE,
		MainMenu,
		Map,
		IngameGUI,
		Homebase
	}
	
	/// <summary>
	/// Values map to FrontGuiElements indices in ForgroundGUISwap; the pause variants share indices
	/// 0, 11 and 13, and PauseMenuGarage has no case there.
	/// </summary>
	public enum ForgroundGUI
    {
		NONE,
		PauseMenu,
		SelectProfile,
		CreateProfile,
		Loading,
		JobBreafing,
		JobCompleate,
		Settings,
		Sandbox,
		HelpMenu,
		ConfirmQuitJob,
		ConfirmRestartJob,
		PauseMenuSandbox,
		Credits,
		PauseMenuGarage
	}

	/// <summary>
	/// Values with a case in PopupGUISwap map to PopupGuiElements indices 2 to 6; EnterVehicle and
	/// ResetVehicle only update lastPopup and show nothing.
	/// </summary>
	public enum PopupGUI
    {
		NONE,
		EnterVehicle,
		ResetVehicle,
		ConfirmDeleteProfile,
		PopupFadeInObjects,
		DumpTruckIsFull,
		GameHasBeenSaved,
		HomeBaseUpgraded
	}

	public UIButton pivotDeleteButton;
	public BackgroundGUI background;
	/// <summary>
	/// The last* fields hold the state whose GUI is currently shown; a Swap method does work only
	/// while the public field differs from its last* copy.
	/// </summary>
	BackgroundGUI lastBackground = BackgroundGUI.NONE;
	BackgroundGUI savedBackground = BackgroundGUI.NONE;
	
	public ForgroundGUI forground = ForgroundGUI.NONE;
	ForgroundGUI lastForeground = ForgroundGUI.NONE;
	ForgroundGUI savedForground = ForgroundGUI.NONE;

    public PopupGUI popup = PopupGUI.NONE;
	PopupGUI lastPopup = PopupGUI.NONE;
	PopupGUI savedPopup = PopupGUI.NONE;

	public bool LoadingLevel = false;
	public int startMoney;
	public string[] startTools;
	public string[] startCertificates;
	
	/// <summary>
	/// Set while the home base scene (or a level entered from it) is active; it selects the home
	/// base pause screen and the return path in OnConfirmQuitJob.
	/// </summary>
	bool LoadHomeBase = false;
	bool initialized = false;
	
	bool cursorIsLocked = false;
	
	/// <summary>
	/// True from the start of AsyncLoadLevel until its load operation is done; Update waits for
	/// false before switching to the in-game GUI.
	/// </summary>
	bool async_load_level_in_progress;
	
	/// <summary>
	/// Set by ForgroundUnloadForground and cleared at the end of each InputHadeling pass, so it
	/// lasts until the next Update only.
	/// </summary>
	bool just_cancelled = false;
	
	/// <summary>
	/// Seconds left before the GameHasBeenSaved popup closes itself; counted down only while the
	/// map is shown.
	/// </summary>
	float popupTimer = 0.0f;
	
	/// <summary>
	/// Set when AddStarsToProfile raises the home base stage; LoadMapAndUnlock consumes it to show
	/// the upgrade popup instead of the saved popup.
	/// </summary>
	bool homeBaseJustUpgraded = false;

    GameObject objPopupCantExitVehicle = null;

    void Awake()
    {   
        // Windows sets this variable only for 32-bit processes on 64-bit Windows, so a null result
        // selects the first quality level named LowMemory, if there is one.
        if (System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") == null)
        {
            string[] names = QualitySettings.names;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == "LowMemory")
                {
                    QualitySettings.SetQualityLevel(i, true);
                    break;
                }
            }
        }

        TextAsset textAsset = Resources.Load("interface/digger_translations") as TextAsset;
        bool localizationLoaded = Localization.LoadCSV(textAsset);

        string[] knownLanguagesCSV = Localization.knownLanguages;
        Localization.language = "status";
        // Stored language indices below 2 count as unset, as does any index past the end of the
        // known-language list; both fall back to the language Steamworks.Instance reports.
        int index = GameState.Instance.GetKeyInt("setting_language");
        
        if (index >= 2 && index < knownLanguagesCSV.Length)
        {
            Localization.language = knownLanguagesCSV[index];
        }
        else
        {
            // Only german and french are mapped; any other reported language, including an empty
            // one, selects English.
            string lang = Steamworks.Instance.GetCurrentGameLanguage();
            Debug.Log(lang);
            if (lang == "german")
            {
                Localization.language = "German";
            }
            else if (lang == "french")
            {
                Localization.language = "French";
            }
            else
            {
                Localization.language = "English";
            }
        }
        // Hands the loaded dictionary and the chosen column index to GameState so both stay in
        // step; the PageDown cycle in Update calls this again.
        GameState.Instance.SetCurrentTranslationDictionary(Localization.dictionary, Localization.GetCurrentLanguageIndex());
    }
	
	/// <summary>
	/// Returns before any setup when CompleatMissionGUI is unassigned, so nothing is loaded and the
	/// object is not kept across scenes.
	/// </summary>
	void Start()
    {
		if (CompleatMissionGUI == null)
			return;
		
        if( GameState.Instance.name != null)
        {
			background = BackgroundGUI.MainMenu;
		}
		
		DisablePopup();
		DontDestroyOnLoad(gameObject);
        LoadToolsFromJSON();
        LoadJobsFromJSON();
		// The UI Root is kept alive across scene loads along with this object, because every later
		// lookup goes through GameObject.Find on it.
		DontDestroyOnLoad(GameObject.Find("UI Root"));
		CompleatMissionGUI.SetActive(false);
        var uiRoot = GameObject.Find("UI Root");

        if (uiRoot)
        {
            var objPopupCameCantExit = uiRoot.transform.Find("Camera/PopupCantExitVehicle");
            if (objPopupCameCantExit)
            {
                objPopupCantExitVehicle = objPopupCameCantExit.gameObject;
            }
        }

        Transform uiCamera = GameObject.Find("UI Root").transform.Find("Camera");
		if(uiCamera)
        {
			NGUITools.AddAudioListener(uiCamera.gameObject.camera);
		}

        if (camCompanyText)
        {
            // Render target for the company-name camera, 1024 by 128 pixels with no depth buffer;
            // CreateCompanyNameTexture later draws the name into it.
            CompanyNameTexture = new RenderTexture(1024, 128, 0, RenderTextureFormat.ARGB32);
            camCompanyText.targetTexture = CompanyNameTexture;
        }
    }
	
	/// <summary>
	/// Rebuilds the tool list from the JSON asset: Economy is read first, then every Vehicles entry
	/// and then every Tools entry is appended, so vehicles always come before kits. A null asset
	/// leaves the list empty; a missing key makes the Dictionary indexer throw.
	/// </summary>
	void LoadToolsFromJSON()
    {
        tools = new List<DiggerTool>();
        if (db_tools == null)
        {
            return;
        }
        var root = Json.Deserialize(db_tools.text) as Dictionary<string, object>;
        DiggerTool.ReadEconomy(root["Economy"] as Dictionary<string, object>);
        var vehicles = root["Vehicles"] as List<object>;
        var kits = root["Tools"] as List<object>;

        for (int i = 0; i < vehicles.Count; i++)
        {
            var tool = new DiggerTool(vehicles[i] as Dictionary<string, object>);
            tools.Add(tool);
        }
        for (int i = 0; i < kits.Count; i++)
        {
            var tool = new DiggerTool(kits[i] as Dictionary<string, object>);
            tools.Add(tool);
        }
	}
	
	/// <summary>
	/// Unlike tool loading, a null asset here keeps whatever Missions list the inspector holds,
	/// since the list is only replaced after the null check.
	/// </summary>
	void LoadJobsFromJSON()
    {
        if (db_jobs == null)
        {
            return;
        }
        Missions = new List<Mission>();
        var root = Json.Deserialize(db_jobs.text) as Dictionary<string, object>;
        Mission.ReadEconomy(root["Economy"] as Dictionary<string, object>);
        var missions = root["Missions"] as List<object>;
        for (int i = 0; i < missions.Count; i++)
        {
            var mission = new Mission(missions[i] as Dictionary<string, object>);
            Missions.Add(mission);
        }
    }

    /// <summary>
    /// At most one stage is gained per call. For example, with stage 1, threshold[1] = 10 and 8
    /// stars, adding 5 gives 13 ≥ 10, so the stage becomes 2 and homeBaseJustUpgraded is set; stage
    /// 4 is the cap.
    /// </summary>
    public void AddStarsToProfile(int stars)
    {
        GameState.Instance.num_stars += stars;
        if (GameState.Instance.HomeBaseStage < 4 && GameState.Instance.num_stars >= StarsRecruiredToEnterLevels[GameState.Instance.HomeBaseStage])
        {
            GameState.Instance.HomeBaseStage++;
            homeBaseJustUpgraded = true;
            Debug.Log("Home base upgraded to " + GameState.Instance.HomeBaseStage);
        }
    }
	
	/// <summary>
	/// Gives the profile every loaded tool not already owned, sets the maximum home base stage and
	/// 1000 stars, and tells each PopupLevel in the scene to reload.
	/// </summary>
	void UnlockAll()
    {
		PopupLevel[] popupLevels = (PopupLevel[])FindObjectsOfType(typeof(PopupLevel));
        foreach(PopupLevel p in popupLevels)
			p.Reload();
		foreach(DiggerTool t in tools)
        {
			if (!GameState.Instance.tool_inventory.Contains(t))
            {
				GameState.Instance.tool_inventory.Add(t);
			}
		}

        GameState.Instance.HomeBaseStage = 4;
        GameState.Instance.num_stars = 1000;
    }
	
	void Update()
    {
		// The three Swap calls run before input handling, so a state set by input this frame is
		// drawn on the next Update.
		BackgroundGUISwap();
		ForgroundGUISwap();
		PopupGUISwap();
		
		InputHadeling();

        GameGUIWorkaround();

		// Job progress is shown only in a real job scene: home base and sandbox scenes skip it, as
		// does a null current_job.
		if (InGame && !LoadHomeBase && !SandboxLevel && GameState.Instance.current_job != null)
        {
            GameState.Instance.UpdateCurrentSubtask();

            for (int i = 0; i < GameState.Instance.current_job.subtasks.Length; i++)
            {
                bool checkmarkState = GameState.Instance.is_task_complete[i];
                // Checkmark objects are found by name, numbered from 1 (Icon_SubtaskCheck1 for
                // subtask 0); a missing object is skipped.
                GameObject checkmark = GameObject.Find("Icon_SubtaskCheck" + (i + 1));
                if (checkmark)
                {
                    checkmark.GetComponent<UISprite>().enabled = checkmarkState;
                }
            }

            CompleatMissionGUI.SetActive(GameState.Instance.is_job_complete);
        }

        // Load completion: LoadingLevel must be set, the loaded scene must match LevelToLoad, and
        // the coroutine must have ended; the foreground is cleared and home base or sandbox loads
        // get the Homebase GUI, others the in-game GUI.
        if (LoadingLevel && Application.loadedLevelName == LevelToLoad && async_load_level_in_progress == false)
        {
            Debug.Log("Finished loading: " + LevelToLoad);
            forground = ForgroundGUI.NONE;
            if(LoadHomeBase || SandboxLevel)
            {
				background = BackgroundGUI.Homebase;
			}
            else
            {
				background = BackgroundGUI.IngameGUI;
			}
			LoadingLevel = false;
            InGame = true;
		}

		// initialized only records that the map was shown once and is never reset here.
		if(!initialized && background == BackgroundGUI.Map)
        {
			initialized = true;
		}
		
		if (background == BackgroundGUI.Map)
        {
			if (popupTimer > 0.0f)
            {
				popupTimer -= Time.deltaTime;
				if (popupTimer <= 0.0f)
                {
					DisablePopup();
					popup = PopupGUI.NONE;
				}
			}
		}
        else if (popup == PopupGUI.GameHasBeenSaved)
        {
			DisablePopup();
			popup = PopupGUI.NONE;
			popupTimer = 0.0f;
		}

		bool debugCombination = false;
        if (Debug.isDebugBuild)
        {
            debugCombination = true;
        }

		if (background == BackgroundGUI.IngameGUI)
        {
			// F5 cycles the two sheets in the order none, help only, status only, both, and back
			// to none.
			if (Input.GetKeyDown(KeyCode.F5))
            {
				Transform InGameGUI = GameObject.Find("UI Root").transform.Find("Camera/InGameGUI");
                if (InGameGUI)
                {
					Transform statusSheet = InGameGUI.Find("Sheet_Status");
					Transform helpSheet = InGameGUI.Find("Sheet_Help");
					bool statusActive = statusSheet.gameObject.activeInHierarchy;
					bool helpActive = helpSheet.gameObject.activeInHierarchy;
					
					if (statusActive)
                    {
                        if (helpActive)
                        {
							statusSheet.gameObject.SetActive(false);
							helpSheet.gameObject.SetActive(false);
						}
                        else
                        {
							helpSheet.gameObject.SetActive(true);
						}
					}
                    else if (helpActive)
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

            // Debug builds only: Ctrl+Shift+F11 flips the info and stats panels on or off
            // independently.
            if (debugCombination && Input.GetKeyDown(KeyCode.F11) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl))
            {
                Transform variousGUI = GameObject.Find("UI Root").transform.Find("Camera/InGameGUI/InfoHolder");
                if (variousGUI)
                {
                    variousGUI.gameObject.SetActive(!variousGUI.gameObject.activeSelf);
                }

                variousGUI = GameObject.Find("UI Root").transform.Find("Camera/InGameGUI/InGameStats");
                if (variousGUI)
                {
                    variousGUI.gameObject.SetActive(!variousGUI.gameObject.activeSelf);
                }
			}
		}

		if (debugCombination && background == BackgroundGUI.Homebase && Input.GetKeyDown(KeyCode.F11) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl))
        {
			Transform HomebaseGUI = GameObject.Find("UI Root").transform.Find("Camera/HomebaseGUI");
			if(HomebaseGUI)
            {
				HomebaseGUI.gameObject.SetActive(!HomebaseGUI.gameObject.activeSelf);
			}
			
		}
		
		bool CheatSwetchLanguagenow = false;
        if (Debug.isDebugBuild)
        {
            CheatSwetchLanguagenow = Input.GetKeyDown(KeyCode.PageDown);
        }

        if (CheatSwetchLanguagenow)
        {
			int currentIndex = Localization.GetCurrentLanguageIndex();
			if (Input.GetKey(KeyCode.LeftShift))
            {
				currentIndex--;
				// The cycle skips indices 0 and 1. Going forward with five languages, index 4
				// becomes 5, which is past the end, so it wraps to 2; going back from 2 wraps to
				// index 4.
				if(currentIndex < 2)
                {
					currentIndex = Localization.knownLanguages.Length-1;
				}
			}
            else
            {
				currentIndex++;
				if(currentIndex >= Localization.knownLanguages.Length)
					currentIndex = 2;
			}
			Localization.language = Localization.knownLanguages[currentIndex];
			
			GameState.Instance.SetCurrentTranslationDictionary(Localization.dictionary, currentIndex);
			
			// The tutorial is told about the switch only when an object named TutorialController
			// exists in the scene.
			if(GameObject.Find("TutorialController")!=null)
            {
				TutorialController.Instance.LanguageChanged();
			}
		}

		if (InGame)
        {
            GameState gameState = GameState.Instance;
            // Carries whole minutes and hours out of the seconds counter. For example, 59.9 s plus
            // a 0.2 s frame gives 60.1, which becomes 0.1 s and one more minute.
            gameState.seconds += Time.deltaTime;
            while (gameState.seconds >= 60)
            {
                gameState.seconds -= 60;
                gameState.minutes++;

                while (gameState.minutes >= 60)
                {
                    gameState.minutes -= 60;
                    gameState.hours++;
                }
            }
            // job_timer counts only while in game; both counters use scaled time, so they nearly
            // stop while a pause screen sets the time scale near zero.
            GameState.Instance.job_timer += Time.deltaTime;
        }
	}

	void InputHadeling()
    {
		// Escape or joystick button 6 acts only in game or on the briefing and settings screens:
		// it closes an open foreground, or opens the pause menu when none is open.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton6))
        {
			if(InGame || forground == ForgroundGUI.JobBreafing || forground == ForgroundGUI.Settings)
            {
				if (forground != ForgroundGUI.NONE)
                {
					ForgroundUnloadForground();
				}
                else if (just_cancelled == false)
                {
					forground = ForgroundGUI.PauseMenu;
				}
		    }
	    }
		just_cancelled = false;
		
		if(InGame)
        {
			// A scene's finish popup still up takes the press first (AppearDisappear plays its fade-in).
			if(GameState.Instance.is_job_complete && !GameState.Instance.GuiInfo.AppearPopUp){
				if(Input.GetKeyDown(KeyCode.Space) || Input.GetKey(KeyCode.JoystickButton2))
                {
					CompleatMissionGUI.SetActive(false);
					InGame = false;
					CompleteMission();
					GameState.Instance.is_job_complete = false;
					
					TutorialController tutorial = FindObjectOfType(typeof(TutorialController)) as TutorialController;
					if(tutorial)
                    {
						Destroy(tutorial.gameObject);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the GUI for the new background and sets the menu music: volume 0.5 on the main menu,
	/// 0.2 on the map, and stopped in game and at the home base.
	/// </summary>
	void BackgroundGUISwap()
    {
        AudioSource menu_audio = GetComponent<AudioSource>();

		if(lastBackground != background)
        {
			switch(background)
            {
			    case BackgroundGUI.NONE:
				    DisableBackground();
				    // Only NONE records lastBackground here; the other cases rely on
				    // LoadSpecificGuiElement to record it.
				    lastBackground = BackgroundGUI.NONE;
				    break;
			    case BackgroundGUI.MainMenu:
				    menu_audio.volume = 0.5f;
				    if (!menu_audio.isPlaying)
                    {
					    menu_audio.Play();
				    }
				    LoadSpecificGuiElement(0, false); 
				    break;
			    case BackgroundGUI.Map:
					menu_audio.volume = 0.2f;
					if (!menu_audio.isPlaying)
                    {
						menu_audio.Play();
					}
				    LoadSpecificGuiElement(1, false);
					// Runs after LoadSpecificGuiElement(1), which itself calls
					// BackgroundLoadLevelMap and so loads the Empty scene and saves the game.
					CityScrollController.OnSelectMap();
				    break;
			    case BackgroundGUI.IngameGUI:
					menu_audio.Stop();
				    LoadSpecificGuiElement(2, false);
				    break;
			    case BackgroundGUI.Homebase:
				    menu_audio.Stop();
				    LoadSpecificGuiElement(3, false);
				    break;
			    default:
				    DisableBackground();
				    break;
			}
		}
	}
	
	/// <summary>
	/// Maps the requested foreground to a FrontGuiElements index; LoadSpecificGuiElement does the
	/// switch and pauses the game.
	/// </summary>
	void ForgroundGUISwap()
    {
		if(lastForeground != forground)
        {
			switch(forground)
            {
			    case ForgroundGUI.NONE:
				    DisableForground();
				    lastForeground = ForgroundGUI.NONE;
				    break;
			    case ForgroundGUI.PauseMenu:
                    if (objPopupCantExitVehicle)
                    {
                        objPopupCantExitVehicle.SetActive(false);
                    }
                    // A pause request on the main menu is turned back into NONE; the next Update
                    // then runs the NONE case and hides every foreground screen.
                    if(background != BackgroundGUI.MainMenu)
                    {
                        // Home base scenes (LevelToLoad containing Home0) use index 13; levels
                        // entered from the home base and sandbox levels use 11; jobs use the full
                        // pause screen at 0.
                        if(LoadHomeBase)
                        {
                            if(LevelToLoad.Contains("Home0"))
                            {
                                LoadSpecificGuiElement(13, true);
                            }
                            else
                            {
                                LoadSpecificGuiElement(11, true); //pausegame04 (No save button)
                            }                            
                        }
                        else if(SandboxLevel)
                        {
                            LoadSpecificGuiElement(11, true);

                        }
                        else
                        {
                            LoadSpecificGuiElement(0, true);
                        }
                    }
                    else
                    {
                        forground = ForgroundGUI.NONE;
                    }
				    break;
			    case ForgroundGUI.SelectProfile:
				    LoadSpecificGuiElement(1, true);
					RefreshSelectProfileScreen();
				    break;
			    case ForgroundGUI.CreateProfile:
				    LoadSpecificGuiElement(2, true);
				    break;
			    case ForgroundGUI.Loading:
				    LoadSpecificGuiElement(3, true);
				    break;
			    case ForgroundGUI.JobBreafing:
				    LoadSpecificGuiElement(4, true);
				    break;
			    case ForgroundGUI.JobCompleate:
					// The cleanliness result is requested before the completion screen is switched
					// on.
					ResultCalculator.Instance.GetDiggingCleanliness(0.2f);
                    LoadSpecificGuiElement(5, true);
				    break;
			    case ForgroundGUI.Settings:
				    LoadSpecificGuiElement(6, true);
				    break;
			    case ForgroundGUI.Sandbox:
					// Sandbox mode always uses this fixed yellow-orange company color.
					GameState.Instance.companyColor = new Color(1.0f, 0.764f, 0.0f);
				    LoadSpecificGuiElement(7, true);
				    break;
			    case ForgroundGUI.HelpMenu:
				    LoadSpecificGuiElement(8, true);
				    break;
			    case ForgroundGUI.ConfirmQuitJob:
				    LoadSpecificGuiElement(9, true);
				    break;
			    case ForgroundGUI.ConfirmRestartJob:
				    LoadSpecificGuiElement(10, true);
				    break;
			    case ForgroundGUI.PauseMenuSandbox:
					 if(background != BackgroundGUI.MainMenu){
						if(LoadHomeBase || SandboxLevel){
							 LoadSpecificGuiElement(11 , true); //pausegame04 (No save button)
						}else{
							LoadSpecificGuiElement(0 , true); //pausegame
						}
					}else{
						forground = ForgroundGUI.NONE;
					}
				    break;
				case ForgroundGUI.Credits:
					LoadSpecificGuiElement(12, true);
					break;
			    default:
				    DisableForground();
				    break;
			}
		}
	}
	
	/// <summary>
	/// Unlike the other two Swap methods, this one records lastPopup itself after every change, so
	/// unmatched values are remembered too.
	/// </summary>
	void PopupGUISwap()
    {
		if(lastPopup != popup)
        {
			switch(popup)
            {
			    case PopupGUI.NONE:
				    DisablePopup();
				    break;
				case PopupGUI.ConfirmDeleteProfile:
				    SetCurrentPopupGuiElement(2);
				    break;
				case PopupGUI.PopupFadeInObjects:
				    SetCurrentPopupGuiElement(3);
				    break;
				case PopupGUI.DumpTruckIsFull:
				    SetCurrentPopupGuiElement(4);
				    break;
				case PopupGUI.GameHasBeenSaved:
				    SetCurrentPopupGuiElement(5);
					// Must follow SetCurrentPopupGuiElement, because its DisablePopup call resets
					// popupTimer to zero.
					popupTimer = 3.0f;
				    break;
				case PopupGUI.HomeBaseUpgraded:
				    SetCurrentPopupGuiElement(6);
				    break;
			}

			lastPopup = popup;
		}
	}

    /// <summary>
    /// Keeps popup element 3 active exactly while GuiInfo.AppearPopUp is set, each frame; it does
    /// nothing until at least four popup elements are assigned.
    /// </summary>
    void GameGUIWorkaround()
    {
        if (PopupGuiElements == null ||
            PopupGuiElements.Length < 4) return;

        if (PopupGuiElements[3].activeSelf != GameState.Instance.GuiInfo.AppearPopUp)
        {
            PopupGuiElements[3].SetActive(GameState.Instance.GuiInfo.AppearPopUp);
        }

    }
	
	#region "setActive"
	void DisableBackground()
    {
		if(BackGuiElements == null)
			return;

		foreach(GameObject g in BackGuiElements)
        {
			g.SetActive(false);
		}
	}// End "setActive"

	/// <summary>
	/// Besides hiding every foreground screen, this unpauses the game, re-locks the cursor in game
	/// and at the home base, and notifies CityScrollController on the map.
	/// </summary>
	void DisableForground()
    {
		if(FrontGuiElements == null)
			return;
			
		foreach(GameObject g in FrontGuiElements)
        {
			g.SetActive(false);
		}
		Time.timeScale = 1.0f;
		GameState.Instance.isPaused = false;

        if (background == BackgroundGUI.IngameGUI || background == BackgroundGUI.Homebase)
        {
			GameHandler.Instance.CursorIsLocked = true;
            Screen.lockCursor = true;	
		}

        if (background == BackgroundGUI.Map)
        {
			CityScrollController.OnSelectMap();
		}
	}// End "setActive"

	/// <summary>
	/// Hides every popup element and three popups found by path under the UI Root, clears
	/// GuiInfo.AppearPopUp, marks every AppearDisappear as not ready and stops the popup timer.
	/// </summary>
	void DisablePopup()
    {
        if (PopupGuiElements == null)
        {
			return;
        }

		foreach(GameObject g in PopupGuiElements)
        {
			g.SetActive(false);
		}
		Transform popupDumpTruckIsFull = GameObject.Find("UI Root").transform.Find("Camera/PopupDumpTruckIsFull");
        if (popupDumpTruckIsFull)
        {
			popupDumpTruckIsFull.gameObject.SetActive(false);
        }
		Transform popupFadeInObjects = GameObject.Find("UI Root").transform.Find("Camera/PopupFadeInObjects");
        if (popupFadeInObjects)
        {
			popupFadeInObjects.gameObject.SetActive(false);
        }
		
		Transform popupTestDircaveHelicopter = GameObject.Find("UI Root").transform.Find("Camera/PopupTestDriveVehicle");
        if (popupTestDircaveHelicopter)
        {
			popupTestDircaveHelicopter.gameObject.SetActive(false);
        }
		GameState.Instance.GuiInfo.AppearPopUp = false;
        AppearDisappear[] appearDisappears = UnityEngine.Object.FindObjectsOfType(typeof(AppearDisappear)) as AppearDisappear[];
        foreach (AppearDisappear appearDisappear in appearDisappears)
        {
            appearDisappear.GUIReady = false;
        }
        popupTimer = 0.0f;
	}// End "setActive"
	#endregion
	
	#region "Actions"
    
	/// <summary>
	/// The time scale is set near zero rather than zero, which matches the pause used by
	/// LoadSpecificGuiElement.
	/// </summary>
	public void CompleteMission()
    {
        background = BackgroundGUI.NONE;
        popup = PopupGUI.NONE;
        DisablePopup();

        forground = ForgroundGUI.JobCompleate;
		Time.timeScale = 0.0001f;
		GameState.Instance.isPaused = true;
	}
	
	public void OnClickQuitJob()
    {
		forground = ForgroundGUI.ConfirmQuitJob;
	}

	public void OnCancelQuitJob()
    {
		forground = ForgroundGUI.NONE;
	}

	public void OnExitHomeBaseUpgradePopup()
    {
		popup = PopupGUI.NONE;
	}
	
	public void OnConfirmQuitJob()
    {
		CompleatMissionGUI.SetActive(false);

        // From a level entered at the home base, quitting returns to the home base scene for the
        // current stage; from a home base scene or a job it goes back to the map.
        if (LoadHomeBase && !LevelToLoad.Contains("Home0"))
        {
			LevelToLoad = "Home0" + GameState.Instance.HomeBaseStage.ToString(); 
			forground = ForgroundGUI.NONE;
			forground = ForgroundGUI.Loading;
		    
		    background = BackgroundGUI.NONE;
		    
		    // The Swap methods run here directly so the loading screen is switched on before the
		    // load coroutine starts, not on the next Update.
		    BackgroundGUISwap();
		    ForgroundGUISwap();
		    PopupGUISwap();

            LoadingLevel = true;
			Time.timeScale = 1.0f;
			GameState.Instance.isPaused = false;
		    
		    StartCoroutine(AsyncLoadLevel(LevelToLoad));
		}
        else
        {
			BackgroundLoadLevelMap();
		}
	}

	public void OnClickRestartJob()
    {
		forground = ForgroundGUI.ConfirmRestartJob;
	}

	public void OnCancelRestartJob()
    {
		forground = ForgroundGUI.NONE;
	}

    // Load a new scene
    IEnumerator AsyncLoadLevel(string level)
    {
        async_load_level_in_progress = true;
        yield return new WaitForEndOfFrame();
        AsyncOperation async = Application.LoadLevelAsync(level);
        while (!async.isDone)
        {
            yield return 0;
        }
        async_load_level_in_progress = false;
        // Let's make sure there's only one audio listener in the scene:
        var listeners = FindObjectsOfType(typeof(AudioListener));
        // When the new scene brings its own listener, more than one is found, and NGUITools
        // removes one; the Shop scene is exempt.
        if (listeners.Length > 1 && level != "Shop")
        {
            NGUITools.RemoveAudioListener();
        }
    }
	
	public void OnConfirmRestartJob()
    {
		forground = ForgroundGUI.Loading;        
		background = BackgroundGUI.NONE;
		popup = PopupGUI.NONE;
		
		BackgroundGUISwap();
		ForgroundGUISwap();
		DisablePopup();
		
		// Setting lastPopup by hand keeps PopupGUISwap from seeing a change and hiding the popups
		// a second time.
		lastPopup = PopupGUI.NONE;
		
		CompleatMissionGUI.SetActive(false);
		
		Time.timeScale = 1.0f;
		GameState.Instance.isPaused = false;
        ReloadCurrentLevel();
	}
	
	/// <summary>
	/// Hides every popup, shows the one at the given index and records the current popup as shown;
	/// callers pass 2 to 6.
	/// </summary>
	public void SetCurrentPopupGuiElement(int element)
    {
		DisablePopup();
		PopupGuiElements[element].SetActive(true);
		lastPopup = popup;
		allButtons = new List<UIButton>();
	}
	#endregion
	
	#region "load"
	public void LoadSpecifikLevel(string LevelName)
    {
		forground = ForgroundGUI.Loading;
        background = BackgroundGUI.NONE;
		BackgroundGUISwap();
		ForgroundGUISwap();
		PopupGUISwap();
        LoadingLevel = true;
        LevelToLoad = LevelName;
		
		Time.timeScale = 1.0f;
		GameState.Instance.isPaused = false;
        // Sandbox levels run with no job, and the company name texture is built from an empty
        // string.
        if (SandboxLevel)
        {
            // As at the home base, no job runs here: the last one would keep only its vehicles.
            GameState.Instance.current_job = null;
            FontToTextureRenderer fontRenderer = new FontToTextureRenderer();
            CompanyNameTexture2D = fontRenderer.CreateNewTexture(string.Empty, CompanyNameFontFntFile, CompanyNameFontTexture);
        }
        else
        {
            CompanyNameTexture2D = null;
        }
		StartCoroutine(AsyncLoadLevel(LevelName));
		
	}
	
	/// <summary>
	/// Does the real switch for both layers. A foreground change hides all screens through
	/// DisableForground, which unpauses, then shows one screen, unlocks the cursor and pauses
	/// again. A background change hides both layers first, then shows one element and sets the
	/// cursor.
	/// </summary>
	public void LoadSpecificGuiElement(int element, bool foreground)
    {
		if(foreground)
        {
		    
			if(lastForeground != forground)
            {
				
				if(FrontGuiElements == null)
					return;
	
				DisableForground();
				FrontGuiElements[element].SetActive(true);
				lastForeground = forground;
				
				allButtons = new List<UIButton>();
				Screen.lockCursor = false;				
				GameHandler.Instance.CursorIsLocked = Screen.lockCursor;
                // Index 0 is the job pause screen; its quit-tutorial button shows only when a
                // TutorialController object exists.
                if(element == 0)
                {
                    GameObject tutorialController = GameObject.Find("TutorialController");
                    GameObject uiRoot = GameObject.Find("UI Root");
                    Transform quitTutorialButton = uiRoot.transform.Find("Camera/PauseGame/Background/btn_QuitTutorial");
                    quitTutorialButton.gameObject.SetActive((tutorialController != null));
                }
				Time.timeScale = 0.0001f;
				GameState.Instance.isPaused = true;
			}
        }
        else
        {
			if(lastBackground != background)
            {
				
				if(BackGuiElements == null)
					return;

                DisableForground();        
				DisableBackground();
				BackGuiElements[element].SetActive(true);
				lastBackground = background;
				
				allButtons = new List<UIButton>();
                // Index 1 (the map) also runs BackgroundLoadLevelMap, which saves and resets the
                // mode flags each time the map is shown.
                if (element == 1) //Scene menu
                {
                    BackgroundLoadLevelMap();
                }
                else if(element == 2 || element == 3)
                {
                    // In game or at the home base the cursor is locked only while no foreground
                    // screen is open.
                    Screen.lockCursor = forground == ForgroundGUI.NONE;
                }
				GameHandler.Instance.CursorIsLocked = Screen.lockCursor;
			}
		}
			
	}// End LoadSpecificGuiElement
#endregion

    #region "Backgrounds"

    /// <summary>
    /// Returns to the main menu, loading the Empty scene synchronously unless it is already loaded.
    /// </summary>
    public void BackgroundLoadMainMenu()
    {
        if (Application.loadedLevelName != "Empty")
        {
            Application.LoadLevel("Empty");
        }
        background = BackgroundGUI.MainMenu;
    }

    public void BackgroundLoadLevelMap()
    {
		if(Application.loadedLevelName != "Empty")
		{
			Application.LoadLevel("Empty");
		}

        // Leaving a sandbox goes back to the sandbox screen over the main menu; otherwise the game
        // is saved, the map is shown and each PopupLevel is told to reload.
        if (SandboxLevel)
        {
            background = BackgroundGUI.MainMenu;
            forground = ForgroundGUI.Sandbox;
            popup = PopupGUI.NONE;
        }
		else
        {
            GameState.Instance.Save(Missions);
		    background = BackgroundGUI.Map;
		    forground = ForgroundGUI.NONE;
			// The saved and home-base-upgraded popups are kept so that LoadMapAndUnlock can show
			// them on the map.
			if(popup!=PopupGUI.GameHasBeenSaved && popup!=PopupGUI.HomeBaseUpgraded)
				popup = PopupGUI.NONE;

            PopupLevel[] popupLevels = (PopupLevel[])FindObjectsOfType(typeof(PopupLevel));
            foreach (PopupLevel p in popupLevels)
                p.Reload();

        }

        DisablePopup();
        GameState.Instance.isPaused = false;
        GameState.Instance.is_job_complete = false;
        // Leaving a level always clears the home base, sandbox and in-game flags, and unpauses the
        // game.
        LoadHomeBase = false;
        SandboxLevel = false;
        InGame = false;
        
		Time.timeScale = 1.0f;
		
		Transform uiCamera = GameObject.Find("UI Root").transform.Find("Camera");
        if (uiCamera)
        {
            NGUITools.AddAudioListener(uiCamera.gameObject.camera);
        }
	}
	#endregion
	
	#region "Foregrounds"
	/// <summary>
	/// Closes the current foreground, falling back to the main menu when no background is set, and
	/// runs both Swap methods at once. On the main menu or map it then reselects the default
	/// button.
	/// </summary>
	public void ForgroundUnloadForground(){
		if(background == BackgroundGUI.NONE)
			background = BackgroundGUI.MainMenu;
		
		forground = ForgroundGUI.NONE;
		if(Time.timeScale == 0.0f)
        {
			Time.timeScale = 1.0f;
			GameState.Instance.isPaused = false;
		}
		ForgroundGUISwap();
		BackgroundGUISwap();
				
		if(background == BackgroundGUI.MainMenu)
        {
		    UIButtonKeys[] UIKeys = BackGuiElements[0].gameObject.GetComponentsInChildren<UIButtonKeys>();	
			foreach(UIButtonKeys key in UIKeys)
            {
				if(key.startsSelected)
                {
					StartCoroutine(DoSelectDefaultKey(key));
					Debug.Log("Main Menu default button");
				}
			}
		}
		if (background == BackgroundGUI.Map)
        {
		    UIButtonKeys[] UIKeys = BackGuiElements[1].gameObject.GetComponentsInChildren<UIButtonKeys>();	
			foreach(UIButtonKeys key in UIKeys)
            {
				if(key.startsSelected)
                {
					StartCoroutine(DoSelectDefaultKey(key));
					Debug.Log("Main Menu default button");
				}
			}
		}
		just_cancelled = true;
	}
	
	/// <summary>
	/// Waits three frame ends before selecting the button for UICamera.
	/// </summary>
	IEnumerator DoSelectDefaultKey(UIButtonKeys key)
    {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		UICamera.selectedObject = key.gameObject;
        Debug.Log ("Select button: " + key.gameObject.name);
	}
	
	public void ForgroundLoadSelectProfile()
    {
		forground = ForgroundGUI.SelectProfile;
        background = BackgroundGUI.NONE;
		popup = PopupGUI.NONE;
		Time.timeScale = 1.0f;
		GameState.Instance.isPaused = false;
		
		RefreshSelectProfileScreen();
		
		ForgroundGUISwap();
        // FrontGuiElements[1] is the select-profile screen shown by the Swap call just above.
        UIButtonKeys[] UIKeys = FrontGuiElements[1].gameObject.GetComponentsInChildren<UIButtonKeys>();	
		foreach(UIButtonKeys key in UIKeys)
        {
            if(key.startsSelected)
            {
				StartCoroutine(DoSelectDefaultKey(key));
				Debug.Log("Select profile default button");
			}
		}
	}
	
	public void ForgroundLoadHelp()
    {
		forground = ForgroundGUI.HelpMenu;
	}
	
	public void ForgroundLoadPauseMenu()
    {
        forground = ForgroundGUI.PauseMenu;
		GameState.Instance.isPaused = true;
		Time.timeScale = 0.0001f;
	}
	
	public void ForgroundCreateProfile()
    {
		forground = ForgroundGUI.CreateProfile;
	}
	
	public void ForgroundLoadSettings()
    {
		forground = ForgroundGUI.Settings;
	}

	public void OnOpenCreditScreen()
    {
		background = BackgroundGUI.NONE;
		forground = ForgroundGUI.Credits;
	}
		
	public void ForgroundLoadSandbox()
    {
		forground = ForgroundGUI.Sandbox;
	}
	
	public void QuitTutorial()
    {
        TutorialController tutorial = FindObjectOfType(typeof(TutorialController)) as TutorialController;

        if (tutorial)
        {
            Destroy(tutorial.gameObject);
        }
        // The button is found by name anywhere in the scene; if it is missing, only the tutorial
        // is removed.
        GameObject QuitTouorial = GameObject.Find("btn_QuitTutorial");
        if(QuitTouorial)
        {
            QuitTouorial.SetActive(false);
        }

        forground = ForgroundGUI.NONE;
	}
	
	/// <summary>
	/// Starts loading the Shop scene without setting LoadingLevel, so the Update completion step
	/// runs only if LoadingLevel was already true.
	/// </summary>
	public void OpenShop()
    {
		forground = ForgroundGUI.Loading;
		background = BackgroundGUI.NONE;
        LevelToLoad = "Shop";
		StartCoroutine(AsyncLoadLevel(LevelToLoad));
	}
	
	public void OpenHomeBase()
    {
		forground = ForgroundGUI.Loading;
		background = BackgroundGUI.NONE;
		popup = PopupGUI.NONE;
        // The scene name is Home0 followed by the stage, so stage 2 loads Home02.
        LevelToLoad = "Home0" + GameState.Instance.HomeBaseStage.ToString(); 
		LoadingLevel = true;
        LoadHomeBase = true;
		GameState.Instance.current_job = null;
		
		Time.timeScale = 1.0f;
		StartCoroutine(AsyncLoadLevel(LevelToLoad));
	}
	
	/// <summary>
	/// The upgrade popup takes priority over the saved notice and is shown once per upgrade;
	/// setting the map background then goes through BackgroundLoadLevelMap, which keeps both
	/// popups.
	/// </summary>
	public void LoadMapAndUnlock()
    {
		CompleatMissionGUI.SetActive(false);
		if(homeBaseJustUpgraded)
        {
			popup = PopupGUI.HomeBaseUpgraded;
			homeBaseJustUpgraded = false;
		}
        else
        {
			popup = PopupGUI.GameHasBeenSaved;
		}
		background = BackgroundGUI.Map;
	}
	
	public void LoadCurrentLevel()
    {
        // current_job must be set; the level starts only when the job lists usable vehicles, and
        // otherwise nothing happens.
        if (GameState.Instance.current_job.UsableVehicles != null)
        {
            string levelToLoad = GameState.Instance.current_job.scene;
            forground = ForgroundGUI.Loading;
            background = BackgroundGUI.NONE;
            GameState.Instance.InitMission(GameState.Instance.current_job);

            Time.timeScale = 1.0f;
            GameState.Instance.isPaused = false;

            StartCoroutine(AsyncLoadLevel(levelToLoad));
            LoadingLevel = true;
            LevelToLoad = levelToLoad;
        }
	}
	
	public void ReloadCurrentLevel()
    {
		// Home base scenes reload synchronously, so async_load_level_in_progress stays false and
		// Update finishes the switch once the scene name matches.
		if(LoadHomeBase)
        {
			LoadingLevel = true;
		    Application.LoadLevel(LevelToLoad);
		}
        else
        {
            // For a job, the mission state is reset and the job's scene is reloaded; with no job,
            // the last LevelToLoad is reloaded.
            if (GameState.Instance.current_job != null)
            {
                GameState.Instance.InitMission(GameState.Instance.current_job);
                LevelToLoad = GameState.Instance.current_job.scene;
            }
			LoadingLevel = true;
			Time.timeScale = 1.0f;
			GameState.Instance.isPaused = false;
			StartCoroutine(AsyncLoadLevel(LevelToLoad));
        }
	}
	#endregion
	
	#region "PauseMenu"
	
	/// <summary>
	/// Resets the player through PlayerSecurity when the player is the current actor, then resets
	/// every joint controller and every vehicle in the scene.
	/// </summary>
	public void ResetVehicle()
    {
		forground = ForgroundGUI.NONE;
		GameObject actor = GameHandler.Instance.GetCurrentActor();
		
		if(actor == GameHandler.Instance.Player)
        {
			if(actor.GetComponent<PlayerSecurity>())
				actor.GetComponent<PlayerSecurity>().ResetToSafePosition();
		}
		
		DiggerJointController[] jointControllers = UnityEngine.Object.FindObjectsOfType(typeof(DiggerJointController)) as DiggerJointController[];
        foreach (DiggerJointController jointController in jointControllers)
        {
			jointController.Reset();
		}
		
		Vehicle[] vehicles = UnityEngine.Object.FindObjectsOfType(typeof(Vehicle)) as Vehicle[];
        foreach (Vehicle vehicle in vehicles)
        {
			vehicle.ResetToSafePosition();
		}
	}
	#endregion
	
	#region "select profile"
	public void RefreshSelectProfileScreen()
    {
        for (int i = 0; i < playerCards.Length; i++)
        {
            CheckForSaveGame check = playerCards[i].GetComponent<CheckForSaveGame>();
            if (check)
            {
                check.RunStart();
            }
        }
    }
	
	/// <summary>
	/// Runs from an NGUI button press; the button's CheckForSaveGame slot becomes the current
	/// player ID, and LoadInPlayer opens that slot.
	/// </summary>
	public void OnSelectProfile()
    {
		if(!UIButton.current)
			return;
			
		CheckForSaveGame check = UIButton.current.GetComponent<CheckForSaveGame>();
		int loadNum = check.SaveSlot;
        GameState.Instance.currentPlayerID = loadNum;

		LoadInPlayer();
	}
	
	public void OnChangeProfilePicture()
    {
		if(!UIButton.current)
			return;
	
		int photoNum = GameState.Instance.photoNum;
		photoNum++;
		// Cycles through pictures 1 to 12; 12 becomes 13, which wraps to 1.
		if(photoNum>12)
			photoNum = 1;
		
		GameState.Instance.photoNum = photoNum;

		UISprite sprite = UIButton.current.transform.parent.GetComponent<UISprite>();
		sprite.spriteName = "profile_picture"+GameState.Instance.photoNum;
	}
	
	public void DeleteProfile()
    {
		popup = PopupGUI.ConfirmDeleteProfile;	
	}

	public void CancelDeleteProfile()
    { 
		popup = PopupGUI.NONE;
        // FrontGuiElements[2] is the create-profile screen; its default button is reselected after
        // the popup closes.
        UIButtonKeys[] UIKeys = FrontGuiElements[2].gameObject.GetComponentsInChildren<UIButtonKeys>();	
		foreach(UIButtonKeys key in UIKeys)
        {
            if(key.startsSelected)
            {
					StartCoroutine(DoSelectDefaultKey(key));
            }
        }
	}

	public void ConfirmDeleteProfile()
    {
		GameState.Instance.DeleteSaveGame(GameState.Instance.currentPlayerID);
		RefreshSelectProfileScreen();
		    
		popup = PopupGUI.NONE;
		forground = ForgroundGUI.SelectProfile;
		background = BackgroundGUI.NONE;
	}

    /// <summary>
    /// Loads the slot when a save exists and otherwise starts a new game with the start money,
    /// tools and certificates; the delete button is shown only for an existing save.
    /// </summary>
    public void LoadInPlayer()
    {
		bool saveExist = GameState.Instance.DoesSaveGameExist(GameState.Instance.currentPlayerID);
		if(saveExist)
        {
			GameState.Instance.Load(Missions, tools);
		}
        else
        {
			GameState.Instance.StartNewGame(Missions,tools, startMoney, startTools, startCertificates);
		}
        if (pivotDeleteButton)
        {
			pivotDeleteButton.gameObject.SetActive(saveExist);
        }

        forground = ForgroundGUI.CreateProfile;
		background = BackgroundGUI.NONE;
	}
	
	/// <summary>
	/// Cards are found by the names PlayerCard_01 onward; the hover color becomes both the current
	/// color and the default color.
	/// </summary>
	void SetSpecifikToPressedColor(int i)
    {
		GameObject.Find("PlayerCard_0" + i.ToString()).GetComponent<UISprite>().color = 
			GameObject.Find("PlayerCard_0" + i.ToString()).GetComponent<UIButton>().hover;
		GameObject.Find("PlayerCard_0" + i.ToString()).GetComponent<UIButton>().defaultColor = 
			GameObject.Find("PlayerCard_0" + i.ToString()).GetComponent<UIButton>().hover;
	}
	
	void ClearColors()
    {
		List<GameObject> list = new List<GameObject>();
		// Covers PlayerCard_01 to PlayerCard_06; missing cards are skipped.
		for (int i = 1; i < 7; i++)
        {
			list.Add(GameObject.Find("PlayerCard_0" + i.ToString()));
		} 
		
		foreach (GameObject plate in list)
        {
            if (plate != null)
            {
                plate.GetComponent<UISprite>().color = Color.white;
                plate.GetComponent<UIButton>().defaultColor = Color.white;
            }
		}
	}

    /// <summary>
    /// Reads the three names from the create-profile inputs, shows the map and saves. The company
    /// name texture is drawn by the font renderer when no capture camera is assigned, and by the
    /// camera otherwise.
    /// </summary>
    public void CreateNewPlayer()
    {
        GameObject guiElement = FrontGuiElements[2];
        GameState.Instance.playerName = guiElement.transform.Find("Background/Card/PlayerName").GetComponent<UIInput>().value;
        GameState.Instance.companyName = guiElement.transform.Find("Background/Card/CompanyName").GetComponent<UIInput>().value;
        GameState.Instance.cityName = guiElement.transform.Find("Background/Card/CityName").GetComponent<UIInput>().value;

        forground = ForgroundGUI.NONE;
        background = BackgroundGUI.Map;
        GameState.Instance.Save(Missions);
        if (camCompanyText == null)
        {
            FontToTextureRenderer fontRenderer = new FontToTextureRenderer();
            CompanyNameTexture2D = fontRenderer.CreateNewTexture(GameState.Instance.companyName, CompanyNameFontFntFile, CompanyNameFontTexture);
        }
        else
        {
            StartCoroutine(CreateCompanyNameTexture());
        }
    }

    /// <summary>
    /// Sets the label, lets a frame end, then keeps the capture camera on for 0.2 s plus one more
    /// frame so it renders the name into CompanyNameTexture before it is turned off again.
    /// </summary>
    IEnumerator CreateCompanyNameTexture()
    {
        UILabel label = camCompanyText.transform.Find("Label").GetComponent<UILabel>();
        label.text = GameState.Instance.companyName;
        yield return new WaitForEndOfFrame();
        camCompanyText.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForEndOfFrame();
        camCompanyText.gameObject.SetActive(false);
        CompanyNameTexture2D = null;
        camCompanyText.targetTexture = CompanyNameTexture;
    }
	#endregion
	/// <summary>
	/// Replaced with a new empty list whenever a GUI element or popup is switched.
	/// </summary>
	public List<UIButton> allButtons = new List<UIButton>();

    [SerializeField]
    private Camera camCompanyText;

    public GameObject CompleatMissionGUI;
    public GameObject[] BackGuiElements;
    public GameObject[] FrontGuiElements;
    public GameObject[] PopupGuiElements;

    /// <summary>
    /// Render target built in Start for camCompanyText; CompanyNameTexture2D holds the
    /// font-renderer result instead and is cleared when the camera path is used.
    /// </summary>
    public RenderTexture CompanyNameTexture;
    public Texture2D CompanyNameTexture2D;
    public Texture2D CompanyNameFontTexture;
    public TextAsset CompanyNameFontFntFile;

    public Texture2D VehicleBrandTexture;
    public Texture2D VehicleBrandFontTexture;
    public TextAsset VehicleBrandFontFntFile;

    public void QuitGame()
    {
        Application.Quit();
    }
}
