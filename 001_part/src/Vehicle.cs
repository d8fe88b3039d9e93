/*
 * Base behaviour for a drivable machine. On Start it gathers its driver, camera rig, lights and
 * wheels, records the start poses of its sibling objects, and freezes its rigidbodies until it is
 * selected. GameHandler's static selection event then switches each vehicle on or off, and with it
 * the physics, engine, smoke, sounds, driver model and active mesh manipulator. While enabled,
 * Update keeps the centre of mass, exhaust smoke and rotation-input gate current, and resets the
 * machine if it falls far below its start height. SelectTool picks up or drops a tool, and
 * ResetToSafePosition restores the recorded poses and the terrain beneath.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Vehicle : Actor
{
    public enum VehicleTypes { Excavator, Dumper, Wheelloader, Bulldozer, Hauler, BackWheel }
    public VehicleTypes VehicleType;

    public enum MoveState { NONE, DRIVING, BREAKING }

    public bool CanRecieveInput { get; set; }
    /// <summary>
    /// Set true in Start, but Update recomputes it every frame while the component is enabled, so a
    /// write from elsewhere only lasts until the next Update.
    /// </summary>
    public bool CanRecieveRotationInput { get; set; }

    public bool CanMoveBed { get; set; }
    public bool IsGettingJointInput { get; set; }
    public bool IsGettingBucketInput { get; set; }
    public bool IsGettingBoomInput { get; set; }
    public bool IsGettingArmInput { get; set; }

    public bool IsGettingMovementInput { get; set; }
    public bool ShouldStop { get; set; }
    /// <summary>
    /// Read by Update: while this is true and bucket, boom or arm input is active, rotation input
    /// is blocked.
    /// </summary>
    public bool IsTouchingGroundWithBucket { get; set; }

    public GameObject driver;
    public GameObject camPivot;
    public GameObject firstPersonController;
    public Transform ToolTarget { get; set; }
    public Tool CurrentTool { get; set; }
    public string toolPrefix;

    /// <summary>
    /// World-space pose of one object, captured in Start. ResetToSafePosition writes pos and rot
    /// back onto t.
    /// </summary>
    protected struct StartTransform
    {
        public Transform t;
        public Vector3 pos;
        public Quaternion rot;
    }

    public Transform centerOfMass;
    public Transform lowestDiggingPoint;

    public bool HeadLightsEnabled { get; set; }
    public bool RearLightsEnabled { get; set; }
    public bool VehicleLocked { get; set; }

    [SerializeField] protected Collider vehicleSelectionTrigger;
    [SerializeField] protected DiggerAudioController audioController;
    [SerializeField] protected DynamicEngineController dynamicEngine;
    [SerializeField] protected StartLoopStopScript sndIdle_StartLoopStop, sndDrive_StartLoopStop;
    [SerializeField] protected AudioSource sndEnter, sndExit;
    [SerializeField] protected ExhaustSmokeController smokeController;
    [SerializeField] protected ExhaustSmokeController smokeController2;

    public string vehicleSize = "m";

    public float maxCameraDistance = -1;
    public float minCameraDistance = -1;
    /// <summary>
    /// World position of lowestDiggingPoint as it was in Start, or (0, -0.15, 0) when none is
    /// assigned. Because it is stored as a Vector3 value, later movement of that transform does not
    /// change it.
    /// </summary>
    public Vector3 LowestInitialDiggingPoint { get; set; }

    [SerializeField]
    protected List<WheelCollider> wheelColliders = new List<WheelCollider>();

    protected bool isWorking;
    protected float currentEngineActivity;

    public float CameraHeight { get; set; }

    /// <summary>
    /// Filled once in Start. It always gets at least one entry, because a parent has this object as
    /// a child. Update's index 0 relies on that.
    /// </summary>
    protected List<StartTransform> listStartTransforms = null;

    private List<GameObject> headLights = new List<GameObject>();
    private List<GameObject> rearLights = new List<GameObject>();

    /// <summary>
    /// The parent object when there is one, else this object. The searches for children,
    /// rigidbodies and colliders start here, so siblings of this object are included.
    /// </summary>
    private GameObject rootObject;

    protected override void Start()
    {
        CameraHeight = -1;

        CanRecieveInput = true;
        CanRecieveRotationInput = true;
        CanMoveBed = true;
        VehicleLocked = false;

        if (lowestDiggingPoint != null)
        {
            LowestInitialDiggingPoint = lowestDiggingPoint.position;
        }
        else
        {
            LowestInitialDiggingPoint = new Vector3(0, -0.15f, 0);
        }

        base.Start();
        // Every vehicle subscribes to this static event, so each one hears every selection and
        // decides in VehicleSelected whether it is the target. OnDestroy removes the handler.
        GameHandler.OnSelectedVehicle += VehicleSelected;

        rootObject = gameObject;
        if (gameObject.transform.parent && gameObject.transform.parent.gameObject)
        {
            rootObject = gameObject.transform.parent.gameObject;
        }

        // Inactive children are included. Because of the else-if chain, each transform fills at
        // most one role. The first MainCamera-tagged transform gives its parent as
        // firstPersonController, and the first named Driver fills driver when none is assigned.
        // Every Headlight- or Rearlight-tagged object is collected.
        var transforms = rootObject.GetComponentsInChildren<Transform>(true);
        foreach (var t in transforms)
        {
            if (t.tag == "MainCamera" && !firstPersonController)
            {
                firstPersonController = t.transform.parent.transform.gameObject;
            }
            else if (!driver && t.name == "Driver")
            {
                driver = t.gameObject;
            }
            else if (t.gameObject.tag == "Headlight")
            {
                headLights.Add(t.gameObject);
            }
            else if (t.gameObject.tag == "Rearlight")
            {
                rearLights.Add(t.gameObject);
            }
        }

        foreach (var wc in wheelColliders)
        {
            // Serialized wheel colliders go on the Wheel layer, which Update keeps from colliding
            // with the Terrain layer.
            wc.gameObject.layer = LayerMask.NameToLayer("Wheel");
        }

        #region StartTransform
        listStartTransforms = new List<StartTransform>();
        // With a parent, the pose of every child of that parent is recorded, this object included;
        // without one, only this object's pose is recorded. Example: a parent with children Body
        // and Bucket gives two entries, and Body's y becomes the reference for Update's fall
        // check.
        var p = transform.parent;

        if (p)
        {
            for (int i = 0; i < p.childCount; i++)
            {
                var tr = new StartTransform();
                tr.t = p.GetChild(i);
                tr.pos = tr.t.position;
                tr.rot = tr.t.rotation;

                listStartTransforms.Add(tr);
            }
        }
        else
        {
            var tr = new StartTransform();
            tr.t = transform;
            tr.pos = transform.position;
            tr.rot = transform.rotation;

            listStartTransforms.Add(tr);
        }
        #endregion

        // The driver model stays hidden until VehicleSelected shows it.
        if (driver) { driver.SetActive(false); }

        if (wheelColliders.Count == 0)
        {
            wheelColliders = new List<WheelCollider>(gameObject.transform.GetComponentsInChildren<WheelCollider>());
        }

        if (CurrentTool)
        {
            CurrentTool.GetComponent<MeshDigger>().enabled = enabled;
        }

        // The exhaust controller is searched for among the parent's children. Without a parent it
        // stays unset and Update skips the smoke step.
        if (!smokeController)
        {
            if (transform.parent)
            {
                smokeController = transform.parent.GetComponentInChildren<ExhaustSmokeController>();
            }
            else
            {
                Debug.Log("No transform.parent where to get smokeController or audioController");
            }
        }

        if (!audioController)
        {
            audioController = transform.GetComponentInChildren<DiggerAudioController>();
        }

        // A vehicle starts with its lights off and every rigidbody under rootObject kinematic, so
        // it does not move until selected.
        EnableHeadLights(false);
        EnableRearLights(false);
        MakeVehicleKinematic(true);
        TurnAntiJumpCollidersOnOff();
    }

    private void TurnAntiJumpCollidersOnOff()
    {
        // if this is a mission 8 or mission xl 4, antijump colliders should be used
        string name = Application.loadedLevelName;
        bool antijumpOn = name == "MISSION_M8" || name == "MISSION_XL4";

        // Only sphere colliders on objects named AntiJumpCollider are switched; in every other
        // scene they are turned off.
        SphereCollider[] vehicleColliders = gameObject.GetComponentsInChildren<SphereCollider>();
        foreach (var c in vehicleColliders)
        {
            if (c.gameObject.name == "AntiJumpCollider")
            {
                c.gameObject.SetActive(antijumpOn);
            }
        }
    }

    protected virtual void Update()
    {
        // Reapplied every frame. With no centerOfMass transform the centre goes to the rigidbody's
        // local origin, whereas SelectTool keeps the current value in that case.
        rigidbody.centerOfMass = centerOfMass != null ? centerOfMass.localPosition : Vector3.zero;

        float posy = transform.position.y;

        // Fall check against the first recorded start pose. Example: if that pose was at y = 5,
        // the vehicle is reset once its y drops below -95.
        if (posy < listStartTransforms[0].pos.y - 100)
        {
            ResetToSafePosition();
        }

        // A global physics setting, applied every frame, that lets wheel colliders pass through
        // terrain colliders.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Terrain"), LayerMask.NameToLayer("Wheel"), true);

        if (smokeController)
        {
            // Smoke power is engine activity plus the audio strain level. UpdatePower is called
            // only when this sum differs from the main controller's PowerController, and the
            // second controller takes the same value.
            var currentPower = currentEngineActivity;
            if (audioController)
            {
                currentPower += audioController.GetCurrentStrainLevel();
            }

            if (currentPower != smokeController.PowerController)
            {
                smokeController.UpdatePower(currentPower);
                if (smokeController2)
                {
                    smokeController2.UpdatePower(currentPower);
                }
            }
        }

        /// decrease isWorking
        if (rigidbody.velocity.magnitude < 0.01f)
        {
            if (rigidbody.velocity.magnitude > -0.01f)
            {
                isWorking = false;
            }
        }

        // Rotation is blocked only while bucket, boom or arm input is active and the bucket
        // touches the ground; otherwise it is allowed again each frame.
        if (IsGettingBucketInput || IsGettingBoomInput || IsGettingArmInput)
        {
            CanRecieveRotationInput = !IsTouchingGroundWithBucket;
        }
        else
        {
            CanRecieveRotationInput = true;
        }
    }

    protected virtual void LateUpdate()
    {
        // Runs after every Update, so IsGettingMovementInput is true only in the frame in which
        // something sets it.
        IsGettingMovementInput = false;
    }

    /// <summary>
    /// Keeps a carried tool's MeshDigger in step with this component's enabled flag, as Start and
    /// OnDisable also do.
    /// </summary>
    void OnEnable()
    {
        if (CurrentTool)
        {
            CurrentTool.GetComponent<MeshDigger>().enabled = enabled;
        }
    }

    void OnDisable()
    {
        if (CurrentTool)
        {
            CurrentTool.GetComponent<MeshDigger>().enabled = enabled;
        }
    }

    private void MakeVehicleKinematic(bool kinematic)
    {
        // Inactive children are included, so every rigidbody under rootObject switches together.
        var rigidBodies = rootObject.GetComponentsInChildren<Rigidbody>(true);
        foreach (var b in rigidBodies)
        {
            b.isKinematic = kinematic;
        }
    }

    /// <summary>
    /// Called on every vehicle for each selection, and enabled becomes true only on the selected
    /// one. wasActive marks the vehicle being left (on before, off now), so the ignition-off and
    /// smoke reset below run only for that vehicle.
    /// </summary>
    private void VehicleSelected(GameObject selectedVehicle)
    {
        var wasActive = enabled;
        enabled = selectedVehicle == this.gameObject;
        if (!enabled)
        {
            EnableHeadLights(false);
            EnableRearLights(false);
        }

        // The trigger is looked up by child name once and then cached. It is enabled exactly when
        // this vehicle is not the selected one.
        if (!vehicleSelectionTrigger && gameObject.transform.FindChild("VehicleSelectionTrigger"))
        {
            vehicleSelectionTrigger = gameObject.transform.FindChild("VehicleSelectionTrigger").GetComponent<BoxCollider>();
        }

        if (vehicleSelectionTrigger)
        {
            vehicleSelectionTrigger.enabled = !enabled;
        }

        if (driver)
        {
            driver.SetActive(enabled);
            SetCorrectDriver();
        }

        // Unselected vehicles go kinematic, so only the selected one is simulated.
        MakeVehicleKinematic(!enabled);

        if (dynamicEngine)
        {
            if (enabled)
            {
                // The selected vehicle gets ignition on and smoke power 3. Ignition off and smoke
                // 0 happen only for the vehicle that was active, so vehicles that stay idle are
                // untouched.
                dynamicEngine.IgnitionOn();
                if (smokeController)
                {
                    smokeController.UpdatePower(3f);
                }
            }
            else if (wasActive)
            {
                dynamicEngine.IgnitionOff();
                if (smokeController)
                {
                    smokeController.UpdatePower(0f);
                }
            }
        }

        if (enabled)
        {
            if (sndEnter != null)
            {
                sndEnter.Play();
            }
            if (sndIdle_StartLoopStop)
            {
                sndIdle_StartLoopStop.PlayStartAndLoop();
            }
        }
        else
        {
            // Reached by every vehicle that is not selected, not only the one just left. The idle
            // loop ends with its stop part only if it is playing.
            if (sndExit != null)
            {
                sndExit.Play();
            }
            if (sndDrive_StartLoopStop)
            {
                sndDrive_StartLoopStop.Stop();
            }

            if (sndIdle_StartLoopStop && sndIdle_StartLoopStop.IsPlaying())
            {
                sndIdle_StartLoopStop.PlayEnd();
            }
        }

        // Skipped for vehicles not involved in the change; only the new vehicle sets the current
        // manipulator, so the one left does not overwrite it. A carried tool's manipulator wins
        // over the vehicle's own.
        if (wasActive || enabled)
        {
            MeshManipulator meshMan = null;

            if (GetComponent<MeshManipulator>())
            {
                meshMan = GetComponent<MeshManipulator>();
                meshMan.enabled = enabled;
            }

            // Both the vehicle's manipulator and the tool's manipulator take the new enabled
            // state, even though only one of them is stored.
            if (CurrentTool)
            {
                meshMan = CurrentTool.GetComponent<MeshManipulator>();
                meshMan.enabled = enabled;
            }

            if (enabled)
            {
                GameHandler.Instance.CurrentMeshManipulator = meshMan;
            }
        }
    }
    
    /// <summary>
    /// Toggles every Headlight-tagged object collected in Start and records the state.
    /// </summary>
    public void EnableHeadLights(bool enable)
    {
        foreach (var light in headLights)
        {
            light.SetActive(enable);
        }

        HeadLightsEnabled = enable;
    }

    public void EnableRearLights(bool enable)
    {
        foreach (var light in rearLights)
        {
            light.SetActive(enable);
        }

        RearLightsEnabled = enable;
    }

    /// <summary>
    /// Update also clears isWorking whenever the rigidbody's speed falls below 0.01.
    /// </summary>
    public void SetVehicleWorking(bool working)
    {
        //Set vehicle to working state (udpates smoke level)
        isWorking = working;
    }

    public GameObject GetFirstPersonController()
    {
        return firstPersonController;
    }

    /// <summary>
    /// Resets every tool except the one carried, returns the other recorded transforms to their
    /// start poses, then resets the terrain under the machine.
    /// </summary>
    public void ResetToSafePosition()
    {
        //Reset all tools
        var tools = GameObject.FindGameObjectsWithTag("Tool");

        // Tools are found scene-wide by tag. Each one except the carried tool is reset if it has a
        // ResetTools component; the others are skipped.
        foreach (var t in tools)
        {
            if (!CurrentTool || t != CurrentTool.gameObject)
            {
                var resetToolScript = t.GetComponent<ResetTools>();

                if (resetToolScript)
                {
                    resetToolScript.ResetTool();
                }
            }
        }

        //Move machines to default position
        foreach (var start in listStartTransforms)
        {
            // A carried tool that started beside the machine stays on its coupler.
            if (CurrentTool && start.t == CurrentTool.transform)
            {
                continue;
            }
            start.t.position = start.pos;
            start.t.rotation = start.rot;
        }

        // make a bounding box on dig area under the machine
        bool first = false;
        // Union of the world bounds of every non-trigger collider under rootObject, taken after
        // the poses are restored so it covers the reset position. Example: bounds spanning x 2..6
        // and z -1..3 give ResetArea (2, 6, -1, 3), packed as min x, max x, min z, max z. If there
        // are no such colliders, the box stays the zero-size default at the origin.
        Bounds b = new Bounds();
        Collider[] colliders = rootObject.GetComponentsInChildren<Collider>();
        foreach (var col in colliders)
        {
            if (!col.isTrigger)
            {
                if (!first)
                {
                    b = col.bounds;
                    first = true;
                }
                else
                {
                    b.Encapsulate(col.bounds);
                }
            }
        }
        MeshDeformer.Instance.ResetArea(new Vector4(b.min.x, b.max.x, b.min.z, b.max.z));
    }

    /// <summary>
    /// A null tool means drop the carried one; any other tool means pick it up. Returns true only
    /// when a tool is picked up, so any drop, successful or not, returns false.
    /// </summary>
    public bool SelectTool(Tool tool, Transform target)
    {
        var ret = false;
        if (!tool) //Try to drop tool
        {
            if (CurrentTool && toolPrefix != string.Empty)
            {
                // A drop needs a DigArea hit below the tool whose transform y is under the tool's
                // y plus 0.5. Example: a tool at y 2 over a dig area placed at y 1.2 qualifies
                // (1.2 < 2.5); one placed at y 2.7 does not.
                var hits = Physics.RaycastAll(CurrentTool.transform.position, Vector3.down);
                var overDigArea = false;

                foreach (var hit in hits)
                {

                    if (hit.collider.tag == "DigArea")
                    {
                        if (hit.collider.transform.position.y < CurrentTool.transform.position.y + 0.5f)
                        {
                            overDigArea = true;
                            break;
                        }
                    }
                }

                if (overDigArea)
                {
                    if (!CurrentTool.ReleaseTool())
                    {
                        //Tool not released, don't change current tool
                        return false;
                    }
                    CurrentTool = null;
                    // The dropped tool's manipulator is switched off unless alwaysAttached is set,
                    // and the current manipulator is cleared either way.
                    if (!GameHandler.Instance.CurrentMeshManipulator.alwaysAttached)
                    {
                        GameHandler.Instance.CurrentMeshManipulator.enabled = false;
                    }

                    GameHandler.Instance.CurrentMeshManipulator = null;
                }
                else
                {
                    Debug.Log("Cannot drop tool outside DigArea");
                }
            }
        }
        else if (toolPrefix != string.Empty && tool.name.Contains(toolPrefix) && CurrentTool == null) //Try to carry other tool
        {
            // A pickup needs a non-empty prefix contained in the tool's name and no tool already
            // carried. The tool is fastened at the target's MAIN point, and its MeshDigger becomes
            // the current manipulator, enabled only if this vehicle is.
            tool.FastenTool(target, PointType.MAIN);
            CurrentTool = tool;

            GameHandler.Instance.CurrentMeshManipulator = CurrentTool.GetComponent<MeshDigger>();
            CurrentTool.GetComponent<MeshDigger>().enabled = enabled;

            ret = true;
        }

        // Reapplies the configured centre of mass after the tool change; with no centerOfMass
        // transform, the rigidbody's current value is kept.
        rigidbody.centerOfMass = (centerOfMass != null ? centerOfMass.localPosition : rigidbody.centerOfMass);

        return ret;
    }

    /// <summary>
    /// Hides both driver models, then shows one and sets its first child's material according to
    /// GameState.photoNum. Example: photoNum 8 shows Female with FemaleWorker_Black, and 1, 3, 7 or
    /// 9 show Male with MaleWorker_White. Values not listed, such as 0 or 13, leave both models
    /// hidden.
    /// </summary>
    private void SetCorrectDriver()
    {
        var f = driver.transform.FindChild("Female");
        var m = driver.transform.FindChild("Male");

        var female = f ? f.gameObject : null;
        var male = m ? m.gameObject : null;

        if (female) { female.SetActive(false); }
        if (male) { male.SetActive(false); }

        switch (GameState.Instance.photoNum)
        {
            case 8:
                if (female)
                {
                    female.SetActive(true);
                    var render = female.transform.GetChild(0).renderer;
                    if (render){ render.material = Resources.Load<Material>("Characters_workers/Materials/FemaleWorker_Black"); }
                }
                break;
            case 5:
                if (male)
                {
                    male.SetActive(true);
                    var render = male.transform.GetChild(0).renderer;
                    if (render) { render.material = Resources.Load<Material>("Characters_workers/Materials/MaleWorker_Black"); }
                }
                break;
            case 2:
            case 4:
            case 6:
            case 12:
                if (female)
                {
                    female.SetActive(true);
                    var render = female.transform.GetChild(0).renderer;
                    if (render) { render.material = Resources.Load<Material>("Characters_workers/Materials/FemaleWorker_White"); }
                }
                break;
            case 1:
            case 3:
            case 7:
            case 9:
                if (male)
                {
                    male.SetActive(true);
                    var render = male.transform.GetChild(0).renderer;
                    if (render) { render.material = Resources.Load<Material>("Characters_workers/Materials/MaleWorker_White"); }
                }
                break;
            case 10:
                if (female)
                {
                    female.SetActive(true);
                    var render = female.transform.GetChild(0).renderer;
                    if (render) { render.material = Resources.Load<Material>("Characters_workers/Materials/FemaleWorker_Asian"); }
                }
                break;
            case 11:
                if (male)
                {
                    male.SetActive(true);
                    var render = male.transform.GetChild(0).renderer;
                    if (render) { render.material = Resources.Load<Material>("Characters_workers/Materials/MaleWorker_Asian"); }
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// A hit plays the scene's collision sound for what was hit, chosen by its name and mass.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        // FXHandlerScript is looked up on every collision. Only the first contact's point and
        // normal are passed, and the mass is 0 when the other object has no rigidbody.
        var fx = FindObjectOfType<FXHandlerScript>();
        if (fx)
        {
            var contact = collision.contacts[0];
            fx.DoCollisionEffect(collision.gameObject.name, contact.point, contact.normal, collision.rigidbody ? collision.rigidbody.mass : 0f, collision.relativeVelocity.magnitude);
        }
    }

    void OnDestroy()
    {
        // Removes the handler so the static event no longer calls into this destroyed vehicle.
        GameHandler.OnSelectedVehicle -= VehicleSelected;
    }

}
