// Stand-in for UnityEngine.Mesh (Unity 4 API): real vertex data. As in Unity the array properties hand out
// copies, assigning vertices recalculates the bounds, and RecalculateNormals averages area-weighted face normals.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        internal Vector3[] vertexData = new Vector3[0];
        internal int[] triangleData = new int[0];
        Vector3[] normalData = new Vector3[0];
        Vector2[] uvData = new Vector2[0];
        Color[] colorData = new Color[0];
        Bounds meshBounds;

        /// <summary>The MeshFilter this mesh was copied for (or assigned to) by MeshFilter.mesh.</summary>
        internal MeshFilter instanceOwner;

        public Mesh() { }

        internal override Object CloneAsset()
        {
            Mesh copy = (Mesh)base.CloneAsset();
            copy.vertexData = (Vector3[])this.vertexData.Clone();
            copy.triangleData = (int[])this.triangleData.Clone();
            copy.normalData = (Vector3[])this.normalData.Clone();
            copy.uvData = (Vector2[])this.uvData.Clone();
            copy.colorData = (Color[])this.colorData.Clone();
            copy.instanceOwner = null;
            return copy;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])this.vertexData.Clone(); }
            set
            {
                Vector3[] data = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (data.Length != this.vertexData.Length)
                {
                    this.normalData = new Vector3[0];
                    this.uvData = new Vector2[0];
                    this.colorData = new Color[0];
                }
                // Unlike Unity, nothing here checks the new array against the triangles: Unity
                // logs an error when the supplied vertices are fewer than the triangles reference,
                // while this stub takes the array and leaves the triangles as they were.
                this.vertexData = data;
                this.RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])this.triangleData.Clone(); }
            set
            {
                int[] data = value == null ? new int[0] : (int[])value.Clone();
                if (data.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int index in data)
                {
                    if (index < 0 || index >= this.vertexData.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                this.triangleData = data;
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])this.normalData.Clone(); }
            set { this.normalData = Channel(value, this.normalData, this.vertexData.Length, "normals"); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])this.uvData.Clone(); }
            set { this.uvData = Channel(value, this.uvData, this.vertexData.Length, "uv"); }
        }

        public Color[] colors
        {
            get { return (Color[])this.colorData.Clone(); }
            set { this.colorData = Channel(value, this.colorData, this.vertexData.Length, "colors"); }
        }

        /// <summary>A per-vertex channel: empty clears it, another size than the vertices is refused, as in Unity.</summary>
        static T[] Channel<T>(T[] value, T[] current, int vertexCount, string channel)
        {
            if (value == null || value.Length == 0)
            {
                return new T[0];
            }
            if (value.Length != vertexCount)
            {
                Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return current;
            }
            return (T[])value.Clone();
        }

        public Bounds bounds
        {
            get { return this.meshBounds; }
            set { this.meshBounds = value; }
        }

        /// <summary>One submesh: all the triangles.</summary>
        public int subMeshCount
        {
            // This value is fixed and the property has no setter, unlike Unity, where subMeshCount
            // can be assigned and a mesh can hold several submeshes.
            get { return 1; }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh != 0)
            {
                Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
                return new int[0];
            }
            return this.triangles;
        }

        /// <summary>
        /// This method is internal here, while Unity's Mesh.RecalculateBounds is public, so code
        /// outside this assembly cannot call it on this stub.
        /// </summary>
        internal void RecalculateBounds()
        {
            if (this.vertexData.Length == 0)
            {
                this.meshBounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = this.vertexData[0], max = this.vertexData[0];
            foreach (Vector3 v in this.vertexData)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            this.meshBounds = b;
        }

        /// <summary>Each vertex gets the normalized sum of the face normals (cross products, so weighted by area)
        /// of the triangles that use it; Unity's clockwise front faces make Cross(b - a, c - a) point outwards.</summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[this.vertexData.Length];
            for (int i = 0; i + 2 < this.triangleData.Length; i += 3)
            {
                int a = this.triangleData[i], b = this.triangleData[i + 1], c = this.triangleData[i + 2];
                Vector3 face = Vector3.Cross(this.vertexData[b] - this.vertexData[a], this.vertexData[c] - this.vertexData[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                float length = sums[i].magnitude;
                sums[i] = length > 0f ? sums[i] / length : Vector3.zero;
            }
            this.normalData = sums;
        }
    }
}
