using UnityEngine;

/// <summary>
/// Orbits the camera around the selected vehicle's pivot. The target is set only through
/// GameHandler.OnSelectedVehicle, so LateUpdate does nothing until a vehicle is selected.
/// </summary>
public class CameraController : MonoBehaviour
{
	private GameObject target;
	public float targetHeight = 1.0f;
	public float distance = 12.0f;
	public float offsetFromWall = 0.2f;
	public float maxDistance = 20.0f;
	public float minDistance = 0.6f;
	public float xSpeed = 200.0f;
	public float ySpeed = 200.0f;
	public float yMinLimit = -5.0f;
	public float yMaxLimit = 80.0f;
	public float zoomRate = 40.0f;
	public float rotationDampening = 2.0f;
	public float zoomDampening = 5.0f;
	private float shakeIntensity = 0.0015f;
	private float shakeDuration = 0.2f;
	public bool allowMouseInputX = true;
	public bool allowMouseInputY = true;
	public bool lockToRearOfTarget = false;
	public bool rotateToBackWhenDriving = false;
	
	private float xDeg = 0.0f;
	private float yDeg = 0.0f;
	private float currentDistance;
	private float desiredDistance;
	private float correctedDistance;
	private float camAngleBeforeFollow;
	private bool rotateBehind = false;
	private bool mouseSideButton = false;
	private LayerMask collisionLayers;
	
	private bool shaking = false;
	private bool startShake = false;
	
	private bool vehicleIsGettingInput;
	
	private float elapsedShakeTime;
	private float percentComplete;
	
	private Vehicle currentVehicle;

	
	void Awake()
	{
		// Subscribed in Awake rather than Start so that a selection raised during another object's
		// Start still reaches this camera. OnDestroy removes the handler.
		GameHandler.OnSelectedVehicle += VehicleSelected;
	}
	
	// Use this for initialization
	void  Start ()
	{
		// The two linecasts below both use this one mask, so a hit is always on one of these three
		// layers.
		collisionLayers = 1<<LayerMask.NameToLayer("CollideWithCamera");
		collisionLayers |= 1<<LayerMask.NameToLayer("DigArea");
		collisionLayers |= 1<<LayerMask.NameToLayer("Terrain");
		
		Vector3 angles = transform.eulerAngles;
		xDeg = angles.y;
		yDeg = angles.x;
		
		currentDistance = distance;
		desiredDistance = distance;
		correctedDistance = distance;
		
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
		// The target must already be assigned here, because the follow angle reads target's
		// rotation.
		if (lockToRearOfTarget)
		{
			rotateBehind = true;
			camAngleBeforeFollow = transform.eulerAngles.y - target.transform.eulerAngles.y;
		}
	}
	
	void Update()
	{
		if (currentVehicle)
		{
			// Cached in Update so LateUpdate uses this frame's driving state to decide whether to
			// shake.
			vehicleIsGettingInput = currentVehicle.IsGettingMovementInput;
		}
	}
	
