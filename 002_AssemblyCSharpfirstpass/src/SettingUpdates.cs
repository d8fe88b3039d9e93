/*
 * Runs a settings menu in which each widget carries one of these components, tagged with the
 * setting it edits. When the final button is enabled, it reads the stored values from GameState
 * and pushes them into every widget it finds. From then on, each widget copies its UI state every
 * frame into static fields that all instances share. UpdateSettings applies those static values to
 * audio, axis inversion, localization and graphics quality, writes them back to GameState, saves,
 * and unloads the foreground menu. On/off settings are pairs of buttons with only one visible, and
 * OnGuiClick swaps them.
 */
using UnityEngine;

public class SettingUpdates : MonoBehaviour 
{
    /// <summary>
    /// Selects which branch each method takes for this widget, so one component type serves
    /// sliders, popups, toggle pairs and the final button.
    /// </summary>
    public TypeOfSetting typeOfSetting;
    /// <summary>
    /// For toggle settings, this is the other button of the on/off pair, shown whenever this one is
    /// hidden.
    /// </summary>
    public GameObject OtherSet;
    public enum TypeOfSetting { MasterVol, InvertAxes, InvertAxisInnerArm, InvertAxisOuterArm, InvertAxisBucket, Language, InputScheme, GraphicsQuality, FinalButton, AzertyCheckBox };

    /// <summary>
    /// These are static so that widgets can write them in Update and UpdateSettings can read them
    /// all, whichever instance it runs on.
    /// </summary>
    private static float masterVol;
    private static string language;    
    private static int languageIdx;
    private static bool invertAxisInnerArm;
    private static bool invertAxisOuterArm;
    private static bool invertAxisBucket;
    public static bool azertyInitialValue;
    private static int gfxQuality;

    void OnEnable()
    {        
        // Only the final button loads stored values, so the load happens once per enable rather
        // than once for each widget.
        if(typeOfSetting != TypeOfSetting.FinalButton)
            return;
        
        // Unity returns only active objects here. Each found toggle button sets both itself and
        // its partner, so one visible member of a pair is enough.
        SettingUpdates[] updates = FindObjectsOfType<SettingUpdates>();

        foreach (SettingUpdates s in updates)
        {
            switch(s.typeOfSetting)
            {
                case TypeOfSetting.MasterVol:
                    // With no stored volume, the slider starts at 1, full volume.
                    masterVol = (Singleton<GameState>.Instance.HasKey("setting_vol"))?
                        Singleton<GameState>.Instance.GetKeyFloat("setting_vol"):1;
                    s.GetComponent<UISlider>().value = masterVol;
                    break;
                case TypeOfSetting.InvertAxes:
                    break;
                case TypeOfSetting.InvertAxisInnerArm: 
                invertAxisInnerArm = ( Singleton<GameState>.Instance.GetKeyInt("setting_invert_innerarm") != 0 );
                // If this is the button named ButtonOn, it is shown when inversion is on.
                // Otherwise it is the off button, shown when inversion is off. The partner always
                // gets the opposite state.
                if (s.name == "ButtonOn")
                {
                    s.gameObject.SetActive(invertAxisInnerArm);
                    s.OtherSet.SetActive(!invertAxisInnerArm);
                }
                else
                {
                    s.gameObject.SetActive(!invertAxisInnerArm);
                    s.OtherSet.SetActive(invertAxisInnerArm);
                }
                    break;
                case TypeOfSetting.InvertAxisOuterArm:
                    invertAxisOuterArm = (Singleton<GameState>.Instance.GetKeyInt("setting_invert_outerarm") != 0);
                    if (s.name == "ButtonOn")
                    {
                        s.gameObject.SetActive(invertAxisOuterArm);
                        s.OtherSet.SetActive(!invertAxisOuterArm);
                    }
                    else
                    {
                        s.gameObject.SetActive(!invertAxisOuterArm);
                        s.OtherSet.SetActive(invertAxisOuterArm);
                    }
                    break;
                case TypeOfSetting.InvertAxisBucket:
                    invertAxisBucket = (Singleton<GameState>.Instance.GetKeyInt("setting_invert_bucket") != 0);
                    if (s.name == "ButtonOn")
                    {
                        s.gameObject.SetActive(invertAxisBucket);
                        s.OtherSet.SetActive(!invertAxisBucket);
                    }
                    else
                    {
                        s.gameObject.SetActive(!invertAxisBucket);
                        s.OtherSet.SetActive(invertAxisBucket);
                    }
                    break;
                case TypeOfSetting.Language:
                    // The stored language value is 2 higher than the popup item index, e.g. a
                    // stored 3 selects items[1]. Out-of-range values leave the popup as it is.
                    // With none stored, the language in force is shown.
                    int ind = (Singleton<GameState>.Instance.HasKey("setting_language") ?
                        Singleton<GameState>.Instance.GetKeyInt("setting_language") : Localization.GetCurrentLanguageIndex()) - 2;
                    if (ind >= 0 && ind < s.GetComponent<UIPopupList>().items.Count)
                        s.GetComponent<UIPopupList>().value = s.GetComponent<UIPopupList>().items[ind];
                    break;
                case TypeOfSetting.GraphicsQuality:
                    // With none stored, the quality level in force is shown.
                    gfxQuality = (Singleton<GameState>.Instance.HasKey("setting_gfxquality")) ?
                        Singleton<GameState>.Instance.GetKeyInt("setting_gfxquality") : QualitySettings.GetQualityLevel();
                    // A stored level beyond the popup's item count leaves the popup unchanged.
                    if (gfxQuality >= 0 && gfxQuality < s.GetComponent<UIPopupList>().items.Count)
                        s.GetComponent<UIPopupList>().value = s.GetComponent<UIPopupList>().items[gfxQuality];
                    break;                
                case TypeOfSetting.FinalButton:                    
                    break;
            }
        }

    }

