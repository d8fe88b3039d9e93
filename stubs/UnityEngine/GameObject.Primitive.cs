// Stand-in for UnityEngine.GameObject.CreatePrimitive (Unity 4 API): Unity's plane, 10x10 units on XZ facing up
// (11x11 vertices), with a MeshFilter, a MeshRenderer with the default material, and a MeshCollider.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        /// <summary>
        /// The type argument is ignored, so every call builds this plane and names it Plane; Unity
        /// builds the requested primitive (cube, sphere, capsule, cylinder, quad or plane) with the
        /// collider that matches its shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject("Plane");
            Mesh mesh = PlaneMesh();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = DefaultMaterial();
            go.AddComponent<MeshCollider>().sharedMesh = mesh;
            return go;
        }

        static Material defaultMaterial;

        static Material DefaultMaterial()
        {
            if (defaultMaterial == null)
            {
                defaultMaterial = new Material(Shader.Find("Diffuse"));
                defaultMaterial.name = "Default-Diffuse";
            }
            return defaultMaterial;
        }

        static Mesh PlaneMesh()
        {
            const int cells = 10;
            const float size = 10f;
            Vector3[] vertices = new Vector3[(cells + 1) * (cells + 1)];
            Vector2[] uv = new Vector2[vertices.Length];
            for (int z = 0; z <= cells; z++)
            {
                for (int x = 0; x <= cells; x++)
                {
                    int i = z * (cells + 1) + x;
                    vertices[i] = new Vector3(x * size / cells - size / 2f, 0f, z * size / cells - size / 2f);
                    uv[i] = new Vector2((float)x / cells, (float)z / cells);
                }
            }
            int[] triangles = new int[cells * cells * 6];
            int t = 0;
            for (int z = 0; z < cells; z++)
            {
                for (int x = 0; x < cells; x++)
                {
                    int a = z * (cells + 1) + x;
                    int b = a + cells + 1;
                    triangles[t++] = a;
                    triangles[t++] = b;
                    triangles[t++] = a + 1;
                    triangles[t++] = a + 1;
                    triangles[t++] = b;
                    triangles[t++] = b + 1;
                }
            }
            Mesh mesh = new Mesh();
            mesh.name = "Plane";
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.triangles = triangles;
            mesh.RecalculateNormals();
            return mesh;
        }
    }
}
