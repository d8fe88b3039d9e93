/*
 * Digs, raises, flattens, smooths and paints terrain chunk meshes over time through queued jobs
 * that run on each physics step. Binding a dig area caches every chunk's vertex and color arrays
 * and builds a grid over the area's XZ bounds, where each cell lists references to the vertices
 * inside it, so a job only visits cells near its position. The Add methods fill pooled SoilJob and
 * SmoothJob records; PerformJobs ages them, edits the cached arrays, writes changed chunks back to
 * their meshes and queues collider rebuilds, which LateUpdate performs one per frame. The caches,
 * job lists and rebuild queue are shared by all of these, so SetDigArea must have run before any
 * job can act.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

public class MeshDeformer : Singleton<MeshDeformer>
{
  /// <summary>
  /// Built once in Initialize from trackPaintVertexColorValue as the red channel, so later changes
  /// to the public value do not reach new paint jobs.
  /// </summary>
  Color trackPaintVertexColor;

  public float trackPaintVertexColorValue = 0.5f;

  protected MeshDeformer()
  {
    // Guarantee this will be always a singleton only - can't use the constructor!
  }

  /// <summary>
  /// Largest absolute height written in the soil-map cell being processed; PerformJobs resets it
  /// for each cell.
  /// </summary>
  float largestHeight = 0f;

  public Vector3 Axis { get; set; }

  /// <summary>
  /// Running sum of depths read back from vertex red channels by NORMAL and SHOVEL jobs; divided by
  /// numberOfHeightValues it becomes AverageHeightInHolder, and both are zeroed in steps without
  /// such an update.
  /// </summary>
  private float totalHeightValue;
  private int numberOfHeightValues;

  /// <summary>
  /// Subscribes to dig-area changes, then binds the closest dig area right away; OnDestroy removes
  /// the subscription.
  /// </summary>
  protected override void Start()
  {
    GameHandler.OnDigAreaChanged += OnDigAreaChanged;
    Initialize();
  }



  /// <summary>
  /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the per-second rates in the jobs
  /// advance by that step.
  /// </summary>
  private void FixedUpdate()
  {
    PerformJobs();
  }

  #region HELPER_METHODS

  /// <summary>
  /// These per-chunk arrays are parallel and indexed in the order FindGameObjectsWithTag returned
  /// the chunks; VertexRef.meshFilterIdx and the collider queue use the same indexes.
  /// </summary>
  public MeshFilter[] terrainChunkMeshFilters;
  /// <summary>
  /// Copies of each mesh's colors; jobs edit them in place, and the mesh only changes when
  /// PerformJobs assigns them back.
  /// </summary>
  public Color[][] terrainChunkMeshColors;
  /// <summary>
  /// Copies of each mesh's vertices; edits show only after assignment to mesh.vertices, so every
  /// write path must assign them back.
  /// </summary>
  public Vector3[][] terrainChunkMeshVertices;
  private GameObject[] terrainChunks;
  /// <summary>
  /// Average height of the vertices changed in the latest cell for each chunk; EVEN jobs flatten
  /// toward this value.
  /// </summary>
  private float[] terrainChunkMeshAvg;
  private MeshCollider[] terrainChunkColliders;

  // Soil map is defined for x- and z-components only.
  // Its purpose is to get vertices of the mesh quickly by index.
  // Each vertex in the array contains a vertexref -object that points
  // to the correct mesh and vertex.
  private int soilMapRes = 1;
  /// <summary>
  /// Cell counts are truncated: with bounds from 0 to 50.7 and resolution 1, there are 50 cells in
  /// X, and a vertex at x = 50.5 gets index 50 and is left out of the grid.
  /// </summary>
  public int soilmapXsz, soilmapZsz;
  /// <summary>
  /// Each cell holds references to every vertex whose XZ position falls in it, and one cell may mix
  /// vertices from several chunks.
  /// </summary>
  public List<VertexRef>[,] soilMap;
  private DigArea digArea;
  private Vector3 smboundsmin, smboundsmax;




  void Initialize()
  {
    trackPaintVertexColor = new Color(trackPaintVertexColorValue, 1f, 1f, 1f);
    // SetDigArea compares against the current area, so this call builds the caches only when
    // digArea is still unset.
    SetDigArea(GameHandler.Instance.FindClosestDigArea());
  }

  void OnLevelWasLoaded(int level)
  {
    // Clearing digArea first makes the SetDigArea call below rebuild even if the new scene's
    // closest area compares equal.
    digArea = null;
    terrainChunkMeshFilters = null;
    terrainChunkMeshFilters = null;
    terrainChunkMeshColors = null;
    terrainChunkMeshVertices = null;
    terrainChunks = null;
    terrainChunkMeshAvg = null;
    terrainChunkColliders = null;
    soilMap = null;
    // Pending jobs and queued collider indexes refer to old chunks, so they are dropped along with
    // the caches.
    smoothJobs.Clear();
    soilJobs.Clear();
    rebuildCollidersIdx.Clear();

    SetDigArea(GameHandler.Instance.FindClosestDigArea());
  }

  /// <summary>
  /// The event's argument is ignored; the closest dig area is looked up again, which can differ
  /// from the one sent.
  /// </summary>
  private void OnDigAreaChanged(DigArea newDigArea)
  {
    SetDigArea(GameHandler.Instance.FindClosestDigArea());
  }

  private void SetDigArea(DigArea newDigArea)
  {
    // The same area keeps the existing caches, so repeated events do not rebuild the grid.
    if (digArea == newDigArea)
      return;
    digArea = newDigArea;
    if (digArea)
    {
      DigAreaData area = digArea.GetDigAreaData();
      smboundsmin = area.boundsMin;
      smboundsmax = area.boundsMax;
    }
    else
    {
      // digArea is now null, so PerformJobs and LateUpdate return early until an area is found.
      Debug.Log("No dig area found");
      return;
    }
    // All active objects tagged "DigArea" become chunks, and their order here defines every chunk
    // index used later.
    terrainChunks = GameObject.FindGameObjectsWithTag("DigArea");
    // Foreach terrain chunk store colliders for update
    this.terrainChunkColliders = new MeshCollider[terrainChunks.Length];

    // Foreach terrain chunk store mesh data
    this.terrainChunkMeshFilters = new MeshFilter[terrainChunks.Length];
    this.terrainChunkMeshVertices = new Vector3[terrainChunks.Length][];
    this.terrainChunkMeshColors = new Color[terrainChunks.Length][];
    this.terrainChunkMeshAvg = new float[terrainChunks.Length];
    for (int i = 0; i < terrainChunks.Length; ++i)
    {
      GameObject terrainChunk = terrainChunks[i];
      terrainChunkColliders[i] = terrainChunk.GetComponent<MeshCollider>();
      terrainChunkMeshFilters[i] = terrainChunk.GetComponent<MeshFilter>();
      // MeshFilter.mesh gives this filter its own mesh instance, so edits do not reach other
      // objects sharing the asset.
      terrainChunkMeshColors[i] = terrainChunkMeshFilters[i].mesh.colors;
      terrainChunkMeshVertices[i] = terrainChunkMeshFilters[i].mesh.vertices;
      terrainChunkMeshAvg[i] = 0;
    }

    // Create mesh optimization grid (space partitioning)
    soilmapXsz = (int)((smboundsmax.x - smboundsmin.x) / soilMapRes);
    soilmapZsz = (int)((smboundsmax.z - smboundsmin.z) / soilMapRes);
    soilMap = new List<VertexRef>[soilmapXsz, soilmapZsz];
    for (int x = 0; x < soilmapXsz; ++x)
    {
      for (int z = 0; z < soilmapZsz; ++z)
      {
        List<VertexRef> list = new List<VertexRef>();
        soilMap[x, z] = list;
      }
    }
    for(int meshIdx = 0; meshIdx < terrainChunkMeshFilters.Length; meshIdx++)
    {
      MeshFilter meshFilter = terrainChunkMeshFilters[meshIdx];
      for (int j = 0; j < meshFilter.mesh.vertices.Length; j++)
      {
        VertexRef vref = new VertexRef();
        vref.vertexid = j;
        vref.filter = meshFilter;
        vref.meshFilterIdx = meshIdx;
        // A vertex that lies outside the grid gets no reference, so no job can move or paint it.
        List<VertexRef> rlist = GetSoilMapVrefList(meshFilter.mesh.vertices[j]);
        if (rlist != null)
        {
          rlist.Add(vref);
        }
      }
    }
  }

  // Calculate the soil map coordinate (array index)
  public bool GetSoilMapCoordinates(Vector3 point, out int xidx, out int zidx)
  {
    // Casting truncates toward zero: a point 0.5 below the minimum gives (int)(-0.5) = 0 and still
    // maps to cell 0, while 1.5 below gives -1 and fails the range check. The indexes are written
    // even when the method returns false, and callers in PerformJobs use them, skipping
    // out-of-range cells inside their loops.
    xidx = (int)((point.x - smboundsmin.x) / soilMapRes);
    zidx = (int)((point.z - smboundsmin.z) / soilMapRes);
    return (xidx >= 0 && xidx < soilmapXsz && zidx >= 0 && zidx < soilmapZsz);
  }

  // Get the vertices by soil map index (XZ components)
  private List<VertexRef> GetSoilMapVrefList(Vector3 point)
  {
    int xidx = 0;
    int zidx = 0;
    if (!GetSoilMapCoordinates(point, out xidx, out zidx))
      return null;

    return soilMap[xidx, zidx];
  }

  // Retrieve index from game object (-1 if not found)
  public int GameObjectToIndex(GameObject go)
  {
    for(int i=0; i < terrainChunks.Length; i++)
    {
      if (terrainChunks[i] == go)
        return i;
    }
    return -1;
  }

  // Mark a collider for update
  public void ColliderNeedsUpdate(int idx)
  {
    // Each chunk index is queued at most once; LateUpdate takes from the front, so chunks are
    // rebuilt in the order they were first marked.
    for (int i = 0; i < rebuildCollidersIdx.Count; i++)
    {
      if (rebuildCollidersIdx[i] == idx)
        return;
    }
    rebuildCollidersIdx.Add(idx);
  }

  #endregion

  #region JOBS

  /// <summary>
  /// The job waits delay seconds, then smooths for duration seconds; the record may be reused from
  /// a finished job.
  /// </summary>
  public void AddSmoothJob(Vector3 atPos, float duration, float delay, float power, float radius, bool spawnSurfacePieces = true)
  {
    SmoothJob sjob = GetFreeSmoothJob();
    sjob.pos = atPos;
    sjob.age = 0;
    sjob.duration = duration;
    sjob.delay = delay;
    sjob.power = power;
    sjob.radius = radius;

    sjob.spawnSurfacePieces = spawnSurfacePieces;
  }

  /// <summary>
  /// A NORMAL job plus two smooth jobs at random points within the radius. Random.Range with ints
  /// excludes the maximum, so with duration 0.2 each smooth job starts 0.8 to 1.8 seconds later and
  /// runs 0.4 to 0.8 seconds at power 0.1 and half the radius.
  /// </summary>
  public void AddSoilJob(Vector3 atPosition, float duration, float amount, float targetDepth, float radius, float heightValue = -1)
  {
    SoilJob job = GetFreeSoilJob();
    job.atPos = atPosition;
    job.amount = amount;
    job.duration = duration;
    job.radius = radius;
    job.age = 0;
    job.targetDepth = targetDepth;
    job.heightValue = heightValue;
    job.type = SoilJobType.NORMAL;
    for (int i = 0; i < 2; i++)
    {
      
      Vector2 rndPoint = UnityEngine.Random.insideUnitCircle;
      rndPoint *= radius;
      float delay = duration * UnityEngine.Random.Range(4, 10);
      float dur = duration * UnityEngine.Random.Range(2, 5);
      AddSmoothJob(new Vector3(atPosition.x + rndPoint.x, atPosition.y, atPosition.z + rndPoint.y), dur, delay, 0.1f, radius / 2f);
    }
  }

  /// <summary>
  /// A SHOVEL job lowers vertices toward targetDepth and adds no smoothing.
  /// </summary>
  public void AddSoilJobShovel(Vector3 atPosition, float duration, float amount, float targetDepth, float radius, float heightValue = -1)
  {
    SoilJob job = GetFreeSoilJob();
    job.atPos = atPosition;
    job.amount = amount;
    job.duration = duration;
    job.radius = radius;
    job.age = 0;
    job.targetDepth = targetDepth;
    job.heightValue = heightValue;
    job.type = SoilJobType.SHOVEL;
  }

  /// <summary>
  /// A RELATIVE job uses amount as a height change spread over duration; targetDepth is set to
  /// amount as well. It adds at most one smooth job and passes spawnSurfacePieces on to it.
  /// </summary>
  public void AddSoilJobRelative(Vector3 atPosition, float duration, float amount, float radius, float heightValue = -1, bool addSmoothJob=true, bool spawnSurfacePieces = true)
  {
    SoilJob job = GetFreeSoilJob();
    job.atPos = atPosition;
    job.amount = amount;
    job.duration = duration;
    job.radius = radius;
    job.age = 0;
    job.targetDepth = amount;
    job.heightValue = heightValue;
    job.type = SoilJobType.RELATIVE;
    if (addSmoothJob)
    {
      Vector2 rndPoint = UnityEngine.Random.insideUnitCircle * radius;
      float delay = duration * UnityEngine.Random.Range(4, 10);
      float dur = duration * UnityEngine.Random.Range(2, 5);
      AddSmoothJob(new Vector3(atPosition.x + rndPoint.x, atPosition.y, atPosition.z + rndPoint.y), dur, delay, 0.1f, radius / 2f, spawnSurfacePieces);
    }
  }

  /// <summary>
  /// The int given as targetDepth is also stored in amount, and PerformJobs casts amount back to an
  /// index into terrainChunkMeshAvg. A negative value leaves the vertices unchanged.
  /// </summary>
  public void AddSoilJobEven(Vector3 atPosition, float duration, int targetDepth, float radius, float heightValue = -1f)
  {
    SoilJob job = GetFreeSoilJob();
    job.atPos = atPosition;
    job.amount = targetDepth;
    job.duration = duration;
    job.radius = radius;
    job.age = 0;
    job.targetDepth = targetDepth;
    job.heightValue = heightValue;
    job.type = SoilJobType.EVEN;
  }

  /// <summary>
  /// A PAINT job blends vertex colors toward trackPaintVertexColor and leaves heights alone.
  /// </summary>
  public void AddSoilPaint(Vector3 atPosition, float duration, float colorPower, float radius)
  {
    SoilJob job = GetFreeSoilJob();
    job.atPos = atPosition;
    job.amount = 0f;
    job.duration = duration;
    job.radius = radius;
    job.age = 0;
    job.color = trackPaintVertexColor;
    job.type = SoilJobType.PAINT;
  }

  /// <summary>
  /// A record whose age has reached its duration is finished and gets overwritten. Fields a caller
  /// does not set keep the values of the job that last used the record.
  /// </summary>
  private SoilJob GetFreeSoilJob()
  {
    foreach (SoilJob sjob in soilJobs)
    {
      if (sjob.age >= sjob.duration)
        return sjob;
    }
    SoilJob job = new SoilJob();
    soilJobs.Add(job);
    return job;
  }

  /// <summary>
  /// A smooth job is finished only once its age covers both delay and duration.
  /// </summary>
  private SmoothJob GetFreeSmoothJob()
  {
    foreach (SmoothJob sjob in smoothJobs)
    {
      if (sjob.age >= sjob.duration + sjob.delay)
        return sjob;
    }
    SmoothJob job = new SmoothJob();
    smoothJobs.Add(job);
    return job;
  }

  #endregion

  #region MAIN

  private List<SmoothJob> smoothJobs = new List<SmoothJob>();
  private List<SoilJob> soilJobs = new List<SoilJob>();
  /// <summary>
  /// Chunk indexes waiting for a collider rebuild, consumed one per frame by LateUpdate.
  /// </summary>
  private List<int> rebuildCollidersIdx = new List<int>();

  // Execute jobs on soil meshes
  void PerformJobs()
  {
    if (!digArea)
      return;
    if (soilJobs.Count > 0 || smoothJobs.Count > 0)
    {
      bool hasVertexUpdate = false;
      bool hasHeightValueUpdate = false;
      bool averageHeightUpdate = false;
      // Per-chunk update level for this step: 0 means no update, 1 means only colors changed, and
      // 2 means vertices moved, so normals and the collider need rebuilding.
      int[] vertexUpdateByIdx = new int[terrainChunkMeshFilters.Length];
      for (int i = 0; i < vertexUpdateByIdx.Length; i++)
        vertexUpdateByIdx[i] = 0; // 0 - No update, 1 - Vertex dirty, 2- Normal&Collider

      int heightValueNumberValueCount = 0;
      // One slot per chunk of the dig area's grid, holding the largest absolute height written
      // this step; it is used to stretch mesh bounds.
      List<float> largestHeightByChunk = Enumerable.ToList(Enumerable.Repeat(0f, digArea.chunkCountX * digArea.chunkCountZ));
      foreach (SoilJob job in soilJobs)
      {
        // Finished jobs are skipped but stay in the list so GetFreeSoilJob can reuse them.
        if (job.age >= job.duration)
          continue;
        // Age is advanced before the work, so a job acts for about duration divided by the step
        // length.
        job.age += Time.deltaTime;
        float avgHeightMult = 0;
        int limit = 0;
        Vector3 pos = job.atPos;
        int x = 0;
        int z = 0;
        GetSoilMapCoordinates(job.atPos, out x, out z);
        // When the radius is below 0.5, Mathf.Clamp returns the minimum first, giving 0.5, so the
        // scan still covers at least one cell around the centre.
        float rad = Mathf.Clamp(job.radius, 0.5f, job.radius);
        // The scan square reaches twice the radius in cells; for radius 2 it covers 9 by 9 cells,
        // and the per-vertex distance test does the exact cut.
        int grad = (int)((rad / soilMapRes) * 2);

        // RELATIVE jobs run this scan twice per step; only the first pass records chunk averages.
        for (int pit = 0; pit < (job.type == SoilJobType.RELATIVE ? 2 : 1); pit++)
        {
          for (int ix = x - grad; ix <= x + grad; ix++)
          {
            if (ix < 0 || ix >= soilmapXsz)
              continue;
            for (int iz = z - grad; iz <= z + grad; iz++)
            {
              if (iz < 0 || iz >= soilmapZsz)
                continue;

              List<VertexRef> lst = soilMap[ix, iz];
              float currentHeight = 0;
              int numVertices = 0;
              int modifiedID = 0;

              largestHeight = 0;

              float heightValueMult = 1f;
              foreach (VertexRef vr in lst)
              {
                modifiedID = vr.meshFilterIdx;

                Vector3[] meshvertices = terrainChunkMeshVertices[modifiedID];
                Color[] meshcolors = terrainChunkMeshColors[modifiedID];
                int vertexid = vr.vertexid;
                // Only horizontal distance counts, so a vertex's current height never takes it out
                // of a job's reach.
                float dstToJob = NiceFlatDistance(pos, meshvertices[vertexid]);
                if (dstToJob < job.radius)
                {
                  if (job.type == SoilJobType.PAINT)
                  {
                    // Chunks with fewer colors than vertices, for example meshes without colors,
                    // are skipped for painting.
                    if (meshcolors.Length <= vertexid)
                      continue;
                    // Falloff is 1 at the centre and 0 at the edge: at half the radius it is
                    // sin(π/4) ≈ 0.707, so the color moves about 35% toward the paint color on
                    // that step.
                    float amt = Mathf.Sin((1-(dstToJob/job.radius))*Mathf.PI/2f);
                    meshcolors[vertexid] = Color.Lerp(meshcolors[vertexid], job.color, amt * 0.5f);
                    hasVertexUpdate = true;
                    if (vertexUpdateByIdx[modifiedID] == 0)
                      vertexUpdateByIdx[modifiedID] = 1;
                  }

                  else
                  {
                    float vertexDistanceTarget = meshvertices[vertexid].y - job.targetDepth;
                    // NORMAL jobs act only on vertices above targetDepth unless amount is
                    // negative; the other height jobs also act when amount is positive.
                    if (vertexDistanceTarget > 0 || job.amount < 0 || (job.amount > 0 && (job.type == SoilJobType.RELATIVE || job.type == SoilJobType.EVEN || job.type == SoilJobType.SHOVEL)))
                    {
                      float amt = 0;
                      // Soft ground and RELATIVE jobs use the sine falloff; otherwise 1 - (d/r)^8
                      // keeps the effect nearly full across most of the disc: 0.996 at half the
                      // radius and about 0.57 at 0.9 of it.
                      if (job.type == SoilJobType.RELATIVE || digArea.groundStiffness < 0.99f)
                        amt = Mathf.Sin((1 - ((dstToJob / (job.radius*heightValueMult)))) * Mathf.PI / 2f);
                      else
                        amt = (-Mathf.Pow(dstToJob, 8)/(Mathf.Pow(job.radius, 8)) + 1);
                      float newhvalue = 0;

                      // calculate new height for the given vertex
                      switch (job.type)
                      {
                        case SoilJobType.RELATIVE:
                          float val = job.amount;
                          // The change per second is amount/duration times the falloff; with two
                          // passes per step, the centre moves by about twice amount over the job's
                          // duration.
                          newhvalue = meshvertices[vertexid].y + (val / job.duration * Time.deltaTime) * amt;
                          break;

                        case SoilJobType.NORMAL:
                          float change = 0;
                          // Low vertices move toward targetDepth at a rate equal to their gap per
                          // second, scaled by the falloff and 1.5 on soft ground; e.g. y = 0,
                          // target -1, falloff 1 drops 1.5 per second. Higher vertices move toward
                          // half the target.
                          if (meshvertices[vertexid].y <= 0.5f)
                          {
                            change = job.targetDepth - meshvertices[vertexid].y;
                            change = digArea.groundStiffness < 1 ? change * amt * 1.5f : change;
                          }
                          else
                            change = (job.targetDepth / 2 - meshvertices[vertexid].y) * amt;

                          newhvalue = meshvertices[vertexid].y + change * Time.deltaTime;
                          break;

                        case SoilJobType.SHOVEL:
                          // Example: y = 0, target -1, step 0.02, falloff 1 gives 0 - 1·10·0.02 =
                          // -0.2; the clamp keeps the result between the target and the current
                          // height, so it never overshoots or rises.
                          float vertexDistToTarget = meshvertices[vertexid].y - job.targetDepth;
                          if (vertexDistToTarget > 0)
                            newhvalue = Mathf.Clamp(meshvertices[vertexid].y - vertexDistToTarget * 10 * Time.deltaTime * amt, job.targetDepth, meshvertices[vertexid].y);
                          else
                            newhvalue = meshvertices[vertexid].y;
                          break;

                        case SoilJobType.EVEN:
                          // The target is 0.02 below the chosen chunk's recorded average, and the
                          // clamps stop a vertex from crossing it from either side.
                          int useTerrainIdx = (int)job.amount;

                          if (useTerrainIdx >= 0)
                          {
                            float avg = terrainChunkMeshAvg[useTerrainIdx] - 0.02f;
                            float vertexDistTarg = avg - meshvertices[vertexid].y;

                            if (meshvertices[vertexid].y > avg)
                              newhvalue = Mathf.Clamp(meshvertices[vertexid].y - (-vertexDistTarg) * Time.deltaTime * amt, avg, meshvertices[vertexid].y);
                            else
                              newhvalue = Mathf.Clamp(meshvertices[vertexid].y + vertexDistTarg * Time.deltaTime * amt, meshvertices[vertexid].y, avg);


                          }
                          else
                            newhvalue = meshvertices[vertexid].y;

                          break;
                      }
                      if (heightValueNumberValueCount == 1)
                      {
                        newhvalue = meshvertices[vertexid].y + avgHeightMult * amt;
                      }

                      hasVertexUpdate = true;

                      meshvertices[vertexid].y = newhvalue;

                      if (Mathf.Abs(newhvalue) > largestHeight)
                        largestHeight = Mathf.Abs(newhvalue);
                      // The per-chunk list is sized from the dig area's grid, which may hold fewer
                      // slots than there are tagged chunks, hence the guard.
                      if(modifiedID < largestHeightByChunk.Count)
                      {
                        if (Mathf.Abs(newhvalue) > largestHeightByChunk[modifiedID])
                          largestHeightByChunk[modifiedID] = Mathf.Abs(newhvalue);
                      }

                      // Sum and count of changed heights in this cell; they give the chunk average
                      // stored after the cell.
                      currentHeight += newhvalue;
                      numVertices++;

                      // The red channel stores depth as -height/10, so y = -2 gives r = 0.2. With
                      // a non-negative heightValue, red instead eases toward heightValue/10 by
                      // falloff²·0.2.
                      if (vertexid < meshcolors.Length)
                      {
                        if (job.heightValue < 0)
                        {
                          if (newhvalue < 0)
                            meshcolors[vertexid].r = -newhvalue / 10f;
                        }
                        else
                        {
                          meshcolors[vertexid].r = Mathf.Lerp(meshcolors[vertexid].r * 10f, job.heightValue, amt * amt * 0.2f) / 10f;
                        }
                      }


                      if (heightValueNumberValueCount == 0)
                        limit++;
                      // Depth is read back from red as -r·10 and summed for the average published
                      // below.
                      if ((job.type == SoilJobType.NORMAL || job.type == SoilJobType.SHOVEL) && vertexid < meshcolors.Length)
                      {
                        averageHeightUpdate = true;


                        totalHeightValue += -meshcolors[vertexid].r * 10;
                        numberOfHeightValues++;
                        hasHeightValueUpdate = true;
                      }
                      vertexUpdateByIdx[vr.meshFilterIdx] = 2;
                    }
                  }
                }
              }
              // The average goes to the chunk of the last vertex visited in the cell, and only on
              // the first pass.
              if (numVertices > 0)
              {
                if (pit == 0)
                  terrainChunkMeshAvg[modifiedID] = currentHeight / numVertices;
              }
            }
          }
        }
      }
      // Each chunk whose largest height exceeds 0.01 gets a bounds height of twice that value,
      // keeping centre and XZ size, so the raised or dug surface stays inside its bounds.
      int chunkIdx = 0;
      foreach(float lh in largestHeightByChunk)
      {
        if (chunkIdx >= terrainChunks.Length)
          break;
        if(lh > 0.01f)
        {
          Mesh mesh = terrainChunks[chunkIdx].GetComponent<MeshFilter>().mesh;
          mesh.bounds = new Bounds(mesh.bounds.center, new Vector3(mesh.bounds.size.x, lh * 2, mesh.bounds.size.z));
        }
        chunkIdx++;
      }
      // The mean is negated back into a height; without a manipulator, the sums are cleared
      // instead.
      if(averageHeightUpdate && GameHandler.Instance.CurrentMeshManipulator)
      {
        GameHandler.Instance.CurrentMeshManipulator.AverageHeightInHolder = -(totalHeightValue / numberOfHeightValues);
      } else
      {
        totalHeightValue = 0;
        numberOfHeightValues = 0;
      }

      // Update jobs
      if (soilJobs.Count > 0)
      {
        if (soilJobs[soilJobs.Count - 1].age > soilJobs[soilJobs.Count - 1].duration)
          soilJobs.RemoveAt(soilJobs.Count - 1);
      }

      // Each smooth job waits out its delay, then the first pass gathers the mean, minimum and
      // maximum height inside the radius, and the second pass pulls each vertex toward the mean.
      foreach (SmoothJob sjob in smoothJobs)
      {
        if (sjob.age > sjob.duration + sjob.delay)
          continue;
        sjob.age += Time.deltaTime;
        if (sjob.age < sjob.delay)
          continue;

        int grad = (int)((sjob.radius / soilMapRes) * 2);
        float avgHeight = 0;
        int avgCt = 0;
        // Pull multiplier; it becomes 6 when the first pass finds the surface too uneven.
        float power = 1;
        float lowhv = float.PositiveInfinity;
        float highhv = float.NegativeInfinity;
        float highhv2 = float.NegativeInfinity;

        int x = 0;
        int z = 0;

        GetSoilMapCoordinates(sjob.pos, out x, out z);

        for (int xpass = 0; xpass < 2; xpass++)
        {
          for (int ix = x - grad; ix <= x + grad; ix++)
          {
            if (ix < 0 || ix >= soilmapXsz)
              continue;
            for (int iz = z - grad; iz <= z + grad; iz++)
            {
              if (iz < 0 || iz >= soilmapZsz)
                continue;

              List<VertexRef> lst = soilMap[ix, iz];
              foreach (VertexRef vr in lst)
              {
                Vector3[] meshvertices = terrainChunkMeshVertices[vr.meshFilterIdx];
                int vertexid = vr.vertexid;
                float dstToJob = NiceFlatDistance(sjob.pos, meshvertices[vertexid]);

                if (dstToJob < sjob.radius)
                {
                  if (xpass == 0)
                  {
                    avgHeight += meshvertices[vertexid].y;
                    avgCt++;
                    if (meshvertices[vertexid].y < lowhv)
                      lowhv = meshvertices[vertexid].y;
                    if (meshvertices[vertexid].y > highhv)
                      highhv = meshvertices[vertexid].y;
                    else if (meshvertices[vertexid].y > highhv2)
                      highhv2 = meshvertices[vertexid].y;
                  }
                  else
                  {
                    float amt = Mathf.Sin((1 - (dstToJob / sjob.radius)) * Mathf.PI / 2f);
                    meshvertices[vertexid].y += (avgHeight - meshvertices[vertexid].y) * amt * Time.deltaTime * sjob.power * power;
                    vertexUpdateByIdx[vr.meshFilterIdx] = 2;
                  }
                }
              }
            }
          }
          // After the first pass this turns the sum into the mean used by the second pass.
          avgHeight /= avgCt;

          // Add smoothjob particle spawn
          float bnd = Mathf.Log(sjob.radius) + 1.5f;
          bnd = Mathf.Clamp(bnd, 1.2f, bnd) * digArea.groundStiffness;

          // A height spread above the threshold makes the pull six times stronger and spawns dirt
          // pieces on every such step. Their count is ceil(1/stiffness) limited to 1 to 5, so
          // stiffness 0.3 gives 4.
          if (xpass == 0 && (highhv - lowhv) > bnd)
          {
            power = 6;
            
              if (DirtPieceHandler.Instance && sjob.spawnSurfacePieces)
              {
                int numParts = Mathf.Clamp(Mathf.CeilToInt(1 / digArea.groundStiffness), 1, 5);
                for (int p = 0; p < numParts; p++)
                {
                  StartCoroutine(DirtPieceHandler.Instance.SpawnDirtPieceOnSurface(sjob.pos + UnityEngine.Random.insideUnitSphere * sjob.radius));
                }
              }
          }
        }
      }

      // As with soil jobs, only the last smooth job is trimmed once it is finished.
      if (smoothJobs.Count > 0)
      {
        SmoothJob job = smoothJobs[smoothJobs.Count - 1];
        if (job.age >= (job.delay + job.duration))
          smoothJobs.RemoveAt(smoothJobs.Count - 1);
      }
      
      // Alter mesh
      if (hasVertexUpdate || hasHeightValueUpdate)
      {
        for (int i = 0; i < terrainChunkMeshFilters.Length; i++)
        {
          if(terrainChunkMeshVertices != null && terrainChunkMeshVertices[i] != null)
          {
            if (vertexUpdateByIdx[i] > 0)
            {
              MeshFilter mfilter = terrainChunkMeshFilters[i];
              mfilter.mesh.vertices = terrainChunkMeshVertices[i];
              mfilter.mesh.colors = terrainChunkMeshColors[i];
              if (vertexUpdateByIdx[i] == 2)
              {
                mfilter.mesh.RecalculateNormals();
                ColliderNeedsUpdate(i);
              }
            }
          
          
          }
        }
      }
    }
  }

  /// <summary>
  /// Rebuilds at most one queued collider per frame to spread the cost; the others wait in order.
  /// </summary>
  private void LateUpdate()
  {
    if (digArea == null)
      return;
    // Limit to 1 per frame
    int limit = 1;
    for (int i = 0; i < limit; i++)
    {
      if (rebuildCollidersIdx.Count > 0)
      {
        // Update the next scheduled collider
        int idx = rebuildCollidersIdx[0];
        MeshCollider mc = terrainChunkColliders[idx];
        MeshFilter mf = terrainChunkMeshFilters[idx];
        // Clearing sharedMesh before assigning the edited mesh makes the collider take up the
        // moved vertices.
        mc.sharedMesh = null;
        mc.sharedMesh = mf.mesh;
        rebuildCollidersIdx.RemoveAt(0);
      }
    }
  }

  #endregion

  #region STATIC_METHODS

  // Calculate correct distance between point1 and point2 
  // (without Y-axis distance, as it is irrelevant for jobs)
  public static float NiceFlatDistance(Vector3 point1, Vector3 point2)
  {
    float differenceX = Mathf.Abs(point1.x - point2.x);
    float differenceZ = Mathf.Abs(point1.z - point2.z);
    return Mathf.Sqrt((differenceX * differenceX) + (differenceZ * differenceZ));
  }
	#endregion

  // Need for removing tracks blocking static geometry falling bug:
  public void ResetArea(Vector4 minMax)
  {
    DigArea activeArea = GameHandler.Instance.CurrentDigArea;
    if (!activeArea)
      return;

    // remove all tracks, grass patches, shell holes
    List<int> modifiedChunks = new List<int>();
    int xres1, zres1, xres2, zres2;

    // The corner cells may fall outside the grid; the loops below clamp them, so the return values
    // are not needed.
    GetSoilMapCoordinates(new Vector3(minMax.x, 0f, minMax.z), out xres1, out zres1);
    GetSoilMapCoordinates(new Vector3(minMax.y, 0f, minMax.w), out xres2, out zres2);

    // Only the part of the rectangle inside the soil map has vertices to reset.
    for (int x = Mathf.Max(xres1, 0); x <= Mathf.Min(xres2, soilmapXsz - 1); x++)
    {
      for (int z = Mathf.Max(zres1, 0); z <= Mathf.Min(zres2, soilmapZsz - 1); z++)
      {
        List<VertexRef> lst = Singleton<MeshDeformer>.Instance.soilMap[x, z];
        foreach (VertexRef vr in lst)
        {
          Vector3[] meshvertices = Singleton<MeshDeformer>.Instance.terrainChunkMeshVertices[vr.meshFilterIdx];
          if (!modifiedChunks.Contains(vr.meshFilterIdx))
            modifiedChunks.Add(vr.meshFilterIdx);
          int vertexid = vr.vertexid;
          
          // The comparisons are strict, so vertices exactly on the rectangle's edges keep their
          // height.
          if (meshvertices[vertexid].x > minMax.x && meshvertices[vertexid].x < minMax.y && meshvertices[vertexid].z > minMax.z && meshvertices[vertexid].z < minMax.w)
            meshvertices[vertexid].y = 0f;
        }
      }
    }
    // Every chunk seen in the covered cells is written back and queued for a collider rebuild,
    // even if none of its vertices changed.
    foreach (int midx in modifiedChunks)
    {
      MeshFilter mfilter = Singleton<MeshDeformer>.Instance.terrainChunkMeshFilters[midx];
      mfilter.mesh.vertices = Singleton<MeshDeformer>.Instance.terrainChunkMeshVertices[midx];
      mfilter.mesh.RecalculateNormals();
      Singleton<MeshDeformer>.Instance.ColliderNeedsUpdate(midx);
    }
  }

  public override void OnDestroy()
  {
    base.OnDestroy();

    // Removes the handler from the static event so it is not called on a destroyed instance.
    GameHandler.OnDigAreaChanged -= OnDigAreaChanged;
  }
}
