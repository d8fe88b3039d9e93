/*
 * Gates a scene swap on shared game progress. Each frame Update checks that every subtask in
 * subtaskNeeded has reached Procent progress or is complete, and while that holds it raises the
 * appear pop-up. When the player then presses Space or holds joystick button 2, it may clean up
 * the subtask, switches to the final camera, marks the needed subtasks done and unlocks the next
 * task. After a two-second coroutine delay it activates Apear and the pan camera. Fadeing then
 * moves a counter from 0 to 255 over FadeTime seconds and writes it as a percentage into the
 * progress of subtaskToCompleteWhenFadeInFinishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppearDisappear : MonoBehaviour {
	public GameObject Apear;
	public GameObject Disapear;
	
	public float FadeTime;
	public float waitAfterFade = 5f;
	public List<int> subtaskNeeded;
	//Controls which subtask is completed when the fade in finishes
	public int subtaskToCompleteWhenFadeInFinishes = -1;
	
	private Camera panCamera;
	
	public string ButtonText = "Lay Pipes";
	public Shader AlphaShader;
	bool AllDone;
	bool Fadein;
	
	public bool GUIReady;
	bool HaveShown;
	public bool NotASubtsk;
	float FadeSpeed;
	float CurrentDifference;
	
	public bool cleanUpDirt;
	
	FinalCamera finalCamera;
	
	/// <summary>
	/// Progress threshold in percent that each needed subtask must reach in Update, unless it is
	/// already marked complete.
	/// </summary>
	float Procent = 75f;
	
	/// <summary>
	/// Set in Start when Apear is unassigned, and Update then does nothing at all.
	/// </summary>
	bool NOTWORKING;
	
	/// <summary>
	/// Start adds this to subtaskNeeded if it is missing, so the object's own subtask always gates
	/// the pop-up.
	/// </summary>
	public int Suptask {
		get;set;
	}
	
	/// <summary>
	/// While true, the key press is ignored even when GUIReady is set.
	/// </summary>
	public bool HomeBase {
		get;set;
	}
	
	// Use this for initialization
	void Awake(){
		finalCamera = FindObjectOfType(typeof(FinalCamera)) as FinalCamera;
	}
	
	void Start () {
		AllDone = false;
		CurrentDifference = 0;
		CameraPan camPan = (CameraPan)FindObjectOfType (typeof(CameraPan));
		if(camPan){
			
			panCamera = camPan.camera;
		}
		if(Apear != null){
			Apear.SetActive(false);
		}else{
			NOTWORKING = true;
		}
		// Counter units per second: with a FadeTime of 2 this is 127.5, so the counter reaches 255
		// after 2 seconds.
		FadeSpeed = (255) / (FadeTime);
		
		if(subtaskNeeded==null)
			subtaskNeeded = new List<int>();
		if(!subtaskNeeded.Contains(Suptask))
			subtaskNeeded.Add(Suptask);
		
		//SubtaskToCompleteWhenFadeInFinishes is a failsafe if you dont set a subtask to complete
		//It is set to the max subtask needed for this task + 1
		if(subtaskToCompleteWhenFadeInFinishes == -1){
			// Example: with subtaskNeeded {1, 3} and the default -1, the loop picks 3 and the
			// increment makes the target 4.
			foreach(int i in subtaskNeeded){
				if(i > subtaskToCompleteWhenFadeInFinishes)
					subtaskToCompleteWhenFadeInFinishes = i;
			}
			subtaskToCompleteWhenFadeInFinishes++;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!NOTWORKING){
		if(Fadein && !AllDone){
			Fadeing();
		}
		
			if(Singleton<GameState>.Instance == null){
				return;
			}
		bool ready = true;
			if(Singleton<GameState>.Instance.task_progress!=null && Singleton<GameState>.Instance.is_task_complete != null){
		foreach(int i in subtaskNeeded){
			// Each needed index must be valid in both task_progress and is_task_complete.
			bool subtaskReady = (Singleton<GameState>.Instance.task_progress[i] >= Procent) || Singleton<GameState>.Instance.is_task_complete[i];
			if(!subtaskReady)
				ready = false;
		}
			}
		// Once HaveShown is set by the key press, the pop-up state is no longer written here.
		if(Singleton<GameState>.Instance.task_progress != null && !NotASubtsk && !HaveShown){
			GUIReady = ready;
			Singleton<GameState>.Instance.GuiInfo.AppearPopUp = ready;
		}
		if(GUIReady && !HomeBase){
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKey(KeyCode.JoystickButton2)){
				// Subtasks of type "placing" skip the cleanup call.
				if(Singleton<GameState>.Instance.current_job.subtasks[Suptask].type != "placing")
					Singleton<ResultCalculator>.Instance.CleanUpSubtask(Suptask);
				if(finalCamera)
					finalCamera.EnableFinalCamera(4);
				StartCoroutine(StartFadingInSeconds(2));
				// Unlocks only when the index exists: with a length of 5 and a target of 3, index
				// 4 is unlocked, and with a target of 4 nothing is unlocked.
				if(Singleton<GameState>.Instance.is_task_unlocked.Length > subtaskToCompleteWhenFadeInFinishes+1)
					Singleton<GameState>.Instance.is_task_unlocked[subtaskToCompleteWhenFadeInFinishes+1] = true;
				foreach(int i in subtaskNeeded)
					Singleton<GameState>.Instance.is_task_done[i] = true;
				GUIReady = false;
				HaveShown = true;
				Singleton<GameState>.Instance.GuiInfo.AppearPopUp = false;
			}
		}
		}
	}
	IEnumerator StartFadingInSeconds(float waitSeconds){
		yield return new WaitForSeconds(waitSeconds);
		StartFading();
	}
	
	void FinishSubtask(){
		Singleton<GameState>.Instance.task_progress[subtaskToCompleteWhenFadeInFinishes] = 100;
	}
	
	
	public void StartFading(){
		Fadein = true;
		if(Apear != null){
			Apear.SetActive (true);
		}
		if(panCamera != null){
			panCamera.enabled = true;
			panCamera.GetComponent<CameraPan>().started = true; 
		}
	}
	
	public void Fadeing(){
		CurrentDifference += FadeSpeed * Time.deltaTime;
		
		// The counter is capped at 255, and AllDone stops Update from calling Fadeing again.
		if(CurrentDifference > 255){
			print ("ALL DONE");
			CurrentDifference = 255;
			AllDone = true;
			
		}
		if(!NotASubtsk){
			// Example: a counter of 191.25 gives ceil(75.0), which is 75 percent.
			int percent = Mathf.CeilToInt((CurrentDifference/255) * 100);
			// When the target is the last progress entry, it writes 100 from 75 percent on, and
			// otherwise writes the raw percentage.
			if(percent >= 75 && Singleton<GameState>.Instance.task_progress.Length-1 == subtaskToCompleteWhenFadeInFinishes){
				FinishSubtask();
			}
			else if(Singleton<GameState>.Instance.task_progress != null){
				Singleton<GameState>.Instance.task_progress[subtaskToCompleteWhenFadeInFinishes] = percent;
			}
		}
		
		
		
			if(Disapear != null){
			Disapear.SetActive(false);
			}
	}
}
