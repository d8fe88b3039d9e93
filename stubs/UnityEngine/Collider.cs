// Stand-in for UnityEngine.Collider (Unity 4 API): the base of the physics shapes that queries and contact
// events look at; each shape answers ray and sphere casts, and how a point leaves it, in its own way.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledValue = true;

        internal Collider()
        {
        }

        public bool enabled
        {
            get { return this.enabledValue; }
            set { this.enabledValue = value; }
        }

        public bool isTrigger { get; set; }

        public PhysicMaterial material { get; set; }

        /// <summary>The world-space box around the shape.</summary>
        public Bounds bounds
        {
            get { return this.WorldBounds(); }
        }

        /// <summary>The Rigidbody on this object or the nearest ancestor that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = this.transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>Enabled, on an active object in the scene.</summary>
        internal bool IsLive
        {
            get { return !this.destroyed && this.enabledValue && this.go != null && this.go.activeInHierarchy; }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(this.transform.position, Vector3.zero);
        }

        /// <summary>A ray (unit direction) against the shape. A ray starting inside a solid shape misses it.</summary>
        internal virtual bool CastRay(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        /// <summary>A sphere moved along a ray: by default parallel rays through the sphere's centre and rim, each
        /// shortened by how far the sphere's front lies ahead of it. Box and sphere shapes override it.</summary>
        internal virtual bool CastSphere(Vector3 origin, Vector3 direction, float radius, float maxDistance, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            point = Vector3.zero;
            normal = Vector3.zero;
            Vector3 side = Vector3.Cross(direction, Mathf.Abs(direction.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
            Vector3 side2 = Vector3.Cross(direction, side);
            bool found = false;
            for (int i = -1; i < 8; i++)
            {
                Vector3 offset = Vector3.zero;
                float ahead = radius;
                if (i >= 0)
                {
                    float a = i * Mathf.PI / 4f;
                    offset = (side * Mathf.Cos(a) + side2 * Mathf.Sin(a)) * radius * 0.999f;
                    ahead = Mathf.Sqrt(Mathf.Max(0f, radius * radius - offset.sqrMagnitude));
                }
                float t;
                Vector3 n;
                if (!this.CastRay(origin + offset, direction, maxDistance + ahead, out t, out n))
                {
                    continue;
                }
                float travelled = t - ahead;
                if (travelled >= 0f && travelled <= maxDistance && travelled < distance)
                {
                    found = true;
                    distance = travelled;
                    point = origin + offset + direction * t;
                    normal = n;
                }
            }
            return found;
        }

        /// <summary>The points a body tests against the solids it may overlap, with the radius they have.</summary>
        internal virtual void Probes(List<Vector3> points, out float radius)
        {
            radius = 0f;
        }

        /// <summary>Whether a ball (world centre, radius) overlaps the shape, and the shortest move that takes it out.</summary>
        internal virtual bool Inside(Vector3 point, float radius, out Vector3 push)
        {
            push = Vector3.zero;
            return false;
        }

        /// <summary>Whether the shape reaches into a world box whose bounds already overlap its own (meshes check their triangles).</summary>
        internal virtual bool ReachesInto(Bounds box)
        {
            return true;
        }

        /// <summary>A ray against a box (min, max) in some space: the entry distance, or false when it misses, starts inside or
        /// enters beyond maxDistance. axis is the entered face: 0..2 for -x/-y/-z faces, 3..5 for +x/+y/+z.</summary>
        internal static bool RayBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, float maxDistance, out float entry, out int axis)
        {
            entry = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = direction[i], lo = min[i], hi = max[i];
                if (Mathf.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                int face = d > 0f ? i : i + 3;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > entry)
                {
                    entry = t1;
                    axis = face;
                }
                exit = Mathf.Min(exit, t2);
            }
            return axis >= 0 && entry >= 0f && entry <= exit && entry <= maxDistance;
        }

        /// <summary>Narrows [enter, exit] (distances along a ray) to the stretch inside a box (min, max) in some space;
        /// false when no part of it is inside.</summary>
        internal static bool ClipToBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, ref float enter, ref float exit)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(direction[i]) < 1e-12f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            return enter <= exit;
        }

        /// <summary>The world box around a local box under a matrix.</summary>
        internal static Bounds TransformBounds(Matrix4x4 matrix, Vector3 min, Vector3 max)
        {
            Bounds result = new Bounds(matrix.MultiplyPoint3x4(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                result.Encapsulate(matrix.MultiplyPoint3x4(Corner(min, max, i)));
            }
            return result;
        }

        /// <summary>Corner i (0 to 7) of a box (min, max): bits 0, 1 and 2 take max's x, y and z.</summary>
        internal static Vector3 Corner(Vector3 min, Vector3 max, int i)
        {
            return new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
        }

        /// <summary>A local normal turned into world space (by the inverse transpose) and made unit length.</summary>
        internal static Vector3 WorldNormal(Matrix4x4 worldToLocal, Vector3 localNormal)
        {
            Vector3 n = new Vector3(
                worldToLocal.m00 * localNormal.x + worldToLocal.m10 * localNormal.y + worldToLocal.m20 * localNormal.z,
                worldToLocal.m01 * localNormal.x + worldToLocal.m11 * localNormal.y + worldToLocal.m21 * localNormal.z,
                worldToLocal.m02 * localNormal.x + worldToLocal.m12 * localNormal.y + worldToLocal.m22 * localNormal.z);
            return n.normalized;
        }
    }
}
