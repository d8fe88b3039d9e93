using UnityEngine;

[AddComponentMenu("NestedPrefabSample/NestedPrefabSampleSpawner")]
public class NestedPrefabSampleSpawner : MonoBehaviour
{
    // Prefab to be spawned
    public GameObject prefabToSpawn;

	// Update is called once per frame
	void Update ()
    {
        // Rumtime instantiate of prefabToSpawn via mouse click
        if (Input.GetMouseButtonUp(0))
        {
            // Spawns on mouse release, not on press, once per click at this object's position and
            // rotation.
            HierarchicalPrefabUtility.Instantiate(prefabToSpawn,
                transform.position, transform.rotation);
        }
	}
}
