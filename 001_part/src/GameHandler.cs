using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play state shared by the machines, the input and the GUI: the current actor (the walking
/// player or the vehicle driven), the control scheme, the dig area in use and the bucket and
/// truck loads. Selections and changes are announced through the static events.
/// </summary>
public class GameHandler : Singleton<GameHandler>
{
    public delegate void GameHandlerEventHandler(GameObject vehicle);

    public delegate void GameHandlerControlSchemeEventHandler(ControlScheme scheme);

    public delegate void GameHandlerDigAreaEventHandler(DigArea digArea);

    public static event GameHandlerEventHandler OnSelectedVehicle;

    public static event GameHandlerControlSchemeEventHandler OnControlSchemeChanged;

    public static event GameHandlerDigAreaEventHandler OnDigAreaChanged;

    public ControlScheme selectedControlScheme;

    public ControlScheme selectedControlSchemeXBOX = ControlScheme.XBOX_CONTROLLER_TOGGLE;

    public bool bucketMoveable = true;

    public bool ShovelMoved;

    public bool sand;

    public bool useDirt = true;

    public bool useMouseDigger;

    private ControlScheme scheme;

    private GameObject currentActor;

    private GameObject player;

    private DigArea currentDigArea;

    private DigArea announcedDigArea;

    public MeshManipulator CurrentMeshManipulator { get; set; }

    public float CurrentBucketLoad { get; set; }

    public float CurrentTruckLoad { get; set; }

    public ControlScheme controlScheme
    {
        get
        {
            return this.scheme;
        }
        set
        {
            if (this.scheme != value)
            {
                this.scheme = value;
                if (GameHandler.OnControlSchemeChanged != null)
                {
                    GameHandler.OnControlSchemeChanged(value);
                }
            }
        }
    }

    public bool CursorIsLocked
    {
        get
        {
            return Screen.lockCursor;
        }
        set
        {
            Screen.lockCursor = value;
        }
    }

    /// <summary>
    /// The walking player that StartUpMustHave spawns, found by its tag and kept: while a vehicle
    /// is driven the player object is inactive, where a tag search no longer sees it.
    /// </summary>
    public GameObject Player
    {
        get
        {
            if (!this.player)
            {
                this.player = GameObject.FindGameObjectWithTag("Player");
            }
            return this.player;
        }
    }

    /// <summary>
    /// Until a vehicle is chosen, the actor is the player on foot.
    /// </summary>
    public GameObject GetCurrentActor()
    {
        if (!this.currentActor)
        {
            this.currentActor = this.Player;
        }
        return this.currentActor;
    }

    /// <summary>
    /// Choosing the actor already in control does nothing. Back on foot, the player stands at the
    /// entrance of the vehicle it left.
    /// </summary>
    public void SetCurrentActor(GameObject actor)
    {
        GameObject player = this.Player;
        if (!actor || actor == this.GetCurrentActor())
        {
            return;
        }
        this.currentActor = actor;
        if (actor == player && player.GetComponent<Actor>())
        {
            player.GetComponent<Actor>().SpawnPlayerAtLastEntrance();
        }
        if (GameHandler.OnSelectedVehicle != null)
        {
            GameHandler.OnSelectedVehicle(actor);
        }
    }

    /// <summary>
    /// The next machine tagged "Vehicle" after the current actor is entered; on foot, the first
    /// one. It is entered through its selection trigger, as with Enter: a locked machine is
    /// refused and the player will get out beside it. Nothing is entered while the walking
    /// player may not enter.
    /// </summary>
    public void ToggleVehicles()
    {
        Actor walker = this.Player ? this.Player.GetComponent<Actor>() : null;
        if (!walker || !walker.AllowedToEnter)
        {
            return;
        }
        List<GameObject> vehicles = new List<GameObject>();
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Vehicle"))
        {
            if (go.GetComponent<Vehicle>())
            {
                vehicles.Add(go);
            }
        }
        if (vehicles.Count > 0)
        {
            vehicles[(vehicles.IndexOf(this.GetCurrentActor()) + 1) % vehicles.Count].GetComponentInChildren<VehicleSelectionTrigger>().EnterVehicle(walker);
        }
    }

    /// <summary>
    /// The driven machine's head and rear lights go on or off together.
    /// </summary>
    public void ToggleVehicleLights()
    {
        GameObject actor = this.GetCurrentActor();
        Vehicle vehicle = actor ? actor.GetComponent<Vehicle>() : null;
        if (vehicle)
        {
            bool enable = !vehicle.HeadLightsEnabled;
            vehicle.EnableHeadLights(enable);
            vehicle.EnableRearLights(enable);
        }
    }

    public DigArea CurrentDigArea
    {
        get
        {
            if (!this.currentDigArea)
            {
                this.currentDigArea = this.FindClosestDigArea();
            }
            return this.currentDigArea;
        }
    }

    /// <summary>
    /// The dig area whose soil map lies nearest the current actor on the ground plane, or the
    /// first one found when there is no actor.
    /// </summary>
    public DigArea FindClosestDigArea()
    {
        DigArea closest = null;
        float closestDistance = float.MaxValue;
        GameObject actor = this.GetCurrentActor();
        foreach (DigArea area in FindObjectsOfType<DigArea>())
        {
            float distance = 0f;
            if (actor)
            {
                DigAreaData data = area.GetDigAreaData();
                Vector3 position = actor.transform.position;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, data.boundsMin.x, data.boundsMax.x), position.y, Mathf.Clamp(position.z, data.boundsMin.z, data.boundsMax.z));
                distance = (nearest - position).sqrMagnitude;
            }
            if (distance < closestDistance)
            {
                closest = area;
                closestDistance = distance;
            }
        }
        return closest;
    }

    /// <summary>
    /// The dig area follows the actor. A change is announced from here, after the Start of every
    /// object of the frame, so the restrictions that subscribe in Start hear the first one.
    /// </summary>
    private void Update()
    {
        this.currentDigArea = this.FindClosestDigArea();
        if (this.currentDigArea != this.announcedDigArea)
        {
            this.announcedDigArea = this.currentDigArea;
            if (GameHandler.OnDigAreaChanged != null)
            {
                GameHandler.OnDigAreaChanged(this.currentDigArea);
            }
        }
    }
}