    public void UpdateInputScheme()
    {

    }

	/// <summary>
	/// Unity calls Update only on active objects. For a toggle pair, that means only the visible
	/// button writes its static flag, so the flag reflects which button is showing.
	/// </summary>
	void Update () 
    {
        switch (typeOfSetting)
        {
            case TypeOfSetting.MasterVol:
                masterVol = GetComponent<UISlider>().value;
                // Holds Time.timeScale at 1 on every frame the volume slider is active.
                Time.timeScale = 1;
                break;
            case TypeOfSetting.InvertAxes:
                break;
            case TypeOfSetting.InvertAxisInnerArm:                
                // If UI selection rests on the hidden partner, it moves to this visible button.
                if(UICamera.selectedObject == OtherSet)
                    UICamera.selectedObject = gameObject;
                // The ButtonOn button being visible means inverted. For example, after clicking
                // ButtonOn, its partner runs here and stores false.
                invertAxisInnerArm = (name == "ButtonOn");                
                break;
            case TypeOfSetting.InvertAxisOuterArm:
                if (UICamera.selectedObject == OtherSet)
                    UICamera.selectedObject = gameObject;
                invertAxisOuterArm = (name == "ButtonOn");
                break;
            case TypeOfSetting.InvertAxisBucket:
                if (UICamera.selectedObject == OtherSet)
                    UICamera.selectedObject = gameObject;
                invertAxisBucket = (name == "ButtonOn");
                break;
            case TypeOfSetting.Language:                
                language = GetComponent<UIPopupList>().value;
                break;
            case TypeOfSetting.GraphicsQuality:
                UIPopupList popupList = GetComponent<UIPopupList>();
                // The position of the chosen item is the quality level. For example, choosing the
                // third item gives level 2.
                gfxQuality = popupList.items.IndexOf(popupList.value);
		        break;
            case TypeOfSetting.FinalButton:                
                break;
        }
	}

    /// <summary>
    /// Applies and stores every setting held in the static fields, so it relies on the widgets'
    /// Update calls having run since the last change.
    /// </summary>
    public void UpdateSettings()
    {
        AudioListener.volume = masterVol;
        Singleton<GameState>.Instance.SetKeyFloat("setting_vol", masterVol);

        Singleton<InputHandler>.Instance.BoomInverted = invertAxisInnerArm;
        Singleton<GameState>.Instance.SetKeyInt("setting_invert_innerarm", (invertAxisInnerArm)? 1 : 0);
        Debug.Log("invert innerarm:" + invertAxisInnerArm);

        Singleton<InputHandler>.Instance.StickInverted = invertAxisOuterArm;
        Singleton<GameState>.Instance.SetKeyInt("setting_invert_outerarm", (invertAxisOuterArm) ? 1 : 0);
        Debug.Log("invert outerarm:" + invertAxisOuterArm);

        Singleton<InputHandler>.Instance.GrabInverted = invertAxisBucket;
        Singleton<GameState>.Instance.SetKeyInt("setting_invert_bucket", (invertAxisBucket) ? 1 : 0);
        
        // The language is found by matching the popup's displayed name against the language_name
        // entries. If no name matches, index 0 is used.
        string[] languageNames = Localization.dictionary["language_name"];

        languageIdx = 0 ;
        for (int i = 0; i < languageNames.Length; ++i)
            if (languageNames[i] == language)
            { languageIdx = i;  break; }

        // The same index selects from knownLanguages, so both lists must share one order.
        Localization.language = Localization.knownLanguages[languageIdx];        
        Singleton<GameState>.Instance.SetCurrentTranslationDictionary(Localization.dictionary, languageIdx);
        // LanguageChanged is called only when a scene object named TutorialController is found.
        if (GameObject.Find("TutorialController") != null)
            Singleton<TutorialController>.Instance.LanguageChanged();
        Singleton<GameState>.Instance.SetKeyInt("setting_language", languageIdx);

        // The AZERTY flag is not kept in a static field. It is read back from InputHandler, where
        // OnGuiClick sets it.
        Singleton<GameState>.Instance.SetKeyInt("setting_azerty", Singleton<InputHandler>.Instance.AZERTY ? 1 : 0);
        QualitySettings.SetQualityLevel(gfxQuality, true);
        Singleton<GameState>.Instance.SetKeyInt("setting_gfxquality", gfxQuality);

        
        // SaveAll comes after all the SetKey calls so that every value written above is included.
        Singleton<GameState>.Instance.SaveAll();

        Singleton<GameGUI>.Instance.ForgroundUnloadForground();
    }

    /// <summary>
    /// Swaps a toggle pair: the partner is shown and the clicked button is hidden.
    /// </summary>
    public void OnGuiClick()
    {
        switch (typeOfSetting)
        {
            case TypeOfSetting.InvertAxes:
            case TypeOfSetting.InvertAxisInnerArm:
            case TypeOfSetting.InvertAxisOuterArm:
            case TypeOfSetting.InvertAxisBucket:
                OtherSet.SetActive(true);
                gameObject.SetActive(false); // disable the clicked one
                break;   
            case TypeOfSetting.AzertyCheckBox:
                OtherSet.SetActive(true);
                gameObject.SetActive(false); // disable the clicked one
                // The AZERTY layout is turned on when the button now shown has "On" in its name.
                Singleton<InputHandler>.Instance.AZERTY = OtherSet.name.Contains("On");
                break;
        }

        
    }
}
