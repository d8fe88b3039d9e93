// Jobs J13-J16 on the job sites: the start-up, walking up to a machine and getting in and out, walking off the
// ground's edge, a truck's fall reset, driving on tracks, and a joint turned by its axis.
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuTests;

namespace Game.Tests
{
    /// <summary>
    /// Every test drives the game with TestGame scripts of keys, axes, clicks, loads and frame
    /// counts, reads state back as text by object path and member, and ends by asserting
    /// Engine.Errors is empty, so an error logged along the way fails the test even when every
    /// other assert passed.
    /// </summary>
    public class MachineTests
    {
        /// <summary>
        /// UI prefixes every on-screen widget path; Excavator is the body under the extra-small
        /// excavator's root, the machine the S1 and S5 tests walk up to and drive.
        /// </summary>
        const string UI = "UI Root/Camera/", Excavator = "XSmall_Excavator_Root/Excavator";

        /// <summary>
        /// Get answers with text; parsing it with the invariant culture reads a value such as
        /// "-11.98" the same under any locale, so the float bounds below don't hang on the decimal
        /// separator.
        /// </summary>
        static float Number(TestGame game, string path, string member)
        {
            return float.Parse(game.Get(path, member), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A reply beginning with "!" is taken to mean no object answered at that path, so a
        /// missing machine gives false rather than a value.
        /// </summary>
        static bool Exists(TestGame game, string path)
        {
            return !game.Run("get " + path + " Transform.name").StartsWith("!");
        }

        [Fact]
        public void SiteStartUpKeepsOnlyTheMachinesOfTheChosenSet()
        {
            // S5 takes an Excavator S or, as the new player's set, the Excavator XS.
            TestGame game = Job("World_S/MISSION_S5");
            Assert.True(Exists(game, "XSmall_Excavator_Root"));
            // The message shows only on failure and names the step meant to remove the machines
            // the chosen set lacks.
            Assert.False(Exists(game, "Small_Excavator_Root"), "DespawnVehicels removes the machines the set lacks");
            Assert.Equal("First Person Controller(Clone)", game.Get("GameHandler", "GameHandler.Player.name"));
            // The player starts a few steps from the machine the set keeps: walked up, its enter popup shows.
            game.Run(TestGame.WalkUp);
            Assert.Equal("True", game.Get(UI + "PopupEnterVehicle", "Transform.gameObject.activeSelf"));
            Assert.Equal("True", game.Get("StartUpMustHave", "CameraHandler.enabled"));
            Assert.Equal("False", game.Get(Excavator + "/Cab/WorkLights", "Transform.gameObject.activeSelf"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TestDriveSeatsThePlayerInTheMachineOfItsWeightClass()
        {
            TestGame game = new TestGame();
            // The scene is loaded directly, with no profile or job; the seat is then read through
            // the current actor's parent, which must be the clone of the small excavator root
            // spawned at load.
            game.Run("load " + Host.Scenes.TestDriveScene + "\nframes 3");
            Assert.Equal("Small_Excavator_Root(Clone)", game.Get("GameHandler", "GameHandler.currentActor.transform.parent.name"));
            Assert.True(Exists(game, "Small_Wide_Bucket(Clone)") && Exists(game, "HaulTruck_Medium_Root(Clone)"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WalkingUpShowsThePopupEnterGetsInAndOutWalkingAwayHidesIt()
        {
            TestGame game = Job("World_S/MISSION_S1");
            // Hidden before walking up, so the popup shown after the walk can only have come from
            // reaching the machine.
            Assert.Equal("False", game.Get(UI + "PopupEnterVehicle", "Transform.gameObject.activeSelf"));
            game.Run(TestGame.WalkUp + "key Return\nframes 2");
            Assert.Equal("Excavator", game.Get("GameHandler", "GameHandler.currentActor.name"));
            Assert.Equal("True", game.Get(Excavator, "Excavator.enabled"));
            Assert.Equal("True", game.Get(Excavator + "/Cab/Driver", "Transform.gameObject.activeSelf"));
            Assert.Equal("IDLE", game.Get(Excavator + "/Audio/EngineAudio", "DynamicEngineController.engineState"));
            Assert.Equal("False", game.Get("First Person Controller(Clone)", "Transform.gameObject.activeSelf"));
            // F7 switches the head and rear lights together; F10 flies the camera only in a debug build.
            game.Run("key F7\nframes 2\nkey F10\nframes 1");
            Assert.Equal(("True", "True"), (game.Get(Excavator + "/HeadLights", "Transform.gameObject.activeSelf"), game.Get(Excavator + "/RearLamps", "Transform.gameObject.activeSelf")));
            // After F10 the camera is still third-person driving, so F10's free camera was not
            // taken in this run.
            Assert.Equal(CameraHandler.CameraState.THIRD_PERSON_DRIVING, CameraHandler.Instance.CurrentCameraState);
            game.Run("key Return\nframes 2");
            Assert.Equal("First Person Controller(Clone)", game.Get("GameHandler", "GameHandler.currentActor.name"));
            Assert.Equal("False", game.Get(Excavator, "Excavator.enabled"));
            Assert.Equal("OFF", game.Get(Excavator + "/Audio/EngineAudio", "DynamicEngineController.engineState"));
            Assert.Equal("True", game.Get(UI + "PopupEnterVehicle", "Transform.gameObject.activeSelf"));
            // Sixty frames of walking backwards carry the player away from the machine; the popup
            // hiding shows that leaving is handled as well as arriving.
            game.Run("axis Vertical -1\nframes 60\naxis Vertical 0\nframes 1");
            Assert.Equal("False", game.Get(UI + "PopupEnterVehicle", "Transform.gameObject.activeSelf"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WalkingOffTheGroundFallsAndPlayerSecurityPutsThePlayerBack()
        {
            TestGame game = new TestGame();
            // From the home base's start, 900 frames of walking backwards carry the player past
            // the edge of the ground.
            game.Run(NewProfile(1) + "\nclick " + UI + "LevelMap/Background/btn_HomeBase\nframes 5\naxis Vertical -1\nframes 900\naxis Vertical 0");
            Assert.True(Number(game, "First Person Controller(Clone)", "Transform.position.y") < -5f, "past the ground's edge the player falls");
            game.Run("frames 300");
            // Another 300 frames give the reset time to act; the position is compared as Vector3's
            // printed form, one decimal per axis, so only this exact spot passes.
            Assert.Equal("(0.0, 1.0, -3.5)", game.Get("First Person Controller(Clone)", "Transform.position"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TabEntersTheNextMachineAndLeavingPutsThePlayerBesideIt()
        {
            TestGame game = TestGame.Site("MISSION_M2", "Excavator M", "Dumper M");
            // From walking, the three presses go excavator, truck, excavator; the fourth press
            // below lands in the truck again.
            game.Run("key Tab\nframes 2\nkey Tab\nframes 2\nkey Tab\nframes 2");
            // Back in the excavator: it digs with its own tool's manipulator, not with that of the truck it left.
            Assert.IsType<MeshDigger>(GameHandler.Instance.CurrentMeshManipulator);
            game.Run("key Tab\nframes 2");
            Assert.Equal("HaulTruck", game.Get("GameHandler", "GameHandler.currentActor.name"));
            game.Run("key Return\nframes 2");
            Assert.Equal("First Person Controller(Clone)", game.Get("GameHandler", "GameHandler.currentActor.name"));
            // Compared as printed text, the player's x must equal that of the truck's
            // FirstPersonSpawn point to the printed precision.
            Assert.Equal(game.Get("HaulTruck_Medium_Root/HaulTruck/FirstPersonSpawn", "Transform.position.x"), game.Get("First Person Controller(Clone)", "Transform.position.x"));
            // D-pad right held enters the first machine once.
            game.Run("axis DPadX 1\nframes 4\naxis DPadX 0\nframes 1");
            Assert.Equal("Excavator", game.Get("GameHandler", "GameHandler.currentActor.name"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ATruckDrivenOffTheGroundsEdgeFallsAndIsPutBack()
        {
            TestGame game = new TestGame();
            // In Sandbox_L two presses reach the truck, which is then held on full throttle for
            // 1000 frames.
            game.Run("load Sandbox_L\nframes 3\nkey Tab\nframes 2\nkey Tab\nframes 2\naxis CarForward 1\nframes 1000");
            Transform truck = Object.FindObjectOfType<MeshDepositor>().transform;
            Assert.True(truck.position.z > 100f && truck.position.y < -5f, "past the edge (z 100) it falls");
            game.Run("axis CarForward 0\nframes 200");
            // Two hundred frames after the throttle is released, the truck must be back behind its
            // start line and level with the ground to within 0.01.
            Assert.True(truck.position.z < 0f && Mathf.Abs(truck.position.y) < 0.01f, "100 below its start Vehicle puts it back");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TracksTakeTheirTorqueFromTheDriveAxes()
        {
            TestGame game = Job("World_S/MISSION_S1");
            game.Run(TestGame.WalkUp + "key Return\nframes 2\naxis Movement 1\nframes 5");
            // Forward drive gives negative torque on both sides; with Rotation below, the left and
            // right tracks take opposite signs and the machine turns in place.
            Assert.True(Number(game, Excavator + "/Wheel_L1", "WheelCollider.motorTorque") < 0f);
            Assert.True(Number(game, Excavator + "/Wheel_R2", "WheelCollider.motorTorque") < 0f);
            game.Run("axis Movement 0\naxis Rotation 1\nframes 5");
            Assert.True(Number(game, Excavator + "/Wheel_L1", "WheelCollider.motorTorque") > 0f);
            Assert.True(Number(game, Excavator + "/Wheel_R1", "WheelCollider.motorTorque") < 0f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheBoomTurnsByItsAxisUpToItsLimit()
        {
            TestGame game = Job("World_S/MISSION_S1");
            // A joint on a ConfigurableJoint (no HingeJoint) sets up and runs with its machine too.
            GameObject part = new GameObject("Part");
            part.AddComponent<ConfigurableJoint>().connectedBody = GameObject.Find(Excavator + "/Cab").rigidbody;
            DiggerJointController joint = part.AddComponent<DiggerJointController>();
            (joint.inputAxis, joint.vehicle, joint.min_angle, joint.max_angle) = ("Boom", Object.FindObjectOfType<Excavator>(), -30f, 45f);
            game.Run(TestGame.WalkUp + "key Return\nframes 2\naxis Boom 1\nframes 20");
            // After 20 frames on a positive axis the boom angle is already below -1 but short of
            // the -30 limit, so the positive input drives the angle downward.
            Assert.InRange(Number(game, Excavator + "/Cab/Boom", "HingeJoint.angle"), -29f, -1f);
            Assert.True(joint.enabled);
            // The strain eases its sounds in while the boom works, and out once it stops.
            Assert.Equal("True", game.Get(Excavator + "/Audio/EngineAudio", "DynamicEngineController.straining"));
            // A volume between 0.05 and 0.5 shows the valve sound rising gradually rather than
            // starting at full.
            Assert.InRange(Number(game, Excavator + "/Audio/MiscAudioSources/valvesAudioObject", "AudioSource.volume"), 0.05f, 0.5f);
            game.Run("frames 100");
            // After 100 more frames the angle is held at the -30 limit to within 0.01.
            Assert.InRange(Number(game, Excavator + "/Cab/Boom", "HingeJoint.angle"), -30.01f, -29.99f);
            game.Run("axis Boom 0\nframes 15");
            Assert.Equal("False", game.Get(Excavator + "/Audio/EngineAudio", "DynamicEngineController.straining"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheTrucksBedTipsByItsAxisAndAResetBringsItBackToRest()
        {
            TestGame game = new TestGame();
            // Two presses reach the large truck; 30 frames on the Dumper axis tip its bed before
            // the axis is released.
            game.Run("load Sandbox_L\nframes 3\nkey Tab\nframes 2\nkey Tab\nframes 2\naxis Dumper 1\nframes 30\naxis Dumper 0\nframes 2");
            const string bed = "HaulTruck_Large_Root/HaulTruck/Bed";
            Assert.True(Number(game, bed, "NonPhysicsRotateControl.totalTurn") > 5f);
            // Calling the reset directly, with no input, tests only its return: after 60 frames
            // the bed's turn must read exactly 0 and the resetting flag must be cleared.
            GameObject.Find(bed).GetComponent<NonPhysicsRotateControl>().ResetToSafePosition();
            game.Run("frames 60");
            Assert.Equal(("0", "False"), (game.Get(bed, "NonPhysicsRotateControl.totalTurn"), game.Get(bed, "NonPhysicsRotateControl.isResetting")));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheFrontShovelsJointsLetGoOfTheirMachineWhenTheSiteCloses()
        {
            TestGame game = TestGame.Site("MISSION_XL2", "Excavator XL");
            // The warning such a joint logs is not an error, so the final empty Engine.Errors
            // check still holds.
            new GameObject("Loose").AddComponent<DiggerJointController2>(); // no machine set: only its warning
            // Loading Sandbox_L from the XL site destroys that site's objects, its shovel joints
            // among them, before a machine is entered again.
            game.Run("key Tab\nframes 2\nload Sandbox_L\nframes 3\nkey Tab\nframes 2");
            // The private static delegate is read by reflection to reach every handler subscribed
            // to it.
            System.Delegate selected = (System.Delegate)typeof(GameHandler).GetField("OnSelectedVehicle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Unity's == makes a destroyed Object compare equal to null, so any handler whose
            // target was destroyed with the site fails this assert.
            Assert.DoesNotContain(selected.GetInvocationList(), h => h.Target is Object o && o == null);
            Assert.Empty(Engine.Errors);
        }
    }
}
