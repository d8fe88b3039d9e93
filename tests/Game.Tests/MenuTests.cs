// Jobs J1–J8 of the menus (languages, catalogues, screens, profiles, settings, controls, map, labels), run from
// the start through the boot scene by clicks, keys and typing, as a player would.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        const string UI = "UI Root/Camera/";

        /// <summary>Play, the card of slot `card` (1 to 6), the company name typed if one is given, Start: the map, for a
        /// new player on an empty slot or the saved one.</summary>
        internal static string NewProfile(int card, string company = null)
        {
            return "frames 2\nclick " + UI + "MainMenu/Background/btn_Play\nframes 2\nclick " + UI + "SelectProfile/Background/PlayerCard_0" + card
                + "\nframes 2\n" + (company == null ? "" : "type " + UI + "CreateProfile/Background/Card/CompanyName " + company + "\n")
                + "click " + UI + "CreateProfile/Background/btn_Start\nframes 2";
        }

        /// <summary>The level's briefing opened from the map, then Continue: the job scene loads.</summary>
        internal static string StartJob(string level)
        {
            return "click " + UI + "LevelMap/Scroll View/" + level + "\nframes 2\nclick " + UI + "JobBriefing/Background/btn_Continue\nframes 5";
        }

        /// <summary>From the start: a new player (who owns the Excavator XS) on the first card, the level's job started
        /// from the map, its tutorial, where it has one, skipped (F8).</summary>
        internal static TestGame Job(string level, bool debug = false)
        {
            TestGame game = new TestGame(debug);
            game.Run(NewProfile(1) + "\n" + StartJob(level) + "\nkey F8\nframes 1");
            return game;
        }

        /// <summary>The text `show` printed for the object whose path ends with `path`, or null.</summary>
        internal static string Shown(string printed, string path)
        {
            string line = printed.Split('\n').FirstOrDefault(l => l.Contains(path + ": "));
            return line == null ? null : line.Substring(line.IndexOf(path + ": ") + path.Length + 2).TrimEnd('\r');
        }

        internal static string Show(TestGame game, string path)
        {
            return Shown(game.Run("show"), path);
        }

        static Dictionary<string, object> Data(string file)
        {
            return (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(Engine.ResourcesFolder, file)));
        }

        static float Number(Dictionary<string, object> item, string key)
        {
            return System.Convert.ToSingle(item[key]);
        }

        [Fact]
        public void J1_LanguageFromSteamThenSavedSettingAndPageDownInDebugBuild()
        {
            TestGame game = new TestGame();
            game.Run("frames 2");
            // The Steam client language ("english" here) decides; German gives German.
            Assert.Equal("Play", Show(game, "MainMenu/Background/btn_Play/Label"));
            PlayerPrefs.SetString("steam_language", "german");
            game = game.Restart(debug: true);
            game.Run("frames 2");
            Assert.Equal("Spielen", Show(game, "MainMenu/Background/btn_Play/Label"));
            Assert.Equal("Spielen", GameState.Instance.TranslateString("menu_play"));
            Assert.Equal("de-DE", GameState.Instance.GetCurrentCultureInfo().Name);
            game.Run("key PageDown\nframes 1");
            Assert.Equal("Jouer", Show(game, "MainMenu/Background/btn_Play/Label"));
            Assert.Equal("fr-FR", GameState.Instance.GetCurrentCultureInfo().Name);
            // With none saved, the settings show the language in force; one saved there wins over Steam's.
            game.Run("click " + UI + "MainMenu/Background/btn_Settings\nframes 2");
            Assert.Equal("Français", game.Get(UI + "Settings/Background/Options/Language", "UIPopupList.value"));
            game.Run("type " + UI + "Settings/Background/Options/Language English\nframes 1\nclick " + UI + "Settings/Background/Options/btn_Apply\nframes 2");
            game = game.Restart();
            game.Run("frames 2");
            Assert.Equal("Play", Show(game, "MainMenu/Background/btn_Play/Label"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J2_CataloguesPriceUnpricedItemsFromTheEconomyBlock()
        {
            TestGame game = new TestGame();
            string map = game.Run(NewProfile(1) + "\nshow");
            Dictionary<string, object> jobs = Data("db_jobs.json"), economy = (Dictionary<string, object>)jobs["Economy"];
            List<object> missions = (List<object>)jobs["Missions"];
            Assert.Contains(missions, m => !((Dictionary<string, object>)m).ContainsKey("payout"));
            for (int i = 0; i < missions.Count; i++)
            {
                Dictionary<string, object> job = (Dictionary<string, object>)missions[i];
                int payout = job.ContainsKey("payout") ? (int)Number(job, "payout")
                    : (int)Mathf.Floor(Number(economy, "currency_scale") * Number(economy, "WFH_pay_base") * Mathf.Pow(Number(economy, "WFH_pay_stepup"), i + 1));
                Assert.Equal(payout.ToString(), Shown(map, "/" + job["scene"] + "/Popup/Money"));
            }
            // Vehicles and tools are priced by their own counts: base times stepup to the item's number in its kind.
            Dictionary<string, object> tools = Data("db_tools.json");
            economy = (Dictionary<string, object>)tools["Economy"];
            List<int> prices = new List<int>();
            foreach (string kind in new[] { "Vehicle", "Tool" })
            {
                List<object> items = (List<object>)tools[kind + "s"];
                Assert.Contains(items, t => !((Dictionary<string, object>)t).ContainsKey("price"));
                for (int i = 0; i < items.Count; i++)
                {
                    Dictionary<string, object> item = (Dictionary<string, object>)items[i];
                    prices.Add(item.ContainsKey("price") ? (int)Number(item, "price")
                        : (int)Mathf.Floor(Number(economy, "currency_scale") * Number(economy, kind + "_cost_base") * Mathf.Pow(Number(economy, kind + "_cost_stepup"), i + 1)));
                }
            }
            Assert.Equal(prices, GameGUI.Instance.tools.Select(t => t.price));
        }

        [Fact]
        public void J3_ScreensAndEscPausesAndResumesTheJob()
        {
            TestGame game = new TestGame();
            game.Run("frames 2");
            Assert.Equal("MainMenu", game.Get("GUIController", "GameGUI.background"));
            // Esc pauses only a job: on the main menu it opens nothing.
            game.Run("key Escape\nframes 2");
            Assert.Equal("NONE", game.Get("GUIController", "GameGUI.forground"));
            foreach (var (button, screen, panel) in new[] { ("btn_Help", "HelpMenu", "Help"), ("btn_Credits", "Credits", "Credits") })
            {
                game.Run("click " + UI + "MainMenu/Background/" + button + "\nframes 2");
                Assert.Equal(screen, game.Get("GUIController", "GameGUI.forground"));
                Assert.NotNull(Show(game, panel + "/Background/" + panel.ToLowerInvariant() + "_title"));
                game.Run("click " + UI + panel + "/Background/btn_Back\nframes 2");
                Assert.Equal("MainMenu", game.Get("GUIController", "GameGUI.background"));
            }
            game.Run(NewProfile(1) + "\n" + StartJob("World_S/MISSION_S1") + "\nkey Escape\nframes 2");
            Assert.Equal("PauseMenu", game.Get("GUIController", "GameGUI.forground"));
            Assert.Equal(0.0001f, Time.timeScale);
            Assert.True(GameState.Instance.isPaused);
            // A job's pause screen is headed by the job's name, not by the sandbox's caption (J11).
            string pause = game.Run("show");
            Assert.Equal(("First Dig", null), (Shown(pause, "PauseGame/Background/IfJob/Name"), Shown(pause, "IfSandbox/Caption")));
            game.Run("key Escape\nframes 2");
            Assert.Equal("NONE", game.Get("GUIController", "GameGUI.forground"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameState.Instance.isPaused);
            // Quit the job (confirmed), back to the main menu, quit the program.
            game.Run("key Escape\nframes 2\nclick " + UI + "PauseGame/Background/btn_QuitJob\nframes 2\nclick " + UI + "ConfirmQuitJob/Background/btn_Yes\nframes 2");
            Assert.Equal("Map", game.Get("GUIController", "GameGUI.background"));
            game.Run("click " + UI + "LevelMap/Background/btn_Quit\nframes 2\nclick " + UI + "MainMenu/Background/btn_Quit\nframes 1");
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J4_ProfilesAreCreatedSavedLoadedAfterARestartAndDeleted()
        {
            TestGame game = new TestGame();
            string card = UI + "CreateProfile/Background/Card/";
            game.Run("frames 2\nclick " + UI + "MainMenu/Background/btn_Play\nframes 2\nclick " + UI + "SelectProfile/Background/PlayerCard_01\nframes 2");
            // An empty slot starts a new game: no Delete button.
            Assert.Null(Show(game, "CreateProfile/Background/btn_Delete/Label"));
            game.Run("type " + card + "PlayerName Bob\ntype " + card + "CompanyName Deep Holes\ntype " + card + "CityName Gravelton\n"
                + "click " + card + "Photo/btn_Picture\nmouse 640 360 down\nframes 1\nmouse 640 360 up\nclick " + UI + "CreateProfile/Background/btn_Start\nframes 2");
            Assert.Equal("Map", game.Get("GUIController", "GameGUI.background"));
            Assert.Equal(10000, GameState.Instance.money);
            Assert.Equal(new[] { "excavator_xs", "bucket_xs_general" }, GameState.Instance.tool_inventory.Select(t => t.id));
            Assert.Equal(2, GameState.Instance.photoNum);
            Assert.Equal(Color.white, GameState.Instance.companyColor);
            // Play a little, quit the job: the map saves the play time.
            game.Run(StartJob("World_S/MISSION_S1") + "\nframes 100\nkey Escape\nframes 2\nclick " + UI + "PauseGame/Background/btn_QuitJob\nframes 2\n"
                + "click " + UI + "ConfirmQuitJob/Background/btn_Yes\nframes 2");
            string time = GameState.Instance.GetTotalTimeString(":");
            Assert.NotEqual("0:00:00", time);
            game.Run("click " + UI + "LevelMap/Background/btn_Quit\nframes 2\n" + NewProfile(2, ""));

            game = game.Restart();
            string cards = game.Run("frames 2\nclick " + UI + "MainMenu/Background/btn_Play\nframes 2\nshow");
            string slot = "PlayerCard_01/Saved/";
            Assert.Equal("Bob", Shown(cards, slot + "IndexPlayerName"));
            Assert.Equal("Deep Holes", Shown(cards, slot + "IndexCompanyName"));
            Assert.Equal("Gravelton", Shown(cards, slot + "IndexCityName"));
            Assert.Equal(new[] { "10000", "0", time, "0" }, new[] { "profile_money/IndexPlayerMoney", "profile_stars/IndexPlayerStars", "profile_time/IndexPlayerTime",
                "profile_jobs_completed/IndexPlayerLevelsCompleted" }.Select(label => Shown(cards, slot + label)));
            // A player saved with an empty company name shows as saved.
            Assert.Equal("", Shown(cards, "PlayerCard_02/Saved/IndexCompanyName"));
            Assert.NotNull(Shown(cards, "PlayerCard_03/Empty/profile_empty"));
            game.Run("click " + UI + "SelectProfile/Background/PlayerCard_01\nframes 2");
            Assert.Equal("Deep Holes", Show(game, "CreateProfile/Background/Card/CompanyName [input]"));
            game.Run("click " + UI + "CreateProfile/Background/btn_Start\nframes 2");
            Assert.Equal(("Bob", 2, Color.white), (GameState.Instance.playerName, GameState.Instance.tool_inventory.Count, GameState.Instance.companyColor));

            // Delete the second slot (confirmed): its card shows an empty slot, now and after a restart.
            game.Run("click " + UI + "LevelMap/Background/btn_Quit\nframes 2\nclick " + UI + "MainMenu/Background/btn_Play\nframes 2\n"
                + "click " + UI + "SelectProfile/Background/PlayerCard_02\nframes 2\nclick " + UI + "CreateProfile/Background/btn_Delete\nframes 2\n"
                + "click " + UI + "PopupDeleteProfile/Background/btn_Yes\nframes 2");
            Assert.NotNull(Show(game, "PlayerCard_02/Empty/profile_empty"));
            game = game.Restart();
            cards = game.Run("frames 2\nclick " + UI + "MainMenu/Background/btn_Play\nframes 2\nshow");
            Assert.NotNull(Shown(cards, "PlayerCard_02/Empty/profile_empty"));
            Assert.Equal("Bob", Shown(cards, slot + "IndexPlayerName"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J5_SettingsApplyAndSurviveARestart()
        {
            TestGame game = new TestGame();
            string options = UI + "Settings/Background/Options/";
            game.Run("frames 2\nclick " + UI + "MainMenu/Background/btn_Settings\nframes 2");
            // With none saved, the quality shown is the level in force.
            Assert.Equal("LowMemory", game.Get(options + "Graphics", "UIPopupList.value"));
            game.Run("type " + options + "Volume 0.25\n"
                + string.Concat(new[] { "InnerArm", "OuterArm", "Bucket" }.Select(row => "click " + options + row + "/ButtonOff\n"))
                + "type " + options + "Language Deutsch\ntype " + options + "Graphics Good\nclick " + UI + "Settings/Background/Controls/CheckboxToggle/CheckboxOff\nframes 2");
            // The German caption over the controls picture shows only once German is applied.
            string english = game.Run("show");
            Assert.Equal(("Z", null), (Shown(english, "Controls/WalkKeys/KeyW"), Shown(english, "Controls/IfGerman/Ctrl")));
            game.Run("click " + options + "btn_Apply\nframes 2");
            Assert.Equal("MainMenu", game.Get("GUIController", "GameGUI.background"));
            Assert.Equal("Good", QualitySettings.names[QualitySettings.GetQualityLevel()]);
            Assert.Equal("Spielen", Show(game, "MainMenu/Background/btn_Play/Label"));

            game = game.Restart();
            InputHandler input = InputHandler.Instance;
            game.Run("frames 2");
            Assert.Equal((0.25f, true, true, true, true), (AudioListener.volume, input.BoomInverted, input.StickInverted, input.GrabInverted, input.AZERTY));
            Assert.Equal("German", Localization.language);
            string settings = game.Run("click " + UI + "MainMenu/Background/btn_Settings\nframes 2\nshow");
            Assert.Equal(3, settings.Split('\n').Count(line => line.Contains("/ButtonOn/Label")));
            Assert.Equal(("Q", "Strg"), (Shown(settings, "Controls/WalkKeys/KeyA"), Shown(settings, "Controls/IfGerman/Ctrl")));
            Assert.Equal("Good", game.Get(options + "Graphics", "UIPopupList.value"));
            Assert.Equal("0.25", game.Get(options + "Volume", "UISlider.value"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J6_ControlSchemeChosenFromThePauseMenuAndByTheDeviceLastUsed()
        {
            TestGame game = new TestGame();
            string popup = UI + "Settings/Background/Controls/SchemePopup/", next = "click " + popup + "btn_Next\nframes 1\n";
            game.Run(NewProfile(1) + "\n" + StartJob("World_S/MISSION_S1") + "\nkey Escape\nframes 2\nclick " + UI + "PauseGame/Background/btn_Controls\nframes 2");
            Assert.NotNull(Show(game, "SchemePopup/controls_title"));
            // Without a gamepad the chooser skips Controller: Simple, Mixed, Simple.
            game.Run(next);
            Assert.Equal(ControlScheme.Mixed, GameHandler.Instance.controlScheme);
            Assert.Equal("KEYBOARD_REAL_TOGGLE", game.Get("InputHandler", "InputHandler.selectedControlScheme"));
            game.Run(next);
            Assert.Equal(ControlScheme.Simple, GameHandler.Instance.controlScheme);
            // With one plugged in, Next steps on from Mixed to Controller and applies it; on again to Simple.
            game.Run("joystick Gamepad\n" + next + next);
            Assert.Equal(ControlScheme.Controller, GameHandler.Instance.controlScheme);
            Assert.Equal("Controller", Show(game, "Controls/Scheme"));
            game.Run(next);
            // The stick browses without applying; Controller can't be selected (no Select button), Mixed can.
            string stick = "axis Horizontal {0}\nframes 1\naxis Horizontal 0\nframes 1\n";
            game.Run(string.Format(stick, 1) + string.Format(stick, 1));
            Assert.Equal(ControlScheme.Simple, GameHandler.Instance.controlScheme);
            Assert.Equal("XBOX_CONTROLLER_TOGGLE", game.Get(UI + "Settings/Background/Controls", "InputSchemeHelp.current_scheme"));
            Assert.Null(Show(game, "Settings/Background/btn_Select/Label"));
            game.Run(string.Format(stick, -1) + "click " + UI + "Settings/Background/btn_Select\nframes 1");
            Assert.Equal(ControlScheme.Mixed, GameHandler.Instance.controlScheme);
            Assert.Equal("Mixed", Show(game, "Controls/Scheme"));
            // The excavator's joints heard it: the mixed scheme reads the "Real" axes.
            DiggerJointController[] joints = Object.FindObjectsOfType<DiggerJointController>();
            Assert.NotEmpty(joints);
            Assert.All(joints, joint => Assert.EndsWith("Real", joint.inputAxis));
            Assert.Equal("CapReal", game.Get("XSmall_Excavator_Root/Excavator/Cab", "NonPhysicsRotateControl.inputAxis"));
            // Cancel puts back the AZERTY setting of when the chooser opened.
            game.Run("click " + UI + "Settings/Background/Options/btn_InputScheme\nframes 1\n"
                + "click " + UI + "Settings/Background/Controls/CheckboxToggle/CheckboxOff\nframes 1");
            Assert.True(InputHandler.Instance.AZERTY);
            game.Run("click " + popup + "btn_Cancel\nframes 1");
            Assert.False(InputHandler.Instance.AZERTY);
            // In play, a pad's D-pad switches to the pad's scheme, a key back to the keyboard's.
            game.Run("key Escape\nframes 2\naxis DPadX 1\nframes 1\naxis DPadX 0\nframes 1");
            Assert.Equal(ControlScheme.Controller, GameHandler.Instance.controlScheme);
            Assert.All(joints, joint => Assert.DoesNotContain("Real", joint.inputAxis));
            game.Run("key K\nframes 1");
            Assert.Equal(ControlScheme.Mixed, GameHandler.Instance.controlScheme);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J7_MapRegionsBriefingVehicleSetsAndLoading()
        {
            TestGame game = new TestGame();
            string map = UI + "LevelMap/", briefing = UI + "JobBriefing/Background/";
            game.Run(NewProfile(1) + "\nclick " + map + "Background/btn_NextRegion\nframes 100");
            Assert.Equal("-1280", game.Get(map + "Scroll View", "Transform.localPosition.x"));
            game.Run("click " + map + "Background/btn_PrevRegion\nframes 100");
            Assert.Equal("0", game.Get(map + "Scroll View", "Transform.localPosition.x"));
            // With the stick in use, closing a briefing (pad's Back) turns the map towards the job's region;
            // down from the home base button picks that region's top level.
            game.Run("click " + map + "Scroll View/World_L/MISSION_L2\nframes 2\naxis Vertical -1\nframes 1\naxis Vertical 0\nkey JoystickButton6\nframes 100\n"
                + "axis Vertical -1\nframes 1\naxis Vertical 0\nframes 2");
            Assert.Equal("-1280", game.Get(map + "Scroll View", "Transform.localPosition.x"));
            Assert.Equal("MISSION_M2", UICamera.selectedObject.name);

            // S5 wants an Excavator S (not owned) or, as its diploma set, the Excavator XS: set 2 is chosen and set 1 refused.
            string shown = game.Run("click " + map + "Scroll View/World_S/MISSION_S5\nframes 2\nshow");
            Assert.Equal("Garden Drain", Shown(shown, "JobBriefing/Background/Name"));
            Assert.Equal(new[] { "Excavator XS" }, GameState.Instance.current_job.UsableVehicles);
            Assert.Equal("Excavator S", Shown(shown, "VehicleSet1/Spot1/Excavator S"));
            Assert.Equal("False", game.Get(briefing + "VehicleSet1/Spot1/Excavator S/Acquired", "UISprite.enabled"));
            Assert.NotNull(Shown(shown, "VehicleSet1/CantSelect"));
            game.Run("click " + briefing + "VehicleSet1\nframes 1");
            Assert.Equal(new[] { "Excavator XS" }, GameState.Instance.current_job.UsableVehicles);
            // S4 needs a Bulldozer S and S2 a star on S1: Continue is off and does nothing.
            foreach (string level in new[] { "MISSION_S2", "MISSION_S4" })
            {
                game.Run("key Escape\nframes 2\nclick " + map + "Scroll View/World_S/" + level + "\nframes 2\nclick " + briefing + "btn_Continue\nframes 5");
                Assert.Equal("JobBreafing", game.Get("GUIController", "GameGUI.forground"));
            }
            // After S4, which lacks its bulldozer, a job that needs no vehicle (S7's list emptied) can be chosen.
            Mission.FindJobBySceneName("MISSION_S7", GameGUI.Instance.Missions).required_tools = "";
            game.Run("key Escape\nframes 2\nclick " + map + "Scroll View/World_S/MISSION_S7\nframes 2");
            Assert.Equal(("False", "True"), (game.Get(briefing + "VehicleSet0/CantSelect", "Transform.gameObject.activeSelf"), game.Get(briefing + "btn_Continue", "UIButton.isEnabled")));
            game.Run("key Escape\nframes 2\nclick " + map + "Scroll View/World_S/MISSION_S1\nframes 2\nclick " + briefing + "btn_Continue\nframes 1");
            Assert.Equal("Loading", game.Get("GUIController", "GameGUI.forground"));
            game.Run("frames 5");
            Assert.Equal("MISSION_S1", Application.loadedLevelName);
            Assert.Equal("IngameGUI", game.Get("GUIController", "GameGUI.background"));
            // A mouse press hands the menus back to the mouse.
            game.Run("mouse 10 10 down\nframes 1\nmouse 10 10 up");
            Assert.Equal(UICamera.ControlScheme.Mouse, UICamera.currentScheme);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J8_InGameLabelsFollowTheJob()
        {
            TestGame game = new TestGame();
            game.Run(NewProfile(1) + "\n" + StartJob("World_S/MISSION_S1"));
            // Progress past 100 shows as 100; a task is done from 75.
            GameState.Instance.task_progress[0] = 120f;
            GameHandler.Instance.CurrentBucketLoad = 0.5f;
            GameState.Instance.current_job.mess_dig = 30f;
            string hud = game.Run("frames 150\nkey F5\nframes 2\nkey F5\nframes 2\nkey F5\nframes 2\nshow");
            Assert.Equal("First Dig", Shown(hud, "InfoHolder/Name"));
            Assert.Equal(new[] { "100%", "", "50%", "85%", "0:03" }, new[] { "InGameStats/Progress1", "InGameStats/Progress2", "Bucket/Value", "Tidiness/Value", "Time/Value" }.Select(path => Shown(hud, path)));
            Assert.Equal("True", game.Get(UI + "InGameGUI/InfoHolder/Icon_SubtaskCheck1", "UISprite.enabled"));
            Assert.Equal("True", game.Get(UI + "InGameGUI/Sheet_Status/Task1/Done", "UISprite.enabled"));
            Assert.Equal(new[] { "1160", "1160" }, new[] { "Sheet_Status/Task1/Money", "Sheet_Status/Total" }.Select(path => Shown(hud, path)));
            Assert.StartsWith("FIRST DIG\n\nDig inside", game.Get(UI + "InGameGUI/Sheet_Help/Help", "UILabel.text"));
            Assert.Equal("Done digging? Press Space to finish the job.", Shown(hud, "CompleatMissionGUI/Background/TaskButton"));
            game.Run("key Escape\nframes 2\nclick " + UI + "PauseGame/Background/btn_Controls\nframes 2");
            Assert.Equal("Simple", Show(game, "Controls/Scheme"));
            Assert.Empty(Engine.Errors);
        }
    }
}
