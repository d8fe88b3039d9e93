// Jobs J10-J12 from the start: a job run to its results, quit, restarted and its machine reset; the home base
// upgraded and the sandbox; the tutorial's steps and their conditions.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    public class JobRunTests
    {
        const string UI = "UI Root/Camera/";

        static string Pause(string button)
        {
            return "key Escape\nframes 2\nclick " + UI + "PauseGame/Background/" + button + "\nframes 2";
        }

        [Fact]
        public void J10_AJobCompletedIsPaidRaisesTheHomeBaseAtItsThresholdKeepsTheBestScoreAndIsSaved()
        {
            TestGame game = new TestGame(debug: true);
            game.Run(NewProfile(1));
            // Seven stars from earlier jobs: this job's stars pass the first threshold (8); played again, it adds none.
            GameState.Instance.num_stars = 7;
            int money = GameState.Instance.money, best = 0;
            foreach (string popup in new[] { "HomeBaseUpgraded", "GameHasBeenSaved" })
            {
                // N (debug build) completes the next subtask: its check and the banner show; Space opens the results.
                game.Run(StartJob("World_S/MISSION_S1") + "\nframes 50\nkey N\nframes 2");
                Assert.Equal("True", game.Get(UI + "InGameGUI/InfoHolder/Icon_SubtaskCheck1", "UISprite.enabled"));
                Assert.Equal("True", game.Get(UI + "CompleatMissionGUI", "Transform.gameObject.activeSelf"));
                Assert.InRange(GameState.Instance.job_timer, 1f, 2f);
                // The tutorial scene's finish popup takes the first Space (its fade-in), the next one opens the results.
                string results = game.Run("key Space\nframes 250\nkey Space\nframes 2\nshow");
                Assert.Equal("Done within 15 minutes", Shown(results, "Result_time/Value"));
                int pay = int.Parse(Shown(results, "JobComplete/Background/Total/Money"));
                Assert.Equal(pay.ToString(), Shown(results, "JobComplete/Background/Task1/Money"));
                int stars = Enumerable.Range(1, 3).Count(i => game.Get(UI + "JobComplete/Background/Stars/Star" + i, "Transform.gameObject.activeSelf") == "True");
                best = System.Math.Max(best, stars);
                money += pay;
                Assert.Equal((money, 7 + best), (GameState.Instance.money, GameState.Instance.num_stars));
                game.Run("click " + UI + "JobComplete/Background/btn_Continue\nframes 3");
                Assert.Equal(("Map", popup), (game.Get("GUIController", "GameGUI.background"), game.Get("GUIController", "GameGUI.popup")));
            }
            Assert.True(TestGame.Achieved(AchievementID.FIRST_JOB_0));
            // Saved: after a restart the profile holds the pay, the stars and the stage.
            game = game.Restart();
            string map = game.Run(NewProfile(1) + "\nshow");
            Assert.Equal(new[] { money.ToString(), (7 + best).ToString(), "Small depot" }, new[] { "PlayerMony", "PlayerStars", "PlayerHomeStage" }.Select(kind => Shown(map, "LevelMap/Background/" + kind)));
            Assert.Equal((best, 1), (GameGUI.Instance.Missions[0].num_stars, GameGUI.Instance.Missions[0].num_previous_completions));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J10_AJobOfPlacingTasksOnlyPaysTheirFlatShare()
        {
            TestGame game = new TestGame(debug: true);
            game.Run(NewProfile(1));
            GameGUI.Instance.Missions[0].subtasks[0].type = "placing";
            string results = game.Run(StartJob("World_S/MISSION_S1") + "\nframes 50\nkey N\nframes 2\nkey Space\nframes 250\nkey Space\nframes 2\nshow");
            // A tenth of S1's 800.
            Assert.Equal(("80", 10080), (Shown(results, "JobComplete/Background/Total/Money"), GameState.Instance.money));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J10_QuitCancelledResetPutsTheMachineBackAndRestartStartsTheJobAndItsTutorialAgain()
        {
            TestGame game = Job("World_S/MISSION_S1");
            string excavator = "XSmall_Excavator_Root/Excavator";
            game.Run(Pause("btn_QuitJob") + "\nclick " + UI + "ConfirmQuitJob/Background/btn_No\nframes 2");
            Assert.Equal("IngameGUI", game.Get("GUIController", "GameGUI.background"));
            Assert.Equal("NONE", game.Get("GUIController", "GameGUI.forground"));
            // F8 skipped the tutorial; in the excavator, drive off, then reset from the pause menu.
            game.Run(TestGame.WalkUp + "key Return\nframes 2\naxis Movement 1\nframes 100\naxis Movement 0\naxis Arm 1\nframes 40\naxis Arm 0");
            Assert.Null(Show(game, "Tutorial/Background/Label"));
            Assert.True(float.Parse(game.Get(excavator, "Transform.position.z"), CultureInfo.InvariantCulture) > -10f);
            game.Run(Pause("btn_ResetVehicle"));
            Assert.InRange(float.Parse(game.Get(excavator, "Transform.position.z"), CultureInfo.InvariantCulture), -12.05f, -11.95f);
            // The carried bucket stays on its coupler.
            Assert.Equal(Vector3.zero, GameObject.Find(excavator + "/Cab/Boom/Arm/Coupler/ToolDetector/XSmall_General_Bucket").transform.localPosition);
            Assert.Equal("NONE", game.Get("GUIController", "GameGUI.forground"));
            game.Run(Pause("btn_Restart") + "\nclick " + UI + "ConfirmRestartJob/Background/btn_Yes\nframes 6");
            Assert.Equal("IngameGUI", game.Get("GUIController", "GameGUI.background"));
            Assert.True(GameState.Instance.job_timer < 0.2f);
            Assert.StartsWith("Welcome to Digger!", Show(game, "Tutorial/Background/Label"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J11_HomeBaseUpgradeTakesTheCostRaisesTheStageAndShowsTheNextBuilding()
        {
            TestGame game = new TestGame();
            game.Run(NewProfile(1) + "\nclick " + UI + "LevelMap/Background/btn_HomeBase\nframes 5");
            Assert.Equal("Home01", Application.loadedLevelName);
            Assert.Equal("Homebase", game.Get("GUIController", "GameGUI.background"));
            // The player walks into the sign's trigger: the prompt; Upgrade pays and fades the next building in.
            Assert.DoesNotContain("Upgrade", game.Run("show"));
            game.Run(TestGame.WalkUp);
            Assert.Contains("label \"Do you want to upgrade your home base for: 5000\"", game.Run("show"));
            game.Run("gui Upgrade\nframes 120");
            Assert.Equal((5000, 2), (GameState.Instance.money, GameState.Instance.HomeBaseStage));
            Assert.Equal(("True", "False"), (game.Get("Building_Stage2", "Transform.gameObject.activeSelf"), game.Get("Building_Stage1", "Transform.gameObject.activeSelf")));
            Assert.DoesNotContain("Upgrade", game.Run("show"));
            // Leaving saves on the map; the home base is now the next stage's.
            game.Run("key Escape\nframes 2\nclick " + UI + "PauseGameHome/Background/btn_Leave\nframes 2\nclick " + UI + "ConfirmQuitJob/Background/btn_Yes\nframes 3");
            Assert.Equal("Small depot", Show(game, "LevelMap/Background/PlayerHomeStage"));
            Assert.Contains("\"player0_home_base_stage\":\"2\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "steam_cloud.json")));
            game.Run("click " + UI + "LevelMap/Background/btn_HomeBase\nframes 5");
            Assert.Equal("Home02", Application.loadedLevelName);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J11_CompanyNameTextureDrawsTheNameWithTheFontsGlyphs()
        {
            TestGame game = new TestGame();
            GameGUI gui = Host.Commands.Find("GUIController").GetComponent<GameGUI>();
            // The font file ends in a newline, its space's letter is a quoted space; the atlas is wider than tall, D's glyph red.
            gui.CompanyNameFontFntFile = TestGame.Text(gui.CompanyNameFontFntFile.text + "\n");
            Texture2D atlas = gui.CompanyNameFontTexture = new Texture2D(256, 160);
            for (int i = 0; i < 21 * 32; i++)
            {
                atlas.SetPixel(103 + i % 21, 160 - 65 + i / 21, Color.red);
            }
            game.Run(NewProfile(1, "d d"));
            Texture2D drawn = gui.CompanyNameTexture2D;
            int[] red = Enumerable.Range(0, drawn.width).Where(x => Enumerable.Range(0, drawn.height).Count(y => drawn.GetPixel(x, y) == Color.red) == 32).ToArray();
            // Two D's 21 wide with the space's 8 between them, centred in 512.
            Assert.Equal((42, 231, 280), (red.Length, red.FirstOrDefault(), red.LastOrDefault()));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J11_SandboxKeepsItsMachinesAfterAJobHasNoJobHudAndSavesNothing()
        {
            TestGame game = new TestGame();
            game.Run(NewProfile(1) + "\n" + StartJob("World_S/MISSION_S1") + "\n" + Pause("btn_QuitJob") + "\nclick " + UI + "ConfirmQuitJob/Background/btn_Yes\nframes 3\n"
                + "click " + UI + "LevelMap/Background/btn_Quit\nframes 2\nclick " + UI + "MainMenu/Background/btn_Sandbox\nframes 2");
            string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "steam_cloud.json"));
            game.Run("click " + UI + "Sandbox/Background/btn_Sandbox_S\nframes 5");
            Assert.Equal(("Sandbox_S", "True", "Homebase"), (Application.loadedLevelName, game.Get("GUIController", "GameGUI.SandboxLevel"), game.Get("GUIController", "GameGUI.background")));
            Assert.Equal("512", game.Get("GUIController", "GameGUI.CompanyNameTexture2D.width"));
            Assert.Equal("Small_Bulldozer", game.Get("Small_Bulldozer", "Transform.name"));
            // Its pause screen is headed "Sandbox", not by the last job's name (J3).
            string pause = game.Run("key Escape\nframes 2\nshow");
            Assert.Equal(("Sandbox", null), (Shown(pause, "PauseGameNoSave/Background/IfSandbox/Caption"), Shown(pause, "IfJob/Name")));
            game.Run("click " + UI + "PauseGameNoSave/Background/btn_QuitJob\nframes 2\nclick " + UI + "ConfirmQuitJob/Background/btn_Yes\nframes 3");
            Assert.Equal(("MainMenu", "Sandbox", "False"), (game.Get("GUIController", "GameGUI.background"), game.Get("GUIController", "GameGUI.forground"), game.Get("GUIController", "GameGUI.SandboxLevel")));
            Assert.Equal(saved, File.ReadAllText(Path.Combine(Application.persistentDataPath, "steam_cloud.json")));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J12_TutorialStepsAdvanceOnTheirConditionsFollowLanguageAndSchemeAndEndWithTheJob()
        {
            TestGame game = new TestGame(debug: true);
            string label = "Tutorial/Background/Label", hint = "Tutorial/Background/ContinueLabel";
            game.Run(NewProfile(1) + "\n" + StartJob("World_S/MISSION_S1") + "\nkey Return\nframes 2\nkey Tab\nframes 2");
            Assert.Equal("Welcome to Digger! This first job teaches you how to use an excavator.", Show(game, label));
            Assert.Equal("Press U to continue", Show(game, hint));
            Assert.Equal("First Person Controller(Clone)", game.Get("GameHandler", "GameHandler.currentActor.name"));
            // Four U presses reach the step that asks to get in (its key in its text), which Enter then meets.
            game.Run("key U\nframes 2\nkey U\nframes 2\nkey U\nframes 2\nkey U\nframes 2");
            Assert.Equal(("Walk up to the excavator and press Enter to get in.", "Get in the vehicle"), (Show(game, label), Show(game, hint)));
            game.Run(TestGame.WalkUp + "key Return\nframes 3");
            Assert.Equal("Excavator", game.Get("GameHandler", "GameHandler.currentActor.name"));
            // A language change (PageDown, debug build) and a control scheme change (the pad) redo the texts.
            game.Run("key PageDown\nframes 2");
            Assert.Equal("Weiter mit U", Show(game, hint));
            game.Run("axis DPadX 1\nframes 1\naxis DPadX 0\nframes 1");
            Assert.Equal("Weiter mit LB", Show(game, hint));
            // The dig step ends when its box's subtask passes 1%.
            game.Run("key U\nframes 2");
            Assert.Equal("Weiter graben", Show(game, hint));
            game.Run("key N\nframes 2");
            Assert.Equal("Erde abladen", Show(game, hint));
            // The tutorial ends with its job.
            game.Run(Pause("btn_QuitJob") + "\nclick " + UI + "ConfirmQuitJob/Background/btn_Yes\nframes 3");
            Assert.Null(Show(game, hint));
            Assert.Null(GameObject.Find("TutorialController"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J12_TheFirstTutorialEndsOnItsFinishPopupAndTakesChangesAfterItsLastStep()
        {
            TestGame game = new TestGame(debug: true);
            string label = "Tutorial/Background/Label";
            // In the excavator: a bucket dug, the machine turned and driven to the dump area, the bucket tipped there.
            game.Run(NewProfile(1) + "\n" + StartJob("World_S/MISSION_S1") + "\nkey U\nframes 2\nkey U\nframes 2\nkey U\nframes 2\nkey U\nframes 2\n"
                + TestGame.WalkUp + "key Return\nframes 3\nkey U\nframes 2\naxis Boom -1\nframes 60\naxis Boom 0\naxis Arm 1\nframes 70\naxis Arm 0\naxis Grab 1\nframes 30\n"
                + "axis Grab 0\naxis Boom 1\nframes 80\naxis Boom 0\naxis Rotation 1\nframes 14\naxis Rotation 0\nframes 30\naxis Movement 1\nframes 600\n"
                + "axis Movement 0\nframes 30\naxis Grab -1\nframes 80\naxis Arm -1\nframes 20\naxis Arm 0\naxis Grab 0\nframes 60\nkey N\nframes 5");
            Assert.Equal("All tasks are complete. Finish the job now or keep working to improve your score.", Show(game, label));
            // Space plays the finish popup: once it shows, the last step; past it a language or scheme change redraws nothing.
            game.Run("key Space\nframes 250");
            Assert.Equal("Well done! You have finished your first job.", Show(game, label));
            game.Run("key U\nframes 2\nkey PageDown\nframes 2\naxis DPadX 1\nframes 1\naxis DPadX 0\nframes 1");
            Assert.Null(Show(game, label));
            Assert.Empty(Engine.Errors);
        }
    }
}
