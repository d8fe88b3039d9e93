// Stand-in for UnityEngine.BoxCollider (Unity 4 API): an oriented box in the object's local space.
using System.Collections.Generic;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        internal BoxCollider()
        {
            this.size = Vector3.one;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        internal override Bounds WorldBounds()
        {
            Vector3 half = this.size * 0.5f;
            return TransformBounds(this.transform.localToWorldMatrix, this.center - half, this.center + half);
        }

        internal override bool CastRay(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 point;
            return this.CastSphere(origin, direction, 0f, maxDistance, out distance, out point, out normal);
        }

        /// <summary>The sphere's centre against the box grown by the radius (corners stay square).</summary>
        internal override bool CastSphere(Vector3 origin, Vector3 direction, float radius, float maxDistance, out float distance, out Vector3 point, out Vector3 normal)
        {
            point = Vector3.zero;
            normal = Vector3.zero;
            Matrix4x4 toWorld = this.transform.localToWorldMatrix;
            Matrix4x4 toLocal = toWorld.inverse;
            Vector3 grow = Vector3.zero;
            for (int i = 0; i < 3 && radius > 0f; i++)
            {
                float scale = ((Vector3)toWorld.GetColumn(i)).magnitude;
                grow[i] = scale > 0f ? radius / scale : 0f;
            }
            Vector3 half = Abs(this.size * 0.5f) + grow;
            int axis;
            if (!RayBox(toLocal.MultiplyPoint3x4(origin), toLocal.MultiplyVector(direction), this.center - half, this.center + half, maxDistance, out distance, out axis))
            {
                return false;
            }
            Vector3 localNormal = Vector3.zero;
            localNormal[axis % 3] = axis < 3 ? -1f : 1f;
            normal = WorldNormal(toLocal, localNormal);
            // Near an edge or corner, the square grown box is met before the sphere touches the
            // box, which leaves this point beside the box on the face's plane; Unity's sweep hits
            // only on touch and reports a point on the collider.
            point = origin + direction * distance - normal * radius;
            return true;
        }

        internal override void Probes(List<Vector3> points, out float radius)
        {
            radius = 0f;
            Matrix4x4 toWorld = this.transform.localToWorldMatrix;
            Vector3 half = this.size * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                // A body meets solids only at these corners, with no radius, so a solid touching
                // just a face or an edge of the box goes unfound, unlike Unity, which collides the
                // whole box.
                points.Add(toWorld.MultiplyPoint3x4(Corner(this.center - half, this.center + half, i)));
            }
        }

        /// <summary>A ball outside the box but within its radius goes straight away from the nearest point of the box;
        /// a centre inside it leaves by the nearest face.</summary>
        internal override bool Inside(Vector3 point, float radius, out Vector3 push)
        {
            push = Vector3.zero;
            Matrix4x4 toWorld = this.transform.localToWorldMatrix;
            Vector3 offset = point - toWorld.MultiplyPoint3x4(this.center), outside = Vector3.zero, face = Vector3.zero;
            float nearest = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = toWorld.GetColumn(i);
                float scale = axis.magnitude;
                if (scale == 0f)
                {
                    return false;
                }
                axis /= scale;
                float along = Vector3.Dot(offset, axis), beyond = Mathf.Abs(along) - Mathf.Abs(this.size[i]) * 0.5f * scale;
                if (beyond > 0f)
                {
                    outside += axis * (Mathf.Sign(along) * beyond);
                }
                else if (-beyond < nearest)
                {
                    nearest = -beyond;
                    face = axis * Mathf.Sign(along);
                }
            }
            float distance = outside.magnitude;
            if (distance > 0f)
            {
                if (distance >= radius)
                {
                    return false;
                }
                push = outside / distance * (radius - distance);
                return true;
            }
            push = face * (nearest + radius);
            return true;
        }

        static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }
    }
}
