// The tutorial of the tutorial scenes: the TutorialController object, the job's finish popup, the site's task boxes
// renamed as its steps look them up, and the DumpCounter of the first tutorial's dump step. The machines and tools
// its steps name (XSmall_Excavator_Root, Small_Bulldozer, HaulTruck_Medium_Root, XSmall_Wide_Bucket...) are the
// machines' own.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static readonly string[] tutorialScenes = { "MISSION_S1", "MISSION_S2", "MISSION_S4", "MISSION_S7", "MISSION_M2", "MISSION_M4" };

        static partial void SiteTutorial(string scene)
        {
            if (System.Array.IndexOf(tutorialScenes, scene) < 0)
            {
                return;
            }
            new GameObject("TutorialController").AddComponent<TutorialController>();
            // The finish popup whose fade-in completes the job's last subtask; the tutorial's FinishJob step waits for it.
            int subtasks = SubtaskTypes(scene).Count;
            AppearDisappear finish = Build.Child(null, "FinishJob").AddComponent<AppearDisappear>();
            finish.Apear = Build.Child(null, "JobFinished");
            finish.FadeTime = 2f;
            finish.subtaskNeeded = new List<int>();
            for (int i = 0; i < subtasks; i++)
            {
                finish.subtaskNeeded.Add(i);
            }
            finish.subtaskToCompleteWhenFadeInFinishes = subtasks - 1;
            if (scene == "MISSION_S1" || scene == "MISSION_S2")
            {
                Object.FindObjectOfType<DigRestriction>().gameObject.name = scene == "MISSION_S1" ? "_DigRestriction" : "DigRestriction";
            }
            if (scene == "MISSION_S1")
            {
                // What the dump step counts: a DumpCounter over the dump area that does not stop dumps.
                GameObject counter = Build.Child(Object.FindObjectOfType<DumpRestriction>().gameObject, "DumpCounter");
                counter.tag = "DontStopDump";
                Build.Trigger(counter);
                counter.AddComponent<DumpCounter>();
            }
            if (scene == "MISSION_S4")
            {
                Object.FindObjectOfType<CollectionMissionScript>().gameObject.name = "BarrelDestinationArea";
            }
        }
    }
}
