// The home base, one scene a stage ("Home01".."Home04": GameGUI loads "Home0" + stage) with the start-up of a job
// site (the ground, the handlers and the walking player); below the last stage the upgrade sign (UpgradeHomeBase)
// whose AppearDisappear shows the next stage's building in place of this one; the player starts a few steps in
// front of the sign's trigger.
// And the sandbox: the levels the sandbox panel's buttons load, each with a few machines to dig with freely.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>What the upgrade from each stage costs; the last stage has no upgrade.</summary>
        static readonly int[] upgradeCosts = { 5000, 20000, 50000 };

        /// <summary>The sandbox levels, each named after its region (its caption) and its machines.</summary>
        static readonly (string level, string[] machines)[] sandboxLevels =
        {
            ("Sandbox_S", new[] { "Excavator XS", "Bulldozer S" }),
            ("Sandbox_L", new[] { "Excavator L", "Dumper L" }),
        };

        static partial void RegisterHome()
        {
            for (int stage = 1; stage <= upgradeCosts.Length + 1; stage++)
            {
                int home = stage;
                Engine.RegisterScene("Home0" + home, () => HomeBase(home));
            }
            foreach (var (level, machines) in sandboxLevels)
            {
                Engine.RegisterScene(level, () => SandboxSite(level, machines));
            }
        }

        static void HomeBase(int stage)
        {
            SiteMachines("Home0" + stage);
            TextDecal(null, "CompanySign", RenderTextToTexture.TypeOfText.CompanyName, "");
            if (stage > upgradeCosts.Length)
            {
                return;
            }
            AppearDisappear appearance = Build.Child(null, "UpgradeAppearance").AddComponent<AppearDisappear>();
            appearance.Apear = Build.Child(null, "Building_Stage" + (stage + 1));
            appearance.Disapear = Build.Child(null, "Building_Stage" + stage);
            appearance.FadeTime = 2f;
            appearance.NotASubtsk = true;
            GameObject.Find("StartUpMustHave").transform.position = new Vector3(0f, 0f, -3.5f);
            GameObject sign = Build.Child(null, "UpgradeHomeBase", new Vector3(0f, 1.5f, 0f));
            Build.Trigger(sign).size = new Vector3(4f, 2f, 4f);
            sign.AddComponent<Rigidbody>().isKinematic = true;
            UpgradeHomeBase upgrade = sign.AddComponent<UpgradeHomeBase>();
            upgrade.Cost = upgradeCosts[stage - 1];
            upgrade.GOAppearanceScript = appearance.gameObject;
        }

        /// <summary>A sandbox level: the ground to dig and its machines in a row, the player a few steps from the
        /// first.</summary>
        static void SandboxSite(string level, string[] machines)
        {
            SiteMachines(level);
            SiteGround(level);
            for (int i = 0; i < machines.Length; i++)
            {
                GameObject machine = Vehicles.Place(Vehicles.Machine(machines[i]), Slot(i, machines.Length), 0f);
                if (i == 0)
                {
                    GameObject.Find("StartUpMustHave").transform.position = StepsFrom(machine);
                }
            }
        }

        /// <summary>The sandbox panel: a button for each level, which makes the next load a sandbox one
        /// (GameGUI.SandboxLevel) and loads the level (LoadSpecifikLevel); Back.</summary>
        static GameObject SandboxPanel(GameObject camera)
        {
            GameObject panel = Panel(camera, "Sandbox", new[] { "sandbox_title", "sandbox_text" }, ("btn_Back", "btn_back", "ForgroundUnloadForground"));
            foreach (var (level, machines) in sandboxLevels)
            {
                UIButton button = Button(panel.transform.GetChild(0).gameObject, "btn_" + level, "map_region_" + level.Substring(8).ToLowerInvariant(), "set_SandboxLevel");
                button.onClick[0].parameters[0].value = true;
                EventDelegate load = new EventDelegate(gui, "LoadSpecifikLevel");
                load.parameters[0].value = level;
                button.onClick.Add(load);
            }
            return panel;
        }
    }
}
