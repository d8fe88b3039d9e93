/*
 * Offers a home base upgrade while a Player-tagged collider is in the trigger. Start reads the
 * level number from the scene name. OnGUI shows the prompt only while GameState.HomeBaseStage
 * equals that number. Paying Cost raises the stage and starts the fade on GOAppearanceScript's
 * AppearDisappear.
 */
using UnityEngine;

public class UpgradeHomeBase : MonoBehaviour {

    public int Cost;
    public GameObject GOAppearanceScript;

    private int CurrentLevel;
    private bool ShowGUI;

    KeyCode ClickCode = KeyCode.O;
	// Use this for initialization
	void Start () {
        string name = Application.loadedLevelName;
        // Only the last character is read: "HomeBase2" gives 2. A name ending in a non-digit makes
        // int.Parse throw.
        string HomeBaseLevel = name.Substring (name.Length - 1);
        CurrentLevel = int.Parse(HomeBaseLevel);
    }

    void OnTriggerEnter(Collider other){
        if(other.tag == "Player"){
            ShowGUI = true;
        }           
    }

    void OnTriggerExit(Collider other){
        if(other.tag == "Player"){
            ShowGUI = false;
        }
    }

    void OnGUI(){
        if(ShowGUI){
            if(Singleton<GameState>.Instance.HomeBaseStage == CurrentLevel){
                GUI.Label (new Rect (Screen.width / 2 - 75, Screen.height / 2 - 100, 150, 50), "Do you want to upgrade your home base for: " + Cost.ToString());
                if (GUI.Button (new Rect (Screen.width / 2 - 50, Screen.height / 2 - 50, 100, 50), "Upgrade")){
                    UpgradeBase();
                }
            }
        }
    }

    void UpgradeBase(){
        // With too little money, nothing happens and the prompt stays.
        if(Singleton<GameState>.Instance.money >= Cost){
            Singleton<GameState>.Instance.money -= Cost;
            // Raising the stage past CurrentLevel hides the prompt in this scene.
            Singleton<GameState>.Instance.HomeBaseStage += 1;
            AppearDisappear ad = GOAppearanceScript.GetComponent<AppearDisappear>();
            ad.NotASubtsk = true;
            ad.HomeBase = true;
            ad.StartFading();
        }       
    }
}
