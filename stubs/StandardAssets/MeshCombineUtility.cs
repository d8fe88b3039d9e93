// Stands in for Unity Standard Assets' MeshCombineUtility (CombineChildren): builds one mesh from the
// given submeshes, each placed by its matrix.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
    /// <summary>
    /// A struct, so that CombineChildren's one instance per material is copied into its list with
    /// that material's subMeshIndex.
    /// </summary>
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    /// <summary>
    /// Vertices are moved by each instance's matrix and normals turned by it; uvs are kept (zero where
    /// a mesh has none) and colours only when every mesh has them. The triangles of each instance's
    /// submesh are renumbered into the joint vertex list. The result is a triangle list: strips are a
    /// drawing detail, so generateStrips changes nothing.
    /// </summary>
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<Color> colors = new List<Color>();
        List<int> triangles = new List<int>();
        bool allColors = true;

        foreach (MeshInstance combine in combines)
        {
            if (combine.mesh == null)
            {
                continue;
            }
            Vector3[] meshVertices = combine.mesh.vertices ?? new Vector3[0];
            Vector3[] meshNormals = combine.mesh.normals ?? new Vector3[0];
            Vector2[] meshUv = combine.mesh.uv ?? new Vector2[0];
            Color[] meshColors = combine.mesh.colors ?? new Color[0];
            int offset = vertices.Count;

            for (int i = 0; i < meshVertices.Length; i++)
            {
                vertices.Add(combine.transform.MultiplyPoint(meshVertices[i]));
                normals.Add(i < meshNormals.Length ? combine.transform.MultiplyVector(meshNormals[i]).normalized : Vector3.zero);
                uv.Add(i < meshUv.Length ? meshUv[i] : Vector2.zero);
            }
            if (meshColors.Length == meshVertices.Length)
            {
                colors.AddRange(meshColors);
            }
            else
            {
                allColors = false;
            }
            foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex))
            {
                triangles.Add(index + offset);
            }
        }

        Mesh mesh = new Mesh();
        mesh.name = "Combined Mesh";
        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.uv = uv.ToArray();
        if (allColors && colors.Count == vertices.Count)
        {
            mesh.colors = colors.ToArray();
        }
        mesh.triangles = triangles.ToArray();
        return mesh;
    }
}
