// Stand-in for UnityEngine.MeshCollider (Unity 4 API): the triangles of a mesh, taken when sharedMesh is set (as
// Unity bakes them then); rays hit front faces only (clockwise winding seen from the ray, as in Unity); what lies
// under its front faces is inside it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        Mesh mesh;
        Vector3[] vertices = new Vector3[0];
        int[] triangles = new int[0];
        float[] triangleBoxes = new float[0];
        Vector3 localMin;
        Vector3 localMax;

        internal MeshCollider()
        {
        }

        public Mesh sharedMesh
        {
            get { return this.mesh; }
            set
            {
                this.mesh = value;
                this.Bake();
            }
        }

        void Bake()
        {
            this.vertices = Object.IsNull(this.mesh) ? new Vector3[0] : this.mesh.vertices;
            this.triangles = Object.IsNull(this.mesh) ? new int[0] : this.mesh.triangles;
            int count = this.triangles.Length / 3;
            this.triangleBoxes = new float[count * 6];
            this.localMin = Vector3.zero;
            this.localMax = Vector3.zero;
            for (int i = 0; i < this.vertices.Length; i++)
            {
                this.localMin = i == 0 ? this.vertices[i] : Vector3.Min(this.localMin, this.vertices[i]);
                this.localMax = i == 0 ? this.vertices[i] : Vector3.Max(this.localMax, this.vertices[i]);
            }
            for (int i = 0; i < count; i++)
            {
                Vector3 a = this.vertices[this.triangles[i * 3]];
                Vector3 b = this.vertices[this.triangles[i * 3 + 1]];
                Vector3 c = this.vertices[this.triangles[i * 3 + 2]];
                Vector3 lo = Vector3.Min(a, Vector3.Min(b, c));
                Vector3 hi = Vector3.Max(a, Vector3.Max(b, c));
                int k = i * 6;
                this.triangleBoxes[k] = lo.x;
                this.triangleBoxes[k + 1] = lo.y;
                this.triangleBoxes[k + 2] = lo.z;
                this.triangleBoxes[k + 3] = hi.x;
                this.triangleBoxes[k + 4] = hi.y;
                this.triangleBoxes[k + 5] = hi.z;
            }
        }

        internal override Bounds WorldBounds()
        {
            if (this.vertices.Length == 0)
            {
                return new Bounds(this.transform.position, Vector3.zero);
            }
            return TransformBounds(this.transform.localToWorldMatrix, this.localMin, this.localMax);
        }

        internal override bool CastRay(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (this.triangles.Length == 0)
            {
                return false;
            }
            Matrix4x4 toLocal = this.transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(origin);
            Vector3 d = toLocal.MultiplyVector(direction);
            // The part of the ray inside the mesh's box; triangles whose boxes miss that segment's box are skipped.
            float enter = 0f, exit = maxDistance;
            if (!ClipToBox(o, d, this.localMin, this.localMax, ref enter, ref exit))
            {
                return false;
            }
            Vector3 p0 = o + d * enter, p1 = o + d * exit;
            const float pad = 1e-4f;
            float loX = Mathf.Min(p0.x, p1.x) - pad, loY = Mathf.Min(p0.y, p1.y) - pad, loZ = Mathf.Min(p0.z, p1.z) - pad;
            float hiX = Mathf.Max(p0.x, p1.x) + pad, hiY = Mathf.Max(p0.y, p1.y) + pad, hiZ = Mathf.Max(p0.z, p1.z) + pad;
            float best = maxDistance;
            bool found = false;
            Vector3 bestNormal = Vector3.zero;
            float[] boxes = this.triangleBoxes;
            for (int i = 0, k = 0; k < boxes.Length; i += 3, k += 6)
            {
                if (boxes[k] > hiX || boxes[k + 3] < loX || boxes[k + 1] > hiY || boxes[k + 4] < loY || boxes[k + 2] > hiZ || boxes[k + 5] < loZ)
                {
                    continue;
                }
                Vector3 v0 = this.vertices[this.triangles[i]];
                Vector3 e1 = this.vertices[this.triangles[i + 1]] - v0;
                Vector3 e2 = this.vertices[this.triangles[i + 2]] - v0;
                Vector3 n = Vector3.Cross(e1, e2);
                if (Vector3.Dot(d, n) >= 0f)
                {
                    continue;
                }
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-20f)
                {
                    continue;
                }
                float inv = 1f / det;
                Vector3 s = o - v0;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f)
                {
                    continue;
                }
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(d, q) * inv;
                if (v < 0f || u + v > 1f)
                {
                    continue;
                }
                float t = Vector3.Dot(e2, q) * inv;
                if (t < 0f || t > best)
                {
                    continue;
                }
                best = t;
                bestNormal = n;
                found = true;
            }
            if (!found)
            {
                return false;
            }
            distance = best;
            normal = WorldNormal(toLocal, bestNormal);
            return true;
        }

        internal override void Probes(List<Vector3> points, out float radius)
        {
            radius = 0f;
            Matrix4x4 toWorld = this.transform.localToWorldMatrix;
            foreach (Vector3 vertex in this.vertices)
            {
                points.Add(toWorld.MultiplyPoint3x4(vertex));
            }
        }

        /// <summary>The mesh is solid under its front faces: a ball that a cast down from Reach above it finds under
        /// the surface goes up onto it.</summary>
        internal override bool Inside(Vector3 point, float radius, out Vector3 push)
        {
            const float Reach = 1f;
            Vector3 above = point + Vector3.up * Reach, hit, normal;
            float distance;
            bool found = radius > 0f ? this.CastSphere(above, Vector3.down, radius, Reach, out distance, out hit, out normal) : this.CastRay(above, Vector3.down, Reach, out distance, out normal);
            push = found && distance < Reach ? Vector3.up * (Reach - distance) : Vector3.zero;
            return push != Vector3.zero;
        }

        internal override bool ReachesInto(Bounds box)
        {
            Bounds local = TransformBounds(this.transform.worldToLocalMatrix, box.min, box.max);
            Vector3 lo = local.min, hi = local.max;
            float[] boxes = this.triangleBoxes;
            for (int k = 0; k < boxes.Length; k += 6)
            {
                if (boxes[k] <= hi.x && boxes[k + 3] >= lo.x && boxes[k + 1] <= hi.y && boxes[k + 4] >= lo.y && boxes[k + 2] <= hi.z && boxes[k + 5] >= lo.z)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
