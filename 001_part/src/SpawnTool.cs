/*
 * Instantiates the assigned tool at this marker's position and rotation, then destroys the marker.
 */
using UnityEngine;

public class SpawnTool : MonoBehaviour {

    public GameObject ToolToSpawn;
    void Awake()
    {
        if (ToolToSpawn != null)
            Instantiate(ToolToSpawn, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
