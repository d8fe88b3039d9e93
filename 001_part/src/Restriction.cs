/*
 * Marks a box-shaped area of the terrain and keeps track of which soil-map cells it covers. Start
 * subscribes to the dig-area change event and can cut grass under the renderer's bounds. After a
 * new dig area arrives, Update waits until the MeshDeformer soil map has data. It then projects
 * the mesh bounds into world space and turns their x/z extent into a clamped cell range in Chunks.
 * It also stores per-axis scaled local bounds, which other code uses for containment tests.
 * OnDestroy removes the event handler.
 */
using UnityEngine;

public class Restriction : MonoBehaviour 
{
	public Vector3 minWorld;
	public Vector3 maxWorld;

	public Vector3 ScaledLocalMin {
		get {
			return scaledMin;
		}
	}

	public Vector3 ScaledLocalMax {
		get {
			return scaledMax;
		}
	}

	protected Vector3 scaledMin;
	protected Vector3 scaledMax;
	
	public bool removeGrass = true;

	/// <summary>
	/// Set by OnDigAreaChanged and cleared by UpdateDigArea, so the cell range is recomputed once
	/// per dig-area change rather than every frame.
	/// </summary>
	protected bool newDigAreaSet = false;
	protected DigArea digArea;

	protected RestrictionChunks chunks = new RestrictionChunks();
	public RestrictionChunks Chunks {
		get { 
			return chunks;
		}
	}
	
	protected virtual void Start () 
	{
		GameHandler.OnDigAreaChanged += OnDigAreaChanged;
		
		if (removeGrass)
		{
			Bounds b = gameObject.renderer.bounds;
			RemoveGrass grassRemover = FindObjectOfType<RemoveGrass>();
			if (grassRemover)
			{	
				grassRemover.CutGrass(transform.position,b.extents.x, b.extents.z );
			}
		}
	}

	protected virtual void Update() 
	{
		// The recompute is held back until the soil map exists and is non-empty, since the cell
		// lookup below reads it.
		if (newDigAreaSet 
		     && Singleton<MeshDeformer>.Instance.soilMap != null 
		    && Singleton<MeshDeformer>.Instance.soilMap.Length > 0)
			UpdateDigArea();
	}

	private void UpdateDigArea()
	{
		// check if object even intersects with the current soilmap
		
		Bounds soilBounds = digArea.gameObject.renderer.bounds;
		// The vertical half-height is widened to 10, so the containment test depends almost only
		// on x and z.
		soilBounds.extents = new Vector3(soilBounds.extents.x, 10, soilBounds.extents.z);
		// If the restriction lies outside the dig area, the flag is dropped and Chunks and the
		// scaled bounds keep their earlier values.
		if (!soilBounds.Contains(transform.position))
		{
			newDigAreaSet = false;
			return;
		}

		
		// create chunk pixel area

		// get box points
		
		Bounds b = GetComponent<MeshFilter>().mesh.bounds;
		
		// The corners mix b.min, b.max and y = 0, but only their x and z are used afterwards, so
		// the differing heights do not matter.
		Vector3[] boxPoints = new Vector3[4];
		boxPoints[0] = transform.TransformPoint(b.min);  // left top
		boxPoints[1] = transform.TransformPoint(new Vector3(b.min.x, 0, b.max.z)); // left bottom
		boxPoints[2] = transform.TransformPoint(new Vector3(b.max.x, 0, b.min.z)); // right top
		boxPoints[3] = transform.TransformPoint(b.max); // right bottom
		
		// calc min max
		
		minWorld = new Vector3(Mathf.Infinity, 0, Mathf.Infinity);
		maxWorld = new Vector3(Mathf.NegativeInfinity, 0, Mathf.NegativeInfinity);
		
		// Taking min and max over all four transformed corners covers rotated boxes; starting from
		// the infinities means the first corner always sets both ends.
		for (int i = 0; i < 4; ++i)
		{
			if (boxPoints[i].x < minWorld.x)
				minWorld.x = boxPoints[i].x;
			if (boxPoints[i].z < minWorld.z)
				minWorld.z = boxPoints[i].z;
			if (boxPoints[i].x > maxWorld.x)
				maxWorld.x = boxPoints[i].x;
			if (boxPoints[i].z > maxWorld.z)
				maxWorld.z = boxPoints[i].z;
		}

		// World x/z extents are converted into soil-map cell indices, which other code loops over
		// inclusively.
		Singleton<MeshDeformer>.Instance.GetSoilMapCoordinates(minWorld, out chunks.minX, out chunks.minZ);
		Singleton<MeshDeformer>.Instance.GetSoilMapCoordinates(maxWorld, out chunks.maxX, out chunks.maxZ);
		
		// clamp to bounds
		
		chunks.minX = Mathf.Clamp(chunks.minX, 0, chunks.minX);
		// Lower ends are only raised to 0, and upper ends are capped at the last cell, e.g.
		// soilmapXsz 128 with maxX 140 gives 127.
		chunks.maxX = Mathf.Clamp(chunks.maxX, 0, Singleton<MeshDeformer>.Instance.soilmapXsz-1);
		chunks.minZ = Mathf.Clamp(chunks.minZ, 0, chunks.minZ);
		chunks.maxZ = Mathf.Clamp(chunks.maxZ, 0, Singleton<MeshDeformer>.Instance.soilmapZsz-1);
		
		// for comparing with dig Area we need local scaled coordinates
		scaledMin = new Vector3(b.min.x * transform.localScale.x, 0, b.min.z * transform.localScale.z);
		// Mesh-local bounds are multiplied per axis by localScale with y dropped; callers scale
		// InverseTransformPoint results the same way before comparing.
		scaledMax = new Vector3(b.max.x * transform.localScale.x, 0, b.max.z * transform.localScale.z);
		
		newDigAreaSet = false;
	}
	
	void OnDigAreaChanged(DigArea newDigArea)
	{
		// A null or destroyed dig area is ignored, so the previous area and flag stay as they
		// were.
		if (!newDigArea) return;
		digArea = newDigArea;
		newDigAreaSet = true;
	}

	protected virtual void OnDestroy () 
	{
		GameHandler.OnDigAreaChanged -= OnDigAreaChanged;
	}
}
