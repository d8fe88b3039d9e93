/*
 * Spawns the test vehicle for a weight class and picks which vehicle the player controls. A
 * controller instance reads the class from a TransferObject's VehicleSpawnerTestDrive, or else
 * from the scene name. It then calls Spawn on each non-controller instance beneath it, which
 * instantiates its prefab for that class and removes itself. Start then looks for a
 * "Vehicle"-tagged object whose name fits vehicleType, and Update passes that object to
 * GameHandler once.
 */
using UnityEngine;

public class SpawnTestVehicles : MonoBehaviour
{
    public enum size { XS, S, M, L, XL };
    public bool Controller = true;
    public size VehicleSize = size.M;
    /// <summary>
    /// Prefabs are indexed in size order, XS at 0 up to XL at 4. Spawn needs at least five entries,
    /// and a null slot spawns nothing.
    /// </summary>
    public GameObject[] VehicalBasedOnWeightClass;

    private VehicleSpawnerTestDrive sc;
    private GameObject currentActor;
    private bool shouldSetCurrentActor;
    private VehicleType vehicleType;

    void Awake()
    {
        if (Controller)
        {
            GameObject TransferObject = GameObject.Find("TransferObject");
            if (TransferObject)
            {
                sc = TransferObject.GetComponent<VehicleSpawnerTestDrive>();
                VehicleSize = sc.VehicleSize;
                // Destroy takes effect at the end of the frame, so sc can still be read on the
                // next line.
                Destroy(sc.gameObject);
                vehicleType = sc.vehicleType;
            }
            else
            {
                // On this path vehicleType is never set. The checks run in order, so a later match
                // wins: a name containing both Highway and GravelPit gives XL, and a name with no
                // match keeps the inspector value.
                string Name = Application.loadedLevelName;
                if (Name.Contains("Suburbs"))
                    VehicleSize = size.S;
                if (Name.Contains("Industrial"))
                    VehicleSize = size.M;
                if (Name.Contains("Highway"))
                    VehicleSize = size.L;
                if (Name.Contains("GravelPit"))
                    VehicleSize = size.XL;
            }

            // The result includes this component too; the Controller check skips it and any other
            // controller.
            SpawnTestVehicles[] spawnTestVehicles = gameObject.GetComponentsInChildren<SpawnTestVehicles>();
            foreach (SpawnTestVehicles vehicle in spawnTestVehicles)
            {
                if (!vehicle.Controller)
                    vehicle.Spawn(VehicleSize);
            }
        }
    }

    void Start()
    {
        GameObject[] allVehicles = GameObject.FindGameObjectsWithTag("Vehicle");
        foreach (GameObject currentVehicle in allVehicles)
        {
            // Bulldozers are matched case-sensitively on the object's own name only; the other
            // types are matched lower-cased on the object or its parent.
            switch (vehicleType)
            {
                case VehicleType.BULLDOZER:
                    if (currentVehicle.name.Contains("dozer"))
                        currentActor = currentVehicle;
                    break;
                case VehicleType.EXCAVATOR:
                    if (currentVehicle.name.ToLower().Contains("excavator_root") ||
                        (currentVehicle.transform.parent && currentVehicle.transform.parent.name.ToLower().Contains("excavator_root")))
                        currentActor = currentVehicle;
                    break;
                case VehicleType.EXCAVATOR_FORWARD:
                    if (currentVehicle.name.ToLower().Contains("excavator_forward") ||
                        (currentVehicle.transform.parent && currentVehicle.transform.parent.name.ToLower().Contains("excavator_forward")))
                        currentActor = currentVehicle;
                    break;
                case VehicleType.HAULTRUCK:
                    if (currentVehicle.name.ToLower().Contains("haul") ||
                        (currentVehicle.transform.parent && currentVehicle.transform.parent.name.ToLower().Contains("haul")))
                    {
                        currentActor = currentVehicle;
                    }
                    break;
                case VehicleType.WHEELLOADER:
                    if (currentVehicle.name.ToLower().Contains("loader") ||
                        (currentVehicle.transform.parent && currentVehicle.transform.parent.name.ToLower().Contains("loader")))
                        currentActor = currentVehicle;
                    break;
            }
            // Stops at the first match, so when there are several candidates the one found first
            // wins.
            if (currentActor)
                break;
        }
        // The actor is handed to GameHandler in Update rather than here.
        if (currentActor)
            shouldSetCurrentActor = true;
    }

    void Update()
    {
        if (shouldSetCurrentActor)
        {
            shouldSetCurrentActor = false;
            // Checked again because the object may have been destroyed since Start.
            if (currentActor)
                Singleton<GameHandler>.Instance.SetCurrentActor(currentActor);
        }
    }

    void Spawn(size WeightClass)
    {
        VehicleSize = WeightClass;
        switch (VehicleSize)
        {
            case size.XS:
                if (VehicalBasedOnWeightClass[0] != null)
                    Instantiate(VehicalBasedOnWeightClass[0], transform.position, transform.rotation);
                break;
            case size.S:
                if (VehicalBasedOnWeightClass[1] != null)
                    Instantiate(VehicalBasedOnWeightClass[1], transform.position, transform.rotation);
                break;
            case size.M:
                if (VehicalBasedOnWeightClass[2] != null)
                    Instantiate(VehicalBasedOnWeightClass[2], transform.position, transform.rotation);
                break;
            case size.L:
                if (VehicalBasedOnWeightClass[3] != null)
                    Instantiate(VehicalBasedOnWeightClass[3], transform.position, transform.rotation);
                break;
            case size.XL:
                if (VehicalBasedOnWeightClass[4] != null)
                    Instantiate(VehicalBasedOnWeightClass[4], transform.position, transform.rotation);
                break;
            default:
                if (VehicalBasedOnWeightClass[0] != null)
                    Instantiate(VehicalBasedOnWeightClass[0], transform.position, transform.rotation);
                break;
        }
        // The spawn marker is removed even when nothing was instantiated.
        Destroy(gameObject);
    }
}
