using UnityEngine;

public class CutSceneCam : MonoBehaviour {
	public Camera CutSceenCamera;
	public GameObject CenterPoint;
	public float RotSpeed = 120f;
	public float Distance = 10f;
	public float RotationTime;
	
	public int Suptask;
	public float Procent;
	
	Camera oldCam;
	
	bool CamStartet;
	float StartTime;
	
	// Use this for initialization
	void Start () {
		CutSceenCamera.enabled = false;
		oldCam = Camera.current;
		CenterPoint.renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		//Starter kamera
		if((Singleton<GameState>.Instance.task_progress[Suptask] > Procent || Singleton<GameState>.Instance.is_task_complete[Suptask]) && !CamStartet){
			// Starts automatically once, when progress passes Procent or the subtask is complete.
			StartCam();
		}
		
		if(Input.GetKeyDown(KeyCode.M)){
			StartCam();
		}else
		if(CamStartet && StartTime + RotationTime < Time.time){
			CutSceenCamera.enabled = false;
			oldCam.enabled = true;
			Destroy(this);
		}
	}
	
	
	void StartCam(){
		Debug.Log("StartingCam");
		StartTime = Time.time;
		if(CutSceenCamera!=null && !CamStartet){
			// The last enabled camera in allCameras is the one restored afterwards. It is picked only
			// as the cut-scene starts: on a later M press it would be the cut-scene camera itself.
			foreach(Camera c in Camera.allCameras){
				if(c.enabled)
					oldCam = c;
			}
			if(oldCam != null){
				Debug.Log(oldCam.name +" : Oldcam");
				Debug.Log(CutSceenCamera.name+" : NewCam");
				oldCam.enabled = false;
				CutSceenCamera.enabled = true;
			}else{
				Debug.Log("WTF");
			}
		}
		
		
		// A new OrbitScript is added on every call, including each M press.
		OrbitScript orbit = CutSceenCamera.gameObject.AddComponent<OrbitScript>();
		orbit.xSpeed = RotSpeed;
    	orbit.target = CenterPoint.transform;
    	orbit.distance = Distance;
			
		CamStartet = true;
		
	}
}
