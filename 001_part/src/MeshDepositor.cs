/*
 * Tracks the dirt in a truck bed and empties it onto the terrain when the bed is tipped past a
 * threshold angle. Update reads the unload point's holding angle and starts Deposit when a loaded
 * bed tips. Deposit credits the whole load to a DumpCounter found under the bed. BuildPile then
 * drains the load in steps, deforming the terrain mesh until the load runs out or the bed is
 * lowered. AddLoad fills the bed up to bedCapacity, and bedState is the flag that Update and
 * BuildPile share to start and stop a dump.
 */
using System.Collections;
using UnityEngine;

public class MeshDepositor : MeshManipulator
{
    [SerializeField]
    protected Transform unloadPoint;
    [SerializeField]
    protected Transform dirtSpawnPoint;
    [SerializeField]
    protected StartLoopStopScript sndLoad_StartLoopStop;

    [SerializeField]
    protected StartLoopStopScript sndUnload_StartLoopStop;

    [SerializeField]
    protected float dumpRadius = 0.8f;
    [SerializeField]
    public float startLoad = 0f;
    [SerializeField]
    protected  float startHeight = 0f;
    public float bedCapacity;

    private DirtLoadLayers layers;

    private DumpCounter dumpCounter;

    private BedState bedState = BedState.HOLDING;

    protected override void Awake()
    {
        // startLoad is clamped into the range 0 to bedCapacity, so bedCapacity must already hold
        // its inspector value here.
        loadedAmount = Mathf.Clamp(startLoad, 0, bedCapacity);
        AverageHeightInHolder = startHeight;
        layers = GetComponent<DirtLoadLayers>();

        if (layers)
            layers.Initialize(bedCapacity, startLoad);
    }

    protected override void Start()
    {
        base.Start();

        GameObject objUIRoot = GameObject.Find("UI Root");
        if (objUIRoot)
            objPopupDumpTruckIsFull = objUIRoot.transform.Find("Camera/PopupDumpTruckIsFull");
    }

    private Transform objPopupDumpTruckIsFull;

    private void Update()
    {
        if (unloadPoint)
        {
            float angle = GetHoldingAngle(unloadPoint);

            // Falling back below the angle sets HOLDING, and BuildPile's loop reads that flag to
            // stop early.
            if (angle > 1.7951958f)
            {
                // A load near zero, of either sign, counts as empty, so tipping an empty bed
                // starts no dump.
                if (loadedAmount > 0.01f || loadedAmount < -0.01f)
                {

                    // The state guard keeps a single Deposit/BuildPile pair running while the bed
                    // stays tipped.
                    if (bedState != BedState.DUMPING)
                    {
                        bedState = BedState.DUMPING;
                        StartCoroutine(Deposit());
                    }
                }
            }
            else
                bedState = BedState.HOLDING;
        }

        // The popup is only hidden here, once the load is at or below 90% of capacity; with
        // bedCapacity 10 it hides at a load of 9 or less.
        if (objPopupDumpTruckIsFull && loadedAmount <= bedCapacity * 0.9f)
        {
            objPopupDumpTruckIsFull.gameObject.SetActive(false);
        }
    }

