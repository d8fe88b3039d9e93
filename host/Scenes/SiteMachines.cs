// The machines of a job site and its start-up: the ground they stand on, GameHandler and InputHandler, every machine
// of the mission's vehicle sets (each with DespawnVehicels naming it) and the tools that lie beside the excavators, or
// for the test drive the weight-class spawners; then the StartUpMustHave spawn point with the walking player and the
// main camera. Machines stand in a row at z = -12 facing +z, towards the middle of the site; the player starts a few
// steps to the left of the first machine the chosen set keeps.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The site worked at night (StartUpMustHave.DayLightType).</summary>
        public const string NightScene = "MISSION_L5";

        /// <summary>The test drive's weight-class spawners: the machines of each kind by size XS, S, M, L, XL.</summary>
        static readonly string[][] weightClasses =
        {
            new[] { "Excavator XS", "Excavator S", "Excavator M", "Excavator L", "Excavator XL" },
            new[] { null, "Bulldozer S", "Bulldozer M", "Bulldozer L", null },
            new[] { null, "Wheelloader S", "Wheelloader M", null, null },
            new[] { null, null, "Dumper M", "Dumper L", null },
        };

        static partial void SiteMachines(string scene)
        {
            GameObject ground = new GameObject("Ground");
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            ground.layer = LayerMask.NameToLayer("Terrain");
            ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
            new GameObject("GameHandler").AddComponent<GameHandler>();
            new GameObject("InputHandler").AddComponent<InputHandler>();
            Vector3 spawn;
            Transform lookAt = null;
            if (scene == TestDriveScene)
            {
                spawn = TestDriveMachines();
            }
            else
            {
                List<string> machines = MissionMachines(scene);
                // The player starts by, and facing, the first machine the chosen set keeps.
                int spawnAt = Mathf.Max(0, machines.FindIndex(Kept));
                spawn = Vector3.zero;
                for (int i = 0; i < machines.Count; i++)
                {
                    GameObject machine = Vehicles.Place(Vehicles.Machine(machines[i]), Slot(i, machines.Count), 0f);
                    machine.AddComponent<DespawnVehicels>().VehicalName = machines[i];
                    List<string> tools = Vehicles.ToolNames(machines[i]);
                    for (int t = 1; t < tools.Count; t++)
                    {
                        Vehicles.Place(Vehicles.Tool(tools[t]), Slot(i, machines.Count) + new Vector3(2.5f * t, 0.5f, 6f), 0f);
                    }
                    if (i == spawnAt)
                    {
                        spawn = StepsFrom(machine);
                        lookAt = machine.GetComponentInChildren<Vehicle>().transform;
                    }
                }
            }
            StartUpMustHave startUp = Build.Child(null, "StartUpMustHave", spawn).AddComponent<StartUpMustHave>();
            startUp.FirstPersonPlayer = Vehicles.Cached("First Person Controller", Player);
            startUp.MainCamera = Vehicles.Cached("Main Camera", MainCamera);
            startUp.DayLightType = scene == NightScene ? "Night" : "Day";
            startUp.firstPersonLookAt = lookAt;
        }

        /// <summary>Whether the job's chosen vehicle set keeps the machine of this data name (DespawnVehicels removes
        /// the others); with no job or player, every machine stays.</summary>
        static bool Kept(string machine)
        {
            Mission job = GameState.Instance.current_job;
            return job == null || GameState.Instance.playerName == null || System.Array.IndexOf(job.UsableVehicles, machine) >= 0;
        }

        /// <summary>Every machine of the mission's vehicle sets (required_tools and diploma), in data order.</summary>
        static List<string> MissionMachines(string scene)
        {
            List<string> machines = new List<string>();
            Dictionary<string, object> mission = MissionData(scene);
            foreach (string set in mission == null ? new string[0] : new[] { "required_tools", "diploma" })
            {
                foreach (string name in ((string)mission[set]).Split(','))
                {
                    if (name.Length > 0 && !machines.Contains(name))
                    {
                        machines.Add(name);
                    }
                }
            }
            return machines;
        }

        /// <summary>The test drive: a spawner of each kind under the controller, which picks the weight class from the
        /// level name; a spare bucket for the small excavator and a haul truck from SpawnTester. Returns where the
        /// player stands.</summary>
        static Vector3 TestDriveMachines()
        {
            GameObject controller = Build.Child(null, "VehicleSpawner");
            controller.AddComponent<SpawnTestVehicles>();
            for (int i = 0; i < weightClasses.Length; i++)
            {
                SpawnTestVehicles point = Build.Child(controller, "SpawnPoint" + i, Slot(i, weightClasses.Length)).AddComponent<SpawnTestVehicles>();
                point.Controller = false;
                point.VehicalBasedOnWeightClass = new GameObject[5];
                for (int size = 0; size < 5; size++)
                {
                    string name = weightClasses[i][size];
                    point.VehicalBasedOnWeightClass[size] = name == null ? null : Vehicles.Machine(name);
                }
            }
            Build.Child(null, "ToolSpawn", Slot(0, weightClasses.Length) + new Vector3(2.5f, 0.5f, 6f)).AddComponent<SpawnTool>().ToolToSpawn = Vehicles.Tool("Small_Wide_Bucket");
            Build.Child(null, "SpawnTester").AddComponent<SpawnTester>().vehicleToSpawn = Vehicles.Machine("Dumper M");
            return Slot(0, weightClasses.Length) + new Vector3(-4f, 1f, 0f);
        }

        /// <summary>Where the player starts by a machine: a few steps beyond its FirstPersonSpawn (its left side),
        /// outside its selection trigger.</summary>
        static Vector3 StepsFrom(GameObject machine)
        {
            return ChildNamed(machine, "FirstPersonSpawn").position - machine.transform.right * 3f;
        }

        static Vector3 Slot(int index, int count)
        {
            return new Vector3((index - (count - 1) / 2f) * 10f, 0f, -12f);
        }

        static Transform ChildNamed(GameObject root, string name)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == name)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>The walking player: tagged "Player", its shape, the motor that walks it, the Actor that enters
        /// machines, PlayerSecurity, and the look (MouseLook about y on the body, about x on the camera, HeadBobber
        /// on the camera).</summary>
        static GameObject Player()
        {
            GameObject player = new GameObject("First Person Controller");
            player.tag = "Player";
            player.AddComponent<BoxCollider>().size = new Vector3(0.6f, 2f, 0.6f);
            player.AddComponent<CharacterMotor>();
            player.AddComponent<Actor>();
            player.AddComponent<PlayerSecurity>();
            player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
            GameObject eyes = Build.Child(player, "First Person Camera");
            eyes.tag = "MainCamera";
            eyes.AddComponent<Camera>();
            eyes.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
            eyes.AddComponent<HeadBobber>().midpoint = 0.6f;
            return player;
        }

        /// <summary>The driving camera: its name holds "Main" (CameraHandler), it orbits the machine
        /// (CameraController) and flies free when asked (FlyingCamera).</summary>
        static GameObject MainCamera()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraController>();
            camera.AddComponent<FlyingCamera>().enabled = false;
            return camera;
        }
    }
}
