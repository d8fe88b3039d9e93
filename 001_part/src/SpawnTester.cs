/*
 * Creates the assigned vehicle prefab on Awake and moves it to a fixed world position.
 */
using UnityEngine;

public class SpawnTester : MonoBehaviour
{

    public GameObject vehicleToSpawn;
    void Awake()
    {
        GameObject spawnedVehicle = (GameObject)Instantiate(vehicleToSpawn);
		spawnedVehicle.transform.position = new Vector3(-9F,0F,-16F);
    }

}
