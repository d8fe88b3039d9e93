// The machines of the job sites, each built once as a prefab: the excavators (tracks, cab, boom, arm and coupler
// joints, the general bucket beside them), the bulldozers (tracks and blade), the wheel loaders (wheels, loader arms
// and bucket) and the haul trucks (wheels and dumper bed), with the hierarchy, names, tags and inspector values
// their scripts look up, and the buckets as tools of their own. Machines are asked for by their name in the data
// ("Excavator XS"); scenes hold them under the names the scripts use ("XSmall_Excavator_Root").
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Vehicles
    {
        static readonly string[] sizeCodes = { "XS", "S", "M", "L", "XL" };
        static readonly string[] sizeWords = { "XSmall", "Small", "Medium", "Large", "XLarge" };
        static readonly float[] scales = { 0.7f, 0.85f, 1f, 1.25f, 1.5f };

        /// <summary>The tools of each excavator size: the first comes fitted (its name holds "General"), the
        /// others lie on the site to be picked up.</summary>
        static readonly string[][] toolKinds =
        {
            new[] { "General_Bucket", "Wide_Bucket" },
            new[] { "General_Bucket", "Wide_Bucket" },
            new[] { "General_Bucket", "Wide_Bucket", "Steel_Bucket" },
            new[] { "General_Bucket", "Wide_Bucket" },
            new[] { "General_FrontShovel" },
        };

        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>A prefab made by `make` once, and again after the engine was reset.</summary>
        public static GameObject Cached(string key, Func<GameObject> make)
        {
            GameObject prefab;
            if (!prefabs.TryGetValue(key, out prefab) || prefab == null)
            {
                prefab = Engine.MakePrefab(make());
                prefabs[key] = prefab;
            }
            return prefab;
        }

        /// <summary>A machine by its data name, e.g. "Excavator XS" or "Dumper M".</summary>
        public static GameObject Machine(string dataName)
        {
            return Cached(dataName, () => BuildMachine(dataName));
        }

        /// <summary>A tool by its scene name, e.g. "XSmall_Wide_Bucket".</summary>
        public static GameObject Tool(string name)
        {
            return Cached(name, () => BuildTool(name));
        }

        /// <summary>The tools an excavator of this data name carries and finds on the site ("General" first).</summary>
        public static List<string> ToolNames(string dataName)
        {
            List<string> names = new List<string>();
            string[] parts = dataName.Split(' ');
            if (parts[0] == "Excavator")
            {
                int size = Array.IndexOf(sizeCodes, parts[1]);
                foreach (string kind in toolKinds[size])
                {
                    names.Add(sizeWords[size] + "_" + kind);
                }
            }
            return names;
        }

        /// <summary>The scene name of a machine: "Excavator XS" is XSmall_Excavator_Root, "Dumper M" HaulTruck_Medium_Root.</summary>
        static string SceneName(string dataName)
        {
            string[] parts = dataName.Split(' ');
            string size = sizeWords[Array.IndexOf(sizeCodes, parts[1])];
            switch (parts[0])
            {
                case "Excavator":
                    return size + (parts[1] == "XL" ? "_Excavator_Forward_Root" : "_Excavator_Root");
                case "Bulldozer":
                    return size + "_Bulldozer";
                case "Wheelloader":
                    return "WheelLoader_" + size + "_Root";
                default:
                    return "HaulTruck_" + size + "_Root";
            }
        }

        /// <summary>A prefab placed in the scene as the editor places it: under the prefab's own name.</summary>
        public static GameObject Place(GameObject prefab, Vector3 position, float yaw)
        {
            GameObject go = (GameObject)Object.Instantiate(prefab, position, Quaternion.Euler(0f, yaw, 0f));
            go.name = prefab.name;
            return go;
        }

        // ---------------------------------------------------------------- machines

        static GameObject BuildMachine(string dataName)
        {
            string[] parts = dataName.Split(' ');
            int size = Array.IndexOf(sizeCodes, parts[1]);
            float s = scales[size];
            bool wheeled = parts[0] == "Wheelloader" || parts[0] == "Dumper";
            float width = 2.4f * s, length = (wheeled ? 5.5f : 4f) * s;
            GameObject root = new GameObject(SceneName(dataName));
            GameObject body = Build.Child(root, parts[0] == "Wheelloader" ? "WheelLoader" : parts[0] == "Dumper" ? "HaulTruck" : parts[0]);
            body.tag = "Vehicle";
            body.AddComponent<Rigidbody>().mass = 8000f * s;
            BoxCollider hull = body.AddComponent<BoxCollider>();
            hull.center = new Vector3(0f, 1.2f * s, 0f);
            hull.size = new Vector3(width, 1.4f * s, length);
            Transform[] wheelVisuals = Wheels(body, 0.5f * s, width, length, wheeled);
            Vehicle vehicle;
            if (wheeled)
            {
                vehicle = parts[0] == "Dumper" ? body.AddComponent<WheeledVehicle>() : body.AddComponent<WheelLoader>();
                Build.Serialized(vehicle, "wheelVisuals", wheelVisuals);
                Build.Serialized(vehicle, "maxWheelTurn", 30f);
                Build.Serialized(vehicle, "movementSpeed", 5f * s);
            }
            else
            {
                vehicle = body.AddComponent<Excavator>();
                Build.Serialized(vehicle, "movementSpeed", 3f * s);
                Build.Serialized(vehicle, "trackForce", 10f);
                Build.Serialized(vehicle, "brakeForce", 50f);
                Build.Serialized(vehicle, "leftTrack", Build.Rendered(Build.Child(body, "Track_L", new Vector3(-width / 2f, 0.5f * s, 0f))));
                Build.Serialized(vehicle, "rightTrack", Build.Rendered(Build.Child(body, "Track_R", new Vector3(width / 2f, 0.5f * s, 0f))));
            }
            vehicle.VehicleType = (Vehicle.VehicleTypes)Enum.Parse(typeof(Vehicle.VehicleTypes), parts[0]);
            vehicle.vehicleSize = parts[1].ToLowerInvariant();
            vehicle.camPivot = Build.Child(body, "CamPivot", new Vector3(0f, 2f * s, 0f));
            body.AddComponent<VehicleLights>();
            DiggerAudioController audio = Audio(body, vehicle);
            GameObject cab = Build.Child(body, "Cab", new Vector3(0f, 1.9f * s, wheeled ? length / 4f : 0f));
            switch (parts[0])
            {
                case "Excavator":
                    Arm(root, cab, (Excavator)vehicle, audio, size, s);
                    break;
                case "Bulldozer":
                    Blade(body, vehicle, s);
                    break;
                case "Wheelloader":
                    LoaderArms(body, vehicle, s, length);
                    break;
                default:
                    Bed(body, s, length);
                    break;
            }
            Fittings(body, cab, s, width, length);
            Scenes.TextDecal(cab, "CompanyName", RenderTextToTexture.TypeOfText.CompanyName, "");
            return root;
        }

        /// <summary>Four wheel colliders, front pair first, named _L/_R; their fronts face the machine's back, since the
        /// scripts aim for negative rpm on forward throttle. Wheeled machines get the visuals, each under a pivot
        /// (WheeledVehicle turns the front pair's to steer).</summary>
        static Transform[] Wheels(GameObject body, float radius, float width, float length, bool visuals)
        {
            Transform[] shown = new Transform[visuals ? 4 : 0];
            for (int i = 0; i < 4; i++)
            {
                string name = (i % 2 == 0 ? "_L" : "_R") + (i / 2 + 1);
                Vector3 at = new Vector3((i % 2 == 0 ? -width : width) / 2f, radius, (i < 2 ? length : -length) * 0.35f);
                GameObject wheel = Build.Child(body, "Wheel" + name, at);
                wheel.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                wheel.AddComponent<WheelCollider>().radius = radius;
                if (visuals)
                {
                    shown[i] = Build.Child(Build.Child(body, "Steer" + name, at), "WheelVisual" + name).transform;
                }
            }
            return shown;
        }

        /// <summary>The excavator's cab (turned by Cap), the boom, arm and coupler hinge joints (Boom, Arm, Grab) and
        /// the tool detector on the coupler, with the general bucket beside the machine for Start to fasten.</summary>
        static void Arm(GameObject root, GameObject cab, Excavator excavator, DiggerAudioController audio, int size, float s)
        {
            excavator.toolPrefix = sizeWords[size];
            cab.AddComponent<Rigidbody>();
            Rotator(cab, "Cap", Vector3.up, -100000f, 100000f, excavator.gameObject);
            GameObject boom = Joint(cab, "Boom", new Vector3(0f, 0.4f * s, 0.6f * s), "Boom", -30f, 45f, excavator, audio, 0);
            GameObject arm = Joint(boom, "Arm", new Vector3(0f, 2f * s, 2.5f * s), "Arm", -40f, 60f, excavator, audio, 1);
            GameObject coupler = Joint(arm, "Coupler", new Vector3(0f, -2f * s, 0.6f * s), "Grab", -60f, 80f, excavator, audio, 2);
            GameObject detector = Build.Child(coupler, "ToolDetector");
            detector.layer = LayerMask.NameToLayer("GrabCollisionDirt");
            Build.Trigger(detector);
            detector.AddComponent<ToolDetector>();
            GameObject bucket = BuildTool(sizeWords[size] + "_" + toolKinds[size][0]);
            bucket.transform.SetParent(root.transform, false);
            bucket.transform.position = detector.transform.position;
        }

        /// <summary>A hinge turned by DiggerJointController (DiggerJointController2 on the front shovel), with its
        /// motor and limits on as the inspector had them.</summary>
        static GameObject Joint(GameObject parent, string name, Vector3 position, string axis, float min, float max, Excavator excavator, DiggerAudioController audio, int strainIndex)
        {
            GameObject part = Build.Child(parent, name, position);
            HingeJoint hinge = part.AddComponent<HingeJoint>();
            hinge.connectedBody = parent.GetComponent<Rigidbody>();
            hinge.axis = Vector3.right;
            hinge.useMotor = true;
            hinge.useLimits = true;
            hinge.limits = new JointLimits { min = min, max = max };
            if (excavator.vehicleSize == "xl")
            {
                DiggerJointController2 joint = part.AddComponent<DiggerJointController2>();
                joint.inputAxis = axis;
                joint.min_angle = min;
                joint.max_angle = max;
                joint.motor_speed = 20f;
                joint.motor_force = 1000f;
                joint.excavator = excavator;
            }
            else
            {
                DiggerJointController joint = part.AddComponent<DiggerJointController>();
                joint.inputAxis = axis;
                joint.min_angle = min;
                joint.max_angle = max;
                joint.motor_speed = 30f;
                joint.motor_force = 1000f;
                joint.maxInputSpeed = 5f;
                joint.vehicle = excavator;
                joint.audioController = audio;
                joint.audioControllerJointIdx = strainIndex;
                joint.strainPosDir = 0.5f;
                joint.strainNegDir = 0.3f;
            }
            return part;
        }

        /// <summary>A part turned without physics, with its rotate and shake sounds.</summary>
        static void Rotator(GameObject part, string axis, Vector3 rotAxis, float min, float max, GameObject vehicle)
        {
            NonPhysicsRotateControl rotate = part.AddComponent<NonPhysicsRotateControl>();
            rotate.inputAxis = axis;
            rotate.rotAxis = rotAxis;
            rotate.min = min;
            rotate.max = max;
            rotate.speed = 30f;
            rotate.vehicleGameObject = vehicle;
            rotate.sndRotatePos = Sound(part, false);
            rotate.sndRotateNeg = Sound(part, false);
            rotate.sndShake = Sound(part, false);
        }

        /// <summary>The bulldozer's blade (Shovel axis) with the machine's own Shovel and MeshDigger: the blade holds no
        /// load (capacity 0); it levels the ground through the evening points behind its edge.</summary>
        static void Blade(GameObject body, Vehicle vehicle, float s)
        {
            GameObject arm = Build.Child(body, "BladeArm", new Vector3(0f, 1f * s, 1.2f * s));
            Rotator(arm, "Shovel", Vector3.right, -20f, 15f, body);
            GameObject blade = Build.Child(arm, "Blade", new Vector3(0f, -0.5f * s, 1.6f * s));
            Shovel shovel = body.AddComponent<Shovel>();
            shovel.bucketCapacity = 0f;
            shovel.buildRadius = 0.8f * s;
            shovel.highestBuildPoint = Build.Child(blade, "HighestBuildPoint", new Vector3(0f, 1f * s, 0.3f * s)).transform;
            shovel.highestShovelPoint = Build.Child(blade, "HighestShovelPoint", new Vector3(0f, 0.8f * s, 0f)).transform;
            vehicle.lowestDiggingPoint = Build.Child(blade, "LowestDiggingPoint", new Vector3(0f, -0.4f * s, 0f)).transform;
            Digger(body, blade, s, DigPointType.SHOVEL, false);
            GameObject even = Build.Child(blade.transform.Find("DigPoints").gameObject, "EvenPoint", new Vector3(0f, 0f, -0.3f * s));
            even.AddComponent<DigPoint>().type = DigPointType.GROUND_EVENIZER;
            Build.Child(even, "EvenLeft", new Vector3(-0.4f * s, 0f, 0f));
            Build.Child(even, "EvenRight", new Vector3(0.4f * s, 0f, 0f));
            // Driven blade first: the input is inverted (MeshDigger's push test reads it so) and the wheels face the front.
            ((Excavator)vehicle).invertForwardDirection = true;
            foreach (WheelCollider wheel in body.GetComponentsInChildren<WheelCollider>())
            {
                wheel.transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>The wheel loader's arms (Arm axis) and bucket (Grab axis), digging with its own Bucket and MeshDigger;
        /// the bucket hangs clear of the hull by more than its dump radius, so a dump on the ground meets no part of the
        /// machine.</summary>
        static void LoaderArms(GameObject body, Vehicle vehicle, float s, float length)
        {
            GameObject arms = Build.Child(body, "LoaderArms", new Vector3(0f, 1.8f * s, length / 4f));
            Rotator(arms, "Arm", Vector3.right, -45f, 10f, body);
            GameObject bucket = Build.Child(arms, "LoaderBucket", new Vector3(0f, -1.2f * s, 3.2f * s));
            Rotator(bucket, "Grab", Vector3.right, -60f, 45f, body);
            body.AddComponent<Bucket>().bucketCapacity = 1.5f * s;
            vehicle.lowestDiggingPoint = Build.Child(bucket, "LowestDiggingPoint", new Vector3(0f, -0.5f * s, 0f)).transform;
            Digger(body, bucket, s, DigPointType.SHOVEL_DIG, true);
        }

        /// <summary>The haul truck's bed (Dumper axis) with its loadable surface, and the truck's MeshDepositor.</summary>
        static void Bed(GameObject body, float s, float length)
        {
            GameObject bed = Build.Child(body, "Bed", new Vector3(0f, 1.9f * s, -length / 2f));
            Rotator(bed, "Dumper", Vector3.left, -1f, 50f, body);
            GameObject surface = Build.Child(bed, "LoadableBed", new Vector3(0f, 0.5f * s, length * 0.3f));
            surface.AddComponent<BoxCollider>().size = new Vector3(2.2f * s, 1f * s, length * 0.6f);
            surface.AddComponent<LoadableBed>();
            GameObject unload = Build.Child(bed, "UnloadPoint", new Vector3(0f, 0.5f * s, 0f));
            unload.transform.localRotation = Quaternion.Euler(-30f, 180f, 0f);
            body.AddComponent<DirtLoadLayers>();
            MeshDepositor depositor = body.AddComponent<MeshDepositor>();
            depositor.bedCapacity = 10f * s;
            Build.Serialized(depositor, "unloadPoint", unload.transform);
            Build.Serialized(depositor, "dirtSpawnPoint", unload.transform);
            Scenes.BedParts(body);
        }

        /// <summary>A MeshDigger on `owner` whose dig points (of one type) sit under `tool`; a bucket also has its
        /// claw centre, by which the digger tells holding from dumping.</summary>
        static void Digger(GameObject owner, GameObject tool, float s, DigPointType type, bool claw)
        {
            owner.AddComponent<DirtLoadLayers>();
            MeshDigger digger = owner.AddComponent<MeshDigger>();
            GameObject holder = Build.Child(tool, "DigPoints", new Vector3(0f, -0.5f * s, 0.3f * s));
            for (int i = -1; i <= 1; i++)
            {
                Build.Child(holder, "DigPoint", new Vector3(i * 0.4f * s, 0f, 0f)).AddComponent<DigPoint>().type = type;
            }
            Build.Child(tool, "BuildPoint", new Vector3(0f, 0f, 1f * s));
            Build.Serialized(digger, "digPointHolder", holder.transform);
            Build.Serialized(digger, "dirtSpawnPoint", holder.transform);
            if (claw)
            {
                Build.Serialized(digger, "clawCenter", Build.Child(tool, "ClawCenter").transform);
            }
            Scenes.DigParts(owner, tool, claw && tool.name.Contains("General"));
        }

        /// <summary>What every machine has: the selection trigger (on "Ignore Raycast", out of the dump casts) and the
        /// spot where the player gets out, the driver, the in-cab camera, head, rear and night lights, exhaust smoke,
        /// the anti-jump collider and the painted hull.</summary>
        static void Fittings(GameObject body, GameObject cab, float s, float width, float length)
        {
            GameObject trigger = Build.Child(body, "VehicleSelectionTrigger", new Vector3(0f, 1.1f, 0f));
            trigger.layer = LayerMask.NameToLayer("Ignore Raycast");
            Build.Trigger(trigger).size = new Vector3(width + 6f, 2f, length + 6f);
            trigger.AddComponent<VehicleSelectionTrigger>();
            Build.Child(body, "FirstPersonSpawn", new Vector3(-width / 2f - 1.5f, 1f, 0f));
            GameObject driver = Build.Child(cab, "Driver");
            Build.Rendered(Build.Child(Build.Child(driver, "Female"), "Worker"));
            Build.Rendered(Build.Child(Build.Child(driver, "Male"), "Worker"));
            GameObject inside = Build.Child(Build.Child(cab, "FirstPersonController", new Vector3(0f, 0.6f * s, 0f)), "First Person Inside Camera");
            inside.tag = "MainCamera";
            inside.AddComponent<Camera>();
            Build.Child(body, "HeadLights", new Vector3(0f, 1.8f * s, length / 2f)).tag = "Headlight";
            Build.Child(body, "RearLamps", new Vector3(0f, 1.2f * s, -length / 2f)).tag = "Rearlight";
            Build.Child(body, "RearLights", new Vector3(0f, 1.2f * s, -length / 2f));
            Build.Child(body, "LightFlare_RearLights", new Vector3(0f, 1.2f * s, -length / 2f));
            Build.Child(cab, "WorkLights", new Vector3(0f, 1f * s, 0f)).tag = "Night";
            GameObject smoke = Build.Child(body, "ExhaustSmoke", new Vector3(width / 3f, 2.6f * s, -length / 4f));
            smoke.AddComponent<ParticleSystem>();
            smoke.AddComponent<ExhaustSmokeController>();
            GameObject antiJump = Build.Child(body, "AntiJumpCollider", new Vector3(0f, 1.2f * s, 0f));
            antiJump.AddComponent<SphereCollider>().radius = 0.5f * s;
            Material lamps = new Material(Shader.Find("Specular"));
            lamps.SetTexture("_AlphaMask", Resources.Load<Texture2D>("Vehicles/Lightmask"));
            Build.Rendered(Build.Child(body, "Hull")).sharedMaterials = new[] { new Material(Shader.Find("Custom/HeroShaderDirty")), lamps };
        }

        /// <summary>The sounds: the engine with its rpm animation, strain, valves and tracks (as DynamicEngineController
        /// finds them beside it), idle and drive loops, enter and exit, and the strain of the joints.</summary>
        static DiggerAudioController Audio(GameObject body, Vehicle vehicle)
        {
            GameObject audio = Build.Child(body, "Audio");
            GameObject engine = Build.Child(audio, "EngineAudio");
            Sound(engine, true);
            engine.AddComponent<Animation>();
            DynamicEngineController dynamicEngine = engine.AddComponent<DynamicEngineController>();
            dynamicEngine.valveLoops = new[] { Clip() };
            dynamicEngine.strainLoops = new[] { Clip() };
            Sound(Build.Child(Loop(audio, "StrainAudioSources").gameObject, "strainAudioObject"), true);
            GameObject misc = Build.Child(audio, "MiscAudioSources");
            Sound(Build.Child(misc, "valvesAudioObject"), true);
            Sound(Build.Child(misc, "caterpillarAudioObject"), true);
            DiggerAudioController strain = audio.AddComponent<DiggerAudioController>();
            strain.dynamicEngine = dynamicEngine;
            strain.jointStrainWeights = new[] { 0.4f, 0.3f, 0.3f, 0f };
            Build.Serialized(vehicle, "dynamicEngine", dynamicEngine);
            Build.Serialized(vehicle, "sndIdle_StartLoopStop", Loop(audio, "IdleAudio"));
            Build.Serialized(vehicle, "sndDrive_StartLoopStop", Loop(audio, "DriveAudio"));
            Build.Serialized(vehicle, "sndEnter", Sound(Build.Child(audio, "EnterSound"), false));
            Build.Serialized(vehicle, "sndExit", Sound(Build.Child(audio, "ExitSound"), false));
            return strain;
        }

        /// <summary>A start-loop-stop sound with its two sources.</summary>
        public static StartLoopStopScript Loop(GameObject parent, string name)
        {
            GameObject go = Build.Child(parent, name);
            StartLoopStopScript loop = go.AddComponent<StartLoopStopScript>();
            loop.audioStarts = new[] { Clip(), Clip() };
            loop.audioLoops = new[] { Clip() };
            loop.audioStops = new[] { Clip() };
            Sound(Build.Child(go, "audio_startloopend_source_1"), false);
            Sound(Build.Child(go, "audio_startloopend_source_2"), false);
            return loop;
        }

        static AudioSource Sound(GameObject go, bool loop)
        {
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = Clip();
            source.loop = loop;
            return source;
        }

        static AudioClip Clip()
        {
            return Resources.Load<AudioClip>("Vehicles/Engine");
        }

        // ---------------------------------------------------------------- tools

        /// <summary>A bucket tool: tagged "Tool", its trigger box and on it the main tool point (the coupler's detector
        /// meets that box, which the tool switches off as it drops), the grab collider (the solid the loose tool lies on,
        /// a box the size of the trigger), and the MeshDigger with its dig points; ResetTools puts it back when it
        /// falls.</summary>
        static GameObject BuildTool(string name)
        {
            float s = scales[Array.IndexOf(sizeWords, name.Substring(0, name.IndexOf('_')))];
            GameObject tool = new GameObject(name);
            tool.tag = "Tool";
            tool.layer = LayerMask.NameToLayer("GrabCollisionDirt");
            tool.AddComponent<Rigidbody>().mass = 300f * s;
            Build.Trigger(tool).size = Vector3.one * s;
            Bucket bucket = tool.AddComponent<Bucket>();
            bucket.digRadius = 0.8f * s;
            bucket.bucketCapacity = (name.Contains("Wide") ? 3f : 2.5f) * s;
            bucket.dumpCapacityScale = 5f;
            tool.AddComponent<ResetTools>();
            tool.AddComponent<ToolPoint>();
            GameObject grab = Build.Child(tool, "GrabCollider");
            grab.tag = "Grab";
            grab.AddComponent<MeshCollider>().sharedMesh = BoxMesh(Vector3.one * s);
            Digger(tool, tool, s, DigPointType.DIG, true);
            return tool;
        }

        /// <summary>A closed box mesh of `size` about the origin, its faces out: two triangles a face, -x, +x, -y, +y, -z, +z.</summary>
        static Mesh BoxMesh(Vector3 size)
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2 & 1) - 0.5f) * size.z);
            }
            Mesh mesh = new Mesh();
            mesh.vertices = corners;
            mesh.triangles = new[] { 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6 };
            return mesh;
        }
    }
}
