// "boot", the first scene: the persistent GUIController with GameGUI and the NGUI "UI Root" that the menus,
// the map and the in-game screens live in; "Empty", the scene the menus are shown over.
// The screens GameGUI switches are listed in the order it indexes them; each is hidden until it is shown.
using System.Collections.Generic;
using UnityEngine;
using Kind = ChangeLabelOnPlayerCard.PlayerInfo;
using Setting = SettingUpdates.TypeOfSetting;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Boot assigns this before it builds any panel, and Button falls back to it whenever no
        /// target is given. A button that names a method and is built before this is set would be
        /// given a null target.
        /// </summary>
        static GameGUI gui;

        /// <summary>
        /// The build order matters here. GameGUI is configured first. Then the back screens, the
        /// front screens and the popups are built under the UI Root's camera. Later steps look up
        /// objects that earlier steps made, such as the pause menu's Controls button and the
        /// settings' InputSchemeHelp.
        /// </summary>
        static void Boot()
        {
            // Loaded again (the rope demo's LogicGlobal loads scene 0), the kept GUIController and UI Root carry on alone.
            if (GameObject.Find("GUIController") != null)
            {
                return;
            }
            GameObject controller = new GameObject("GUIController");
            controller.AddComponent<AudioSource>();
            gui = controller.AddComponent<GameGUI>();
            gui.db_tools = Resources.Load<TextAsset>("db_tools");
            gui.db_jobs = Resources.Load<TextAsset>("db_jobs");
            // These are four ascending star counts, stored as they are for GameGUI to read.
            gui.StarsRecruiredToEnterLevels = new[] { 0, 8, 20, 35 };
            gui.startMoney = 10000;
            gui.startTools = new[] { "excavator_xs" };
            gui.CompanyNameFontFntFile = Resources.Load<TextAsset>("interface/company_name_font");
            // This texture is blank at 256 x 256; no pixels are loaded into it here.
            gui.CompanyNameFontTexture = new Texture2D(256, 256);

            // The UI Root itself is not kept in a variable. Every panel below is a child of its
            // Camera, so the camera stands for the whole UI tree.
            GameObject camera = Build.Child(new GameObject("UI Root"), "Camera");
            Camera view = camera.AddComponent<Camera>();
            view.orthographic = true;
            // An orthographic size is half the view's height in world units. On a 768-pixel-high
            // screen this gives 384, so the view spans 768 units and one unit matches one pixel.
            view.orthographicSize = Screen.height / 2f;
            camera.AddComponent<UICamera>();

            // Each tuple names the button, its caption's localisation key and the GameGUI method
            // its click calls.
            GameObject mainMenu = Panel(camera, "MainMenu", new[] { "title" },
                ("btn_Play", "menu_play", "ForgroundLoadSelectProfile"), ("btn_Sandbox", "menu_sandbox", "ForgroundLoadSandbox"),
                ("btn_Settings", "menu_settings", "ForgroundLoadSettings"), ("btn_Help", "menu_help", "ForgroundLoadHelp"),
                ("btn_Credits", "menu_credits", "OnOpenCreditScreen"), ("btn_Quit", "menu_quit", "QuitGame"));
            // The positions are fixed. MainMenu is 0, LevelMap is 1, the HUD is 2 and HomebaseGUI
            // is 3. HomebaseGUI gets an empty text list, so it is only a hidden panel with an
            // empty Background.
            gui.BackGuiElements = new[] { mainMenu, LevelMap(camera), InGameGUI(camera), Panel(camera, "HomebaseGUI", new string[0]) };

            // These tuples are reused across several panels, so the same button shape is built
            // identically wherever it appears. Back and Resume both unload the foreground.
            var back = ("btn_Back", "btn_back", "ForgroundUnloadForground");
            var resume = ("btn_Resume", "pause_resume", "ForgroundUnloadForground");
            var quitJob = ("btn_QuitJob", "pause_quit_job", "OnClickQuitJob");
            // The pause menu is built before the settings hook-up below, because that step finds
            // btn_Controls on this panel by path.
            GameObject pause = SandboxOrJob(Panel(camera, "PauseGame", new[] { "pause_title" }, resume, ("btn_Restart", "pause_restart", "OnClickRestartJob"),
                quitJob, ("btn_ResetVehicle", "pause_reset_vehicle", "ResetVehicle"), ("btn_Controls", "pause_controls", "ForgroundLoadSettings"),
                ("btn_QuitTutorial", "pause_quit_tutorial", "QuitTutorial")));
            GameObject loading = Panel(camera, "Loading", new[] { "loading" });
            // Child 0 is always the Background, because Panel creates it before any text or
            // button. The spinner therefore sits inside the loading panel's Background.
            Build.Child(loading.transform.GetChild(0).gameObject, "Spinner").AddComponent<LoadingSpinner>();
            // The settings are built before the Controls hook-up. Passing true to
            // GetComponentsInChildren includes inactive objects, which is needed because the
            // settings panel starts hidden.
            GameObject settings = Settings(camera);
            // The pause menu's Controls opens the settings at the control scheme chooser.
            pause.transform.Find("Background/btn_Controls").GetComponent<UIButton>().onClick.Add(
                new EventDelegate(settings.GetComponentsInChildren<InputSchemeHelp>(true)[0], "OnChangeInputScheme"));
            // The order gives the indices. Pause is 0, SelectProfile 1, CreateProfile 2, Loading
            // 3, JobBriefing 4, JobComplete 5, Settings 6 and SandboxPanel 7. Then come Help 8,
            // ConfirmQuitJob 9, ConfirmRestartJob 10, PauseGameNoSave 11, Credits 12 and
            // PauseGameHome 13.
            gui.FrontGuiElements = new[]
            {
                pause, SelectProfile(camera), CreateProfile(camera), loading, JobBriefing(camera), JobComplete(camera), settings,
                SandboxPanel(camera),
                Panel(camera, "Help", new[] { "help_title", "help_text" }, back),
                Panel(camera, "ConfirmQuitJob", new[] { "confirm_quit_job" }, ("btn_Yes", "btn_yes", "OnConfirmQuitJob"), ("btn_No", "btn_no", "OnCancelQuitJob")),
                Panel(camera, "ConfirmRestartJob", new[] { "confirm_restart_job" }, ("btn_Yes", "btn_yes", "OnConfirmRestartJob"), ("btn_No", "btn_no", "OnCancelRestartJob")),
                SandboxOrJob(Panel(camera, "PauseGameNoSave", new[] { "pause_title" }, resume, ("btn_Settings", "menu_settings", "ForgroundLoadSettings"), quitJob)),
                Panel(camera, "Credits", new[] { "credits_title", "credits_text" }, back),
                Panel(camera, "PauseGameHome", new[] { "pause_title" }, resume, ("btn_Leave", "pause_leave_home_base", "OnClickQuitJob")),
            };

            // The indices run from 0 (PopupEnterVehicle) to 6 (PopupHomeBaseUpgraded). The Stage
            // info below reaches the last one by index 6, so inserting a popup before it would
            // attach the Stage label to the wrong popup.
            gui.PopupGuiElements = new[]
            {
                Panel(camera, "PopupEnterVehicle", new[] { "popup_enter_vehicle" }),
                Panel(camera, "PopupResetVehicle", new[] { "pause_reset_vehicle" }),
                Panel(camera, "PopupDeleteProfile", new[] { "profile_delete_confirm" }, ("btn_Yes", "btn_yes", "ConfirmDeleteProfile"), ("btn_No", "btn_no", "CancelDeleteProfile")),
                Panel(camera, "PopupFadeInObjects", new string[0]),
                Panel(camera, "PopupDumpTruckIsFull", new[] { "popup_truck_full" }),
                Panel(camera, "PopupGameSaved", new[] { "popup_game_saved" }),
                Panel(camera, "PopupHomeBaseUpgraded", new[] { "popup_home_base_upgraded" }, ("btn_OK", "btn_ok", "OnExitHomeBaseUpgradePopup")),
            };
            Info(gui.PopupGuiElements[6].transform.GetChild(0).gameObject, "Stage", Kind.PlayerHomeStage);
            // These two popups are not placed in any GameGUI array here. They exist only as hidden
            // children of the camera, under their names.
            Panel(camera, "PopupCantExitVehicle", new[] { "popup_cant_exit" });
            Panel(camera, "PopupTestDriveVehicle", new[] { "popup_test_drive" });
            // The banner of a finished job, with the last task's key hint to finish it.
            gui.CompleatMissionGUI = Panel(camera, "CompleatMissionGUI", new[] { "hud_job_complete" });
            Info(gui.CompleatMissionGUI.transform.GetChild(0).gameObject, "TaskButton", Kind.CurrentLevelTaskBtn);

            // Only the tutorial panel's Background is kept. Its two labels start with empty text,
            // and iconHide is a bare sprite.
            GameObject tutorial = Panel(camera, "Tutorial", new string[0]).transform.GetChild(0).gameObject;
            Build.Label(tutorial, "Label", "");
            Build.Label(tutorial, "ContinueLabel", "");
            Build.Child(tutorial, "iconHide").AddComponent<UISprite>();
        }

        /// <summary>
        /// This adds no objects of its own.
        /// </summary>
        static void Empty()
        {
        }

        /// <summary>
        /// A hidden screen or popup; its texts (UILocalize keys) and buttons (name, caption key, GameGUI method)
        /// sit on its "Background".
        /// </summary>
        static GameObject Panel(GameObject parent, string name, string[] texts, params (string name, string key, string method)[] buttons)
        {
            // Every panel is created inactive. Background is its first child, which is what
            // callers reach with transform.GetChild(0). Texts use their key as both the object's
            // name and its localisation key.
            GameObject panel = Hidden(parent, name);
            GameObject background = Build.Child(panel, "Background");
            foreach (string key in texts)
            {
                Build.Text(background, key, key);
            }
            foreach (var button in buttons)
            {
                Button(background, button.name, button.key, button.method);
            }
            return panel;
        }

        static GameObject Hidden(GameObject parent, string name)
        {
            // The object is deactivated right after it is created, so the components added later
            // sit on an inactive object until something shows it.
            GameObject go = Build.Child(parent, name);
            go.SetActive(false);
            return go;
        }

        /// <summary>A button with its caption (none for a null key), calling a method of GameGUI or of the target.</summary>
        static UIButton Button(GameObject parent, string name, string key, string method, MonoBehaviour target = null)
        {
            // A null method gives a null target, so nothing is wired to the click; SettingControl
            // relies on this to add its own delegate. Otherwise the explicit target wins over gui.
            // For example, btn_InputScheme calls OnChangeInputScheme on the InputSchemeHelp rather
            // than on GameGUI.
            UIButton button = Build.Button(parent, name, method == null ? null : target ?? gui, method);
            // Without a key the button gets no Label child. The player cards, the region arrows
            // and the scheme Prev/Next buttons are built this way.
            if (key != null)
            {
                Build.Text(button.gameObject, "Label", key);
            }
            return button;
        }

        /// <summary>A label (a sprite for the picture kinds) that ChangeLabelOnPlayerCard fills with one kind of info.</summary>
        static ChangeLabelOnPlayerCard Info(GameObject parent, string name, Kind kind, int index = 0)
        {
            GameObject go = Build.Child(parent, name);
            // The kind's enum name chooses the widget. BreafingSprite or IndexPlayerPhoto get a
            // UISprite, while PlayerMony or CurrentLevelTime get a UILabel.
            if (kind.ToString().EndsWith("Sprite") || kind.ToString().EndsWith("Photo"))
            {
                go.AddComponent<UISprite>();
            }
            else
            {
                go.AddComponent<UILabel>();
            }
            // Only these two kinds also get a UILocalize, next to their label or sprite.
            if (kind == Kind.CurrentLevelName || kind == Kind.CurrentLevelTask)
            {
                go.AddComponent<UILocalize>();
            }
            ChangeLabelOnPlayerCard info = go.AddComponent<ChangeLabelOnPlayerCard>();
            info.playerInfo = kind;
            // The index defaults to 0. Callers pass a task number (0 to 2) or a save slot (0 to 5)
            // through it.
            info.CurrentLevelDescriptionIndex = index;
            return info;
        }

        /// <summary>A child that ChangeLabelOnPlayerCard, on its parent, shows or hides by one kind (sandbox, German).</summary>
        static void Switched(GameObject child, Kind kind)
        {
            // The component is added to the child's parent, not to the child. The parent is
            // therefore a wrapper, like IfSandbox or IfGerman, created just for this child.
            child.transform.parent.gameObject.AddComponent<ChangeLabelOnPlayerCard>().playerInfo = kind;
        }

        /// <summary>The pause screens' heading: "Sandbox" in a sandbox level, else the job's name.</summary>
        static GameObject SandboxOrJob(GameObject panel)
        {
            // This is the panel's Background, child 0 as Panel builds it.
            GameObject background = panel.transform.GetChild(0).gameObject;
            // The IfSandbox wrapper holds the sandbox_title caption under EnableChildIfSandbox.
            // The IfJob wrapper on the next line holds the level name under DisableChildIfSandbox.
            Switched(Build.Text(Build.Child(background, "IfSandbox"), "Caption", "sandbox_title").gameObject, Kind.EnableChildIfSandbox);
            Switched(Info(Build.Child(background, "IfJob"), "Name", Kind.CurrentLevelName).gameObject, Kind.DisableChildIfSandbox);
            return panel;
        }

        /// <summary>Named children that are switched on to show something (stars, markers); UISprites, hidden.</summary>
        static GameObject[] Marks(GameObject parent, params string[] names)
        {
            // The returned array has one entry per name, in the order given. Every mark is created
            // hidden with a UISprite.
            GameObject[] marks = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                marks[i] = Hidden(parent, names[i]);
                marks[i].AddComponent<UISprite>();
            }
            return marks;
        }

        static GameObject[] Stars(GameObject parent)
        {
            // This returns Star1, Star2 and Star3 in that order, all under a shared "Stars"
            // container.
            return Marks(Build.Child(parent, "Stars"), "Star1", "Star2", "Star3");
        }

        /// <summary>Stars that StarCalculator lights: the current job's (briefing) or, on the map, the level's.</summary>
        static void LevelStars(GameObject parent, bool onMap)
        {
            GameObject[] stars = Stars(parent);
            // The calculator sits on the Stars container, which is the parent of the first star.
            StarCalculator calculator = stars[0].transform.parent.gameObject.AddComponent<StarCalculator>();
            calculator.Stars = stars;
            // The map popups pass true and the job briefing passes false.
            calculator.NotLevelBreafing = onMap;
        }

        /// <summary>The profile cards: each shows its slot's saved player or an empty slot, and loads or starts it.</summary>
        static GameObject SelectProfile(GameObject camera)
        {
            GameObject panel = Panel(camera, "SelectProfile", new[] { "profile_select_title" }, ("btn_Back", "btn_back", "ForgroundUnloadForground"));
            // The first four kinds (the three names and the photo) go straight onto the Saved
            // child. The last four each get their own row, captioned from the captions array at i
            // - 4. For example, i = 5 (IndexPlayerStars) gets a row named profile_stars.
            Kind[] kinds = { Kind.IndexPlayerName, Kind.IndexCompanyName, Kind.IndexCityName, Kind.IndexPlayerPhoto, Kind.IndexPlayerMoney, Kind.IndexPlayerStars, Kind.IndexPlayerTime, Kind.IndexPlayerLevelsCompleted };
            string[] captions = { "profile_money", "profile_stars", "profile_time", "profile_jobs_completed" };
            // The array length and the loop bound are both 6, and they must agree, since each card
            // is stored at its slot.
            gui.playerCards = new Transform[6];
            for (int slot = 0; slot < 6; slot++)
            {
                // The names are 1-based and the slots are 0-based. Slot 0 is PlayerCard_01 and
                // slot 5 is PlayerCard_06. Every card calls the same OnSelectProfile and has no
                // caption.
                GameObject card = Button(panel.transform.GetChild(0).gameObject, "PlayerCard_0" + (slot + 1), null, "OnSelectProfile").gameObject;
                card.AddComponent<UISprite>();
                CheckForSaveGame check = card.AddComponent<CheckForSaveGame>();
                check.SaveSlot = slot;
                check.savedPlayer = Build.Child(card, "Saved");
                check.emptySlot = Build.Child(card, "Empty");
                Build.Text(check.emptySlot, "profile_empty", "profile_empty");
                Build.Text(check.emptySlot, "profile_new", "profile_new");
                for (int i = 0; i < kinds.Length; i++)
                {
                    GameObject row = i < 4 ? check.savedPlayer : Build.Child(check.savedPlayer, captions[i - 4]);
                    if (i >= 4)
                    {
                        Build.Text(row, "Caption", captions[i - 4]);
                    }
                    // Passing the slot as the index makes each card's infos read that card's own
                    // save slot.
                    Info(row, kinds[i].ToString(), kinds[i], slot);
                }
                gui.playerCards[slot] = card.transform;
            }
            return panel;
        }

        /// <summary>
        /// The player's card: names typed into it, the picture and company colour picked on it; Start saves it and
        /// opens the map, Delete (shown for a saved slot) asks to delete the slot.
        /// </summary>
        static GameObject CreateProfile(GameObject camera)
        {
            GameObject panel = Panel(camera, "CreateProfile", new[] { "create_title" }, ("btn_Start", "create_start", "CreateNewPlayer"),
                ("btn_Delete", "profile_delete", "DeleteProfile"), ("btn_Back", "btn_back", "ForgroundLoadSelectProfile"));
            // This is found by path, so it depends on Panel naming the child Background and the
            // button btn_Delete.
            gui.pivotDeleteButton = panel.transform.Find("Background/btn_Delete").GetComponent<UIButton>();
            GameObject card = Build.Child(panel.transform.GetChild(0).gameObject, "Card");
            string[] fields = { "PlayerName", "CompanyName", "CityName" };
            for (int i = 0; i < fields.Length; i++)
            {
                // The key comes from the field name. PlayerName becomes Player_name and then
                // create_player_name, and CompanyName becomes create_company_name.
                Build.Text(card, fields[i] + "Caption", "create_" + fields[i].Replace("Name", "_name").ToLowerInvariant());
                // The field's kind is the enum value 0, 1 or 2 in field order. The fields array
                // must therefore stay in the order of those enum values.
                Build.Child(card, fields[i]).AddComponent<UIInput>().gameObject.AddComponent<ChangeLabelOnPlayerCard>().playerInfo = (Kind)i;
            }
            GameObject photo = Info(card, "Photo", Kind.CurrentPlayerPhoto).gameObject;
            // The picture button sits inside the photo info, as its child.
            Button(photo, "btn_Picture", "create_picture", "OnChangeProfilePicture");
            // The colour strip spans 430 x 62 units from its top-left corner, here the middle of the screen.
            GameObject colors = Build.Child(card, "ColorPicker");
            colors.AddComponent<UISprite>();
            Build.Text(colors, "Caption", "create_color");
            ColorPicker picker = colors.AddComponent<ColorPicker>();
            // The offsets -215 and 31 are half of 430 and 62.
            picker.texColorPicker = Build.Child(colors, "Colors", new Vector3(-215f, 31f, 0f)).AddComponent<UITexture>();
            picker.texColorPicker.mainTexture = Resources.Load<Texture2D>("Interface/color_picker");
            // These are the player's totals: money, stars, time, levels completed and home-base
            // stage.
            foreach (Kind kind in new[] { Kind.PlayerMony, Kind.PlayerStars, Kind.PlayerTotalTime, Kind.PlayerLevelsCompleted, Kind.PlayerHomeStage })
            {
                Info(card, kind.ToString(), kind);
            }
            return panel;
        }

        /// <summary>
        /// The settings: volume, the three ON/OFF inversions, language and graphics popups, Apply; and the control
        /// scheme help (InputSchemeHelp) with the AZERTY checkbox and the scheme chooser.
        /// </summary>
        static GameObject Settings(GameObject camera)
        {
            GameObject panel = Panel(camera, "Settings", new[] { "settings_title" }, ("btn_Back", "btn_back", "ForgroundUnloadForground"));
            GameObject background = panel.transform.GetChild(0).gameObject;
            GameObject options = Build.Child(background, "Options");
            Build.Text(options, "settings_volume", "settings_volume");
            // The slider and its SettingUpdates share one object.
            SettingControl(options, "Volume", Setting.MasterVol).gameObject.AddComponent<UISlider>();
            // Each row's caption key comes from its name. InnerArm becomes
            // settings_invert_inner_arm, and Bucket, which has no "Arm", becomes
            // settings_invert_bucket.
            foreach (var (name, type) in new[] { ("InnerArm", Setting.InvertAxisInnerArm), ("OuterArm", Setting.InvertAxisOuterArm), ("Bucket", Setting.InvertAxisBucket) })
            {
                GameObject row = Build.Child(options, name);
                Build.Text(row, "Caption", "settings_invert_" + name.Replace("Arm", "_arm").ToLowerInvariant());
                OnOffPair(row, "ButtonOn", "ButtonOff", type);
            }
            Build.Text(options, "settings_language", "settings_language");
            UIPopupList language = SettingControl(options, "Language", Setting.Language).gameObject.AddComponent<UIPopupList>();
            // There are three languages, and the first one starts selected.
            language.items = new List<string> { "English", "Deutsch", "Français" };
            language.value = language.items[0];
            Build.Text(options, "settings_graphics", "settings_graphics");
            UIPopupList graphics = SettingControl(options, "Graphics", Setting.GraphicsQuality).gameObject.AddComponent<UIPopupList>();
            // The entries are Unity's quality level names. The selected entry is the current
            // quality level, which indexes that same list.
            graphics.items = new List<string>(QualitySettings.names);
            graphics.value = graphics.items[QualitySettings.GetQualityLevel()];
            // Apply is a captioned button whose click calls UpdateSettings on its own FinalButton
            // SettingUpdates, not on GameGUI.
            SettingControl(options, "btn_Apply", Setting.FinalButton, "settings_apply", "UpdateSettings");

            // The help lives on the Controls child. The options block it is given is the same
            // object that holds the volume, inversion, language and graphics controls.
            InputSchemeHelp help = Build.Child(background, "Controls").AddComponent<InputSchemeHelp>();
            help.isSettings = true;
            help.objOtherSettingsPopup = options;
            // This button and the next one target the InputSchemeHelp instead of gui.
            Button(options, "btn_InputScheme", "settings_input_scheme", "OnChangeInputScheme", help);
            Button(background, "btn_Select", "controls_select", "OnSelectInputScheme", help);
            GameObject controls = help.gameObject;
            help.objDisableOnFoot = Build.Child(controls, "Picture");
            help.objDisableOnFoot.AddComponent<UITexture>();
            foreach (string overlay in new[] { "MixedKeyboard", "SimpleKeyboard", "ShovelKeys", "ForwardBucketKeys", "WalkKeys", "ExcMixedKeyboard", "ExcSimpleKeyboard", "BulldozerKeys", "ExtrasKeyboard", "ExtrasController" })
            {
                // Build.Serialized is handed the field name "obj" plus the overlay, such as
                // objWalkKeys, so each overlay name must match a field of InputSchemeHelp. The
                // next lines read objWalkKeys and objExtrasKeyboard, so this loop has to run
                // before them.
                Build.Serialized(help, "obj" + overlay, Build.Child(controls, overlay));
            }
            foreach (char key in "WASD")
            {
                // This creates four labels, KeyW, KeyA, KeyS and KeyD. Each label's QwertyKey
                // holds its letter as a one-character string.
                Build.Label(help.objWalkKeys, "Key" + key, "").gameObject.AddComponent<QwertyKey>().key = key.ToString();
            }
            help.labelExtrasKeyboardTitle = Build.Label(help.objExtrasKeyboard, "Title", "");
            // German keyboards label Ctrl "Strg": in German the controls picture gets that caption.
            Switched(Build.Text(Build.Child(controls, "IfGerman"), "Ctrl", "controls_ctrl").gameObject, Kind.EnableChildIfGerman);
            help.objAzertyCheckBox = Build.Child(controls, "CheckboxToggle");
            Build.Text(help.objAzertyCheckBox, "Caption", "settings_azerty");
            OnOffPair(help.objAzertyCheckBox, "CheckboxOn", "CheckboxOff", Setting.AzertyCheckBox);
            Info(controls, "Scheme", Kind.CurrentInputScheme);
            help.objInputSchemePopup = Build.Child(controls, "SchemePopup");
            // The scheme chooser is built inactive; only its buttons and title are prepared here.
            help.objInputSchemePopup.SetActive(false);
            Build.Text(help.objInputSchemePopup, "controls_title", "controls_title");
            // The arrows have no caption key, so they get no Label.
            Button(help.objInputSchemePopup, "btn_Prev", null, "OnPrevScheme", help);
            Button(help.objInputSchemePopup, "btn_Next", null, "OnNextScheme", help);
            Button(help.objInputSchemePopup, "btn_Cancel", "btn_cancel", "OnCancelInputScheme", help);
            return panel;
        }

        /// <summary>A settings control; with a caption key it is a button calling the method on its own SettingUpdates.</summary>
        static SettingUpdates SettingControl(GameObject parent, string name, Setting type, string key = null, string method = null)
        {
            // With a key, the control is a button built with a null method, so nothing is wired to
            // it yet. The delegate below then calls the method on this control's own
            // SettingUpdates. Without a key, the control is a plain child.
            GameObject go = key == null ? Build.Child(parent, name) : Button(parent, name, key, null).gameObject;
            SettingUpdates setting = go.AddComponent<SettingUpdates>();
            setting.typeOfSetting = type;
            if (method != null)
            {
                go.GetComponent<UIButton>().onClick.Add(new EventDelegate(setting, method));
            }
            return setting;
        }

        /// <summary>An ON/OFF pair: a click shows the other half; the OFF half shows first.</summary>
        static void OnOffPair(GameObject parent, string on, string off, Setting type)
        {
            // Both halves carry the same setting type and both call OnGuiClick. Each half's
            // OtherSet points at the opposite half.
            SettingUpdates onHalf = SettingControl(parent, on, type, "settings_on", "OnGuiClick");
            SettingUpdates offHalf = SettingControl(parent, off, type, "settings_off", "OnGuiClick");
            onHalf.OtherSet = offHalf.gameObject;
            offHalf.OtherSet = onHalf.gameObject;
            // Only the ON half is deactivated, after both halves exist, so the OFF half is the one
            // left visible.
            onHalf.gameObject.SetActive(false);
        }
    }
}
