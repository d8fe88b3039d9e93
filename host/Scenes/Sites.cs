// The job sites: one scene for every mission of the jobs JSON, and a test-drive scene. Each site is built in
// layers: the machines and the start-up (SiteMachines), the ground that is dug (SiteGround), the mission's
// own scripts and scenery (SiteScripts) and the tutorial where the scene has one (SiteTutorial).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public const string TestDriveScene = "TestDrive_Suburbs";

        static partial void RegisterSites()
        {
            foreach (string scene in MissionScenes())
            {
                string name = scene;
                Engine.RegisterScene(name, () => JobSite(name));
            }
            Engine.RegisterScene(TestDriveScene, () => JobSite(TestDriveScene));
        }

        public static List<string> MissionScenes()
        {
            return Build.JsonList("db_jobs", "Missions").Select(mission => (string)mission["scene"]).ToList();
        }

        /// <summary>The mission of the jobs JSON played in this scene; null for a scene that plays none.</summary>
        static Dictionary<string, object> MissionData(string scene)
        {
            return Build.JsonList("db_jobs", "Missions").Find(mission => (string)mission["scene"] == scene);
        }

        static void JobSite(string scene)
        {
            SiteMachines(scene);
            SiteGround(scene);
            SiteScripts(scene);
            SiteTutorial(scene);
        }

        static partial void SiteMachines(string scene);

        static partial void SiteGround(string scene);

        static partial void SiteScripts(string scene);

        static partial void SiteTutorial(string scene);
    }
}
