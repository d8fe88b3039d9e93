/*
 * At Start, spawns nbChildren copies of the source prefabs in a column above the spawner. Each
 * copy gets a random horizontal offset within spawnRadius, a random rotation and a random extra
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class RockSpawner : MonoBehaviour
{
    [SerializeField]
    private float spawnRadius;
    [SerializeField]
    private float randomSizeFactor;
    [SerializeField]
    private List<GameObject> sourceObjects;
    [SerializeField]
    private int nbChildren;
        
    private void Start()
    {
        Init();
    }

    private void Init()
    {              
        for (int i = 0; i < nbChildren; ++i)
        {
            // The prefabs are used in turn, e.g. 3 sources and 7 children give 0, 1, 2, 0, 1, 2,
            // 0.
            int id = i%sourceObjects.Count;

            Vector3 pos = transform.position;

            // Each child starts 2 units higher than the one before: the first at +2 and the second
            // at +4.
            pos.y += 2*(i+1);

            Vector2 rndOffset = Random.insideUnitCircle * spawnRadius;
            print("_rndOffset:" + rndOffset);
            pos.x += rndOffset.x;
            pos.z += rndOffset.y;
            
            // A null entry skips that child, and the loop goes on with the next index.
            if (sourceObjects[id] != null)
            {
                GameObject child = (GameObject)Instantiate(sourceObjects[id], pos, Random.rotation);

                // Absolute components of a unit vector, times a random factor and
                // randomSizeFactor, are added to the scale, so each axis grows by at most
                // randomSizeFactor and never shrinks.
                Vector3 tmpRndSize = Random.onUnitSphere;
                tmpRndSize.x = Mathf.Abs(tmpRndSize.x);
                tmpRndSize.y = Mathf.Abs(tmpRndSize.y);
                tmpRndSize.z = Mathf.Abs(tmpRndSize.z);
                child.transform.localScale += tmpRndSize * Random.Range(0.0f, 1.0f) * randomSizeFactor;
                child.name = "barrel_" + sourceObjects[id].name + "_" + i;
            }
            else
                Debug.Log("sourceObjects[_sourceId] is NULL. _sourceId: " + id);
        }
    }
}
