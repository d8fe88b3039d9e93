// The mission scripts and the scenery of a job site, placed where the job's subtasks call for them: for a drive
// subtask the truck's bay at the dump site (ParkingTask, or with a choice of trucks a CleanupScript zone per
// truck), a fine on the way and the gate with its cut-scene camera that open once the truck is loaded; for a
// barrels subtask the barrels and their collection zone; for a placing subtask the finish popup's pipe, the final
// and panning camera and the other fading pipe parts; the pulsing projection over a dump site; rocks on the XL
// quarries; traffic where haul trucks drive. Every site has the fence that fines, the ambient and collision
// sounds, the site hut the camera keeps out of with its fan, floodlight and lamp, a dust cloud, the screenshot
// tool, the dig and dump sounds of its diggers and the excavators' boom cylinders.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Where the road runs.</summary>
        static readonly Vector3 roadStart = new Vector3(-60f, 0f, 40f);

        static partial void SiteScripts(string scene)
        {
            Scenery();
            if (scene == TestDriveScene)
            {
                return;
            }
            List<string> types = SubtaskTypes(scene);
            List<Vehicle> trucks = new List<Vehicle>();
            foreach (Vehicle vehicle in Object.FindObjectsOfType<Vehicle>())
            {
                if (vehicle.VehicleType == Vehicle.VehicleTypes.Dumper)
                {
                    trucks.Add(vehicle);
                }
            }
            DumpCounter dumpSite = Object.FindObjectOfType<DumpCounter>();
            int drive = types.IndexOf("drive");
            if (drive > 0)
            {
                DriveScripts(drive, trucks, dumpSite.transform.position);
            }
            if (types.Contains("barrels"))
            {
                Barrels(types.IndexOf("barrels"));
            }
            if (types.Contains("placing"))
            {
                PipeLaying(types.IndexOf("placing"));
            }
            if (types.Contains("dump"))
            {
                DumpAreaProjection projection = Build.Child(null, "DumpAreaProjection", dumpSite.transform.position + new Vector3(0f, 10f, 0f)).AddComponent<DumpAreaProjection>();
                projection.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
                projection.gameObject.AddComponent<Projector>().material = new Material(Shader.Find("Projector/Multiply"));
                projection.PulsePower = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0.2f));
                projection.PulseSpeed = 2f;
            }
            if (scene.StartsWith("MISSION_XL"))
            {
                Spawner("RockPile", new Vector3(12f, 0f, 14f), Prefab("Rock", "Untagged", false), 6, 4f, 0.5f);
            }
            if (trucks.Count > 0)
            {
                Traffic();
            }
        }

        /// <summary>What every site has; the machines' dig and dump sounds and boom cylinders.</summary>
        static void Scenery()
        {
            GameObject fences = Build.Child(null, "Fences");
            MassPointDeduction fines = fences.AddComponent<MassPointDeduction>();
            fines.deductionColliders = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                fines.deductionColliders[i] = Zone(fences, "Fence" + i, new Vector3(-30f + 15f * i, 0f, -24f), new Vector3(14f, 2f, 0.5f));
            }
            fines.deductionInPoint = new[] { 50f };
            fines.timesYouCanDeduct = new[] { -1 };

            AmbientAudioController ambience = Build.Child(null, "Ambience").AddComponent<AmbientAudioController>();
            ambience.LoopingSound = Clip("Ambience/Birds");
            ambience.AmbientSounds = new[] { Clip("Ambience/Dog"), Clip("Ambience/Plane") };
            ambience.MinChanse = new float[2];
            ambience.MaxChanse = new float[2];
            ambience.Volume = new float[2];

            FXHandlerScript fx = Build.Child(null, "FXHandler").AddComponent<FXHandlerScript>();
            foreach (string name in new[] { "Fence", "Lamp", "Pole", "House", "Vehicle", "Generic", "Heavy" })
            {
                AudioShuffler shuffler = Build.Child(fx.gameObject, name).AddComponent<AudioShuffler>();
                shuffler.gameObject.AddComponent<AudioSource>();
                shuffler.clips = new[] { Clip("FX/" + name) };
                Build.Serialized(fx, "snd" + name, shuffler);
            }

            GameObject hut = Build.Child(null, "SiteHut", new Vector3(-30f, 0f, -30f));
            hut.layer = LayerMask.NameToLayer("CollideWithCamera");
            BoxCollider walls = hut.AddComponent<BoxCollider>();
            walls.size = new Vector3(6f, 4f, 6f);
            walls.center = new Vector3(0f, 2f, 0f);
            Build.Child(hut, "AirVent", new Vector3(0f, 3f, 2f)).AddComponent<AirVents>();
            GameObject floodlight = Build.Child(hut, "Floodlight", new Vector3(2f, 5f, 0f));
            floodlight.AddComponent<Animation>()["Flicker"].speed = 1f;
            floodlight.AddComponent<LightController>().playAni = true;
            GameObject lamp = Build.Child(hut, "LampFlare", new Vector3(-2f, 5f, 0f));
            lamp.AddComponent<LensFlare>();
            lamp.AddComponent<SpriteRenderer>();
            lamp.AddComponent<lookAtoneAxis>().DistanceActivate = 40f;
            Build.Child(null, "StartDust", new Vector3(0f, 1f, -12f)).AddComponent<DieTimer>().SecondsToDie = 3f;
            Build.Child(null, "ScreenCapturer").AddComponent<ScreenCapturer>();

            foreach (MeshDigger digger in Object.FindObjectsOfType<MeshDigger>())
            {
                MeshDiggerAudioController sounds = digger.gameObject.AddComponent<MeshDiggerAudioController>();
                sounds.audioScript_Digging = Vehicles.Loop(digger.gameObject, "DigAudio");
                sounds.audioScript_Dumping = Vehicles.Loop(digger.gameObject, "DumpAudio");
            }
            foreach (Excavator excavator in Object.FindObjectsOfType<Excavator>())
            {
                if (excavator.VehicleType != Vehicle.VehicleTypes.Excavator)
                {
                    continue;
                }
                Transform cab = excavator.transform.Find("Cab"), arm = cab.Find("Boom/Arm");
                Build.Child(cab.gameObject, "BoomCylinder", new Vector3(0f, 0.4f, 0.3f)).AddComponent<LookAtConstrained>().target = arm;
                GameObject rod = Build.Child(excavator.transform.parent.gameObject, "BoomCylinderRod");
                rod.AddComponent<Rigidbody>();
                rod.AddComponent<AlignToPoint>().AttachPoint = Build.Child(arm.gameObject, "RodPoint");
            }
        }

        /// <summary>A drive subtask: each truck's bay at the dump site, shown once the truck is loaded (a ParkingTask
        /// when the job has one truck; with a choice of trucks a CleanupScript zone for each); a flower bed that
        /// fines on the way; the marker on the ground; the gate and the cut-scene camera round it once the loading is
        /// done.</summary>
        static void DriveScripts(int drive, List<Vehicle> trucks, Vector3 dumpSite)
        {
            // The flower beds lie beyond the parked machines (selection triggers included), so only a machine driven
            // onto one is fined.
            float parked = float.MinValue;
            foreach (Vehicle machine in Object.FindObjectsOfType<Vehicle>())
            {
                foreach (Collider part in machine.GetComponentsInChildren<Collider>())
                {
                    parked = Mathf.Max(parked, part.bounds.max.z);
                }
            }
            foreach (Vehicle truck in trucks)
            {
                GameObject bay = Shown(Zone(null, "ParkingBay_" + truck.transform.parent.name, dumpSite, new Vector3(4f, 3f, 4f)));
                if (trucks.Count == 1)
                {
                    ParkingTask parking = bay.AddComponent<ParkingTask>();
                    parking.vehiclesToPark = new List<Vehicle> { truck };
                    parking.subtaskNumber = drive;
                    for (int i = 0; i < drive; i++)
                    {
                        parking.previousSubtasks.Add(i);
                    }
                }
                else
                {
                    CleanupScript zone = bay.AddComponent<CleanupScript>();
                    zone.VehiclesToPark = new[] { truck.gameObject };
                    zone.Suptask = drive;
                    zone.CompleationAmount = 100;
                    zone.EnableSubtask = drive - 1;
                    zone.EnableProcent = 75f;
                }
                Vector3 way = (truck.transform.position + dumpSite) / 2f;
                GameObject flowerbed = Zone(null, "Flowerbed_" + truck.transform.parent.name, new Vector3(way.x, 0f, Mathf.Max(way.z, parked + 1f)), new Vector3(2f, 1f, 2f));
                PointDeduction fine = Build.Child(null, "FlowerbedFine").AddComponent<PointDeduction>();
                fine.deductionColider = flowerbed;
                fine.deductionInPoint = 100f;
            }
            Build.Child(null, "BayMarker", dumpSite).AddComponent<ProjectionIndicator>().ShadowMat = new Material(Shader.Find("Diffuse"));
            GameObject gate = Build.Child(null, "SiteGate", dumpSite + new Vector3(-5f, 0f, 0f));
            GateOpener opener = gate.AddComponent<GateOpener>();
            opener.PositiveGate = Build.Child(gate, "GateLeft", new Vector3(0f, 0f, 3f)).transform;
            opener.NegativeGamte = Build.Child(gate, "GateRight", new Vector3(0f, 0f, -3f)).transform;
            opener.OpeningAmount = 90f;
            opener.Curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            opener.Suptask = drive - 1;
            opener.Procent = 75f;
            Zone(gate, "GateTrigger", Vector3.zero, new Vector3(1f, 3f, 6f)).AddComponent<GateTrigger>();
            GameObject cutScene = Build.Child(null, "CutSceneCamera", gate.transform.position + new Vector3(0f, 6f, -10f));
            cutScene.tag = "MainCamera";
            CutSceneCam cam = cutScene.AddComponent<CutSceneCam>();
            cam.CutSceenCamera = cutScene.AddComponent<Camera>();
            cam.CenterPoint = Shown(Build.Child(gate, "CutSceneCentre"));
            cam.RotationTime = 4f;
            cam.Suptask = drive - 1;
            cam.Procent = 75f;
        }

        /// <summary>A barrels subtask: a pile of barrels to bring in (RockSpawner), one barrel already in the
        /// collection zone, and the barrels kept awake.</summary>
        static void Barrels(int subtask)
        {
            GameObject barrel = Prefab("Barrel", "Barrel", true);
            Spawner("BarrelPile", new Vector3(10f, -1.5f, 0f), barrel, 5, 3f, 0f);
            GameObject zone = Shown(Zone(null, "CollectionZone", new Vector3(-10f, 0f, 10f), new Vector3(8f, 4f, 8f)));
            Vehicles.Place(barrel, zone.transform.position + Vector3.up, 0f);
            zone.AddComponent<CollectionMissionScript>().subtask = subtask;
            Build.Child(null, "BarrelPhysics").AddComponent<KeepRigidBodiesAwake>();
        }

        /// <summary>A placing subtask: the finish popup of the subtask before it (AppearDisappear: the pipe laid in
        /// the trench, the stack it came from), the final camera that pans; a pipe joint that fades in over its
        /// marker (PipeAppearing) and a manhole ring that grows (AppearDisappearBounce).</summary>
        static void PipeLaying(int placing)
        {
            AppearDisappear finish = Build.Child(null, "LayPipes").AddComponent<AppearDisappear>();
            finish.Apear = Build.Child(null, "Pipe", new Vector3(-6f, -0.5f, 6f));
            finish.Disapear = Build.Child(null, "PipeStack", new Vector3(-12f, 0.5f, 14f));
            finish.FadeTime = 2f;
            finish.subtaskNeeded = new List<int> { placing - 1 };
            GameObject final = Build.Child(null, "FinalCamera", new Vector3(-6f, 8f, -8f));
            final.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            final.AddComponent<Camera>().enabled = false;
            final.AddComponent<FinalCamera>();
            final.AddComponent<CameraPan>().movingSpeed = new Vector3(0.5f, 0f, 0.5f);

            PipeAppearing joint = Shown(Build.Child(null, "PipeJoint", new Vector3(-6f, -0.5f, 10f))).AddComponent<PipeAppearing>();
            joint.Replacement = Shown(Build.Child(null, "PipeJointMarker", new Vector3(-6f, -0.5f, 10f)));
            joint.FadeTime = 2f;
            AppearDisappearBounce manhole = Build.Child(null, "Manhole").AddComponent<AppearDisappearBounce>();
            manhole.Apear = Shown(Build.Child(null, "ManholeRing", new Vector3(-6f, 0f, 2f)));
            manhole.Disapear = Shown(Build.Child(null, "ManholeCover", new Vector3(-6f, 0f, 2f)));
            manhole.FadeTime = 2f;
            manhole.GrowCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            manhole.Suptask = placing - 1;
        }

        /// <summary>The road beyond the site: cars of two kinds with their night lights (shown at night), now and then a horn.</summary>
        static void Traffic()
        {
            CarSystem road = Build.Child(null, "Road", roadStart).AddComponent<CarSystem>();
            road.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            road.Cars = new[] { Car("Car_Sedan"), Car("Car_Van") };
            road.Speed = 50f;
            road.Business = 4f;
            road.RoadLenght = 120f;
            road.HornChance = 5;
            road.Horns = new[] { Clip("Traffic/Horn") };
        }

        static GameObject Car(string name)
        {
            return Vehicles.Cached(name, () =>
            {
                GameObject car = new GameObject(name);
                Build.Child(car, "NightLights").tag = "Night";
                return car;
            });
        }

        /// <summary>A RockSpawner of `count` copies of `source`.</summary>
        static void Spawner(string name, Vector3 position, GameObject source, int count, float radius, float sizeFactor)
        {
            RockSpawner spawner = Build.Child(null, name, position).AddComponent<RockSpawner>();
            Build.Serialized(spawner, "sourceObjects", new List<GameObject> { source });
            Build.Serialized(spawner, "nbChildren", count);
            Build.Serialized(spawner, "spawnRadius", radius);
            Build.Serialized(spawner, "randomSizeFactor", sizeFactor);
        }

        /// <summary>A loose object (a barrel or a rock): a box, a body if it moves.</summary>
        static GameObject Prefab(string name, string tag, bool body)
        {
            return Vehicles.Cached(name, () =>
            {
                GameObject go = new GameObject(name);
                go.tag = tag;
                go.AddComponent<BoxCollider>();
                if (body)
                {
                    go.AddComponent<Rigidbody>().mass = 200f;
                }
                return go;
            });
        }

        /// <summary>A trigger box of `size` standing on its position.</summary>
        static GameObject Zone(GameObject parent, string name, Vector3 position, Vector3 size)
        {
            GameObject zone = Build.Child(parent, name, position, size);
            Build.Trigger(zone).center = new Vector3(0f, 0.5f, 0f);
            return zone;
        }

        /// <summary>An object whose script switches, fades or measures its renderer: a unit box mesh (the renderer's
        /// bounds) and a renderer with a material of its own.</summary>
        static GameObject Shown(GameObject go)
        {
            Mesh box = new Mesh();
            box.vertices = new[] { new Vector3(-0.5f, 0f, -0.5f), new Vector3(0.5f, 1f, 0.5f) };
            go.AddComponent<MeshFilter>().sharedMesh = box;
            Build.Rendered(go);
            return go;
        }

        static AudioClip Clip(string path)
        {
            return Resources.Load<AudioClip>(path);
        }
    }
}
