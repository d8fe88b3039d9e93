/*
 * Fills one UI label, input, sprite or child object with a piece of game state, picked by the
 * playerInfo field. OnEnable writes values that only need reading when the object is shown, from
 * GameState.Instance, GameGUI.Instance, GameHandler.Instance, Localization or a Shop found in the
 * scene. Update refreshes the values that change during play: loads, tidiness, task completion and
 * progress, money, the job timer, the input scheme and the German-only child. Localization keys
 * are built from the current job's scene name, as in "level_" + scene + "_name".
 * CurrentLevelDescriptionIndex lets several copies each show one subtask row or one player entry.
 */
using UnityEngine;

public class ChangeLabelOnPlayerCard : MonoBehaviour
{
	/// <summary>
	/// Each value picks one branch in OnEnable, in Update, or in both. CurrentBucketLoad,
	/// CurrentTruckLoad, CurrentTidyness and CurrentLevelTimer have no OnEnable case, so they get
	/// the default error text until Update overwrites it.
	/// </summary>
	public enum PlayerInfo
	{
		Name,
		CompanyName,
		CityName,
		CurrentLevelName,
		CurrentLevelDescription,
		CurrentLevelTask,
		CurrentMissionMony,		
		SpecifikLevelName,		
		CompleationsSprite,				
		IndexPlayerName,
		IndexCompanyName,
		IndexCityName,
		BreafingSprite,
		PlayerMony,
		IngamePros,
		PlayerStars,
		PlayerHomeStage,
		Stars,
		MonyPrTask,
		FinalMony,
		PlayerTotalTime,
		PlayerLevelsCompleted,
		VehicleAcquiredSprite,
		ShopVehicleFuel,
		ShopVehiclePower,
		ShopVehicleWeight,
		ShopVehicleCapacity,
		CurrentLevelTaskBtn,
		CurrentInputScheme,
		CurrentLevelHelp,
		IndexPlayerStars,
		IndexPlayerMoney,
		IndexPlayerTime,
		IndexPlayerLevelsCompleted,
		ShopVehicleName,
		IndexPlayerPhoto,
		CurrentPlayerPhoto,
		CurrentLevelTime,
		CtrlOrCmd,
		CurrentBucketLoad,
		CurrentTruckLoad,
		CurrentTidyness,
		CurrentLevelTimer,
		SmartLevelMoney,
		EnableChildIfSandbox,
		DisableChildIfSandbox,
		EnableChildIfGerman
	}
	
	/// <summary>
	/// Serves as the subtask index into current_job.subtasks, task_progress and is_task_complete,
	/// and as the entry index passed to GetPlayerInfo by the Index* cases.
	/// </summary>
	public int CurrentLevelDescriptionIndex = 0;
	/// <summary>
	/// Holds the scene name for SpecifikLevelName and the tool id passed to IsToolOwned for
	/// VehicleAcquiredSprite.
	/// </summary>
	public string SpecifikLevel;
	bool SpriteChange = false;
	
	public PlayerInfo playerInfo = PlayerInfo.Name;
	
	/// <summary>
	/// Runs on every activation, so reopening a panel reads fresh values. Anything that must follow
	/// live changes is handled in Update instead.
	/// </summary>
	void OnEnable ()
	{
		switch (playerInfo)
		{
		case PlayerInfo.Name:
		{
			// If an input is present, the value goes into it, the placeholder text is cleared and
			// UpdateLabel redraws it. Otherwise a plain label is assumed.
			if (this.gameObject.GetComponent<UIInput>())
			{
				this.gameObject.GetComponent<UIInput>().value = GameState.Instance.playerName;
				this.gameObject.GetComponent<UIInput>().defaultText = string.Empty;
				this.gameObject.GetComponent<UIInput>().UpdateLabel();
			}
			else
			{
				this.gameObject.GetComponent<UILabel>().text = GameState.Instance.playerName;
			}
			break;
		}
			
		case PlayerInfo.CompanyName:
		{
			if (this.gameObject.GetComponent<UIInput>())
			{
				this.gameObject.GetComponent<UIInput>().value = GameState.Instance.companyName;
				this.gameObject.GetComponent<UIInput>().defaultText = string.Empty;
				this.gameObject.GetComponent<UIInput>().UpdateLabel();
			}
			else
			{
				this.gameObject.GetComponent<UILabel>().text = GameState.Instance.companyName;
			}
			break;
		}
			
		case PlayerInfo.CityName:
		{
			if (this.gameObject.GetComponent<UIInput>())
			{
				this.gameObject.GetComponent<UIInput>().value = GameState.Instance.cityName;
				this.gameObject.GetComponent<UIInput>().defaultText = string.Empty;
				this.gameObject.GetComponent<UIInput>().UpdateLabel();
			}
			else
			{
				this.gameObject.GetComponent<UILabel>().text = GameState.Instance.cityName;
			}
			break;
		}
		
		case PlayerInfo.PlayerMony:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.money.ToString();
			break;
		}
		
		case PlayerInfo.PlayerTotalTime:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetTotalTimeString(":");
			break;
		}
		
