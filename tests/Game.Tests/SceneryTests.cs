// Jobs J22-J25 on the job sites: a truck driven into its bay past a fine, barrels pushed into their area (the hit's
// sound), the pipe-laying finish popup, the cameras following the actor, a screenshot from the debug panel, and the
// traffic on the road beyond a night site.
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    public class SceneryTests
    {
        [Fact]
        public void J22_LoadedTruckDrivesPastAFineIntoItsBay()
        {
            TestGame game = TestGame.Site(true, "MISSION_M2", "Excavator M", "Dumper M");
            const string bay = "ParkingBay_HaulTruck_Medium_Root";
            game.Run("frames 10");
            Assert.Equal("False", game.Get(bay, "MeshRenderer.enabled"));
            GameObject.Find("SiteGate/GateRight").transform.localEulerAngles = new Vector3(0f, 30f, 0f);
            // The debug cheat finishes the loading: the bay shows, the gates open (the right one from where it stood),
            // the cut-scene camera circles it; M on it keeps the camera to go back to.
            game.Run("key N\nframes 30\nkey M\nframes 1");
            Assert.Equal("True", game.Get(bay, "MeshRenderer.enabled"));
            Assert.Equal(("90", "300"), (game.Get("SiteGate/GateLeft", "Transform.localEulerAngles.y"), game.Get("SiteGate/GateRight", "Transform.localEulerAngles.y")));
            Assert.Equal("True", game.Get("CutSceneCamera", "Camera.enabled"));
            int money = GameState.Instance.money;
            game.Run("key Tab\nframes 2\nkey Tab\nframes 2\naxis CarForward 1\naxis HaulTruckTurn 1\nframes 160\naxis HaulTruckTurn 0\nframes 50\naxis CarForward 0\nframes 60");
            Assert.Equal(100f, GameState.Instance.task_progress[1]);
            Assert.Equal(money - 100, GameState.Instance.money);
            Assert.Equal("False", game.Get(bay, "MeshRenderer.enabled"));
            Assert.Equal("False", game.Get("CutSceneCamera", "Camera.enabled"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J22_NoParkedMachineStandsOnAFlowerBed()
        {
            // M8's second set chosen on the briefing by a player who owns it: the Excavator M and the Dumper L stand
            // parked (the first set's machines are removed); nobody has driven yet.
            TestGame game = new TestGame();
            game.Run(NewProfile(1));
            GameState.Instance.tool_inventory.AddRange(GameGUI.Instance.tools.FindAll(t => t.name == "Excavator M" || t.name == "Dumper L"));
            game.Run("click UI Root/Camera/LevelMap/Scroll View/World_M/MISSION_M8\nframes 2\nclick UI Root/Camera/JobBriefing/Background/VehicleSet2\n"
                + "frames 1\nclick UI Root/Camera/JobBriefing/Background/btn_Continue\nframes 15");
            Assert.Equal(("MISSION_M8", 10000), (Application.loadedLevelName, GameState.Instance.money));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J22_BarrelsPushedIntoTheirAreaByTheBulldozerCountAndJ25_TheHitPlaysItsSound()
        {
            TestGame game = TestGame.Site("MISSION_S4", "Bulldozer S");
            AudioSource generic = GameObject.Find("FXHandler/Generic").GetComponent<AudioSource>();
            // The blade raised off the ground, turn right and drive to behind two barrels of the pile; turn left to face the marked area.
            game.Run(TestGame.WalkUp + "key Return\nframes 2\naxis Shovel -1\nframes 20\naxis Shovel 0\naxis Rotation -1\nframes 20\naxis Rotation 0\nframes 30\naxis Movement 1\nframes 297\naxis Movement 0\nframes 30\n"
                + "axis Rotation 1\nframes 41\naxis Rotation 0\nframes 30");
            Assert.False(generic.isPlaying);
            // The hull hits the first barrel (200 kg: the generic sound) and pushes both into the area.
            game.Run("axis Movement 1\nframes 40");
            Assert.True(generic.isPlaying);
            game.Run("frames 353\naxis Movement 0\nframes 30");
            Assert.Equal(40f, GameState.Instance.task_progress[0]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J22_ABarrelThatStartedInTheAreaLeavesAsOneMoreToBringIn()
        {
            TestGame game = TestGame.Site("MISSION_S4", "Bulldozer S");
            GameObject[] barrels = GameObject.FindGameObjectsWithTag("Barrel");
            GameObject inside = System.Array.Find(barrels, b => b.transform.position.x < 0f);
            // One of the five in the pile brought in gives 20; the one that was there pushed out makes six to bring in.
            System.Array.Find(barrels, b => b.transform.position.x > 0f).transform.position = new Vector3(-12f, 1f, 10f);
            game.Run("frames 5");
            Assert.Equal(20f, GameState.Instance.task_progress[0]);
            inside.transform.position = new Vector3(-10f, 1f, -10f);
            game.Run("frames 5");
            Assert.Equal(17f, GameState.Instance.task_progress[0]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J22_FinesAreSetUpAmongVehiclesOfMoreThan500Colliders()
        {
            TestGame game = new TestGame();
            GameObject crowd = new GameObject("Crowd") { tag = "Vehicle" };
            for (int i = 0; i < 501; i++)
            {
                crowd.AddComponent<BoxCollider>();
            }
            MassPointDeduction fines = new GameObject("Fines").AddComponent<MassPointDeduction>();
            fines.deductionColliders = new[] { new GameObject("Fence") };
            fines.deductionInPoint = new[] { 50f };
            fines.timesYouCanDeduct = new[] { -1 };
            game.Run("frames 1");
            Assert.Contains(crowd.GetComponent<BoxCollider>(), fines.deductionColliders[0].GetComponent<PointDeduction>().ViechelColiders);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J22_TrenchDugSpaceLaysThePipeUnderTheFinalCamera()
        {
            TestGame game = Job("World_S/MISSION_S5", debug: true);
            game.Run("key N\nframes 2");
            // The subtask in hand (Mission_02_City_a reads it) is the one after the trench.
            Assert.Equal(1, GameState.Instance.current_subtask);
            Assert.Equal("True", game.Get("UI Root/Camera/PopupFadeInObjects", "Transform.gameObject.activeSelf"));
            game.Run("key Space\nframes 2");
            Assert.Equal("4", game.Get("FinalCamera", "Camera.depth"));
            Assert.Equal("True", game.Get("FinalCamera", "Camera.enabled"));
            Assert.Equal("False", game.Get("UI Root/Camera/PopupFadeInObjects", "Transform.gameObject.activeSelf"));
            // Two seconds on the fade starts: the pipe shows, the stack goes, the camera pans; the fade lays the pipe.
            game.Run("frames 210");
            Assert.Equal("True", game.Get("Pipe", "Transform.gameObject.activeSelf"));
            Assert.Equal("False", game.Get("PipeStack", "Transform.gameObject.activeSelf"));
            Assert.Equal("True", game.Get("FinalCamera", "CameraPan.started"));
            Assert.Equal(100f, GameState.Instance.task_progress[1]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J22_TheManholeCoverFadesOutBeforeItGoes()
        {
            TestGame game = TestGame.Site("MISSION_S5", "Excavator S");
            game.Run("key P\nframes 50");
            Assert.Equal("True", game.Get("ManholeCover", "Transform.gameObject.activeSelf"));
            Assert.Equal(0.5f, GameObject.Find("ManholeCover").renderer.material.color.a, 1);
            game.Run("frames 60");
            Assert.Equal("False", game.Get("ManholeCover", "Transform.gameObject.activeSelf"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J23_CamerasFollowTheActorAndF4CyclesTheDrivingViewsF10FliesInADebugBuild()
        {
            TestGame game = Job("World_S/MISSION_S1", debug: true);
            CameraHandler cameras = CameraHandler.Instance;
            Assert.Equal(CameraHandler.CameraState.FIRST_PERSON_WALKING, cameras.CurrentCameraState);
            // On foot, F10 flies from the player's eye, F4 cycles no driving view, and F10 walks again.
            Vector3 eye = Camera.main.transform.position;
            game.Run("key F10\nframes 2\nkey F4\nframes 2");
            Assert.Equal((CameraHandler.CameraState.FIRST_PERSON_FLYING, eye), (cameras.CurrentCameraState, Camera.main.transform.position));
            game.Run("key F10\nframes 2");
            Assert.Equal("First Person Camera", Camera.main.name);
            game.Run(TestGame.WalkUp + "key Return\nframes 2");
            Assert.Equal(CameraHandler.CameraState.THIRD_PERSON_DRIVING, cameras.CurrentCameraState);
            Assert.Equal("Main Camera(Clone)", Camera.main.name);
            // The mouse turns the camera round the machine, the wheel brings it closer.
            float yaw = Camera.main.transform.eulerAngles.y, distance = Vector3.Distance(Camera.main.transform.position, Object.FindObjectOfType<Excavator>().camPivot.transform.position);
            game.Run("axis Mouse X 1\naxis Mouse ScrollWheel 1\nframes 10\naxis Mouse X 0\naxis Mouse ScrollWheel 0\nframes 20");
            Assert.NotEqual(yaw, Camera.main.transform.eulerAngles.y);
            Assert.True(Vector3.Distance(Camera.main.transform.position, Object.FindObjectOfType<Excavator>().camPivot.transform.position) < distance - 1f);
            game.Run("key F4\nframes 2");
            Assert.Equal(CameraHandler.CameraState.FIRST_PERSON_DRIVING, cameras.CurrentCameraState);
            Assert.Equal("First Person Inside Camera", Camera.main.name);
            game.Run("key F4\nframes 2");
            Assert.Equal(CameraHandler.CameraState.THIRD_PERSON_DRIVING_FOLLOWING, cameras.CurrentCameraState);
            Assert.True(Camera.main.GetComponent<CameraController>().rotateToBackWhenDriving);
            // F10 flies the camera with the movement axes; F10 again brings back the view in use.
            Vector3 at = Camera.main.transform.position;
            game.Run("key F10\nframes 1\naxis Horizontal 1\nframes 50\naxis Horizontal 0");
            Assert.Equal(CameraHandler.CameraState.FIRST_PERSON_FLYING, cameras.CurrentCameraState);
            Assert.InRange(Vector3.Distance(at + Camera.main.transform.right * 10f, Camera.main.transform.position), 0f, 0.5f);
            game.Run("key F10\nframes 1");
            Assert.Equal(CameraHandler.CameraState.THIRD_PERSON_DRIVING_FOLLOWING, cameras.CurrentCameraState);
            Assert.Equal((true, false), (Camera.main.GetComponent<CameraController>().enabled, Camera.main.GetComponent<FlyingCamera>().enabled));
            game.Run("key F4\nframes 2\nkey Return\nframes 2");
            Assert.Equal(CameraHandler.CameraState.FIRST_PERSON_WALKING, cameras.CurrentCameraState);
            Assert.Equal("First Person Camera", Camera.main.name);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J24_PrintScreenPanelCapturesAPngAtTheTypedWidthWithTheLookOff()
        {
            TestGame game = Job("World_S/MISSION_S1", debug: true);
            string shown = game.Run("key Print\nframes 2\nshow");
            Assert.Contains("\"Save Screen Shot\"", shown);
            Assert.All(Object.FindObjectsOfType<MouseLook>(), look => Assert.False(look.enabled));
            // The width typed (text field 0); the height follows at the screen's aspect.
            game.Run("type #0 640\nframes 1\ngui Save Screen Shot\nframes 2");
            string[] files = Directory.GetFiles(Path.Combine(Application.dataPath, "Screenshots"), "*.png");
            Assert.Single(files);
            byte[] png = File.ReadAllBytes(files[0]);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
            Assert.Equal((640, 360), (BinaryPrimitives.ReadInt32BigEndian(png[16..20]), BinaryPrimitives.ReadInt32BigEndian(png[20..24])));
            Assert.All(Object.FindObjectsOfType<MouseLook>(), look => Assert.True(look.enabled));
            Assert.Equal(1f, Time.timeScale);
            // The cursor, locked on foot before the panel opened, is locked again.
            Assert.True(Screen.lockCursor);
            // The closed panel leaves the pause menu's time scale.
            game.Run("key Escape\nframes 2");
            Assert.Equal(0.0001f, Time.timeScale);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void J25_ALoopSoundWithoutStartClipsPlaysItsLoopAtOnce()
        {
            TestGame game = new TestGame();
            StartLoopStopScript loop = Host.Vehicles.Loop(null, "Loop");
            loop.audioStarts = new AudioClip[0];
            loop.transform.Find("audio_startloopend_source_1").GetComponent<AudioSource>().clip = null;
            game.Run("frames 1");
            loop.PlayStartAndLoop();
            Assert.True(loop.IsPlaying() && loop.transform.Find("audio_startloopend_source_2").GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void J25_NightTrafficSpawnsCarsWithLightsAndRemovesThemAtTheRoadsEnd()
        {
            TestGame game = TestGame.Site(Host.Scenes.NightScene, "Excavator L", "Dumper L");
            Assert.Equal("True", game.Get("Road", "CarSystem.Night"));
            Assert.Equal("8", game.Get("Road", "CarSystem.Business"));
            Transform road = GameObject.Find("Road").transform;
            Assert.Equal(1, road.childCount);
            GameObject car = road.GetChild(0).gameObject;
            Assert.True(car.transform.Find("NightLights").gameObject.activeSelf);
            // 120 m at 50 km/h: gone after 8.6 s.
            game.Run("frames 400");
            Assert.True(car != null);
            game.Run("frames 50");
            Assert.True(car == null);
            Assert.Empty(Engine.Errors);
        }
    }
}