    IEnumerator Deposit(bool buildPile = true)
    {
        if (earthDrop)
        {
            earthDrop.SetSandDropActive(true);
        }

        // The ray starts 20 units above the unload point and is 100 long, so it reaches 80 units
        // below it and returns every collider along the way.
        RaycastHit[] hits = Physics.RaycastAll(unloadPoint.transform.position + new Vector3(0, 20, 0), Vector3.down, 100);

        dumpCounter = null;
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject.GetComponent<DumpCounter>())
            {
                dumpCounter = hit.collider.gameObject.GetComponent<DumpCounter>();
                // The full current load is credited before any dirt leaves; BuildPile takes back
                // whatever is left if the dump is interrupted.
                hit.collider.gameObject.GetComponent<DumpCounter>().AddAmount(loadedAmount);
                break;
            }
        }

        if (buildPile)
            StartCoroutine(BuildPile());

        if (!buildPile) loadedAmount = 0;

        // When buildPile is true, the load is still full at this point, so this branch only clears
        // the layers for a bed that is nearly empty.
        if (layers && loadedAmount < 0.1f)
            layers.RemoveLayer(0, 0.2f);

        yield return null;
    }

    IEnumerator BuildPile()
    {
        yield return new WaitForSeconds(depositDelay);

        if(sndUnload_StartLoopStop)
        sndUnload_StartLoopStop.PlayStartAndLoop();

        while (true)
        {

            if (loadedAmount > 0.01f && bedState == BedState.DUMPING)
            {
                RaycastHit hitInfo;

                // If the ray misses the layerMask, the loop yields a frame and retries without
                // draining anything.
                if (Physics.Raycast(unloadPoint.position + new Vector3(0, 20, 0), -Vector3.up, out hitInfo, Mathf.Infinity, layerMask))
                {
                    // With a load of 4, a dumpRadius of 0.8 and a deltaTime of 0.02, the amount is
                    // 4 / 0.64 × 0.02 = 0.125.
                    float amount = loadedAmount / (dumpRadius * dumpRadius) * Time.deltaTime;

                    // Each step removes a share of the remaining load, so the amount keeps
                    // shrinking; this cutoff is what ends a dump that is never interrupted.
                    if (amount < 0.003f)
                        break;

                    if (dirtSpawnPoint)
                        Singleton<DirtPieceHandler>.Instance.SpawnAtPoint(dirtSpawnPoint.position + new Vector3(Random.insideUnitCircle.x, 0, Random.insideUnitCircle.x));

                    if (layers)
                        layers.RemoveLayer(loadedAmount, 0.2f);

                    Singleton<ParticleHandler>.Instance.PlaceDustParticles(hitInfo.point);


                    Singleton<MeshDeformer>.Instance.AddSoilJobRelative(hitInfo.point, 0.5f, amount, dumpRadius, AverageHeightInHolder, true, true);

                    // The load drops by the amount spread over the disc area: 0.125 × π × 0.64 ≈
                    // 0.251, which equals load × π × deltaTime.
                    loadedAmount -= (amount * (dumpRadius * dumpRadius * Mathf.PI));

                    // Progress updates are throttled by timing fields inherited from
                    // MeshManipulator.
                    if (Time.time > lastProgressUpdate + timeBetweenProgressUpdates)
                    {
                        GetDiggingProgress();
                    }

                    yield return new WaitForSeconds(0.08f);
                }

                yield return null;
            }
            else
                break;

        }

        // Only a dump that ran to completion clears the remainder; if the bed was lowered mid-dump
        // the leftover load stays in the bed and is taken back from the counter it was credited to.
        if (bedState == BedState.DUMPING)
        {
            loadedAmount = 0;
            amountBeforeDump = -1;
        }
        else if (dumpCounter)
            dumpCounter.AddAmount(-loadedAmount);

        bedState = BedState.HOLDING;

        if (earthDrop)
        {
            earthDrop.SetSandDropActive(false);
        }

        if (sndUnload_StartLoopStop)
            sndUnload_StartLoopStop.PlayEnd();
        Singleton<ResultCalculator>.Instance.GetDiggingProgress();

        // After either outcome, the loading bar shows the remaining fraction, which is 0 after a
        // dump that ran to completion.
        UpdateProgress("loading", loadedAmount / bedCapacity);

        yield return null;
    }

    public void AddLoad(float load, float heightInLoad)
    {

        // The average height is replaced by the newest value rather than blended with the old one.
        AverageHeightInHolder = heightInLoad;
        loadedAmount += load;
        if (loadedAmount >= bedCapacity)
        {
            loadedAmount = Mathf.Clamp(loadedAmount, 0, bedCapacity);
            Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_FULL_DUMP_LOAD);
            Debug.Log("Bed full");
        }
        UpdateProgress("loading", loadedAmount / bedCapacity);

        if (layers)
            layers.AddLayers(loadedAmount, heightInLoad);

        Debug.Log("Loading");

        {
            if (sndLoad_StartLoopStop)
            {
                if (!sndLoad_StartLoopStop.IsPlaying())
                    sndLoad_StartLoopStop.PlayStartAndLoop();
                if (sndLoad_StartLoopStop.IsPlaying())
                    sndLoad_StartLoopStop.PlayEndDelayed(1.2f);
            }
        }

        // The guard skips the division when bedCapacity is zero.
        if (bedCapacity > 0.0001f || bedCapacity < -0.0001f)
            Singleton<GameHandler>.Instance.CurrentTruckLoad = loadedAmount / bedCapacity;
    }

    public void LateUpdate()
    {
        if (bedCapacity > 0.0001f || bedCapacity < -0.0001f)
            Singleton<GameHandler>.Instance.CurrentTruckLoad = loadedAmount / bedCapacity;
    }

    public void SetLoadedAmount(float load, float timeBetweenLayers = -1)
    {
        // The new value is not clamped to bedCapacity.
        loadedAmount = load;

        if (!layers)
            return;

        // A positive interval removes layers down to the new load over time; otherwise all layers
        // are cleared, whatever the load.
        if (timeBetweenLayers > 0.00001f)
            layers.RemoveLayer(loadedAmount, timeBetweenLayers);
        else
            layers.RemoveAllLayers();
    }

    private enum BedState
    {
        DUMPING, HOLDING
    }

}
