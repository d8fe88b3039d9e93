// The ground of a job site: the dig area (chunk meshes with mesh colliders) and MeshDeformer, the grass
// terrain, the light, the job's DigRestriction/DumpRestriction boxes with their piles (one box for each
// digging, filling and planing subtask of the jobs JSON), the dump site with its DumpCounter, the
// drive-and-dump mission controller, the truck unloader, and the prefabs the dirt and particle scripts load
// by Resources.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The dig area: ChunksX by ChunksZ chunks of ChunkCells one-unit cells of the soil map (four
        /// vertices to a cell, so that a bucket's dig radius meets some), centred on the origin.</summary>
        const int ChunkCells = 16, ChunksX = 3, ChunksZ = 2;

        /// <summary>Where the dump area, a far dump site (for a drive to it) and the truck unloader lie.</summary>
        static readonly Vector3 DumpAreaSpot = new Vector3(-16f, 0f, 8f);
        static readonly Vector3 DumpSiteSpot = new Vector3(18f, 0f, -8f);
        static readonly Vector3 UnloaderSpot = new Vector3(18f, 0f, 8f);

        static partial void SiteGround(string scene)
        {
            RegisterGroundResources();
            GameObject area = DigGround();
            new GameObject("MeshDeformer").AddComponent<MeshDeformer>();
            new GameObject("MouseDigger").AddComponent<MouseDigger>();
            GrassTerrain();
            // The scene's light, whose colour tints the soil particles (EarthSharedParticles finds it by name).
            Build.Child(null, "Lighting").AddComponent<Light>();
            List<string> types = SubtaskTypes(scene);
            List<GameObject> machines = new List<GameObject>();
            foreach (DespawnVehicels machine in Object.FindObjectsOfType<DespawnVehicels>())
            {
                if (machine.GetComponentInChildren<DigPoint>())
                {
                    machines.Add(machine.gameObject);
                }
            }
            int spot = 0;
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i] == "digging" || types[i] == "filling" || types[i] == "planing")
                {
                    JobBox(types[i], i, Reach(machines[spot++ % machines.Count]));
                }
            }
            MeshDepositor truck = Object.FindObjectOfType<MeshDepositor>();
            if (truck && types.Contains("loading"))
            {
                ParkForLoading(truck, machines[0]);
            }
            if (types.Contains("loading") && machines[0].GetComponentInChildren<WheelLoader>())
            {
                // The soil pile a wheel loader loads the truck from, ahead of its bucket.
                MakePile(Build.Child(null, "SoilPile", Reach(machines[0]) + machines[0].GetComponentInChildren<Vehicle>().transform.forward * 5f), 2f, 0.3f);
            }
            if (spot > 0)
            {
                GameObject dumpArea = Box("DumpArea", DumpAreaSpot, new Vector3(6f, 1f, 6f));
                dumpArea.AddComponent<DumpRestriction>();
                if (types.Contains("filling"))
                {
                    MakePile(dumpArea, 2.5f, 0.4f);
                }
            }
            if (types.Contains("loading") || types.Contains("dump"))
            {
                DumpSite(types, truck && !types.Contains("drive") ? UnloadSpot(truck) : DumpSiteSpot);
            }
            if (types.Contains("loading") && !types.Contains("dump"))
            {
                TruckUnloaderStation();
            }
        }

        /// <summary>The subtask types of the job played in this scene (none on a test drive).</summary>
        static List<string> SubtaskTypes(string scene)
        {
            Dictionary<string, object> mission = MissionData(scene);
            return mission == null ? new List<string>() : ((List<object>)mission["subtasks"]).Select(task => (string)((Dictionary<string, object>)task)["type"]).ToList();
        }

        /// <summary>Where a machine's dig points meet the ground as it stands: its boxes lie there, on the
        /// half-unit grid.</summary>
        static Vector3 Reach(GameObject machine)
        {
            Vector3 sum = Vector3.zero;
            DigPoint[] points = machine.GetComponentsInChildren<DigPoint>();
            foreach (DigPoint point in points)
            {
                sum += point.transform.position;
            }
            return new Vector3(Mathf.Round(sum.x / points.Length * 2f) / 2f, 0f, Mathf.Round(sum.z / points.Length * 2f) / 2f);
        }

        /// <summary>The truck stands to the right of the machine that loads it, its bed where that machine's dig
        /// points come when it turns a quarter.</summary>
        static void ParkForLoading(MeshDepositor truck, GameObject loader)
        {
            Transform body = loader.GetComponentInChildren<Vehicle>().transform, root = truck.transform.parent;
            Vector3 reach = Reach(loader) - body.position;
            reach.y = 0f;
            Vector3 bed = truck.GetComponentInChildren<LoadableBed>().transform.position - root.position;
            root.position = body.position + body.right * reach.magnitude - new Vector3(bed.x, 0f, bed.z);
        }

        /// <summary>The ground under the truck's unload point.</summary>
        static Vector3 UnloadSpot(MeshDepositor truck)
        {
            Vector3 unload = truck.transform.Find("Bed/UnloadPoint").position;
            return new Vector3(unload.x, 0f, unload.z);
        }

        /// <summary>The DigArea object with its renderer and the terrain material (over the whole area, for the
        /// restrictions' bounds), and the chunks under it, tagged and layered "DigArea".</summary>
        static GameObject DigGround()
        {
            int sizeX = ChunksX * ChunkCells, sizeZ = ChunksZ * ChunkCells;
            GameObject go = new GameObject("DigArea");
            go.layer = LayerMask.NameToLayer("DigArea");
            go.AddComponent<MeshFilter>().sharedMesh = GridMesh(new Vector3(-sizeX / 2f, 0f, -sizeZ / 2f), 1, 1, sizeX, sizeZ);
            Material material = new Material(Shader.Find("DigArea"));
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            DigArea area = go.AddComponent<DigArea>();
            area.chunkCountX = ChunksX;
            area.chunkCountZ = ChunksZ;
            area.allowedDigDepthPerDig = 0.25f;
            for (int x = 0; x < ChunksX; x++)
            {
                for (int z = 0; z < ChunksZ; z++)
                {
                    GameObject chunk = Build.Child(go, "Chunk" + x + "_" + z);
                    chunk.tag = "DigArea";
                    chunk.layer = go.layer;
                    Mesh mesh = GridMesh(new Vector3(x * ChunkCells - sizeX / 2f, 0f, z * ChunkCells - sizeZ / 2f), ChunkCells * 2, ChunkCells * 2, 0.5f, 0.5f);
                    chunk.AddComponent<MeshFilter>().sharedMesh = mesh;
                    chunk.AddComponent<MeshCollider>().sharedMesh = mesh;
                    chunk.AddComponent<MeshRenderer>().sharedMaterial = material;
                }
            }
            return go;
        }

        /// <summary>A flat grid of cellsX by cellsZ cells from corner, faces up, with vertex colours (the soil
        /// jobs keep the depth in red).</summary>
        static Mesh GridMesh(Vector3 corner, int cellsX, int cellsZ, float cellX, float cellZ)
        {
            Vector3[] vertices = new Vector3[(cellsX + 1) * (cellsZ + 1)];
            int[] triangles = new int[cellsX * cellsZ * 6];
            for (int z = 0, t = 0; z <= cellsZ; z++)
            {
                for (int x = 0; x <= cellsX; x++)
                {
                    int a = z * (cellsX + 1) + x;
                    vertices[a] = corner + new Vector3(x * cellX, 0f, z * cellZ);
                    if (x < cellsX && z < cellsZ)
                    {
                        int b = a + cellsX + 1;
                        foreach (int v in new[] { a, b, a + 1, a + 1, b, b + 1 })
                        {
                            triangles[t++] = v;
                        }
                    }
                }
            }
            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.colors = new Color[vertices.Length];
            mesh.RecalculateNormals();
            return mesh;
        }

        /// <summary>The grass around and on the dig area: a terrain on the "Terrain" layer whose one detail layer
        /// is grown everywhere (RemoveGrass clears it), one detail cell a unit.</summary>
        static void GrassTerrain()
        {
            const int size = 64;
            GameObject go = new GameObject("Terrain");
            go.layer = LayerMask.NameToLayer("Terrain");
            go.transform.position = new Vector3(-size / 2f, 0f, -size / 2f);
            TerrainData data = new TerrainData();
            data.size = new Vector3(size, 0f, size);
            data.SetDetailResolution(size, 8);
            data.detailPrototypes = new[] { new DetailPrototype() };
            int[,] grass = new int[size, size];
            for (int i = 0; i < grass.Length; i++)
            {
                grass[i / size, i % size] = 1;
            }
            data.SetDetailLayer(0, 0, 0, grass);
            go.AddComponent<Terrain>().terrainData = data;
        }

        /// <summary>A box the restriction scripts measure: a unit square mesh (their bounds) with a renderer,
        /// scaled to size.</summary>
        static GameObject Box(string name, Vector3 position, Vector3 size)
        {
            GameObject go = Build.Child(null, name, position, size);
            go.AddComponent<MeshFilter>().sharedMesh = GridMesh(new Vector3(-0.5f, 0f, -0.5f), 1, 1, 1f, 1f);
            Build.Rendered(go, "Transparent/Diffuse");
            return go;
        }

        /// <summary>The box of a digging, filling or planing subtask and its band: dig one to two units deep;
        /// fill the pond stamped under it up to the ground; plane the mounds in it down to the ground. Pond and
        /// mounds stay inside the box.</summary>
        static void JobBox(string type, int subtask, Vector3 position)
        {
            GameObject go = Box("DigRestriction" + subtask, position, new Vector3(2f, 1f, 2f));
            DigRestriction box = go.AddComponent<DigRestriction>();
            box.subtask = subtask;
            box.minDepth = -0.3f;
            box.maxDepth = -1.3f;
            box.minHeight = type == "filling" ? -0.25f : -0.3f;
            box.maxHeight = type == "filling" ? 0.5f : 0.3f;
            if (type == "filling")
            {
                MakePile(Build.Child(go, "Pond"), 1f, -0.4f);
            }
            else if (type == "planing")
            {
                MakePile(Build.Child(go, "Mound", new Vector3(-0.2f, 0f, 0f)), 0.6f, 0.2f);
                MakePile(Build.Child(go, "Mound", new Vector3(0.2f, 0f, 0f)), 0.6f, 0.2f);
            }
        }

        /// <summary>A Pile stamps amount (four times it at the middle) into the ground within radius at start.</summary>
        static void MakePile(GameObject go, float radius, float amount)
        {
            Pile pile = go.AddComponent<Pile>();
            pile.radius = radius;
            pile.amount = amount;
        }

        /// <summary>Where trucks tip, behind the truck where it is loaded or, for a drive to it, far off: a
        /// DumpCounter area that dumps are not stopped by (tagged "DontStopDump"), standing higher than a truck's
        /// hull; with a drive subtask the DumpTrigger of Mission_02_City_a, else a DumpCounterTask for the dump subtask.</summary>
        static void DumpSite(List<string> types, Vector3 position)
        {
            GameObject site = Zone(null, "DumpSite", position, new Vector3(4f, 4f, 4f));
            site.tag = "DontStopDump";
            DumpCounter counter = site.AddComponent<DumpCounter>();
            if (types.Contains("drive"))
            {
                Mission_02_City_a mission = new GameObject("MissionController").AddComponent<Mission_02_City_a>();
                mission.Gate = new GameObject("Gate");
                mission.Gate.AddComponent<Animation>();
                mission.Traffic = new GameObject("Traffic");
                // The truck the chosen set keeps (with a choice of trucks, the other set's is removed).
                foreach (MeshDepositor truck in Object.FindObjectsOfType<MeshDepositor>())
                {
                    if (mission.Dumper == null && Kept(truck.transform.parent.GetComponent<DespawnVehicels>().VehicalName))
                    {
                        mission.Dumper = truck.gameObject;
                    }
                }
                site.AddComponent<DumpTrigger>()._MissionController = mission.gameObject;
            }
            else if (types.Contains("dump"))
            {
                DumpCounterTask task = site.AddComponent<DumpCounterTask>();
                Build.Serialized(task, "dumpCounter", counter);
                Build.Serialized(task, "completionAmount", 10f);
                Build.Serialized(task, "subtask", types.IndexOf("dump"));
            }
        }

        /// <summary>A trigger higher than a truck's hull that a loaded truck drives into to be emptied; its child 0
        /// faces the way in, and a truck facing that way is turned to drive out.</summary>
        static void TruckUnloaderStation()
        {
            GameObject go = Zone(null, "TruckUnloader", UnloaderSpot, new Vector3(6f, 4f, 8f));
            Build.Child(go, "WayIn");
            go.AddComponent<TruckUnloader>().removeGrass = false;
        }

        /// <summary>What a machine's MeshDigger shows while it digs and dumps: under its tool the earth shower that
        /// takes the colour of the depth dug (with its rock fall) and, for a bucket, the falling earth of a dump;
        /// on the owner of the DirtLoadLayers the load layers.</summary>
        public static void DigParts(GameObject owner, GameObject tool, bool bucket)
        {
            MeshDigger digger = owner.GetComponent<MeshDigger>();
            GameObject shower = Build.Child(tool, "EarthShower");
            digger.sanddropParticleSystem = shower.AddComponent<ParticleSystem>();
            // Its inspector list of colours by depth left empty: Start then takes the script's own soil palette.
            shower.AddComponent<EarthShowerController>().ColorLevels = new Color[0];
            Build.Rendered(Build.Child(shower, "RockFall")).gameObject.AddComponent<RockFallColoriser>();
            if (bucket)
            {
                GameObject drop = Build.Child(tool, "EarthDrop");
                digger.earthDrop = drop.AddComponent<EarthDropController>();
                digger.earthDrop.emitAreaCube = Build.Rendered(Build.Child(drop, "EmitArea")).transform;
            }
            LoadLayers(owner);
        }

        /// <summary>A haul truck's load layers, the collider tagged and named "Truck" that the truck unloader and the
        /// dump trigger know it by, and the undercarriage turned with it.</summary>
        public static void BedParts(GameObject body)
        {
            LoadLayers(body);
            GameObject truck = Build.Child(body, "Truck");
            truck.tag = "Truck";
            BoxCollider hull = body.GetComponent<BoxCollider>(), box = truck.AddComponent<BoxCollider>();
            box.center = hull.center;
            box.size = hull.size;
            Build.Child(body.transform.parent.gameObject, "ANM_UnderCarriage");
        }

        static void LoadLayers(GameObject owner)
        {
            DirtLoadLayers layers = owner.GetComponent<DirtLoadLayers>();
            for (int i = 0; i < 3; i++)
            {
                layers.loadLayers.Add(Build.Rendered(Build.Child(owner, "LoadLayer" + i)).gameObject);
            }
        }

        /// <summary>The prefabs loaded by Resources: dirt pieces (DirtPieceHandler), dust and rock particles
        /// (ParticleHandler), rubble (EarthDropController) and the shared soil particles (EarthSharedParticles).
        /// Registered once; they outlive scene loads.</summary>
        static void RegisterGroundResources()
        {
            if (Resources.Load("SharedSoilParticles") != null)
            {
                return;
            }
            List<GameObject> assets = new List<GameObject>();
            foreach (string path in new[] { "Prefabs/Dirt1", "Prefabs/DirtPiece0" })
            {
                GameObject piece = Asset(assets, path, true);
                piece.layer = LayerMask.NameToLayer("CollisionDirt");
                piece.AddComponent<SphereCollider>();
                piece.AddComponent<Rigidbody>();
                piece.AddComponent<DirtPiece>().type = path.EndsWith("1") ? DirtPiece.Type.LARGE : DirtPiece.Type.SMALL;
                Build.Child(piece, "particles").AddComponent<ParticleSystem>();
            }
            Asset(assets, "Particles/DustParticles", false).AddComponent<ParticleSystem>();
            Asset(assets, "Particles/RocksParticles", false).AddComponent<ParticleSystem>();
            for (int i = 1; i <= 4; i++)
            {
                GameObject rubble = Asset(assets, "Particles/Smush_0" + i, true);
                rubble.AddComponent<Rigidbody>();
                rubble.AddComponent<EarthFallingPiece>();
            }
            GameObject shared = Asset(assets, "SharedSoilParticles", false);
            shared.AddComponent<EarthSharedParticles>();
            foreach (string name in new[] { "Soil", "Dust" })
            {
                GameObject system = Build.Child(shared, name);
                system.AddComponent<ParticleSystem>();
                Build.Rendered(system, "Particles/Additive");
            }
            assets.ForEach(asset => Engine.MakePrefab(asset));
        }

        /// <summary>A prefab-to-be registered under its Resources path, with a renderer and material where wanted.</summary>
        static GameObject Asset(List<GameObject> assets, string path, bool rendered)
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            if (rendered)
            {
                Build.Rendered(go);
            }
            Engine.RegisterResource(path, go);
            assets.Add(go);
            return go;
        }
    }
}
