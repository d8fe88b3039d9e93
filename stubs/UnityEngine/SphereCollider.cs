// Stand-in for UnityEngine.SphereCollider (Unity 4 API): a sphere around a local centre, grown by the largest scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        internal SphereCollider()
        {
            this.radius = 0.5f;
        }

        public Vector3 center { get; set; }

        public float radius { get; set; }

        Vector3 WorldCenter
        {
            get { return this.transform.TransformPoint(this.center); }
        }

        float WorldRadius
        {
            get
            {
                Vector3 s = this.transform.lossyScale;
                return Mathf.Abs(this.radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override Bounds WorldBounds()
        {
            return new Bounds(this.WorldCenter, Vector3.one * (this.WorldRadius * 2f));
        }

        internal override void Probes(List<Vector3> points, out float radius)
        {
            points.Add(this.WorldCenter);
            radius = this.WorldRadius;
        }

        internal override bool Inside(Vector3 point, float radius, out Vector3 push)
        {
            Vector3 away = point - this.WorldCenter;
            float reach = this.WorldRadius + radius, distance = away.magnitude;
            push = distance < reach ? (distance > 0f ? away / distance : Vector3.up) * (reach - distance) : Vector3.zero;
            return distance < reach;
        }

        internal override bool CastRay(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 point;
            return this.CastSphere(origin, direction, 0f, maxDistance, out distance, out point, out normal);
        }

        internal override bool CastSphere(Vector3 origin, Vector3 direction, float radius, float maxDistance, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0f;
            point = Vector3.zero;
            normal = Vector3.zero;
            Vector3 c = this.WorldCenter;
            float r = this.WorldRadius;
            float reach = r + radius;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, direction);
            float inside = oc.sqrMagnitude - reach * reach;
            if (inside < 0f)
            {
                return false;
            }
            float disc = b * b - inside;
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance)
            {
                return false;
            }
            distance = t;
            normal = (origin + direction * t - c).normalized;
            point = c + normal * r;
            return true;
        }
    }
}