	void  LateUpdate ()
	{
		
		// While paused or without a target, the camera holds its last pose and the shake timer
		// does not advance.
		if(Singleton<GameState>.Instance.isPaused || target == null)
		{
			return;
		}

		// A nonzero hotControl means an IMGUI control is being dragged, so orbit input is ignored
		// for that frame.
		if(GUIUtility.hotControl == 0)
		{
			if(Singleton<InputHandler>.Instance.InputMode == InputMode.KEYBOARD_AND_MOUSE && Singleton<GameHandler>.Instance.controlScheme == ControlScheme.XBOX_CONTROLLER_TOGGLE)
			{
				xDeg += Input.GetAxis( "JoystickCamX") * xSpeed * Time.deltaTime *0.5f;
				yDeg -= Input.GetAxis( "JoystickCamY") * ySpeed * Time.deltaTime *0.5f;
				// Storing the yaw relative to the target lets RotateBehindTarget keep this same
				// offset when it takes over.
				camAngleBeforeFollow = transform.eulerAngles.y - target.transform.eulerAngles.y;
			}
			else
			{
			
				// Once rotateBehind is latched, the camera keeps easing behind the target until
				// mouse orbiting clears it. With lockToRearOfTarget set, it is never cleared.
				if(rotateToBackWhenDriving && (Singleton<InputHandler>.Instance.IsGettingMovementInput || rotateBehind || mouseSideButton))
		  		{
					RotateBehindTarget();
				}
		  		else
				{
					// Otherwise, rotate as the user wants
					if(allowMouseInputX)
						xDeg += Input.GetAxis( "Mouse X") * xSpeed * Time.deltaTime;
					else
						RotateBehindTarget();
					if (allowMouseInputY)
						yDeg -= Input.GetAxis( "Mouse Y") * ySpeed * Time.deltaTime;
					
					if(!lockToRearOfTarget) 
						rotateBehind = false;
					camAngleBeforeFollow = transform.eulerAngles.y - target.transform.eulerAngles.y;
				}
			}
		}
		yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
		// set camera rotation 
		Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0);
		Vector3 targetOffset;
		if(Singleton<InputHandler>.Instance.InputMode == InputMode.KEYBOARD_AND_MOUSE)
		{
		 	// Zoom scales with the current distance, so each step is proportional. At 10 m with
		 	// axis 1, dt 0.02 and zoomRate 40: 1*0.02*40*10*0.2 = 1.6 m.
		 	desiredDistance -= Input.GetAxis("JoystickCamZoom") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance)*0.2f;
		}
		else
		{
			desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
		}
		
		// The distance is clamped before collision, so correction always starts from a value in
		// [minDistance, maxDistance].
		desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
		correctedDistance = desiredDistance;
		
		targetOffset = new Vector3(0f,-targetHeight,0f);
		
		// calculate desired camera position
		Vector3 position = target.transform.position - (rotation * Vector3.forward * desiredDistance + targetOffset);
		
		
		
		// check for collision using the true target's desired registration point as set by user using height 
		RaycastHit collisionHit;
        Vector3 trueTargetPosition = new Vector3(target.transform.position.x, target.transform.position.y + targetHeight, target.transform.position.z);
		
		// if there was a collision, correct the camera position and calculate the corrected distance
		bool isCorrected = false;
		if (Physics.Linecast(trueTargetPosition, position, out collisionHit, (int)collisionLayers))
		{	
			// calculate the distance from the original estimated position to the collision location,
            // subtracting out the safety "offset" distance from the object we hit.  The offset will help
            // keep the camera from being right on top of the surface we hit, which usually shows up as
            // the surface geometry getting partially clipped by the camera's front clipping plane.
			correctedDistance = Vector3.Distance (trueTargetPosition, collisionHit.point) - offsetFromWall;
            
			
			// Make the regular mountains collide with camera but not the digable areas
			if(collisionHit.collider.gameObject.layer == LayerMask.NameToLayer("DigArea") 
					|| collisionHit.collider.gameObject.layer == LayerMask.NameToLayer("Terrain") 
					|| collisionHit.collider.gameObject.layer == LayerMask.NameToLayer("CollideWithCamera")
					|| correctedDistance < desiredDistance && correctedDistance > desiredDistance-3.0f) 
			{
				// For when touching outside of the terrain, the camera clips a bit
				if(collisionHit.collider.tag == "CameraCollision")
				{
					RaycastHit terrainHit;
					// A negative delta moves the point away from the target, out past the surface.
					// The linecast back then finds the surface nearest the outside.
					Vector3 newPos = Vector3.MoveTowards(position,trueTargetPosition, -(maxDistance - correctedDistance));
					if(Physics.Linecast(newPos, trueTargetPosition, out terrainHit, (int)collisionLayers))
					{
						float newCorDistance = Vector3.Distance (trueTargetPosition, terrainHit.point);
						if(desiredDistance > newCorDistance)
						{
							correctedDistance = desiredDistance;
						}
						else
						{
							correctedDistance = Vector3.Distance (trueTargetPosition, terrainHit.point) + offsetFromWall;
						}
					}
				}
				isCorrected = true;
			}
			else
			{
				correctedDistance = desiredDistance;
			}
		}
			
		// For smoothing, lerp distance only if either distance wasn't corrected, or correctedDistance is more than 
        // currentDistance
		if(!isCorrected || correctedDistance > currentDistance)
		{
			currentDistance = Mathf.Lerp (currentDistance, correctedDistance, Time.deltaTime * zoomDampening);
		}
		else 
		{
			currentDistance = correctedDistance;
		}
		if(!isCorrected)
		{
			currentDistance = Mathf.Clamp(currentDistance, minDistance, maxDistance);
		}
		else
		{
			// After a correction the lower bound is the value itself, so the camera may sit closer
			// than minDistance.
			currentDistance = Mathf.Clamp(currentDistance, currentDistance, maxDistance);
		}
		
		RaycastHit terrainHitForHeight;
		// This moves the pivot object itself to terrain height plus targetHeight. It happens
		// before the final position, which is therefore computed from the adjusted pivot. With no
		// terrain below, the pivot stays where it is.
		if (Physics.Raycast(target.transform.position, Vector3.down, out terrainHitForHeight, Mathf.Infinity,1<<LayerMask.NameToLayer("Terrain")))
			target.transform.position = new Vector3(target.transform.position.x, terrainHitForHeight.point.y + targetHeight, target.transform.position.z);
		position = target.transform.position - (rotation * Vector3.forward * currentDistance + targetOffset);
		transform.rotation = rotation;
		transform.position = position;
		
		// Start a new shake while the vehicle is being driven
		if(vehicleIsGettingInput && !shaking)
		{
			// Each time a shake ends while input continues, a new one starts on the next frame.
			DoShake();
		}
		
		// Shaking the camera
		if (percentComplete < 1 && shaking)
		{
			// Iterate the shake time quantities
			elapsedShakeTime += Time.deltaTime;
			percentComplete = elapsedShakeTime / shakeDuration;
			
			// Calculate the amount of shake based on how close it is to the end of the shake
			float damper = 1.0f - Mathf.Pow(percentComplete-.5f, 2.0f) * 4;
			float xShake = 0.0f;
			float yShake = 0.0f;
			
			// Just start shaking from the center, don't start from where the camera last was
			if(startShake)
			{
				xShake = UnityEngine.Random.value*2.0f - 1.0f;
				yShake = UnityEngine.Random.value*2.0f - 1.0f;
				startShake = false;
			}
			else{
				xShake = UnityEngine.Random.value*2.0f - 1.0f;
				yShake = UnityEngine.Random.value*2.0f - 1.0f;
			}
			// Set the strength of the shake (lerp to the damper value)
			xShake *= shakeIntensity * damper;
			yShake *= shakeIntensity * damper;
			
			transform.position = new Vector3(position.x + xShake, position.y + yShake, position.z);
		}
		else if (shaking)
		{
			shaking = false;
		}
	}
	
	/// <summary>
	/// Restarts the shake from zero. It can also be called from outside to trigger a one-off shake.
	/// </summary>
	public void DoShake()
	{
		percentComplete = 0.0f;
		elapsedShakeTime = 0.0f;
		shaking = true;
		startShake = true;
	}
	private void VehicleSelected(GameObject vehicle)
 	{
		if (vehicle == null)
		{
			Debug.Log ("VehicleSelected called with vehicle = null");
			return;
		}
		
		// Non-vehicle selections, such as the walking character, leave the current target
		// unchanged.
		if (vehicle.tag != "Vehicle")
		{
			return;
		}
		
		currentVehicle = vehicle.GetComponent<Vehicle>();
		
		// Alter the camera based on specific car values
		if(currentVehicle)
		{
			target = currentVehicle.GetComponent<Vehicle>().camPivot;
			
			// These values don't post back the inspector
			float newMinCamDist = currentVehicle.minCameraDistance;
			float newMaxCamDist = currentVehicle.maxCameraDistance;
			float newCamHeight = currentVehicle.CameraHeight;
			// Vehicle values of 0.01 or less count as unset, and the inspector values are kept.
			if (newMinCamDist > 0.01f)
			{
				minDistance = newMinCamDist;
			}
			if (newMaxCamDist > 0.01f)
			{
				maxDistance = newMaxCamDist;
			}
			if (newMinCamDist > 0.01f && newMaxCamDist > 0.01f)
			{
				// For example, min 2 and max 10 give 6. This field is read only in Start.
				distance = (maxDistance + minDistance)/2.0f;	// starts the camera halfway between
			}
			if (newCamHeight > 0.01f)
			{
				targetHeight = newCamHeight;
			}
			else if (currentVehicle.vehicleSize.Contains("XL") || currentVehicle.vehicleSize.Contains("xl"))
			{
				targetHeight = 2.0f;
			}
			else
			{
				targetHeight = 1.0f;
			}
		}
		
		// Fallback when there is no Vehicle or camPivot: if several children are named CamPivot,
		// the last one found wins.
		if(!target)
		{
			Transform[] children = vehicle.GetComponentsInChildren<Transform>();
			foreach(Transform child in children)
			{
				if(child.name == "CamPivot")
				{
					target = child.gameObject;
				}
			}
		}
	}
	
	private void RotateBehindTarget()
	{
		float targetAngle = target.transform.eulerAngles.y + camAngleBeforeFollow;
		float myAngle = transform.eulerAngles.y;
		xDeg = Mathf.LerpAngle(myAngle, targetAngle, rotationDampening * Time.deltaTime);
		rotateBehind = true;
	}

	/// <summary>
	/// Wraps by at most one turn and then clamps to [min, max] in degrees.
	/// </summary>
	private float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360)
		{
			angle += 360;
		}
		if (angle > 360)
		{
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}
	
	void OnDestroy ()
    {
        GameHandler.OnSelectedVehicle -= VehicleSelected;
    }
	
	/// <summary>
	/// Called by CameraHandler on state changes. Enabling it captures the current offset behind the
	/// target, which requires target to be set.
	/// </summary>
	public void RotateBackWhenDriving(bool rotateBack)
	{
		rotateToBackWhenDriving = rotateBack;
		if(rotateBack)
		{
			camAngleBeforeFollow = transform.eulerAngles.y - target.transform.eulerAngles.y;
		}
		rotateBehind = rotateBack;
	}
}
