using UnityEngine;

/// <summary>
/// Clears the grass under a circle or a rectangle on the terrains whose layer is in layerMask,
/// in every detail layer of their terrain data.
/// </summary>
public class RemoveGrass : MonoBehaviour
{
    public int layerMask;

    public void CutGrass(Vector3 pos, float radius)
    {
        this.Cut(pos, radius, radius, true);
    }

    /// <summary>
    /// extentX and extentZ are half the rectangle's sides.
    /// </summary>
    public void CutGrass(Vector3 pos, float extentX, float extentZ)
    {
        this.Cut(pos, extentX, extentZ, false);
    }

    /// <summary>
    /// A detail cell is cleared when its centre lies inside the ellipse (round) or the rectangle
    /// with these half sides around pos.
    /// </summary>
    private void Cut(Vector3 pos, float extentX, float extentZ, bool round)
    {
        foreach (Terrain terrain in FindObjectsOfType<Terrain>())
        {
            if ((this.layerMask & (1 << terrain.gameObject.layer)) == 0)
            {
                continue;
            }
            TerrainData data = terrain.terrainData;
            Vector3 local = pos - terrain.transform.position;
            float cellX = data.size.x / data.detailWidth;
            float cellZ = data.size.z / data.detailHeight;
            int minX = Mathf.Clamp(Mathf.FloorToInt((local.x - extentX) / cellX), 0, data.detailWidth);
            int maxX = Mathf.Clamp(Mathf.CeilToInt((local.x + extentX) / cellX), 0, data.detailWidth);
            int minZ = Mathf.Clamp(Mathf.FloorToInt((local.z - extentZ) / cellZ), 0, data.detailHeight);
            int maxZ = Mathf.Clamp(Mathf.CeilToInt((local.z + extentZ) / cellZ), 0, data.detailHeight);
            if (maxX <= minX || maxZ <= minZ)
            {
                continue;
            }
            for (int layer = 0; layer < data.detailPrototypes.Length; layer++)
            {
                // Detail layers are indexed [z, x].
                int[,] grass = data.GetDetailLayer(minX, minZ, maxX - minX, maxZ - minZ, layer);
                for (int z = minZ; z < maxZ; z++)
                {
                    for (int x = minX; x < maxX; x++)
                    {
                        float dx = ((x + 0.5f) * cellX - local.x) / extentX;
                        float dz = ((z + 0.5f) * cellZ - local.z) / extentZ;
                        if (round ? dx * dx + dz * dz <= 1f : Mathf.Abs(dx) <= 1f && Mathf.Abs(dz) <= 1f)
                        {
                            grass[z - minZ, x - minX] = 0;
                        }
                    }
                }
                data.SetDetailLayer(minX, minZ, layer, grass);
            }
        }
    }
}
