// The job sites: one scene for every mission of the jobs JSON, and a test-drive scene. Each site is built in
// layers: the machines and the start-up (SiteMachines), the ground that is dug (SiteGround), the mission's
// own scripts and scenery (SiteScripts) and the tutorial where the scene has one (SiteTutorial).
using System.Collections.Generic;
using MiniJSON;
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
            List<string> scenes = new List<string>();
            TextAsset jobs = Resources.Load<TextAsset>("db_jobs");
            Dictionary<string, object> root = Json.Deserialize(jobs.text) as Dictionary<string, object>;
            foreach (object mission in (List<object>)root["Missions"])
            {
                scenes.Add((string)((Dictionary<string, object>)mission)["scene"]);
            }
            return scenes;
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
