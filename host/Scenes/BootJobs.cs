// The boot scene's job screens: the level map with a level for every mission of the jobs JSON, the job
// briefing with its vehicle sets, the in-game HUD and sheets, and the results.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Kind = ChangeLabelOnPlayerCard.PlayerInfo;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The map: the player's figures, home base, shop, settings and main-menu buttons, and the scroll view of
        /// the four regions (World_S/M/L/XL, a screen apart) holding the levels, each named after its scene.
        /// </summary>
        static GameObject LevelMap(GameObject camera)
        {
            GameObject panel = Panel(camera, "LevelMap", new string[0], ("btn_HomeBase", "map_home_base", "OpenHomeBase"),
                ("btn_Shop", "map_shop", "OpenShop"), ("btn_Settings", "menu_settings", "ForgroundLoadSettings"), ("btn_Quit", "menu_main_menu", "BackgroundLoadMainMenu"));
            GameObject background = panel.transform.GetChild(0).gameObject;
            // The home base button gets a UIButtonKeys with startsSelected set, so key navigation
            // of the map begins there.
            background.transform.Find("btn_HomeBase").gameObject.AddComponent<UIButtonKeys>().startsSelected = true;
            foreach (Kind kind in new[] { Kind.PlayerMony, Kind.PlayerStars, Kind.Stars, Kind.PlayerHomeStage })
            {
                Info(background, kind.ToString(), kind);
            }
            GameObject scroll = Build.Child(panel, "Scroll View");
            // The clip area is the full screen, and the scroll view moves only sideways, across
            // the regions.
            scroll.AddComponent<UIPanel>().clipSize = new Vector2(Screen.width, Screen.height);
            scroll.AddComponent<UIScrollView>().canMoveVertically = false;
            scroll.AddComponent<UICenterOnChild>();
            CityScrollController cities = scroll.AddComponent<CityScrollController>();
            // The region arrows call CityScrollController rather than GameGUI.
            cities.btnPrev = Button(background, "btn_PrevRegion", null, "MoveToPrevRegion", cities).transform;
            cities.btnNext = Button(background, "btn_NextRegion", null, "MoveToNextRegion", cities).transform;
            string[] regions = { "S", "M", "L", "XL" };
            cities.pivotRegions = new Transform[regions.Length];
            for (int i = 0; i < regions.Length; i++)
            {
                // Region i sits at x = Screen.width * i. With a 1920-pixel-wide screen, L (i = 2)
                // is at 3840.
                GameObject world = Build.Child(scroll, "World_" + regions[i], new Vector3(Screen.width * i, 0f, 0f));
                Build.Text(world, "Region", "map_region_" + regions[i].ToLowerInvariant());
                cities.pivotRegions[i] = world.transform;
            }
            foreach (string scene in MissionScenes())
            {
                // The region is the text after the first underscore, with trailing digits removed.
                // "Level_M3" gives "M", and "Level_XL12" gives "XL", which matches a World_ child.
                string region = scene.Substring(scene.IndexOf('_') + 1).TrimEnd("0123456789".ToCharArray());
                // Each level is a button named after its scene, with no caption and no wired
                // method.
                GameObject level = Build.Button(scroll.transform.Find("World_" + region).gameObject, scene, null, null).gameObject;
                level.AddComponent<PopupLevel>();
                GameObject popup = Build.Child(level, "Popup");
                // SpecifikLevel holds the scene name, which is also the button's name.
                Info(popup, "Name", Kind.SpecifikLevelName).SpecifikLevel = scene;
                Info(popup, "Money", Kind.SmartLevelMoney);
                LevelStars(popup, true);
            }
            return panel;
        }

        /// <summary>
        /// The job briefing: the job's texts, pay, time limit, stars and picture, and its vehicle sets (0 when the
        /// job has no diploma set, else 1 and 2), siblings of btn_Continue. Every shown set first enables Continue
        /// and set 1 then decides, so set 2 comes first.
        /// </summary>
        static GameObject JobBriefing(GameObject camera)
        {
            GameObject panel = Panel(camera, "JobBriefing", new[] { "briefing_title", "briefing_tasks", "briefing_pay", "briefing_time_limit" },
                ("btn_Continue", "briefing_start", "LoadCurrentLevel"), ("btn_Back", "btn_back", "ForgroundUnloadForground"));
            GameObject background = panel.transform.GetChild(0).gameObject;
            Info(background, "Name", Kind.CurrentLevelName);
            Info(background, "Description", Kind.CurrentLevelDescription);
            // Tasks and bullets are numbered 1 to 3 in their names but passed indices 0 to 2.
            for (int i = 0; i < 3; i++)
            {
                Info(background, "Task" + (i + 1), Kind.CurrentLevelTask, i);
                Info(background, "Bullet" + (i + 1), Kind.BreafingSprite, i);
            }
            Info(background, "Pay", Kind.CurrentMissionMony);
            Info(background, "TimeLimit", Kind.CurrentLevelTime);
            LevelStars(background, false);
            Build.Child(background, "Picture").AddComponent<UITexture>().gameObject.AddComponent<SetLevelTexture>();
            // Each entry is a dictionary from the db_tools JSON. Its "name" and "id" values are
            // read as strings below.
            List<Dictionary<string, object>> vehicles = Build.JsonList("db_tools", "Vehicles");
            // The sets are stored by number, not by the order they are built in. After the loop,
            // sets[0], sets[1] and sets[2] match VehicleSet0 to VehicleSet2.
            VehicleCheck[] sets = new VehicleCheck[3];
            foreach (int number in new[] { 2, 1, 0 })
            {
                UIButton choose = Build.Button(background, "VehicleSet" + number, null, null);
                VehicleCheck set = choose.gameObject.AddComponent<VehicleCheck>();
                choose.onClick.Add(new EventDelegate(set, "OnClickChange"));
                set.SetNumber = number;
                GameObject[] selection = Marks(set.gameObject, "Selected", "NotSelected");
                set.ActiveSelection = selection[0];
                set.InActiveSelection = selection[1];
                set.CantSelectError = Build.Text(set.gameObject, "CantSelect", "briefing_cant_select").gameObject;
                set.labelSelectVehicleSet = Build.Text(set.gameObject, "SelectSet", "briefing_select_set").gameObject;
                set.labelVehicleSet = Build.Text(set.gameObject, "VehicleSet", "briefing_vehicle_set").gameObject;
                // Every set has four spots, Spot1 to Spot4.
                set.VehicalSpots = new VehicleSpot[4];
                for (int i = 0; i < 4; i++)
                {
                    VehicleSpot spot = set.VehicalSpots[i] = Build.Child(set.gameObject, "Spot" + (i + 1)).AddComponent<VehicleSpot>();
                    GameObject[] marks = Marks(spot.gameObject, "Have", "Donthave");
                    spot.Have = marks[0];
                    spot.Donthave = marks[1];
                    // Each vehicle the spot can list, with the sprite showing whether the player owns it.
                    spot.TheOptions = new GameObject[vehicles.Count];
                    // Each spot gets one hidden label per vehicle. With 5 vehicles that is 5
                    // labels per spot, 20 per set and 60 in total.
                    for (int v = 0; v < vehicles.Count; v++)
                    {
                        string name = (string)vehicles[v]["name"];
                        spot.TheOptions[v] = Build.Label(spot.gameObject, name, name).gameObject;
                        // Here SpecifikLevel holds a vehicle id, not a level name.
                        Info(spot.TheOptions[v], "Acquired", Kind.VehicleAcquiredSprite).SpecifikLevel = (string)vehicles[v]["id"];
                        spot.TheOptions[v].SetActive(false);
                    }
                }
                sets[number] = set;
            }
            // Only sets 1 and 2 point at each other. Set 0 gets no OtherSet.
            sets[1].OtherSet = sets[2];
            sets[2].OtherSet = sets[1];
            return panel;
        }

        /// <summary>
        /// The in-game HUD: the job and its tasks with their check icons, timer, tidiness and
        /// bucket and truck loads (InfoHolder), progress (InGameStats), and the help and status sheets that F5 steps.
        /// </summary>
        static GameObject InGameGUI(GameObject camera)
        {
            // The HUD and both sheets start hidden. InfoHolder and InGameStats are active inside
            // the hidden HUD.
            GameObject hud = Hidden(camera, "InGameGUI");
            GameObject info = Build.Child(hud, "InfoHolder");
            GameObject stats = Build.Child(hud, "InGameStats");
            GameObject help = Hidden(hud, "Sheet_Help");
            GameObject status = Hidden(hud, "Sheet_Status");
            Info(info, "Name", Kind.CurrentLevelName);
            Build.Text(stats, "Caption", "hud_progress");
            Build.Text(status, "Caption", "hud_status");
            // Each task i gets its name and check icon in InfoHolder and a progress line in
            // InGameStats. It also gets a status-sheet row with its name, progress, done sprite
            // and money, all read with index i.
            for (int i = 0; i < 3; i++)
            {
                Info(info, "Task" + (i + 1), Kind.CurrentLevelTask, i);
                Build.Child(info, "Icon_SubtaskCheck" + (i + 1)).AddComponent<UISprite>();
                Info(stats, "Progress" + (i + 1), Kind.IngamePros, i);
                GameObject row = Build.Child(status, "Task" + (i + 1));
                Info(row, "Name", Kind.CurrentLevelTask, i);
                Info(row, "Progress", Kind.IngamePros, i);
                Info(row, "Done", Kind.CompleationsSprite, i);
                Info(row, "Money", Kind.MonyPrTask, i);
            }
            Info(status, "Total", Kind.FinalMony);
            // The fill sprite name is null for Time and Tidiness. Only the Bucket and Truck values
            // get a fill sprite under them.
            foreach (var (name, key, kind, fill) in new[] { ("Time", "hud_time", Kind.CurrentLevelTimer, null), ("Tidiness", "hud_tidiness", Kind.CurrentTidyness, null),
                ("Bucket", "hud_bucket", Kind.CurrentBucketLoad, "BucketFill"), ("Truck", "hud_truck", Kind.CurrentTruckLoad, "HaulTruckFill") })
            {
                GameObject row = Build.Child(info, name);
                Build.Text(row, "Caption", key);
                GameObject value = Info(row, "Value", kind).gameObject;
                if (fill != null)
                {
                    Build.Child(value, fill).AddComponent<UISprite>();
                }
            }
            Build.Text(help, "Caption", "hud_help");
            Info(help, "Help", Kind.CurrentLevelHelp);
            Info(help, "Ctrl", Kind.CtrlOrCmd);
            return hud;
        }

        /// <summary>The results (StarGainer): stars, progress, accuracy, tidiness and time verdicts, pay per task and total.</summary>
        static GameObject JobComplete(GameObject camera)
        {
            GameObject panel = Panel(camera, "JobComplete", new[] { "result_title" }, ("btn_Continue", "btn_continue", "LoadMapAndUnlock"));
            GameObject background = panel.transform.GetChild(0).gameObject;
            StarGainer gainer = background.AddComponent<StarGainer>();
            gainer.Stars = Stars(background);
            // The two word arrays run in parallel. Index 0 is accuracy, 1 is tidiness and 2 is
            // time.
            gainer.PosetiveWords = new[] { "result_accurate", "result_tidy", "result_in_time" };
            gainer.NegativeWords = new[] { "result_inaccurate", "result_messy", "result_too_slow" };
            // There are four rows in this order: progress, accuracy, tidiness and time. Each row's
            // Value label starts empty, and OverstandingInfo keeps the same order.
            gainer.OverstandingInfo = new[] { "progress", "accuracy", "tidiness", "time" }.Select(name =>
            {
                GameObject row = Build.Child(background, "Result_" + name);
                Build.Text(row, "Caption", "result_" + name);
                return Build.Label(row, "Value", "").gameObject;
            }).ToArray();
            // There are three task money labels, one per task row, plus the total label below. All
            // of them start empty.
            gainer.labelTaskMoney = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject task = Build.Child(background, "Task" + (i + 1));
                Info(task, "Name", Kind.CurrentLevelTask, i);
                gainer.labelTaskMoney[i] = Build.Label(task, "Money", "");
            }
            GameObject total = Build.Child(background, "Total");
            Build.Text(total, "Caption", "result_total");
            gainer.labelTotalMoney = Build.Label(total, "Money", "");
            return panel;
        }
    }
}