		case PlayerInfo.PlayerStars:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.num_stars.ToString();
			break;
		}
		
		case PlayerInfo.PlayerLevelsCompleted:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetNumCompletedLevels(GameGUI.Instance.Missions, 1).ToString();
			break;
		}
		
		case PlayerInfo.PlayerHomeStage:
		{
			// Builds the stage key from the stage number, e.g. HomeBaseStage 2 gives "stage_2".
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.TranslateString("stage_"+GameState.Instance.HomeBaseStage);
			break;
		}
		
		case PlayerInfo.CurrentLevelName:
		{
			if (GameState.Instance.current_job != null)
			{
				string levelName = "level_"+GameState.Instance.current_job.scene+"_name";
				// The text changes only when the key exists, so a missing key leaves the label's
				// earlier text in place.
				if (Localization.Exists(levelName))
				{
					this.gameObject.GetComponent<UILabel>().text = Localization.Get(levelName);
				}
				
				// Points the localize component at the same key, so it resolves the level name
				// rather than whatever key it held before.
				if (this.gameObject.GetComponent<UILocalize>())
				{
					this.gameObject.GetComponent<UILocalize>().key = levelName;
				}
				else
				{
					Debug.Log("Missing UILocalize component");
				}
			}
			break;
		}
		
		case PlayerInfo.CurrentLevelDescription:
		{
			if (GameState.Instance.current_job != null)
			{
				string levelDesc = "level_"+GameState.Instance.current_job.scene+"_desc";
				if (Localization.Exists(levelDesc))
				{
					this.gameObject.GetComponent<UILabel>().text = Localization.Get(levelDesc);
				}
			}
			break;
		}
		
		case PlayerInfo.CurrentLevelTask:
		{
			FillSuptasks();
			break;
		}
		
		case PlayerInfo.CurrentMissionMony:
		{
			if (GameState.Instance.current_job != null)
			{
				this.gameObject.GetComponent<UILabel>().text = GameState.Instance.current_job.payout.ToString();
			}
			break;
		}
		
		case PlayerInfo.SpecifikLevelName:
		{
			if (SpecifikLevel != null)
			{
				string levelName = "level_"+SpecifikLevel+"_name";
				if (Localization.Exists(levelName))
				{
					this.gameObject.GetComponent<UILabel>().text = Localization.Get(levelName);
				}
			}
			break;
		}			
		
		// Starts hidden; Update shows the sprite once is_task_complete reports this subtask done.
		case PlayerInfo.CompleationsSprite:
		{
			this.gameObject.GetComponent<UISprite>().enabled = false;
			SpriteChange = false;
			break;
		}			
		
		case PlayerInfo.VehicleAcquiredSprite:
		{
			// The sprite is shown only when the tool named by SpecifikLevel is owned.
			this.gameObject.GetComponent<UISprite>().enabled = GameState.Instance.IsToolOwned(SpecifikLevel);
			SpriteChange = false;
			break;
		}			
	
		case PlayerInfo.IndexPlayerName:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).playerName;
			break;
		}
		
		case PlayerInfo.IndexCompanyName:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).companyName;
			break;
		}
		
		case PlayerInfo.IndexCityName:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).cityName;
			break;
		}
			
		case PlayerInfo.BreafingSprite:
		{
			if (GameState.Instance.current_job != null)
			{
				// Shows the sprite only when the job has a subtask at this index, e.g. with 3
				// subtasks indices 0 to 2 show and index 3 hides. With no job, the sprite keeps
				// its earlier state.
				if (GameState.Instance.current_job.subtasks.Length > CurrentLevelDescriptionIndex)
				{
					this.gameObject.GetComponent<UISprite>().enabled = true;
				}
				else
				{
					this.gameObject.GetComponent<UISprite>().enabled = false;
				}
			}
			break;
		}
		
		case PlayerInfo.IngamePros:
		{
			// Cleared here; Update fills in the live progress.
			GetComponent<UILabel>().text = string.Empty;
			break;
		}
		
		case PlayerInfo.Stars:
		{
			// The total after the slash is a fixed literal, not read from game state.
			GetComponent<UILabel>().text = GameState.Instance.num_stars + "/87";
			break;
		}
		
		case PlayerInfo.MonyPrTask:
		{
			// Money for one subtask: payout is split among subtasks whose type is not "placing",
			// and a "placing" subtask earns 0. The share is scaled by progress/100 + 0.25.
			// Example: payout 900, three valid tasks, progress 80 gives 300 * 1.05 = 315. The
			// division runs only when the indexed subtask is not "placing", so numValidTasks is at
			// least 1 there.
			int numTasks = GameState.Instance.current_job != null ? GameState.Instance.current_job.subtasks.Length : 0;
			
			if (GameState.Instance.current_job != null && CurrentLevelDescriptionIndex < numTasks)
			{
				int numValidTasks = 0;
				for (int i = 0; i < numTasks; ++i)
				{
					if (GameState.Instance.current_job.subtasks[i].type.ToLower() != "placing")
					{
						++numValidTasks;
					}
				}
				float moneyFloat = 0;
				if (GameState.Instance.current_job.subtasks[CurrentLevelDescriptionIndex].type.ToLower() != "placing")
				{
					moneyFloat = (GameState.Instance.current_job.payout/numValidTasks)*(GameState.Instance.task_progress[CurrentLevelDescriptionIndex]/100.0f+0.25f);
				}
				
				// The cast truncates, e.g. 314.9 shows as 314.
				int moneyInt = (int)moneyFloat;
				GetComponent<UILabel>().text = moneyInt.ToString();
			}
			break;
		}
		
		case PlayerInfo.FinalMony:
		{
			if (GameState.Instance.current_job != null)
			{
				float moneyFloat = 0;
				for (int i = 0; i < GameState.Instance.current_job.subtasks.Length; ++i)
				{
					// Unlike MonyPrTask, this splits payout across every subtask, placing ones
					// included. Example: payout 900, progress 100, 100 and 40 gives 375 + 375 +
					// 195 = 945. It needs task_progress to hold at least one entry per subtask.
					moneyFloat += (GameState.Instance.current_job.payout/GameState.Instance.current_job.subtasks.Length)*(GameState.Instance.task_progress[i]/100.0f+0.25f);
				}
				int moneyInt = (int)moneyFloat;
				GetComponent<UILabel>().text = moneyInt.ToString();
			}
			break;
		}
		
		case PlayerInfo.ShopVehicleFuel:
		{
			// Searches the scene for a Shop on each activation. With none, the label is left
			// unchanged; otherwise the stat is followed by a translated unit.
			Shop shop = FindObjectOfType(typeof(Shop)) as Shop;
			if (shop != null)
			{
				GetComponent<UILabel>().text = shop.GetCurrentVehicleStat_Fuel()+GameState.Instance.TranslateString("litre_per_hour");
			}
			break;
		}
		
		case PlayerInfo.ShopVehiclePower:
		{
			Shop shop = FindObjectOfType(typeof(Shop)) as Shop;
			if (shop != null)
			{
				GetComponent<UILabel>().text = shop.GetCurrentVehicleStat_Power()+GameState.Instance.TranslateString("horsepower");
			}
			break;
		}
		
		case PlayerInfo.ShopVehicleCapacity:
		{
			Shop shop = FindObjectOfType(typeof(Shop)) as Shop;
			if (shop != null)
			{
				GetComponent<UILabel>().text = shop.GetCurrentVehicleStat_Capacity()+GameState.Instance.TranslateString("m3");
			}
			break;
		}
		
		case PlayerInfo.ShopVehicleWeight:
		{
			Shop shop = FindObjectOfType(typeof(Shop)) as Shop;
			if (shop != null)
			{
				GetComponent<UILabel>().text = shop.GetCurrentVehicleStat_Weight()+GameState.Instance.TranslateString("kg");
			}
			break;
		}
		
		case PlayerInfo.ShopVehicleName:
		{
			Shop shop = FindObjectOfType(typeof(Shop)) as Shop;
			if (shop != null)
			{
				GetComponent<UILabel>().text = shop.GetCurrentVehicleName().ToUpper();
			}
			break;
		}
		
		case PlayerInfo.CurrentLevelTaskBtn:			
    	{
			// current_subtask is the subtask in hand (the count once all are done), so the one before
			// it is the subtask just finished, whose button text the popup shows.
			int idx = GameState.Instance.current_subtask-1;
			// Example: scene "X" with current_subtask 2 gives idx 1 and key "level_X_task1_btn". A
			// missing key is shown raw. This branch assumes a current job exists, since it
			// dereferences it directly.
			string taskKey = "level_"+GameState.Instance.current_job.scene+"_task"+idx+"_btn";
			string label = Localization.Exists(taskKey) ? Localization.Get(taskKey) : taskKey;
			string btnToUse = GameState.Instance.TranslateString("controls_space");
			if(GameHandler.Instance.controlScheme == ControlScheme.Controller)
			{
				btnToUse = "X";
			}
			UILabel panelText = this.gameObject.GetComponent<UILabel>();
			panelText.enabled = true;
			// The localized text is a format string; {0} becomes the translated space key, or "X"
			// on a controller.
			panelText.text = string.Format(label, btnToUse);
			break;
    	}		
		
		case PlayerInfo.CurrentInputScheme:
		{
			
			// Nothing is written here; Update keeps this label in step with the control scheme.
			break;
		}
		
		case PlayerInfo.CurrentLevelHelp:
		{
			if (GameState.Instance.current_job != null)
			{
				string levelName = "level_"+GameState.Instance.current_job.scene+"_name";
				// Upper-cases with the game's culture info, so casing follows the chosen language.
				// A blank line then separates the name from the help text.
				string label = GameState.Instance.TranslateString(levelName).ToUpper(GameState.Instance.GetCurrentCultureInfo());
				label += "\n\n";
				
				string levelHelp = "level_"+GameState.Instance.current_job.scene+"_help";
				if (Localization.Exists(levelHelp))
				{
					label += Localization.Get(levelHelp);
				}
				this.gameObject.GetComponent<UILabel>().text = label;
			}
			break;
		}
		
		case PlayerInfo.IndexPlayerMoney:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).money.ToString();
			break;
		}
		
		case PlayerInfo.IndexPlayerStars:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).stars.ToString();
			break;
		}
			
		case PlayerInfo.IndexPlayerTime:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).time;
			break;
		}
		
		case PlayerInfo.IndexPlayerLevelsCompleted:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).numLevelsCompleted.ToString();
			break;
		}
		
		case PlayerInfo.IndexPlayerPhoto:
		{
			// Example: photoNum 3 gives sprite "profile_picture3".
			this.gameObject.GetComponent<UISprite>().spriteName = "profile_picture"+GameState.Instance.GetPlayerInfo(CurrentLevelDescriptionIndex, GameGUI.Instance.Missions).photoNum;
			break;
		}
		
		case PlayerInfo.CurrentPlayerPhoto:
		{
			this.gameObject.GetComponent<UISprite>().spriteName = "profile_picture"+GameState.Instance.photoNum;
			break;
		}
		
		case PlayerInfo.CurrentLevelTime:
		{
			if (GameState.Instance.current_job != null)
			{
				// Formats as m:ss without rolling minutes into hours, e.g. 3725 seconds shows
				// "62:05".
				int totalSecs = (int)GameState.Instance.current_job.time_limit;
				string timeString = (totalSecs/60).ToString()+":";
				if (((totalSecs%60)) < 10)
				{
					timeString +="0"+((totalSecs%60)).ToString();
				}
				else
				{
					timeString += ((totalSecs%60)).ToString();
				}
				this.gameObject.GetComponent<UILabel>().text = timeString;
			}
			break;
		}
		
		case PlayerInfo.CtrlOrCmd:
		{
			this.gameObject.GetComponent<UILabel>().text = GameState.Instance.TranslateString("controls_ctrl");
			break;
		}
		
		case PlayerInfo.SmartLevelMoney:
		{
			// Relies on the grandparent object being named after a mission scene; its payout is
			// shown.
			Transform missionObject = this.transform.parent.parent;
			Mission mission = Mission.FindJobBySceneName(missionObject.name, GameGUI.Instance.Missions);
			this.gameObject.GetComponent<UILabel>().text = mission.payout.ToString();
			break;
		}
		
		case PlayerInfo.EnableChildIfSandbox:
		{
			// Needs at least one child; the first child shows only in sandbox levels.
			gameObject.transform.GetChild(0).gameObject.SetActive(GameGUI.Instance.SandboxLevel);
			break;
		}
		
		case PlayerInfo.DisableChildIfSandbox:
		{
			gameObject.transform.GetChild(0).gameObject.SetActive(!GameGUI.Instance.SandboxLevel);
			break;
		}
		
		case PlayerInfo.EnableChildIfGerman:
		{
			// Update repeats this, so a language change while the object is active is also
			// followed.
			gameObject.transform.GetChild(0).gameObject.SetActive(Localization.language == "German");
			break;
		}
		
		default:
			// Reached by the four enum values that only Update handles.
			this.gameObject.GetComponent<UILabel>().text = "*ERROR CHECK CHANGELABELONPLAYERCARD.CS -- No PlayerInfo Chosen*";
			break;
		}
	}
	
	/// <summary>
	/// Runs every frame; each block tests playerInfo, so only the block for this instance's value
	/// does work. The first three blocks need a current job.
	/// </summary>
	void Update()
	{
		if (GameState.Instance.current_job != null)
		{
			if (playerInfo == PlayerInfo.CurrentBucketLoad)
			{
				bool isActive = true;
				// The bucket readout is hidden for this one scene and when the first subtask is
				// "planing" or "barrels".
				if (GameState.Instance.current_job.scene == "MISSION_XL3")
				{
					isActive = false;
				}
				// The first subtask alone decides whether the bucket readout is shown; a job with no
				// subtasks shows it.
				int currSubtaskIdx = 0;
				string type = GameState.Instance.current_job.subtasks.Length > 0 ? GameState.Instance.current_job.subtasks[currSubtaskIdx].type.ToLower() : string.Empty;
				if (type == "planing" || type == "barrels")
				{
					isActive = false;
				}
			
				// Needs a child named "BucketFill".
				transform.Find("BucketFill").gameObject.SetActive(isActive);
				
				UILabel label = gameObject.GetComponent<UILabel>();
				if (isActive)
				{
					// The load is a fraction, e.g. 0.456 becomes "45%".
					label.text = ((int)(GameHandler.Instance.CurrentBucketLoad*100.0f)).ToString()+"%";
				}
				else
				{
					label.text = string.Empty;
				}
			}
			
			if (playerInfo == PlayerInfo.CurrentTruckLoad)
			{
				bool isActive = false;
				// The truck readout shows when any usable vehicle id contains "dumper", in any
				// letter case.
				foreach (string vehicleId in GameState.Instance.current_job.UsableVehicles)
				{
					if (vehicleId.ToLower().Contains("dumper"))
					{
						isActive = true;
					}
				}
				
				transform.Find("HaulTruckFill").gameObject.SetActive(isActive);
				
				UILabel label = gameObject.GetComponent<UILabel>();
				if (isActive)
				{
					if (GameState.Instance.current_job.scene == "MISSION_XL3")
					{
						// In this scene the readout shows the first subtask's progress instead of
						// the truck load.
						label.text = ((int)GameState.Instance.task_progress[0]).ToString()+"%";
					}
					else
					{
						label.text = ((int)(GameHandler.Instance.CurrentTruckLoad*100.0f)).ToString()+"%";
					}
				}
				else
				{
					label.text = string.Empty;
				}
			}
			
			if (playerInfo == PlayerInfo.CurrentTidyness)
			{
				// For a "planing" first subtask, tidiness is that subtask's progress. Otherwise it
				// is 100 minus the mean of mess_dig and mess_dump, clamped to 0–100. Example: dig
				// 30 and dump 50 give 40, so "60%"; dig and dump of 150 clamp to 100 and show
				// "0%".
				bool isPlanner = false;
				int currSubtaskIdx = 0;
				if (GameState.Instance.current_job.subtasks.Length > 0)
				{
					currSubtaskIdx = 0;
					isPlanner = GameState.Instance.current_job.subtasks[currSubtaskIdx].type.ToLower() == "planing";
				}
				
				int tidyPercentageInt = 0;
				if(isPlanner)
				{
					tidyPercentageInt = (int)(GameState.Instance.task_progress[currSubtaskIdx]);
				}
				else
				{
					float messDig = GameState.Instance.current_job.mess_dig;
					float messDump = GameState.Instance.current_job.mess_dump;
					
					tidyPercentageInt = 100-(int)Mathf.Clamp((messDig + messDump) * 0.5f, 0,100);
				}
				
				gameObject.GetComponent<UILabel>().text = tidyPercentageInt.ToString()+"%";
			}
		}
	
		if (playerInfo == PlayerInfo.CompleationsSprite)
		{
			// The length check keeps the index inside is_task_complete.
			if (GameState.Instance.current_job != null && GameState.Instance.is_task_complete.Length > CurrentLevelDescriptionIndex)
			{
				bool isComplete = GameState.Instance.is_task_complete[CurrentLevelDescriptionIndex];
				this.gameObject.GetComponent<UISprite>().enabled = isComplete;
			}
		}
		
		if (playerInfo == PlayerInfo.IngamePros)
		{
			if (GameState.Instance.current_job != null && GameState.Instance.current_job.subtasks.Length > CurrentLevelDescriptionIndex)
			{
				float progress = GameState.Instance.task_progress[CurrentLevelDescriptionIndex];
				// The clamped progress turns green at 75 or more and white below.
				progress = Mathf.Clamp(progress, 0, 100);
				GetComponent<UILabel>().text = progress.ToString()+"%";
				if (progress >= 75.0f)
				{
					GetComponent<UILabel>().color = Color.green;
				}
				else
				{
					GetComponent<UILabel>().color = Color.white;
				}
			}
		}
		
		if (playerInfo == PlayerInfo.PlayerMony)
		{
			// The text is written only when it differs, so an unchanged label is not reassigned
			// each frame.
			if (gameObject.GetComponent<UILabel>().text != GameState.Instance.money.ToString())
			{
				gameObject.GetComponent<UILabel>().text = GameState.Instance.money.ToString();
			}
		}
		
		if (playerInfo == PlayerInfo.CurrentLevelTimer)
		{
			// Hours appear only when above zero, and minutes are zero-padded only after an hours
			// part. Examples: 3725 gives "1:02:05", 125 gives "2:05", 59 gives "0:59".
			int totalSecs = (int)GameState.Instance.job_timer;
			int hours = totalSecs/3600;
			int mins = (totalSecs/60)-hours*60;
			string timeString = string.Empty;
			if (hours > 0)
			{
				timeString = hours.ToString()+":";
			}
			if (hours > 0 && mins < 10)
			{
				timeString+="0"+mins.ToString()+":";
			}
			else
			{
				timeString+=mins.ToString()+":";
			}
			if (((totalSecs%60)) < 10)
			{
				timeString +="0"+((totalSecs%60)).ToString();
			}
			else
			{
				timeString += ((totalSecs%60)).ToString();
			}
			gameObject.GetComponent<UILabel>().text = timeString;
		}
		
		if (playerInfo == PlayerInfo.CurrentInputScheme)
		{
			string translateString = "settings_input_scheme_";
			// Appends the scheme name to the key. A scheme outside these three leaves the bare
			// prefix as the key.
			switch(GameHandler.Instance.controlScheme)
			{
			case ControlScheme.Simple:
				translateString += "simple";
			break;
			case ControlScheme.Mixed:
				translateString += "mixed";
			break;
			case ControlScheme.Controller:
				translateString += "controller";
			break;			
			}
			gameObject.GetComponent<UILabel>().text = GameState.Instance.TranslateString(translateString);
		}
		
		if (playerInfo == PlayerInfo.EnableChildIfGerman)
		{
			gameObject.transform.GetChild(0).gameObject.SetActive(Localization.language == "German");
		}
	}
	
	private void RemoveLineBreaksFromUIInput()
	{
		
	}
	
	/// <summary>
	/// Shows the text of the subtask at CurrentLevelDescriptionIndex under a key such as
	/// "level_X_task2", and hides the label when the job has no subtask there. A missing key shows
	/// the raw key and clears the localize key so it does not replace that text. With no job,
	/// nothing changes.
	/// </summary>
	private void FillSuptasks()
	{
		if (GameState.Instance.current_job != null)
		{
			if (GameState.Instance.current_job.subtasks.Length > CurrentLevelDescriptionIndex)
			{
				base.gameObject.GetComponent<UILabel>().enabled = true;
				string levelDesc = "level_"+GameState.Instance.current_job.scene+"_task"+CurrentLevelDescriptionIndex.ToString();
				
				if (Localization.Exists(levelDesc))
				{
					if (this.gameObject.GetComponent<UILocalize>())
					{
						this.gameObject.GetComponent<UILocalize>().key = levelDesc;
					}
					
					this.gameObject.GetComponent<UILabel>().text = Localization.Get(levelDesc);
				}
				else
				{
					this.gameObject.GetComponent<UILabel>().text = levelDesc;
					
					if (this.gameObject.GetComponent<UILocalize>())
					{
						this.gameObject.GetComponent<UILocalize>().key = string.Empty;
					}
				}
			}
			else
			{
				base.gameObject.GetComponent<UILabel>().enabled = false;
			}
		}
	}
}
