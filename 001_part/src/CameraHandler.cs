/*
 * Finds the scene's cameras and switches which one is active for walking, flying and driving.
 * Start sorts every "MainCamera"-tagged object into the walking camera, one shared third-person
 * camera and a per-actor table of first-person driving cameras, then starts in walking view.
 * SelectCameraState is the single switch point: it deactivates everything and then activates the
 * camera for the chosen state. Vehicle selection events and ChangeDrivingState both route through
 * it, and currentCameraState records the last state chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraHandler : Singleton<CameraHandler>
{
	/// <summary>
	/// ChangeDrivingState steps through this enum by its numeric order, so reordering the members
	/// changes the driving view cycle.
	/// </summary>
	public enum CameraState
	{
		FIRST_PERSON_WALKING,
		FIRST_PERSON_FLYING,
		THIRD_PERSON_DRIVING,
		FIRST_PERSON_DRIVING,
		THIRD_PERSON_DRIVING_FOLLOWING,
		NONE
	}
	
	// These are assigned in our scene
	Camera firstPersonCamera;
	Camera thirdPersonDrivingCamera;
	
	CameraState currentCameraState;
	/// <summary>
	/// Keyed by the actor owning each camera; a value can be null when that actor has no "First
	/// Person Inside Camera".
	/// </summary>
	Dictionary<Actor, Camera> firstPersonDrivingCameras = new Dictionary<Actor, Camera>();
	
	public CameraState CurrentCameraState
	{
		get { return currentCameraState; }
	}
	
	protected CameraHandler()
	{
	}
	
	//-------------------------------------------------------------------------
	protected override void Awake ()
	{
		base.Awake ();
		// Set here so CurrentCameraState has a value before Start runs.
		currentCameraState = CameraState.FIRST_PERSON_WALKING;
		dontDestroyOnLoad = false;
	}
	
	protected override void Start ()
	{	
		// Unsubscribed in OnDestroy.
		GameHandler.OnSelectedVehicle += VehicleSelected;
		
		Debug.Log("CAMHANDLER EXISTING" + FindObjectsOfType(typeof(CameraHandler)));
		List<GameObject> allGameCameras = new List<GameObject>(GameObject.FindGameObjectsWithTag("MainCamera"));
		
		foreach (GameObject cameraGO in allGameCameras)
		{
			Actor actor = null;
			Camera camera1stPersonDriving = null;
			Camera camera = cameraGO.GetComponent<Camera>();
			
			if(cameraGO.name == "First Person Camera")
			{
				firstPersonCamera = camera;
			}
			else 
			{
				// Find the actor that owns this camera
				GameObject actorGO = cameraGO;
				// Climbs the parent chain and stops at the first object carrying an Actor.
				while(actorGO != null)
				{
					if(actorGO.GetComponent<Actor>())
					{
						actor = actorGO.GetComponent<Actor>();
						break;
					}
					
					// Jump to the parent
					if(actorGO.transform.parent)
					{
						actorGO = actorGO.transform.parent.gameObject;
					}
					else // Just grap the actor in the children
					{
						// At the root with no Actor found, the first Actor in the root's hierarchy
						// is used instead, which may be null.
						actor = actorGO.GetComponentInChildren<Actor>();
						break;
					}
				}
				
				if(cameraGO.name == "First Person Inside Camera")
				{
					camera1stPersonDriving = camera;
					camera1stPersonDriving.gameObject.SetActive(false);
				}
				
				// ThirdPersonDrivingCamera - a bit picky
				else if(cameraGO.name.Contains("main") || cameraGO.name.Contains ("Main"))
				{
					thirdPersonDrivingCamera = camera;
					thirdPersonDrivingCamera.gameObject.SetActive(false);
				}
				
				if(actor)
				{
					// An existing entry is only overwritten with a non-null camera, so a later
					// camera of the same actor cannot replace its first-person camera with null.
					if(firstPersonDrivingCameras.ContainsKey(actor))
					{
						// Reassign the unity's evil object deletion.
						if(camera1stPersonDriving)
						{
							firstPersonDrivingCameras[actor] = camera1stPersonDriving;
						}
					}
					else
					{
						firstPersonDrivingCameras.Add (actor, camera1stPersonDriving);
					}
				}
			}
		}
		SelectCameraState(CameraState.FIRST_PERSON_WALKING);
	}
	
	//-------------------------------------------------------------------------------------
	public void SelectCameraState(CameraState camState)
	{
		Debug.Log (camState);
		currentCameraState = camState;
		// Everything is disabled first, so only the new state's camera ends up active. The
		// third-person camera keeps its own controller in every state but flying.
		DisableAllInGameCameras();
		// Only the GameObject was deactivated, so the components are reset here for every state;
		// flying swaps them back below.
		thirdPersonDrivingCamera.gameObject.GetComponent<CameraController>().enabled = true;
		thirdPersonDrivingCamera.gameObject.GetComponent<FlyingCamera>().enabled = false;
		
		// Activate new area of camera
		switch (currentCameraState)
		{
			case CameraState.FIRST_PERSON_DRIVING:
				GameObject actor = Singleton<GameHandler>.Instance.GetCurrentActor();
				Camera playerCam = null;
				if(actor && firstPersonDrivingCameras.ContainsKey(actor.GetComponent<Actor>()))
				{
					playerCam = firstPersonDrivingCameras[actor.GetComponent<Actor>()];
				}
				
				if(playerCam)
				{
					// Resets both the pivot and the camera to world-aligned rotation each time
					// this view is entered.
					playerCam.transform.parent.rotation = Quaternion.identity;
					playerCam.transform.rotation = Quaternion.identity;
					playerCam.gameObject.SetActive(true);
				}
				break;
			case CameraState.FIRST_PERSON_FLYING:
				// Flying reuses the third-person camera object with its controller swapped.
				thirdPersonDrivingCamera.gameObject.SetActive(true);
				thirdPersonDrivingCamera.gameObject.GetComponent<CameraController>().enabled = false;
				thirdPersonDrivingCamera.gameObject.GetComponent<FlyingCamera>().enabled = true;
				break;
			case CameraState.THIRD_PERSON_DRIVING:
				if (thirdPersonDrivingCamera)
				{
					thirdPersonDrivingCamera.gameObject.SetActive(true);
					CameraController thirdPersonController = thirdPersonDrivingCamera.GetComponent<CameraController>();
					thirdPersonController.RotateBackWhenDriving(false);
				}
				break;
			case CameraState.THIRD_PERSON_DRIVING_FOLLOWING:
				if (thirdPersonDrivingCamera)
				{	
					thirdPersonDrivingCamera.gameObject.SetActive(true);
					CameraController thirdPersonController = thirdPersonDrivingCamera.GetComponent<CameraController>();
					thirdPersonController.RotateBackWhenDriving(true);
				}
			break;
			case CameraState.FIRST_PERSON_WALKING:
				firstPersonCamera.transform.parent.gameObject.SetActive(true);
				break;
			case CameraState.NONE:
				// Everything is already off from the call above, so NONE leaves no camera active.
				DisableAllInGameCameras();
				break;
		}
	}
	
	private void DisableAllInGameCameras()
	{
		if (firstPersonCamera && firstPersonCamera.transform.parent)
		{
			firstPersonCamera.transform.parent.gameObject.SetActive(false);
		}
		
		if (thirdPersonDrivingCamera)
		{
			thirdPersonDrivingCamera.gameObject.SetActive(false);
		}
		
		foreach(KeyValuePair<Actor, Camera> pair in firstPersonDrivingCameras)
		{
			if (pair.Value)
			{
				pair.Value.gameObject.SetActive(false);
			}
		}
	}
	
	// Basically to keep the walking camera calibrate to the person
	private void VehicleSelected (GameObject vehicle)
	{
		if (vehicle == null)
		{
			Debug.Log ("VehicleSelected called with vehicle = null");
			return;
		}
		
		// Selecting the walking camera's parent object means the player went back on foot.
		if (vehicle == firstPersonCamera.transform.parent.gameObject)
        {
            SelectCameraState (CameraState.FIRST_PERSON_WALKING);
		}
        else if (vehicle.tag == "Vehicle")
        {
            SelectCameraState (CameraState.THIRD_PERSON_DRIVING);
        }
    }

    
    //-------------------------------------------------------------------------------
    public override void OnDestroy()
    {
        GameHandler.OnSelectedVehicle -= VehicleSelected;
        base.OnDestroy();
    }
    
    
    //---------------------------------------------------------------------------------
    public Camera GetThirdPersonDrivingCamera()
    {
    	return thirdPersonDrivingCamera;
    }
    
    //---------------------------------------------------------------------------------
	/// <summary>
	/// Changes state between not driving and driving
	/// Not driving - firstPerson, driving - thirdPersonDrivingFollowing
	/// </summary>
    public void ChangeDrivingState()
    {
    	if(Singleton<GameHandler>.Instance.GetCurrentActor() == null)
    		return;
		
		Actor actor = Singleton<GameHandler>.Instance.GetCurrentActor().GetComponent<Actor>();
    	// No view cycling on foot (walking or flying), or in a vehicle without a first-person controller.
    	if (currentCameraState == CameraState.FIRST_PERSON_WALKING || !(actor is Vehicle) || !((Vehicle)actor).GetFirstPersonController())
		    return;
    	
        // Cycles by enum value: THIRD_PERSON_DRIVING to FIRST_PERSON_DRIVING to
        // THIRD_PERSON_DRIVING_FOLLOWING and back. FIRST_PERSON_FLYING (1) becomes 2, and NONE (5)
        // falls to the else branch.
        if (currentCameraState < CameraState.THIRD_PERSON_DRIVING_FOLLOWING)
        {
            currentCameraState = currentCameraState + 1;
        }
        else 
        {
        	currentCameraState = CameraState.THIRD_PERSON_DRIVING;
        }
        
        SelectCameraState(currentCameraState);
    }
    
}
