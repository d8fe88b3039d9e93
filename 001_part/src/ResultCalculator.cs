/*
 * Scores the current job from terrain vertex heights in the soil map. GetDiggingProgress counts
 * vertices inside each dig restriction box against that box's depth or height band, sums them per
 * subtask index and writes percentages into GameState. CleanUpSubtask snaps digging vertices back
 * into their band, pushes the edited vertex arrays to the meshes and records how much was out of
 * band. GetDiggingCleanliness scans the whole map for mess values. It relies on vertex counts
 * cached by the other two passes and runs them first while those counts are still -1.
 * OnLevelWasLoaded resets the cached values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultCalculator : Singleton<ResultCalculator>
{
    /// <summary>
    /// Largest over-limit count of a planing box seen so far; it is only reset on level load and is
    /// the denominator for planing progress.
    /// </summary>
    private int maxUnfinishedVertices = 0;
    // debug
    private int numVerticesInDigRestrictions = -1;
    /// <summary>
    /// -1 means not counted since the last level load; GetDiggingCleanliness tests for values below
    /// -0.5 to trigger the count.
    /// </summary>
    private int numVerticesInDumpRestrictions = -1;

    /// <summary>
    /// Progress is scored per subtask index, and boxes that share an index add their counts
    /// together before any percentage is taken.
    /// </summary>
    public void GetDiggingProgress()
    {
        DigArea area = GameHandler.Instance.CurrentDigArea;
        if (!area || GameState.Instance.current_job == null)
            return;
        List<GameObject> digbox = area.GetDigRestrictionBoxes();
        // If any box has subtask -1, every box is scored against a single shared subtask instead
        // of its own.
        bool multitask = false;

        foreach (GameObject box in digbox)
        {
            var rest = box.GetComponent<DigRestriction>();
            if (rest && rest.subtask == -1)
            {
                multitask = true;
                break;
            }
        }

        int which = 0;
        // which ends as the index of the first digging, filling or planing subtask, e.g. subtasks
        // [driving, filling] give 1; with no such subtask nothing is scored.
        if (multitask)
        {
            string task = String.Empty;
            if (GameState.Instance.current_job != null)
                foreach (var t in GameState.Instance.current_job.subtasks)
            {
                if (t.type == "digging" || t.type == "filling" || t.type == "planing")
                {
                    task = t.type;
                    break;
                }
                ++which;
            }
            if (task == String.Empty)
                return;
        }


        // Maps a subtask index to [reached, total, maxDnS, tooDsU, correctMat].
        Dictionary<int, int[]> digresult = new Dictionary<int, int[]>();

        int reached = 0;
        int maxDnS = 0;
        int tooDsU = 0;
        int total = 0;
        int correctMat = 0;

        // reset debug numbers
        numVerticesInDigRestrictions = 0;

        Mission.Task task_frame = null;
        foreach (GameObject box in digbox)
        {
            DigRestriction rest = box.GetComponent<DigRestriction>();
            // -1 disables the material count below unless the component provides a wanted fill
            // material height.
            float decalFillMat = -1;
            var digR = rest as DigRestriction;
            if (digR is DigRestriction)
            {
                decalFillMat = digR.wantedFillMaterialHeight;
            }
            if (!multitask)
                which = rest.subtask;
            
            // An index past the end of subtasks leaves task_frame as it was for the previous box,
            // or null on the first box.
            if (which < GameState.Instance.current_job.subtasks.Length)
                task_frame = GameState.Instance.current_job.subtasks[which];

            if (task_frame == null ||
                (task_frame.type != "digging" &&
                 task_frame.type != "filling" &&
                 task_frame.type != "planing"))
                continue;

            int minX = rest.Chunks.minX;
            int minZ = rest.Chunks.minZ;
            int maxX = rest.Chunks.maxX;
            int maxZ = rest.Chunks.maxZ;
            float minDepth = rest.minDepth;
            float maxDepth = rest.maxDepth;
            float minHeight = rest.minHeight;
            float maxHeight = rest.maxHeight;
            Vector3 minO = rest.ScaledLocalMin;
            Vector3 maxO = rest.ScaledLocalMax;

            // Cell ranges are inclusive at both ends, matching the clamped indices in Chunks.
            for (int x = minX; x <= maxX; ++x)
                for (int z = minZ; z <= maxZ; ++z)
				{
					var verts = MeshDeformer.Instance.soilMap[x, z];
					int c = 0;
					foreach (var vr in verts)
					{
                        // c only advances on a skipped entry or a counted one, so after each
                        // vertex inside the box the next entry is skipped, e.g. in, in, in gives
                        // counted, skipped, counted; vertices outside the box do not advance c.
                        if (c % 2 != 0)
                        {
							++c;
							continue;
						}
						var md_verts = MeshDeformer.Instance.terrainChunkMeshVertices[vr.meshFilterIdx];
						var md_colors = MeshDeformer.Instance.terrainChunkMeshColors[vr.meshFilterIdx];
						int idx = vr.vertexid;
                        // need global coords
                        Vector3 glb_v = box.transform.InverseTransformPoint(md_verts[idx]);
                        // The vertex is moved into box-local space and rescaled per axis, so it
                        // can be compared with ScaledLocalMin/Max; height is ignored here.
                        glb_v = new Vector3(glb_v.x * box.transform.localScale.x, 0, glb_v.z * box.transform.localScale.z);
						// The bounds are strict, so vertices exactly on a box edge are never
						// counted.
						if (glb_v.x > minO.x && glb_v.x < maxO.x && glb_v.z > minO.z && glb_v.z < maxO.z)
                        {
                            switch (task_frame.type)
                            {
                                // Digging: reached counts y below minDepth, maxDnS counts y below
                                // maxDepth, and tooDsU counts y above minDepth.
                                case "digging":
                                    if (md_verts[idx].y < minDepth)
                                        ++reached;
                                    if (md_verts[idx].y < maxDepth)
                                        ++maxDnS;
                                    if (md_verts[idx].y > minDepth)
                                        ++tooDsU;
                                    break;
                                // Filling: reached counts y above minHeight, tooDsU counts y above
                                // maxHeight, and maxDnS counts y below minHeight.
                                case "filling":
                                    if (md_verts[idx].y > minHeight)
                                        ++reached;
                                    if (md_verts[idx].y > maxHeight)
                                        ++tooDsU;
                                    if (md_verts[idx].y < minHeight)
                                        ++maxDnS;
                                    break;
                                // Planing counts only reached (strictly inside the height band)
                                // and tooDsU (above maxHeight); maxDnS stays untouched.
                                case "planing":
                                    if (md_verts[idx].y > minHeight && md_verts[idx].y < maxHeight)
                                        ++reached;
                                    if (md_verts[idx].y > maxHeight)
                                        ++tooDsU;
                                    break;
								default:
									break;
                            }
                            ++total;
                            ++numVerticesInDigRestrictions;
							++c;
                            // The red channel must lie strictly within 0.01 of the wanted value,
                            // e.g. wanted 0.5 accepts 0.491 but not 0.51.
                            if (decalFillMat > 0 && md_colors[idx].r < decalFillMat + 0.01f
                                && md_colors[idx].r > decalFillMat - 0.01f)
                                ++correctMat;
                        }
					}
                }
			
            // Counts for a subtask that already has an entry are added to it, so several boxes can
            // make up one subtask.
            if (digresult.ContainsKey(which))
            {
                digresult[which][0] += reached;
                digresult[which][1] += total;
                digresult[which][2] += maxDnS;
                digresult[which][3] += tooDsU;
                digresult[which][4] += correctMat;
            }
            else
                digresult.Add(which, new int[] { reached, total, maxDnS, tooDsU, correctMat });

            // Only planing boxes set the planing denominator.
            if (task_frame.type == "planing" && digresult[which][3] > maxUnfinishedVertices)
                maxUnfinishedVertices = digresult[which][3];

            // The per-box counters are zeroed because digresult now holds their running sum.
            total = 0;
            reached = 0;
            maxDnS = 0;
            tooDsU = 0;
            correctMat = 0;
        }

        // Each entry is scored by the rule of its own subtask.
        foreach (var dig in digresult)
        {
            // task_frame still holds the last box's frame and acts only as a null guard; each
            // entry's rule comes from its own subtask below.
            if (dig.Value[1] > 0 && task_frame != null)
            {
                float progress = 0;
                // Planing uses the over-limit share of the largest over-limit count seen, e.g. 50
                // now against a peak of 200 gives 100 - 25 = 75; other types use reached over
                // total, e.g. 37 of 120 gives ceil(30.83) = 31.
                if (GameState.Instance.current_job.subtasks[dig.Key].type == "planing")
                {
                    // slightly redundant values will now be in range [0, 100] for planing; 0 until a
                    // vertex has been over the limit
                    if (maxUnfinishedVertices > 0)
                        progress = Mathf.CeilToInt(100 - ((float)dig.Value[3] / (float)maxUnfinishedVertices) * 100);
                }
                else
                    progress = Mathf.CeilToInt(((float)dig.Value[0] / (float)dig.Value[1]) * 100);

                // Progress is written only while the task is unlocked and not done, so a finished
                // task keeps its last value.
                if (!GameState.Instance.is_task_done[dig.Key] && GameState.Instance.is_task_unlocked[dig.Key])
                    GameState.Instance.task_progress[dig.Key] = progress;

                // Both out-of-band counts over total, as a percentage rounded up, e.g. 6 + 3 over
                // 120 gives ceil(7.5) = 8.
                GameState.Instance.task_too_deep_or_high[dig.Key] = Mathf.CeilToInt(((float)(dig.Value[2] + dig.Value[3]) / (float)dig.Value[1]) * 100);

                // Below the 99 threshold the value is rounded up, so 98.2 shows as 99.
                float filledmat = ((float)dig.Value[4] / (float)dig.Value[1]) * 100;
                // From 99 percent on the fill counts as complete.
                if (filledmat < 99.0f)
                    GameState.Instance.correct_material[dig.Key] = Mathf.CeilToInt(filledmat);
                else
                    GameState.Instance.correct_material[dig.Key] = 100;
            }
        }
    }

    /// <summary>
    /// For one subtask, looks at boxes tagged with that index or with -1 and acts only when that
    /// subtask is digging or filling. Digging vertices outside [maxDepth, minDepth] are moved onto
    /// the nearer limit and counted. Filling vertices outside [minHeight, maxHeight] are only
    /// counted.
    /// </summary>
    public void CleanUpSubtask(int _subtask)
    {
        DigArea area = GameHandler.Instance.CurrentDigArea;
        if (!area || GameState.Instance.current_job == null)
        {
            return;
        }
        
        // sums[0] holds out-of-band vertices and sums[1] holds all vertices inside the boxes, over
        // every matching box.
        List<int> sums = new List<int>(new int[] {0, 0});
        int outOfBand = 0;
        int tot = 0;
        
        List<int> meshfilter_idxs = new List<int>();

        List<GameObject> digbox = area.GetDigRestrictionBoxes();
        
        foreach (GameObject g in digbox)
        {
            DigRestriction d = g.GetComponent<DigRestriction>();
            if (_subtask != d.subtask && d.subtask != -1)
                continue;
            // The frame is taken from _subtask, not from the box, so every matching box is treated
            // with the same type.
            Mission.Task task_frame = GameState.Instance.current_job.subtasks[_subtask];
            if (task_frame.type != "digging" && task_frame.type != "filling")
                continue;

            int minX = d.Chunks.minX;
            int minZ = d.Chunks.minZ;
            int maxX = d.Chunks.maxX;
            int maxZ = d.Chunks.maxZ;
            float minDepth = d.minDepth;
            float maxDepth = d.maxDepth;
            float minHeight = d.minHeight;
            float maxHeight = d.maxHeight;
            Vector3 minO = d.ScaledLocalMin;
            Vector3 maxO = d.ScaledLocalMax;
            
            for (int x = minX; x <= maxX; ++x)
                for (int z = minZ; z <= maxZ; ++z)
                {
					var verts = MeshDeformer.Instance.soilMap[x, z];
					// Unlike the progress pass, every vertex of each cell is visited here.
					foreach (var vr in verts)
					{
						var md_verts = MeshDeformer.Instance.terrainChunkMeshVertices[vr.meshFilterIdx];
                        // Mesh indices are recorded for every vertex in the scanned cells, even
                        // outside the box, so all those meshes are refreshed later.
                        if (!meshfilter_idxs.Contains(vr.meshFilterIdx))
                            meshfilter_idxs.Add(vr.meshFilterIdx);
						int idx = vr.vertexid;
                        // need global coords
                        Vector3 glb_v = g.transform.InverseTransformPoint(md_verts[idx]);
                        glb_v = new Vector3(glb_v.x * g.transform.localScale.x, 0, glb_v.z * g.transform.localScale.z);
                        if (glb_v.x > minO.x && glb_v.x < maxO.x && glb_v.z > minO.z && glb_v.z < maxO.z)
                        {
                            if (task_frame.type == "digging")
                            {
                                if (md_verts[idx].y < maxDepth)
                                {
                                    ++outOfBand;
                                    // Editing the shared vertex array has no visible effect until
                                    // it is assigned back to the mesh after the loop.
                                    md_verts[idx].y = maxDepth;
                                }
                                else if (md_verts[idx].y > minDepth)
                                {
                                    ++outOfBand;
                                    md_verts[idx].y = minDepth;
                                }
                            }
                            else if (md_verts[idx].y > maxHeight || md_verts[idx].y < minHeight)
                            {
                                ++outOfBand;
                            }
                            ++tot;
                        }
					}
                   
                }

            sums[0] += outOfBand;
            sums[1] += tot;

            tot = 0;
            outOfBand = 0;
        }

        // Each edited mesh gets its vertex array back, recalculated normals and a collider update
        // request, once per mesh rather than per vertex.
        foreach (int i in meshfilter_idxs)
        {
            MeshFilter filter = MeshDeformer.Instance.terrainChunkMeshFilters[i];
            filter.mesh.vertices = MeshDeformer.Instance.terrainChunkMeshVertices[i];
            filter.mesh.RecalculateNormals();
            MeshDeformer.Instance.ColliderNeedsUpdate(i);
        }

        // With no vertices inside any box, cleanup_needed keeps its previous value.
        if (sums[1] > 0)
            GameState.Instance.cleanup_needed[_subtask] = (((float)sums[0] / (float)sums[1]) * 100);       
    }

    /// <summary>
    /// The tolerance argument is always replaced by a value chosen from the scene name, so the
    /// default never takes effect.
    /// </summary>
    public void GetDiggingCleanliness(float tolerance = 0.2f)
    {
        DigArea area = GameHandler.Instance.CurrentDigArea;
        if (!area || GameState.Instance.current_job == null)
        {
            return;
        }

        string scene = GameState.Instance.current_job.scene;
        // The checks run in order, so a name containing both "_S" and "_M" gets 0.15.
        if (scene.Contains("_XS") || scene.Contains("_S"))
        {
            tolerance = 0.15F;
        }
        else if (scene.Contains("_M") || scene.Contains("_L"))
        {
            tolerance = 0.3F;
        }
        else
        {
            tolerance = 0.6F;
        }

        // Dump boxes and dig boxes together define the areas where the height checks use a
        // tolerance of zero.
        List<GameObject> allBoxes = new List<GameObject>(area.GetDumpRestrictionBoxes());
        allBoxes.AddRange(area.GetDigRestrictionBoxes());


        // max height used for texture scaling
        float maxHeight = Mathf.NegativeInfinity;
        float minHeight = Mathf.Infinity;
        // messy calcs for the two task types
        int missingHeight = 0;
        int heightDeviate = 0;
        int heightDeviateDump = 0;
        int heightMissingDump = 0;
        int heightMissingDig = 0;
        int total = 0;

        List<Restriction> restrictions = new List<Restriction>();
        foreach (GameObject box in allBoxes)
        {
            Restriction rest = box.GetComponent<Restriction>();
            restrictions.Add(rest);
        }
        // Each box contributes its world extent packed as (minX, maxX, minZ, maxZ), the layout
        // IsInside expects.
        List<Vector4> minMax = new List<Vector4>();
        foreach (Restriction rest in restrictions)
        {
            Vector3 wMin = rest.minWorld;
            Vector3 wMax = rest.maxWorld;
            minMax.Add(new Vector4(wMin.x,wMax.x,wMin.z,wMax.z));
        }

        // The whole soil map is scanned, not just the boxes, since mess outside the boxes is what
        // is measured.
        for (int x = 0; x < MeshDeformer.Instance.soilmapXsz; ++x)
            for (int z = 0; z < MeshDeformer.Instance.soilmapZsz; ++z)
            {
                var verts = MeshDeformer.Instance.soilMap[x, z];
                int c=0;
                foreach (var vr in verts)
                {
                    // Here c advances after every visited vertex, so only entries 0, 4, 8 … of
                    // each cell are sampled.
                    if (c % 4 != 0)
                    {
                        ++c;
                        continue;
                    }
                    var md_verts = MeshDeformer.Instance.terrainChunkMeshVertices[vr.meshFilterIdx];
                    int idx = vr.vertexid;
                    // The height range covers only the sampled vertices.
                    if (md_verts[idx].y > maxHeight)
                        maxHeight = md_verts[idx].y;
                    if (md_verts[idx].y < minHeight)
                        minHeight = md_verts[idx].y;

                    // Outside all boxes, e.g. with tolerance 0.3: y 0.5 counts as heightDeviate,
                    // -0.4 as heightMissingDig, and 0.1 as missingHeight.
                    if (!IsInside(md_verts[idx], minMax))
                    {
                        if (md_verts[idx].y > tolerance)
                            ++heightDeviate;
                        else if (md_verts[idx].y < -tolerance)
                            ++heightMissingDig;
                        else
                            ++missingHeight;
                    }
                    else
                    {
                        // Inside a box, any height above or below exactly 0 counts, and a vertex
                        // at exactly 0 counts as neither.
                        if (md_verts[idx].y > 0)
                            ++heightDeviateDump;
                        else if (md_verts[idx].y < 0)
                            ++heightMissingDump;
                    }
                    ++total;
                    ++c;
                }
            }

        // fallback - should be redundant by now
        if (numVerticesInDigRestrictions < -0.5f)
            GetDiggingProgress();
        if (numVerticesInDumpRestrictions < -0.5f)
            GetVerticesInDumpRestrictions();

        // The dig count is halved in the divisor, e.g. 40 missing against 400 counted gives 100 *
        // 40 / 200 = 20.
        if (numVerticesInDigRestrictions > 0)
            GameState.Instance.current_job.mess_dig = 100.0f * (float)heightMissingDig / (numVerticesInDigRestrictions*0.5f);
        else
            GameState.Instance.current_job.mess_dig = 0.0f;

        // When no vertices were found in dump boxes, outside deviation is set against inside
        // missing height. Otherwise it is set against all deviation, e.g. 30 outside and 90 inside
        // gives 25; a zero sum leaves mess_dump unchanged.
        if (numVerticesInDumpRestrictions <= 0)
        {
            // dump had no restrictions boxes, have to test everything below 0 and everything above 0
            if (heightMissingDump > 0)
                GameState.Instance.current_job.mess_dump = 100.0f * (float)heightDeviate / (float)heightMissingDump;
            else
                GameState.Instance.current_job.mess_dump = 0.0f;
        }
        else
        {
            // vertices inside dump restriction boxes are only affected by deviation
            // vertices outside dump restrictions are only effected by missing height
            if ((heightDeviateDump + heightDeviate) > 0)
                GameState.Instance.current_job.mess_dump = 100.0f * (float)heightDeviate / (float)(heightDeviateDump + heightDeviate);
        }
        // The sampled height range is stored on the job.
        GameState.Instance.current_job.maxHeight = maxHeight;
        GameState.Instance.current_job.minHeight = minHeight;
    }

    /// <summary>
    /// Counts the vertices inside the dump restriction boxes and caches the number for
    /// GetDiggingCleanliness.
    /// </summary>
    private void GetVerticesInDumpRestrictions()
    {
        DigArea area = GameHandler.Instance.CurrentDigArea;
        if (!area || GameState.Instance.current_job == null)
        {
            return;
        }

        // Zeroing this stops the -1 fallback from triggering again until the next level load.
        numVerticesInDumpRestrictions = 0;

        List<GameObject> dumpRestrictions = area.GetDumpRestrictionBoxes();
        foreach (GameObject box in dumpRestrictions)
        {
            Restriction rest = box.GetComponent<Restriction>();

            int minX = rest.Chunks.minX;
            int minZ = rest.Chunks.minZ;
            int maxX = rest.Chunks.maxX;
            int maxZ = rest.Chunks.maxZ;
            Vector3 minO = rest.ScaledLocalMin;
            Vector3 maxO = rest.ScaledLocalMax;

            for (int x = minX; x <= maxX; ++x)
                for (int z = minZ; z <= maxZ; ++z)
                {
                    var verts = MeshDeformer.Instance.soilMap[x, z];
                    int c = 0;
                    // c starts at 0 and is only changed inside the skip branch, so that branch is
                    // never taken and every vertex is tested.
                    foreach (var vr in verts)
                    {
                        if (c % 2 != 0)
                        {
                            ++c;
                            continue;
                        }
                        var md_verts = MeshDeformer.Instance.terrainChunkMeshVertices[vr.meshFilterIdx];
                        int idx = vr.vertexid;
                        // need global coords
                        Vector3 glb_v = box.transform.InverseTransformPoint(md_verts[idx]);
                        glb_v = new Vector3(glb_v.x * box.transform.localScale.x, 0, glb_v.z * box.transform.localScale.z);
                        if (glb_v.x > minO.x && glb_v.x < maxO.x && glb_v.z > minO.z && glb_v.z < maxO.z)
                        {
                            // debug
                            ++numVerticesInDumpRestrictions;
                        }
                    }
                }
        }
    }
    
    /// <summary>
    /// Returns true on the first box whose x/z extent strictly contains the vertex; an empty list
    /// gives false.
    /// </summary>
    private bool IsInside(Vector3 vertex, List<Vector4> minMax)
    {
        // vector - x:minX, y:maxX, z:minZ, w:maxZ
        bool inside = false;
        foreach (Vector4 area in minMax)
        {
            if (vertex.x > area.x && vertex.x < area.y && vertex.z > area.z && vertex.z < area.w)
            {
                inside = true;
                break;
            }
        }
        return inside;
    }

    /// <summary>
    /// Resets the planing denominator and marks both cached counts as not yet counted, so the new
    /// level rebuilds them.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        maxUnfinishedVertices = 0;
        numVerticesInDigRestrictions = -1;
        numVerticesInDumpRestrictions = -1;
    }
}
