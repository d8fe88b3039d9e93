/*
 * Trigger volume beside a vehicle that offers entry to a Player-tagged Actor and, when asked,
 * hands control to the vehicle.
 */
using UnityEngine;

public class VehicleSelectionTrigger : MonoBehaviour
{
    public Vehicle vehicle;
     
    private Transform spawnTransform;
    private Actor ThePlayer;

    void Start()
    {
        // Searches the parent's descendants; if several are named FirstPersonSpawn, the last one
        // found is kept.
        var transforms = transform.parent.transform.GetComponentsInChildren<Transform>();
       
        foreach (var t in transforms)
        {
            if (t.gameObject.name == "FirstPersonSpawn")
            {
                spawnTransform = t;
            }
        }

        if (spawnTransform == null)
        {
            Debug.Log("No actor spawn transform found");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && other.gameObject.GetComponent<Actor>())
        {
            ThePlayer = other.gameObject.GetComponent<Actor>();            
            ThePlayer.SendEnterMsg(this);            
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            ThePlayer.SendEnterMsg(null);            
        }
    }

    /// <summary>
    /// Falls back to the parent's Vehicle if none is set. A locked vehicle ignores the request;
    /// otherwise the actor gets the spawn transform and the vehicle's object becomes the current
    /// actor.
    /// </summary>
    public void EnterVehicle(Actor otherScript)
    {
        GameObject go = null;
        
        if (vehicle)
        {
            go = vehicle.gameObject;
        }
        else
        {
            go = transform.parent.gameObject;
            vehicle = go.GetComponent<Vehicle>();
        }

        if (vehicle && vehicle.VehicleLocked)
        {
            return;
        }

        otherScript.SpawnTransform = spawnTransform; 
        GameHandler.Instance.SetCurrentActor(go);
    }
}
