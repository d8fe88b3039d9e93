/*
 * Drives a city mission from the current GameState subtask. Update opens the gate once when the
 * subtask type is drive. DumpTrigger calls the zone methods: entering records whether the Dumper
 * holds load and completes a drive subtask, and staying completes a dump subtask.
 */
using UnityEngine;

public class Mission_02_City_a : MonoBehaviour {

	public GameObject Gate;
	public GameObject Dumper;

	public GameObject Traffic;
	
	public bool dumperLoaded=false;
	private bool gateOpened=false;
	private string taskType;
	private float loadedAm;
	

	// Use this for initialization
	void Start () {
		Traffic.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (Singleton<GameState>.Instance.current_job != null)
		if(Singleton<GameState>.Instance.current_subtask< Singleton<GameState>.Instance.current_job.subtasks.Length){
			// taskType is refreshed only here, so the zone methods use the value from the last
			// frame.
			taskType = Singleton<GameState>.Instance.current_job.subtasks[Singleton<GameState>.Instance.current_subtask].type;
			if(taskType == "drive" && !gateOpened){		
				 Gate.animation.Play("GateOpen");
				gateOpened=true;
				return;
			}
		}
	}
	public void EnteredDumpZone(){
		loadedAm = Dumper.GetComponent<MeshDepositor>().GetLoadedAmount();
		if(loadedAm>0){	
			dumperLoaded=true;
			print("dumperLoaded:" + dumperLoaded);
		}
		if(loadedAm==0){		
			dumperLoaded=false;
			print("dumperLoaded:" + dumperLoaded);
		}	
		if(taskType == "drive" && Singleton<GameState>.Instance.current_subtask< Singleton<GameState>.Instance.current_job.subtasks.Length){
			Singleton<GameState>.Instance.task_progress[Singleton<GameState>.Instance.current_subtask]=100;
		}
	}
	
	public void ExitDumpZone(){
		dumperLoaded=false;
	}
	
	public void InDumpZone(){
		if(taskType == "dump"){
			loadedAm = Dumper.GetComponent<MeshDepositor>().GetLoadedAmount();	
			if(Singleton<GameState>.Instance.current_subtask< Singleton<GameState>.Instance.current_job.subtasks.Length)
			if(loadedAm==0 && dumperLoaded){
				Singleton<GameState>.Instance.task_progress[Singleton<GameState>.Instance.current_subtask]=100;
			}
		}
	}
}
