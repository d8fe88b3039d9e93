// J17–J21 on the job sites as the host builds them, driven by the machines' axes and keys: digging, dumping,
// trucks, tools and the scoring of the job's boxes.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GroundTests
    {
        const string Bucket = "XSmall_Excavator_Root/Excavator/Cab/Boom/Arm/Coupler/ToolDetector/XSmall_General_Bucket";

        /// <summary>An excavator's moves: the boom lowers the bucket into the ground and the arm drags it in; the
        /// bucket curls to hold its load and the boom lifts it; the cab turns a quarter right; the bucket tips.</summary>
        const string Dig = "axis Boom -1\nframes 60\naxis Boom 0\naxis Arm 1\nframes 70\naxis Arm 0";
        const string Hold = "axis Grab 1\nframes 30\naxis Grab 0\naxis Boom 1\nframes 80\naxis Boom 0";
        const string Turn = "axis Modifier 1\naxis Cap 1\nframes 150\naxis Cap 0\naxis Modifier 0";
        const string Tip = "axis Grab -1\nframes 80\naxis Arm -1\nframes 20\naxis Arm 0\naxis Grab 0\nframes 60";

        /// <summary>The ground height at a vertex of the dig area.</summary>
        static float Height(float x, float z)
        {
            MeshDeformer deformer = MeshDeformer.Instance;
            int ix, iz;
            deformer.GetSoilMapCoordinates(new Vector3(x, 0f, z), out ix, out iz);
            foreach (VertexRef v in deformer.soilMap[ix, iz])
            {
                Vector3 vertex = deformer.terrainChunkMeshVertices[v.meshFilterIdx][v.vertexid];
                if (Mathf.Approximately(vertex.x, x) && Mathf.Approximately(vertex.z, z))
                {
                    return vertex.y;
                }
            }
            return float.NaN;
        }

        [Fact]
        public void DiggingLowersTheGroundAndFillsTheBucketTippingItBuildsAPile()
        {
            TestGame game = TestGame.Site("MISSION_S1", "Excavator XS");
            // A tilted layer, hidden as the start hides the bucket's layers, shows with the first.
            GameObject tilted = new GameObject("Tilted");
            tilted.SetActive(false);
            GameObject.Find(Bucket).GetComponent<DirtLoadLayers>().tiltedLoadLayers.Add(tilted);
            game.Run(TestGame.WalkUp + "key Return\nframes 2\n" + Dig);
            Assert.True(Height(0f, -9.5f) < -0.3f, "MeshDeformer lowers the chunk vertices under the dig points");
            MeshDigger digger = GameObject.Find(Bucket).GetComponent<MeshDigger>();
            Assert.True(tilted.activeSelf);
            Assert.InRange(digger.GetRelativeLoadedAmount(), 0.5f, 1.75f);
            Assert.Equal(digger.GetLoadedAmount() / 1.75f, GameHandler.Instance.CurrentBucketLoad, 3);
            Assert.True(GameObject.Find(Bucket + "/LoadLayer0").activeSelf);
            Assert.Equal(new Color(0.42745098f, 0.3647059f, 0.34117648f), GameObject.Find(Bucket + "/EarthShower").GetComponent<ParticleSystem>().startColor);
            Assert.Equal(0, GameObject.Find("Terrain").GetComponent<Terrain>().terrainData.GetDetailLayer(32, 22, 1, 1, 0)[0, 0]);
            game.Run(Hold + "\n" + Turn);
            float load = digger.GetLoadedAmount();
            Vector3 claw = GameObject.Find(Bucket + "/ClawCenter").transform.position;
            game.Run(Tip + "\nframes 100");
            Assert.True(Height(Mathf.Round(claw.x * 2f) / 2f, Mathf.Round(claw.z * 2f) / 2f) > 0.1f, "the load builds a pile under the bucket");
            Assert.Equal(load, GameState.Instance.totalDigAmount, 3);
            Assert.Equal(0f, GameHandler.Instance.CurrentBucketLoad);
            // A smooth job of half a second levels a bump, once a step, for all of that time.
            Vector3 bump = new Vector3(-15f, 0f, 8f);
            MeshDeformer.Instance.AddSoilJobRelative(bump, 0.1f, 0.4f, 1.5f, -1f, false);
            game.Run("frames 10");
            MeshDeformer.Instance.AddSmoothJob(bump, 0.5f, 0f, 1f, 1.5f);
            game.Run("frames 15");
            float smoothed = Height(-15f, 8f);
            game.Run("frames 9");
            Assert.True(Height(-15f, 8f) < smoothed - 0.01f, "still smoothing");
            // A reset reaching past the dig area resets the part inside it.
            MeshDeformer.Instance.ResetArea(new Vector4(-1f, 30f, -12f, -7f));
            Assert.Equal(0f, Height(0f, -9.5f));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ALoaderFilledAtThePileTipsItOnTheGroundAsAPile()
        {
            TestGame game = TestGame.Site("MISSION_M4", "Wheelloader S", "Dumper M");
            MeshDigger digger = Object.FindObjectOfType<WheelLoader>().GetComponent<MeshDigger>();
            // Into the pile and back out; the bucket curled, the arms raised, the bucket tipped.
            game.Run(TestGame.WalkUp + "key Return\nframes 2\naxis CarForward 1\nframes 60\naxis CarForward -1\nframes 60\naxis CarForward 0\nframes 60");
            Assert.Equal(1.275f, digger.GetLoadedAmount(), 3);
            game.Run("axis Grab -1\nframes 20\naxis Grab 0\naxis Arm -1\nframes 40\naxis Arm 0\naxis Grab 1\nframes 60\naxis Grab 0\nframes 200");
            Vector3 claw = GameObject.Find("WheelLoader_Small_Root/WheelLoader/LoaderArms/LoaderBucket/ClawCenter").transform.position;
            Assert.True(Height(Mathf.Round(claw.x * 2f) / 2f, Mathf.Round(claw.z * 2f) / 2f) > 0.1f, "the load builds a pile under the bucket");
            Assert.Equal(1.275f, GameState.Instance.totalDigAmount, 3);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABladeDrivenThroughTheMoundsPlanesTheirBox()
        {
            TestGame game = TestGame.Site("MISSION_S7", "Bulldozer S");
            // The shared soil particles, made on first use, emit at once.
            EarthSharedParticles.instance.SpawnParticle("Soil", Vector3.zero);
            // Five seconds on (the box is first counted then), in the bulldozer: the blade lowered and pushed through,
            // then a second pass five seconds later; the edge cuts the mounds, the evening points level what is left.
            game.Run("frames 300\n" + TestGame.WalkUp + "key Return\nframes 2\naxis Shovel 1\nframes 40\naxis Shovel 0\naxis Movement 1\nframes 150\naxis Movement 0\n"
                + "axis Movement -1\nframes 150\naxis Movement 0\nframes 300\naxis Movement 1\nframes 150\naxis Movement 0\nframes 20");
            Vector3 box = GameObject.Find("DigRestriction0").transform.position;
            Assert.InRange(Height(box.x, box.z), -0.3f, 0.05f);
            Assert.Equal(100f, GameState.Instance.task_progress[0]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AFullBedRaisedPoursItsLoadIntoTheDumpCounter()
        {
            TestGame game = TestGame.Site("MISSION_M3", "Excavator M", "Dumper M");
            game.Run(TestGame.WalkUp + "key Return\nframes 2\n" + Dig + "\n" + Hold + "\n" + Turn + "\n" + Tip);
            MeshDepositor truck = Object.FindObjectOfType<MeshDepositor>();
            Assert.Equal(10f, truck.GetLoadedAmount());
            Assert.Equal(1f, GameHandler.Instance.CurrentTruckLoad);
            Assert.Equal(100f, GameState.Instance.task_progress[1]);
            Assert.True(TestGame.Achieved(AchievementID.ACHIEVEMENT_FULL_DUMP_LOAD));
            game.Run("key Tab\nframes 2\naxis Dumper 1\nframes 120\naxis Dumper 0\nframes 200");
            GameObject site = GameObject.Find("DumpSite");
            Assert.Equal(10f, site.GetComponent<DumpCounter>().GetAmount());
            Assert.True(truck.GetLoadedAmount() < 10f && Height(Mathf.Round(site.transform.position.x * 2f) / 2f, Mathf.Round(site.transform.position.z * 2f) / 2f) > 0.1f, "the load pours out as a pile");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABedLoweredMidDumpAndTippedAgainCountsItsLoadOnce()
        {
            TestGame game = TestGame.Site("MISSION_M3", "Excavator M", "Dumper M");
            game.Run(TestGame.WalkUp + "key Return\nframes 2\n" + Dig + "\n" + Hold + "\n" + Turn + "\n" + Tip
                + "\nkey Tab\nframes 2\naxis Dumper 1\nframes 150\naxis Dumper -1\nframes 60\naxis Dumper 1\nframes 150\naxis Dumper 0\nframes 300");
            Assert.Equal(0f, Object.FindObjectOfType<MeshDepositor>().GetLoadedAmount());
            Assert.Equal(10f, GameObject.Find("DumpSite").GetComponent<DumpCounter>().GetAmount(), 3);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABedWithoutLoadLayersTakesAndPoursItsLoad()
        {
            TestGame game = TestGame.Site("MISSION_S1", "Excavator XS");
            GameObject bed = new GameObject("Bed");
            bed.transform.position = new Vector3(0f, 2f, -9.5f);
            MeshDepositor depositor = bed.AddComponent<MeshDepositor>();
            depositor.bedCapacity = 10f;
            Host.Build.Serialized(depositor, "unloadPoint", bed.transform);
            depositor.AddLoad(5f, 0f);
            Assert.Equal(0.5f, GameHandler.Instance.CurrentTruckLoad);
            // Tipped: the load pours onto the ground.
            bed.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            game.Run("frames 500");
            Assert.Equal(0f, depositor.GetLoadedAmount());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ATruckLoadedDrivenToTheDumpSiteAndTippedThereFinishesTheHaul()
        {
            // From the map (its subtasks followed as GameGUI runs a job), by a player who owns the two machines.
            TestGame game = new TestGame();
            game.Run(MenuTests.NewProfile(1));
            GameState.Instance.tool_inventory.AddRange(GameGUI.Instance.tools.FindAll(t => t.name == "Excavator M" || t.name == "Dumper M"));
            game.Run(MenuTests.StartJob("World_M/MISSION_M2") + "\nkey F8\nframes 1\n" + TestGame.WalkUp + "key Return\nframes 2\n" + Dig + "\n" + Hold + "\n" + Turn + "\n" + Tip + "\nkey Tab\nframes 2\n"
                + "axis CarForward 1\naxis HaulTruckTurn 1\nframes 160\naxis HaulTruckTurn 0\nframes 50\naxis CarForward 0\nframes 60");
            Assert.Equal(new[] { 100f, 100f, 0f }, GameState.Instance.task_progress);
            // The bed tipped in the dump site's trigger empties: the dump is done and the loading stays done.
            game.Run("axis Dumper 1\nframes 120\naxis Dumper 0\nframes 400");
            Assert.Equal(new[] { 100f, 100f, 100f }, GameState.Instance.task_progress);
            Assert.True(GameState.Instance.is_job_complete);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABoxDugToItsBandIsDone()
        {
            TestGame game = TestGame.Site("MISSION_L2", "Excavator L");
            // Chunks as meshes without vertex colours give them.
            for (int i = 0; i < MeshDeformer.Instance.terrainChunkMeshColors.Length; i++)
            {
                MeshDeformer.Instance.terrainChunkMeshColors[i] = new Color[0];
            }
            game.Run(TestGame.WalkUp + "key Return\nframes 2\n" + Dig + "\n" + Hold);
            Assert.Equal(100f, GameState.Instance.task_progress[0]);
            Assert.Equal(0f, GameState.Instance.task_too_deep_or_high[0]);
            // Done (as GameGUI marks it in a job), the last open dig subtask leaves the dig area's shader in neither mode.
            GameState.Instance.UpdateCurrentSubtask();
            game.Run("frames 2");
            Assert.Equal("0", game.Get("DigRestriction0", "DigRestriction.filling"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EachBoxIsScoredByTheRuleOfItsOwnSubtask()
        {
            TestGame game = TestGame.Site("MISSION_L7", "Bulldozer L", "Wheelloader M");
            // The pond of the filling box and the mounds of the planing box lie inside them: nothing outside is sunk or raised.
            ResultCalculator.Instance.GetDiggingCleanliness();
            Assert.Equal((0f, 0f), (GameState.Instance.current_job.mess_dig, GameState.Instance.current_job.mess_dump));
            game.Run("key Tab\nframes 2\nkey Tab\nframes 300");
            Assert.Equal("WheelLoader", GameHandler.Instance.GetCurrentActor().name);
            Assert.Equal(0f, GameState.Instance.task_progress[0]);
            Assert.Equal(100f, GameState.Instance.task_too_deep_or_high[0]);
            Assert.Empty(Engine.Errors);
        }
    
        [Fact]
        public void ThrownDirtPiecesLandAndGoBackToThePool()
        {
            TestGame game = TestGame.Site("MISSION_S1", "Excavator XS");
            game.Run(TestGame.WalkUp + "key Return\nframes 2\n" + Dig + "\naxis Boom 1\nframes 30\naxis Boom 0\naxis Arm -1\nframes 30\naxis Arm 0\nframes 15\n" + Dig);
            DirtPiece[] pieces = GameObject.Find("_DirtPieces").GetComponentsInChildren<DirtPiece>(true);
            Assert.Contains(pieces, p => p.gameObject.activeSelf && p.IsRestingOnGround);
            // Each goes back once it has lain its while, none by falling through the ground.
            game.Run("frames 150");
            Assert.All(pieces, p => Assert.True(!p.gameObject.activeSelf && p.transform.position.y > -1f));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void F9DropsTheToolToTheGroundAndTheCouplerLoweredOntoItFastensIt()
        {
            TestGame game = TestGame.Site("MISSION_S1", "Excavator XS");
            Excavator excavator = Object.FindObjectOfType<Excavator>();
            // Past the coupler's two seconds between couplings: the detector still meets the dropped tool's box.
            game.Run(TestGame.WalkUp + "key Return\nframes 150\nkey F9\nframes 2");
            Assert.Null(excavator.CurrentTool);
            GameObject bucket = GameObject.Find("XSmall_General_Bucket");
            Assert.Null(bucket.transform.parent);
            Assert.False(TestGame.Achieved(AchievementID.ACHIEVEMENT_TOOL_CHANGED));
            // It falls from the raised coupler and lies on the ground (its grab box is 0.7 high).
            game.Run("frames 100");
            Assert.InRange(bucket.transform.position.y, 0.34f, 0.35f);
            game.Run("axis Boom -1\nframes 20\naxis Boom 0\nframes 2");
            Assert.Equal(bucket, excavator.CurrentTool.gameObject);
            Assert.Equal("ToolDetector", bucket.transform.parent.name);
            Assert.True(TestGame.Achieved(AchievementID.ACHIEVEMENT_TOOL_CHANGED));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void F9KeepsTheBucketFastenedWhileItIsInTheGround()
        {
            TestGame game = TestGame.Site("MISSION_S1", "Excavator XS");
            game.Run(TestGame.WalkUp + "key Return\nframes 150\naxis Boom -1\nframes 60\naxis Boom 0\nkey F9\nframes 2");
            Assert.Equal("ToolDetector", GameObject.Find(Bucket).transform.parent.name);
            Assert.True(GameObject.Find(Bucket).GetComponent<Bucket>().IsAttached());
            Assert.Empty(Engine.Errors);
        }
    }
}
