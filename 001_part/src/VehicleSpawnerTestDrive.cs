/*
 * Holds the inspector settings for a test-drive spawner: vehicle type, unlock flag and size.
 */
using UnityEngine;

public class VehicleSpawnerTestDrive : MonoBehaviour {

    public VehicleType vehicleType;
	public bool UnlockAll;
	public SpawnTestVehicles.size VehicleSize = SpawnTestVehicles.size.M;

}
