/*
 * Turns queued dig-point contacts into terrain deformation jobs, a loaded-soil amount and a dig
 * state for a bucket or shovel tool. Dig points report contact through OnDigging, and FixedUpdate
 * drains that queue into UpdateDigging. UpdateDigging raycasts each point's transforms, sends
 * soil, shovel, even or build jobs to the MeshDeformer singleton and raises loadedAmount.
 * LateUpdate turns the per-frame isDigging flag into digging cycles and publishes the bucket load,
 * while Update reads the claw angle to move digState between HOLDING, LIFTING and the deposit
 * states. Depositing runs as the Deposit coroutine, which either loads a LoadableBed below the
 * claw or starts BuildPile to drain the load into a pile and add to the total dig amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeshDigger : MeshManipulator
{
	[SerializeField] protected Collider grabCollider;
	
	//The object to use for height measurements (center of the grab)
	[SerializeField] protected Transform clawCenter;
	[SerializeField] protected Transform dirtSpawnPoint;
	[SerializeField] protected Transform digPointHolder;
	[SerializeField] protected float dirtSpawnAmountFactor = 1;
	[SerializeField] protected bool allowCanDigRestriction = true;
	[SerializeField] protected bool dumpWithoutHolding = false;
	[SerializeField] protected Transform bucketColliderBottomTest;

	/// <summary>
	/// Filled by OnDigging between physics steps and emptied by FixedUpdate once every queued point
	/// has been processed, so each report is handled once.
	/// </summary>
	private List<DigPoint> triggeredDigPoints = new List<DigPoint>();
	
	DirtLoadLayers layers;
	
	/// <summary>
	/// Incremented in LateUpdate when a finished dig ends with the dig point holder higher than
	/// where it started; a DigPoint whose own cycle differs re-samples its start height in
	/// UpdateDigging.
	/// </summary>
	int digCycle = 0;
	/// <summary>
	/// Holder height at the start of the current dig, recorded in UpdateDigging; the low initial
	/// value makes the first finished dig count as a rise.
	/// </summary>
	float digCycleStartPos = -999;
	
	private bool isDigging = false;
	private bool wasDiggingLastFrame = false;
	
	/// <summary>
	/// Grows in LateUpdate while no dig point reports, and is compared with digTimeTolerance to
	/// decide when a dig has ended.
	/// </summary>
	private float timeSinceDig = 0;

	private float digTimeTolerance = 0.5f;//Time between digging points passing to count as a new digCycle
	
	private RemoveGrass grassRemover;
	
	private float digRadius = 1;
	private float dumpRadius = 1;
	private float digDepthFactor = 0.5f;
	private float bucketCapacity = 3;
	
	private float buildRadius;
	private float buildAmount;
	
	/// <summary>
	/// Height the shovel cuts to while pushing; it is latched on the first push or whenever
	/// GameHandler reports the shovel moved, and it is never below the vehicle's lowest digging
	/// point.
	/// </summary>
	private float shovelPos;
	private bool shovelPosSet = false;

	/// <summary>
	/// Reset to true every Update and decided again for each dig transform in UpdateDigging; false
	/// limits how deep a DIG point cuts when allowCanDigRestriction is set.
	/// </summary>
	private bool canDig = true;
	
	private Vehicle vehicle;
	
	private GameObject grab;

	private DigState digState = DigState.NONE;
	
	private Transform objPopupDumpTruckIsFull = null;

	private float dumpCapacityScale = 1;

	private float depositScale = 1;
	
	private Transform highestBuildPoint;
	private Transform highestShovelPoint;

	private List<Transform> buildPoints = new List<Transform>();

	/// <summary>
	/// World position stored in LateUpdate; Update reads it back in local space to get forward
	/// speed, and UpdateDigging compares it with the current position to detect excavator movement.
	/// </summary>
	private Vector3 lastPosition;
	
	private float velocity = 0;

	/// <summary>
	/// Set when a dig point is blocked by depth or a full bucket, and cleared only when the arm
	/// input is non-zero.
	/// </summary>
	private bool stuckTest = false;

	public DigState GetDigState()
	{
		return digState;
	}
	
	/// <summary>
	/// Load as a fraction of amountBeforeDump, e.g. 1.5 left of 3 gives 0.5; once BuildPile sets
	/// amountBeforeDump to -1, or before any digging, the raw loadedAmount is returned instead.
	/// </summary>
	public float GetRelativeLoadedAmount()
	{
		if(amountBeforeDump > 0)
		{
			return loadedAmount / amountBeforeDump;
		}
		
		return loadedAmount;
	}
	
	protected override void Awake()
	{
		// Copies size and capacity values from the tool components; the exact-type checks mean
		// only Bucket or Shovel instances themselves match, and a later match overwrites earlier
		// values.
		Tool[] tools = GetComponents<Tool>();
		
		foreach(Tool t in tools)
		{
			if(t != null)
			{
				if(t.GetType() == typeof(Bucket))
				{
					digRadius = ((Bucket)t).digRadius;
					dumpRadius = ((Bucket)t).dumpRadius;
					bucketCapacity = ((Bucket)t).bucketCapacity;
					// The bucket depth factor grows with both values, e.g. capacity 3 and radius 1
					// give 3, so DIG points cut three times allowedDigDepthPerDig.
					digDepthFactor = bucketCapacity * digRadius;
					dumpCapacityScale = ((Bucket)t).dumpCapacityScale;
				}
				else if(t.GetType() == typeof(Shovel))
				{
					digRadius = ((Shovel)t).digRadius;
					dumpRadius = ((Bucket)t).dumpRadius;
					buildRadius = ((Shovel)t).buildRadius;
					buildAmount = ((Shovel)t).buildAmount;
					bucketCapacity = ((Shovel)t).bucketCapacity;
					highestBuildPoint = ((Shovel)t).highestBuildPoint;
					highestShovelPoint = ((Shovel)t).highestShovelPoint;
					digDepthFactor = 1;
				}

				// DirtLoadLayers is sized from bucketCapacity; this runs for every tool found,
				// using whatever capacity the tools processed so far have set.
				layers = GetComponent<DirtLoadLayers>();
				
				if(layers && bucketCapacity > 0)
				{
					layers.Initialize(bucketCapacity);
				}
			}
		}
		
		base.Awake();
	}

	protected override void Start()
	{
		grassRemover = FindObjectOfType<RemoveGrass>();
		if(!digPointHolder) Debug.Log("No digPointHolder in MeshDigger");
		
		// InverseTransformPoint of the object's own position is the local origin; LateUpdate
		// replaces this with a world position each frame.
		lastPosition = gameObject.transform.InverseTransformPoint(gameObject.transform.position);
        GameObject root = GameObject.Find("UI Root");
        if (root)
        {
            objPopupDumpTruckIsFull = root.transform.Find("Camera/PopupDumpTruckIsFull");
        }
        
        // Inactive children are included, so every descendant whose name contains BuildPoint
        // becomes a target for the shovel's build jobs.
        Transform[] allTransforms = GetComponentsInChildren<Transform>(true);
        foreach(Transform t in allTransforms)
        {
            if(t.name.Contains("BuildPoint"))
            {
                buildPoints.Add(t.transform);
            }
        }
		base.Start();
	}
	
	/// <summary>
	/// Reports are dropped while the component is disabled; accepted ones wait for the next
	/// FixedUpdate.
	/// </summary>
	public void OnDigging(DigPoint dp)
	{
		if(enabled)
			triggeredDigPoints.Add(dp);
	}
	
	/// <summary>
	/// Returns false when there are no dig points or when a DigArea collider lies within 20 units
	/// below the lowest dig point, and true otherwise.
	/// </summary>
	public bool DigPointsBelowGround()
	{
		DigPoint[] digpoints = digPointHolder.GetComponentsInChildren<DigPoint>();
		if(digpoints.Length == 0)
			return false;

		// Starts high so that the loop keeps the dig point with the smallest y.
		Vector3 topPoint = new Vector3(0, 1000, 0);
		foreach(DigPoint digpoint in digpoints)
		{
			Vector3 point = digpoint.GetPosition();
			if(point.y < topPoint.y)
			{
				topPoint = point;
			}
		}

		RaycastHit[] hits = Physics.RaycastAll(topPoint, Vector3.down, 20.0F, layerMask);
		foreach(RaycastHit hit in hits)
		{
			if(hit.collider.gameObject.layer == LayerMask.NameToLayer("DigArea"))
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Same test as DigPointsBelowGround, run from the bucketColliderBottomTest point; returns
	/// false when that point is not assigned.
	/// </summary>
	private bool GrabColliderBelowGround()
	{
		if(bucketColliderBottomTest == null)
			return false;

		Vector3 start = bucketColliderBottomTest.position;

		RaycastHit[] hits = Physics.RaycastAll(start, Vector3.down, 20.0F, layerMask);
		foreach(RaycastHit hit in hits)
		{
			if(hit.collider.gameObject.layer == LayerMask.NameToLayer("DigArea"))
			{
				return false;
			}
		}
		return true;
	}

	void FixedUpdate()
	{
		// Each queued report runs UpdateDigging once; those calls set isDigging, which LateUpdate
		// reads and then clears.
		foreach(DigPoint dp in triggeredDigPoints)
		{
			UpdateDigging(dp);
		}
		
		//reset
		triggeredDigPoints.Clear();
	}
	
	void Update()
	{
		if(Singleton<GameHandler>.Instance.GetCurrentActor())
			vehicle = Singleton<GameHandler>.Instance.GetCurrentActor().GetComponent<Vehicle>();
		// The previous world position seen from the current transform; negating its local z gives
		// forward speed, e.g. moving 0.1 forward in 0.02 s leaves it at z -0.1 and gives velocity
		// 5.
		velocity = -1 * gameObject.transform.InverseTransformPoint(lastPosition).z / Time.deltaTime;
		
		canDig = true;
		if(Singleton<InputHandler>.Instance.ArmInput != 0)
		{
			stuckTest = false;//Only reset stuck test when the user actually triggers the arm movement
		}
		if (clawCenter)
		{
			float angle = GetHoldingAngle(clawCenter.transform);//Is between 0 and Mathf.PI. 0 is down towards the ground, Mathf.PI is up towards the boom
			float fullDumpAngle = 2.30f;
			float emptyAngle = 1.4f;
			float truckDumpAngle = 1.35f;

			float dumpInterval = fullDumpAngle - emptyAngle;
			// Reads as (tilted past emptyAngle while HOLDING) or LIFTING at any angle, so a
			// lifting bucket that holds a load dumps almost at once.
			if(angle > emptyAngle && digState == DigState.HOLDING || digState == DigState.LIFTING)
				{
					if(loadedAmount > .1f || loadedAmount < -0.1f)
					{
						//Here we know that the claw is rotated a lot and wants to dump
						float dumpDelay = depositDelay;
						if(digState == DigState.LIFTING) 
							dumpDelay = 0.02f;

						if(earthDrop) 
							earthDrop.SetSandDropActive(true);
						digState = DigState.WILL_DEPOSIT;
						
						float difference = fullDumpAngle - angle;
						// Emission rises with tilt: at angle 2.0 the difference is 0.3 and the
						// scale is (1 - 0.3) / 0.9 ≈ 0.78; from 2.2 upward it clamps to 1.
						depositScale = Mathf.Clamp((1 - difference) / dumpInterval, 0, 1);
						if(earthDrop)
							earthDrop.SetSandDropEmissionRate(depositScale);
						// Deposit runs synchronously up to its first yield, so WILL_DEPOSIT is
						// replaced by DEPOSITING before Update returns.
						StartCoroutine(Deposit(true, dumpDelay));
					}
					else
					{
						//Dump box is empty, stop dumping.
						loadedAmount = 0;
					}
				}
			else
			{
				//logic for not dumping
				if(digState != DigState.HOLDING && digState != DigState.DIGGING && (loadedAmount > 0.01f && angle < truckDumpAngle && angle > 0 || dumpWithoutHolding && digState != DigState.DEPOSITING))
				{
					// Reached when the bucket holds more than 0.01 with the claw between 0 and
					// truckDumpAngle, or when dumpWithoutHolding is set outside DEPOSITING;
					// HOLDING and DIGGING are never overridden here.
					Debug.Log("CAN HOLD");
						digState = DigState.HOLDING;
					Singleton<GameHandler>.Instance.bucketMoveable = true;
					GetDiggingProgress();
				}
				else if( ((vehicle is WheelLoader && angle < Mathf.PI && angle > 1.8f) ||(vehicle is Excavator && angle < Mathf.PI && angle > 2)) && ((digState == DigState.NONE || digState == DigState.DIGGING)&& loadedAmount < 0.01f || digState == DigState.NONE))
				{
					// Reached when a wheel loader's claw is between 1.8 and PI or an excavator's
					// between 2 and PI, in NONE or in DIGGING with a near-empty bucket; past 2.4,
					// digging is also blocked while the restriction is on.
					if(angle > 2.4f && allowCanDigRestriction)
					{
						canDig = false;
					}

					digState = DigState.LIFTING;
					if(layers)
					{
						layers.RemoveLayer(0, 0.001f);
					}
					// Caps the load at two-thirds of capacity, e.g. 2 for capacity 3, and leaves
					// smaller loads unchanged.
					loadedAmount = Mathf.Clamp(loadedAmount, loadedAmount, bucketCapacity * 2/3);
				}
				else if(digState == DigState.DEPOSITING)
				{
					// While DEPOSITING, the emission keeps tracking the claw angle, and
					// depositScale also sets BuildPile's drain rate.
					float difference = fullDumpAngle - angle;
					depositScale = Mathf.Clamp((1 - difference) / dumpInterval, 0, 1);
					if(earthDrop)
					{
						earthDrop.SetSandDropEmissionRate(depositScale);
					}
					if(vehicle)
						vehicle.SetVehicleWorking(false);
				}
				else if(digState == DigState.CANNOT_DEPOSIT)
				{
					bool isInTruckArea = false;
					// A capsule with equal ends acts as a sphere of dumpRadius swept 10 units
					// down; once no LoadableBed is beneath it, the bucket is released back to
					// HOLDING.
					RaycastHit[] hits = Physics.CapsuleCastAll(clawCenter.transform.position, clawCenter.transform.position, dumpRadius, Vector3.down, 10);
					foreach(RaycastHit hit in hits)
					{
						if(hit.collider.gameObject.GetComponent<LoadableBed>() != null)
						{
							isInTruckArea = true;
							break;
						}
					}
					if(!isInTruckArea)
					{
						Singleton<GameHandler>.Instance.bucketMoveable = true;
						digState = DigState.HOLDING;
					}
				}
			}
		}
	}

	void CalculateDiggingCleanliness()
	{
		Singleton<ResultCalculator>.Instance.GetDiggingCleanliness(0.2f);
	}

	void LateUpdate()
	{
		// isDigging is true only if UpdateDigging ran since the previous LateUpdate, because it is
		// cleared at the end of this method.
		if(!isDigging)
		{
			// A dig ends once no point has reported for more than digTimeTolerance seconds; the
			// timer only grows in the branch below.
			if(wasDiggingLastFrame && timeSinceDig > digTimeTolerance)
			{
				//This was the end of a digging animation, setup new digCycle!
				wasDiggingLastFrame = false;
				if(digState != DigState.HOLDING) digState = DigState.NONE;
				if(digPointHolder)
				{
					if(digPointHolder.transform.position.y > digCycleStartPos)
					{
						//The bucket went up!
						digCycle++;
					}
				}
				timeSinceDig = 0;
				vehicle.ShouldStop = false;
				// Progress refreshes are throttled by the base class's timestamp and interval.
				if(Time.time > lastProgressUpdate + timeBetweenProgressUpdates)
				{
					GetDiggingProgress();
				}
			}
			else if(wasDiggingLastFrame)
			{
				//Delay between digging points trigger so that e.g. digcycle isn't augmented during a separate drag of bucket that wasn't meant as a digging cycle
				wasDiggingLastFrame = true;//Because now we've been digging for at least one frame.
				// Time without reports accumulates here until it passes the tolerance checked
				// above.
				timeSinceDig += Time.deltaTime;
				if(digState != DigState.HOLDING)
				{
					digState = DigState.DIGGING;
				}
			}
		}
		else
		{
			wasDiggingLastFrame = true;
			if(digState != DigState.HOLDING)
			{
				digState = DigState.DIGGING;
				// Fresh contact restarts the gap timer, so short breaks between reports do not end
				// the dig.
				timeSinceDig = 0;
			}
		}

		isDigging = false;

		lastPosition = gameObject.transform.position;

        // Guarded so a zero capacity is never divided by; e.g. 1.5 loaded of 3 publishes 0.5.
        if(bucketCapacity > 0.0001f || bucketCapacity < -0.0001f)
            Singleton<GameHandler>.Instance.CurrentBucketLoad = loadedAmount / bucketCapacity;
	}
	
	
	/// <summary>
	/// For each transform of the dig point, finds the surface below it, decides canDig, computes
	/// amount, issues deformation jobs by point type, then raises loadedAmount for loading types.
	/// Returning early on asphalt, or for DIG points without joint input, also skips the isDigging
	/// update and the progress refresh at the end.
	/// </summary>
	private void UpdateDigging(DigPoint digPoint)
	{
        Singleton<GameHandler>.Instance.CurrentMeshManipulator = this;
		
		List<Transform> worldPoints = digPoint.GetTransforms();
				
				
		foreach(Transform t in worldPoints)
		{
			Vector3 start = t.position;
			
			//more accurate with cast:
			float dist = 10;
			RaycastHit hit = new RaycastHit();
			// The line runs from 10 above to 20 below the transform, so hit.distance - dist is how
			// far the surface lies below the transform, and is negative when the surface is above
			// it.
			Physics.Linecast(start + new Vector3(0,dist,0), start - new Vector3(0,dist*2,0), out hit, layerMask);

			if(hit.collider != null)
			if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Asphalt"))
			{
				// Asphalt stops all remaining transforms of this dig point, not just this one.
				return;
			}
				
			// First contact in a new dig cycle records the surface height that targetDepth is
			// measured from.
			if(digPoint.digCycle != digCycle)
			{
				digPoint.startDigHeight = hit.point.y;
				digPoint.digCycle = digCycle;
			}

			// Reads as (room in the bucket and still within targetDepth of the start height) or
			// surface above 0 or a shovel-type point; otherwise digging is limited and stuckTest
			// is armed.
			if(loadedAmount < bucketCapacity && Mathf.Abs(hit.point.y - digPoint.startDigHeight) < Singleton<GameHandler>.Instance.CurrentDigArea.targetDepth || hit.point.y > 0 || digPoint.type == DigPointType.SHOVEL || digPoint.type == DigPointType.SHOVEL_DIG)
			{
				canDig = true;
			}
			else
			{
				canDig = false;
				stuckTest = true;
			}
			
			if(digState != DigState.HOLDING)
				digState = DigState.DIGGING;
			// Soil is taken only when the surface is less than twice allowedDigDepthPerDig below
			// the transform; e.g. allowedDigDepthPerDig 0.1 and radius 1 give 0.1 * 1 * 1 * PI *
			// 0.2 ≈ 0.063 per transform.
			if(hit.distance - dist < Singleton<GameHandler>.Instance.CurrentDigArea.allowedDigDepthPerDig * 2)
			{
				amount = Singleton<GameHandler>.Instance.CurrentDigArea.allowedDigDepthPerDig * digRadius * digRadius * Mathf.PI * 0.2f;
			}
			else
			{
				amount = 0;
			}
			switch(digPoint.type)
			{
			case DigPointType.EVEN:
			case DigPointType.GROUND_EVENIZER:
				if(canDig)
					Singleton<MeshDeformer>.Instance.AddSoilJobEven(hit.point, 0.1f, Singleton<MeshDeformer>.Instance.GameObjectToIndex(hit.collider.gameObject), 1, AverageHeightInHolder);
				break;
			case DigPointType.SHOVEL:
			case DigPointType.SHOVEL_DIG:

				if(vehicle && digPoint.type == DigPointType.SHOVEL_DIG)
				{
					// A SHOVEL_DIG point standing more than 1.2 above the wheel loader's lowest
					// digging point only cuts a plain soil job and skips the push and build logic.
					if(hit.point.y - ((WheelLoader)vehicle).lowestDiggingPoint.position.y > 1.2f)
					{
						Singleton<MeshDeformer>.Instance.AddSoilJob(hit.point, 0.1f, amount, hit.point.y, digRadius, -1);
						break;
					}
				}
				float joystickInput = Input.GetAxis("Movement");
				// With the movement axis centred, toggle control schemes drive through the summed
				// left and right track axes.
				if(joystickInput > -.0001f && joystickInput < .0001f)
				{
					if(Singleton<GameHandler>.Instance.controlScheme == ControlScheme.KEYBOARD_REAL_TOGGLE || Singleton<GameHandler>.Instance.controlScheme == ControlScheme.XBOX_CONTROLLER_TOGGLE)
					{
						joystickInput = Input.GetAxis("LeftTrackToggle");
						joystickInput += Input.GetAxis("RightTrackToggle");
					}
				}

				bool inverted = false;
				bool isPushing = false;
				// Excavators push on stick input beyond 0.2 in the direction set by
				// invertForwardDirection; other vehicles push when forward speed exceeds 0.2.
				if(vehicle is Excavator)
				{
					inverted = ((Excavator)vehicle).invertForwardDirection;
					if((joystickInput < -0.2f && !inverted) || (joystickInput > 0.2f && inverted))
					{
						isPushing = true;
					}
				}
				else
				{
					if(velocity > 0.2f)
						isPushing = true;
				}

				if(isPushing)
				{
				
					if(!shovelPosSet || Singleton<GameHandler>.Instance.ShovelMoved)
					{
						shovelPos = start.y;
						if(vehicle is WheelLoader)
						{
							// The clamp only raises shovelPos to the lowest digging point; heights
							// above it are kept.
							shovelPos = Mathf.Clamp(shovelPos, ((WheelLoader)vehicle).lowestDiggingPoint.position.y, shovelPos);
						}
						else
						{
							shovelPos = Mathf.Clamp(shovelPos, vehicle.LowestInitialDiggingPoint.y, shovelPos);
						}
						shovelPosSet = true;
					}
					vehicle.SetVehicleWorking(true);

					if(highestShovelPoint)
					{
						RaycastHit shovelhit;
						Physics.Raycast(highestShovelPoint.position + new Vector3(0, dist, 0), Vector3.down, out shovelhit, dist*2, layerMask);
						// Cuts only while the terrain below highestShovelPoint is lower than that
						// point and, for wheel loaders, the hit is above the initial lowest
						// digging point; otherwise the vehicle is told to stop.
						if(shovelhit.point.y < highestShovelPoint.position.y && (!(vehicle is WheelLoader) || hit.point.y > vehicle.LowestInitialDiggingPoint.y))
						{
							Singleton<MeshDeformer>.Instance.AddSoilJobShovel(hit.point, 0.1f, amount, shovelPos, digRadius, -1);
							vehicle.ShouldStop = false;
						}
						else
						{
							vehicle.ShouldStop = true;
						}
					}
					else
					{
						if(!(vehicle is WheelLoader) || (vehicle.lowestDiggingPoint != null && hit.point.y > vehicle.LowestInitialDiggingPoint.y))
							Singleton<MeshDeformer>.Instance.AddSoilJobShovel(hit.point, 0.1f, amount, shovelPos, digRadius, -1);
					}
					// Reads as (an excavator that moved more than 0.01 since the last frame) or
					// (another vehicle whose bucket is full or has no capacity).
					if((lastPosition - transform.position).magnitude > 0.01f && vehicle is Excavator || !(vehicle is Excavator) && (loadedAmount >= bucketCapacity || bucketCapacity <= 0))//Or it's an excavator being pushed with bucket at max load!
					{
							float heightDifference = 1;
							if(highestBuildPoint)
							{
							float baseHeight =start.y;
								if((vehicle is WheelLoader)){
								baseHeight = ((WheelLoader)vehicle).lowestDiggingPoint.position.y;
								}
								
								// Height span used to scale the build amount, from start.y or the
								// wheel loader's lowest digging point up to highestBuildPoint.
								heightDifference = highestBuildPoint.position.y - baseHeight;
							}
							float newAmount = buildAmount;
							foreach(Transform bp in buildPoints)
							{
								if(highestBuildPoint)
								{
									RaycastHit hit2;
									// A solid Truck, Default or StoppedbyInvWall collider under a
									// build point stops the vehicle and ends building for this
									// point and the remaining ones.
									Physics.SphereCast(bp.position + new Vector3(0, 10, 0), buildRadius, Vector3.down,out hit2,20);
									if(hit2.collider.tag == "Truck" || hit2.collider.gameObject.layer == LayerMask.NameToLayer("Default") || (hit2.collider.gameObject.layer == LayerMask.NameToLayer("StoppedbyInvWall")))
									{
										if(!hit2.collider.isTrigger && hit2.collider.tag != "DontStopDump" && hit2.collider.isTrigger == false && hit2.collider.tag != "Grab")
										{										
											vehicle.ShouldStop = true;
											break;
										}
									}
									
									// newAmount carries over between build points: ground above
									// highestBuildPoint halves it, otherwise it is scaled by the
									// remaining gap, e.g. a span of 2 with ground 1 below the top
									// gives half, which the clamp raises to 0.6 times buildAmount.
									if(hit2.point.y > highestBuildPoint.position.y)
									{
										newAmount *= 0.5f;
									}
									else
									{	
										float differenceFromBuild = highestBuildPoint.position.y - hit2.point.y;
										newAmount = (differenceFromBuild / heightDifference) * newAmount;
										newAmount = Mathf.Clamp(newAmount, 0.6f * buildAmount, buildAmount);
									}
								}
								Singleton<MeshDeformer>.Instance.AddSoilJobRelative(bp.position, 0.1f, newAmount, buildRadius, AverageHeightInHolder);
							}
					}
				}
				else
				{
					if(vehicle)
					{
						vehicle.SetVehicleWorking(false);
						// Leaving the push re-enables collisions between GrabCollisionGround and
						// DigArea.
						Physics.IgnoreLayerCollision(LayerMask.NameToLayer("GrabCollisionGround"), LayerMask.NameToLayer("DigArea"), false);
						vehicle.ShouldStop = false;
					}
				}
				break;
			
			case DigPointType.DIG:
				// Without joint input the whole call ends, so no DIG soil is taken.
				if(vehicle && !vehicle.IsGettingJointInput)
					return;
				float percentage = 1;
				// When digging is blocked, the target height is scaled by a share that depends on
				// capacity: 0.5 below 2.1, 0.3 below 3, and 0.15 otherwise.
				if(!canDig && allowCanDigRestriction)
				{
					if(bucketCapacity < 2.1f)
					{
						percentage = 0.5f;
					}
					else if(bucketCapacity < 3)
					{
						percentage = 0.3f;
					}
					else
					{
						percentage = 0.15f;
					}

					if(!stuckTest)
					{
						amount = 0;
					}
				}
				
				// The target height is lowered by allowedDigDepthPerDig times digDepthFactor and
				// then scaled by percentage, e.g. surface 1, depth 0.1 and factor 3 give 0.7, or
				// 0.35 at percentage 0.5.
				Singleton<MeshDeformer>.Instance.AddSoilJob(hit.point, 0.1f, amount, (hit.point.y - Singleton<GameHandler>.Instance.CurrentDigArea.allowedDigDepthPerDig * digDepthFactor) * percentage, digRadius);
				
				
				EarthShowerController eSC = sanddropParticleSystem.GetComponent<EarthShowerController>();
				if(eSC)
				{
					eSC.UpdateDepth(Singleton<GameHandler>.Instance.CurrentDigArea.GetLayerIndex(start.y));
				}
				
				break;
			}
			
			// Only DIG, SHOVEL_DIG and EVEN points fill the bucket; SHOVEL_DIG counts only when
			// moving faster than 0.2 or after a shovel move above height 0.
			if(digPoint.type == DigPointType.DIG || digPoint.type == DigPointType.SHOVEL_DIG || digPoint.type == DigPointType.EVEN)
			{
				if(!(digPoint.type == DigPointType.SHOVEL_DIG && !(velocity > 0.2f || (Singleton<GameHandler>.Instance.ShovelMoved && start.y > 0))))
				{
					loadedAmount += amount;
					loadedAmount = Mathf.Clamp(loadedAmount, 0, bucketCapacity);
					// amountBeforeDump tracks the full load so that GetRelativeLoadedAmount and
					// the dig total can use it after dumping.
					amountBeforeDump = loadedAmount;
					if(layers)
					{
						layers.AddLayers(loadedAmount, AverageHeightInHolder);
					}
				}
			}
			
			if(grassRemover)
			{
				grassRemover.CutGrass(start, digRadius);
			}
			
			if(vehicle && dirtSpawnPoint)
			{
				if(vehicle.IsGettingJointInput || (digPoint.type == DigPointType.SHOVEL && transform.InverseTransformDirection(rigidbody.velocity).z > 0.5f))
				{
					// Random.Range with ints yields 0 to 9, so 2 in 10 pieces spawn just above the
					// hit point and the rest at dirtSpawnPoint.
					Vector3 pos = Random.Range(0,10) < 2 ? hit.point + new Vector3(0, .1f, 0) : dirtSpawnPoint.position;
					// Tries ceil(factor) times, each succeeding when the 0 to 9 roll is below the
					// factor, e.g. factor 1.5 gives two tries at 20 percent each.
					for(int i = 0; i < Mathf.CeilToInt(dirtSpawnAmountFactor); ++i)
					{
						if(Random.Range(0,10) < dirtSpawnAmountFactor)
						Singleton<DirtPieceHandler>.Instance.SpawnAtPoint(pos);
					}
				}
			}
			if(vehicle)
				if(vehicle.IsGettingJointInput)
					Singleton<ParticleHandler>.Instance.PlaceDustParticles(hit.point);		
		}
		
		// Only the first processed report after LateUpdate records the cycle start height and
		// flags digging.
		if(!isDigging)
		{
			if(digState == DigState.DIGGING)
				if(digPointHolder)
				{
					digCycleStartPos = digPointHolder.transform.position.y;
				}
			isDigging = true;
		}
		if(Time.time > lastProgressUpdate + timeBetweenProgressUpdates)
		{
			GetDiggingProgress();
			CalculateDiggingCleanliness();
		}
		
		// Cleared after each report, so a new shovel move is needed to latch shovelPos again.
		Singleton<GameHandler>.Instance.ShovelMoved = false;
	}
	
	/// <summary>
	/// Decides where the load goes: a LoadableBed below the claw receives it, other solid colliders
	/// suppress the pile, and otherwise BuildPile drains it onto the terrain. A bed more than 90
	/// percent full is topped up to capacity, while the load is kept and the bucket is locked in
	/// CANNOT_DEPOSIT until Update finds it away from the bed.
	/// </summary>
	private IEnumerator Deposit(bool buildPile = true, float delay = 0)
	{
		digState = DigState.DEPOSITING;//This should actually be the only place to assign DEPOSITING!
		
		bool dontDump = false;
		if(clawCenter)
		{
			// The casts below ignore the CollisionDirt and GrabCollisionDirt layers.
			int mask = 1 << LayerMask.NameToLayer("CollisionDirt");
			mask |= 1 << LayerMask.NameToLayer("GrabCollisionDirt");
			mask = ~mask;
			
			Debug.DrawRay(clawCenter.transform.position, Vector3.down, Color.blue, 10);
			
			RaycastHit[] hits = Physics.SphereCastAll(clawCenter.transform.position + new Vector3(0, 10, 0), dumpRadius * 1.2f, Vector3.down, 100, mask);
			foreach(RaycastHit hit in hits)
			{
				if(hit.collider.gameObject.GetComponent<LoadableBed>() != null)
				{
					buildPile = false;
					// A bed surface above the claw ends the search without loading the bed; the
					// load is still cleared further down.
					if(hit.point.y > clawCenter.transform.position.y)//Means we can't dump here.
					{
						break;
					}
					else
					{
						LoadableBed bed = hit.collider.gameObject.GetComponent<LoadableBed>();
						if(bed.GetCurrentLoad() > bed.GetCapacity() * 0.9f)
						{
							//Can't dump here
							bed.AddLoad(bed.GetCapacity() - bed.GetCurrentLoad(), AverageHeightInHolder);
							Debug.Log("Truck bed is full");
							dontDump = true;
							Singleton<GameHandler>.Instance.bucketMoveable = false;
							digState = DigState.CANNOT_DEPOSIT;
							if(objPopupDumpTruckIsFull)
								objPopupDumpTruckIsFull.gameObject.SetActive(true);
						}
						else
						{
							// The load is scaled by dumpCapacityScale, e.g. 2 loaded with scale
							// 1.5 adds 3.
							bed.AddLoad(loadedAmount * dumpCapacityScale, AverageHeightInHolder);
							Singleton<ParticleHandler>.Instance.PlaceDustParticles(hit.point);
							if(layers)
							{
								layers.RemoveLayer(0, 0.2f);
							}
							if(objPopupDumpTruckIsFull)
								objPopupDumpTruckIsFull.gameObject.SetActive(false);
						}
						break;
					}				
				}
				else if(hit.collider.tag == "Truck" || hit.collider.gameObject.layer == LayerMask.NameToLayer("Default") || (hit.collider.gameObject.layer == LayerMask.NameToLayer("StoppedbyInvWall")))
				{
					if(hit.collider.tag != "DontStopDump" && hit.collider.tag != "Grab")
					{
						buildPile = false;
						print("NOT ubild pile because hit: " + hit.collider.gameObject.name + " layer " + hit.collider.gameObject.layer + " " + LayerMask.LayerToName(hit.collider.gameObject.layer));
					}
				}
			}
			// Any DumpCounter straight below is also credited with the scaled load, whether or not
			// a pile is built.
			RaycastHit[] hitsRaycast = Physics.RaycastAll(clawCenter.transform.position, Vector3.down, 100, mask);
			foreach(RaycastHit hit in hitsRaycast)
			{
				if(hit.collider.gameObject.GetComponent<DumpCounter>() != null)
				{
					hit.collider.gameObject.GetComponent<DumpCounter>().AddAmount(loadedAmount * dumpCapacityScale);
					break;
				}
			}
		}
		if(buildPile)
		{
			StartCoroutine(BuildPile(delay));
		}
		else
		{
			if(!dontDump)
			{
				loadedAmount = 0;
				if(layers)
				{
					layers.RemoveLayer(0, 0.2f);
				}
				digState = DigState.NONE;
			}
		}			
		// Without a pile, the falling sand effect stays on for one more second.
		if(!buildPile)
		{
			yield return new WaitForSeconds(1);
			if(earthDrop)
				earthDrop.SetSandDropActive(false);
		}
		yield return null;
	}
	
	/// <summary>
	/// After delay, drains the load each frame while it stays above 0.01 and the state remains
	/// DEPOSITING, adding a relative soil job at the claw each frame. Each frame removes 4.5 times
	/// the deposited amount, e.g. load 3, deltaTime 0.02 and depositScale 1 deposit 0.06 and leave
	/// 2.73, so the load shrinks geometrically until it drops below 0.1.
	/// </summary>
	private IEnumerator BuildPile(float delay)
	{
		yield return new WaitForSeconds(delay);
		float time = 0;
		while(true)
		{
			if(loadedAmount > 0.01f && digState == DigState.DEPOSITING)
			{		
				RaycastHit pileHit;
				if(Physics.SphereCast(clawCenter.position + new Vector3(0, 10, 0), dumpRadius, Vector3.down, out pileHit, 50, layerMask))
                {
                    float amount = 0;
                    amount = loadedAmount * Time.deltaTime * depositScale;
                    loadedAmount -= amount * 4.5f;
					
					loadedAmount = Mathf.Clamp(loadedAmount, 0, bucketCapacity);
					if(loadedAmount < 0.1f)
						break;
					if(layers)
					{
						layers.RemoveLayer(loadedAmount, 0.2f);
					}
					Singleton<ParticleHandler>.Instance.PlaceDustParticles(clawCenter.position);

				
					Singleton<MeshDeformer>.Instance.AddSoilJobRelative(clawCenter.position, delay, amount, dumpRadius, AverageHeightInHolder);
				}
				time += Time.deltaTime;
				yield return null;
			}
			else
				break;
		}
		
		// A finished pile, or a dig that interrupted it, adds the pre-dump load to the running
		// total.
		if((digState == DigState.DEPOSITING && loadedAmount < 0.1f)||(digState == DigState.DIGGING) )
		{
			loadedAmount = 0;
			float total_amount = Singleton<GameState>.Instance.totalDigAmount;
			Singleton<GameState>.Instance.totalDigAmount += amountBeforeDump;
			
			// Each threshold unlocks exactly when the total crosses it, by comparing the old total
			// with the new one.
			if(total_amount < 5.0f && Singleton<GameState>.Instance.totalDigAmount >= 5.0f )
			{
				Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_1T_DIGGING);
			}
			if(total_amount < 50.0f && Singleton<GameState>.Instance.totalDigAmount >= 50.0f )
			{
				Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_10T_DIGGING);
			}
			if(total_amount < 500.0f && Singleton<GameState>.Instance.totalDigAmount >= 500.0f )
			{
				Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_100T_DIGGING);
			}
			if(total_amount < 5000.0f && Singleton<GameState>.Instance.totalDigAmount >= 5000.0f )
			{
				Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_1000T_DIGGING);
			}
			
			// -1 makes GetRelativeLoadedAmount fall back to the raw load.
			amountBeforeDump = -1;
			digState = DigState.NONE;
		}
		if(earthDrop)
			earthDrop.SetSandDropActive(false);
		
		GetDiggingProgress();
		CalculateDiggingCleanliness();
		
		yield return null;
	}
}
