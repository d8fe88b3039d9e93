// The tutorial of the tutorial scenes: the TutorialController object, and the objects its steps look up by name
// that the other layers of the site hold under another name or not at all. The machines and tools its steps name
// (XSmall_Excavator_Root, Small_Bulldozer, HaulTruck_Medium_Root, XSmall_Wide_Bucket...) are the machines' own.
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
            if (scene == "MISSION_S1" || scene == "MISSION_S2")
            {
                DigRestriction box = TutorialTarget<DigRestriction>(scene == "MISSION_S1" ? "_DigRestriction" : "DigRestriction");
                box.subtask = System.Math.Max(box.subtask, 0);
            }
            if (scene == "MISSION_S1")
            {
                DumpTarget();
            }
            if (scene == "MISSION_S4")
            {
                TutorialTarget<CollectionMissionScript>("BarrelDestinationArea");
            }
        }

        /// <summary>
        /// The object a step looks up by name, with the component its condition reads (for subtask 0): the site's
        /// own one of that kind, given that name, or else a new one (a trigger with a renderer, as a task box has).
        /// </summary>
        static T TutorialTarget<T>(string name) where T : Component
        {
            T target = Object.FindObjectOfType<T>();
            if (target == null)
            {
                GameObject go = new GameObject(name);
                go.AddComponent<MeshRenderer>();
                go.AddComponent<BoxCollider>().isTrigger = true;
                target = go.AddComponent<T>();
            }
            target.gameObject.name = name;
            return target;
        }

        /// <summary>What the dump step counts: a DumpCounter over the site's dump area, not stopping dumps.</summary>
        static void DumpTarget()
        {
            if (GameObject.Find("DumpCounter") != null)
            {
                return;
            }
            DumpRestriction dumpArea = Object.FindObjectOfType<DumpRestriction>();
            GameObject counter = Build.Child(dumpArea != null ? dumpArea.gameObject : null, "DumpCounter");
            counter.tag = "DontStopDump";
            counter.AddComponent<BoxCollider>().isTrigger = true;
            counter.AddComponent<DumpCounter>();
        }
    }
}
