// Stand-in for UnityEngine.Physics (Unity 4 API), plain: ray, sphere and capsule casts against the enabled box,
// sphere and mesh colliders of active objects, layer filtering, and the physics step (gravity, wheels, bodies, joints,
// contacts).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Every layer but "Ignore Raycast", as Unity's Physics.DefaultRaycastLayers.</summary>
        const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Unity 4's default: queries hit triggers too.</summary>
        const bool RaycastsHitTriggers = true;

        static readonly int[] ignoredLayers = new int[32];
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // ---------------------------------------------------------------- queries

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return CastNearest(origin, direction, 0f, distance, layerMask, null, RaycastsHitTriggers, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
        {
            return RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            return RaycastAll(origin, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, 0f, distance, layerMask, null, RaycastsHitTriggers).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 line = end - start;
            return Raycast(start, line, out hitInfo, line.magnitude, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return SphereCast(origin, radius, direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return CastNearest(origin, direction, radius, distance, layerMask, null, RaycastsHitTriggers, out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius)
        {
            return SphereCastAll(ray.origin, radius, ray.direction, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, radius, distance, layerMask, null, RaycastsHitTriggers).ToArray();
        }

        /// <summary>A capsule swept as the spheres at its two ends (one hit per collider, the nearer).</summary>
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance)
        {
            // Only the two end spheres are swept, so a collider touched solely by the part of the
            // capsule between point1 and point2 gives no hit here, whereas Unity sweeps the whole
            // capsule.
            List<RaycastHit> hits = Cast(point1, direction, radius, distance, DefaultRaycastLayers, null, RaycastsHitTriggers);
            if (point2 != point1)
            {
                foreach (RaycastHit hit in Cast(point2, direction, radius, distance, DefaultRaycastLayers, null, RaycastsHitTriggers))
                {
                    int same = hits.FindIndex(h => (object)h.colliderValue == hit.colliderValue);
                    if (same < 0)
                    {
                        hits.Add(hit);
                    }
                    else if (hit.distanceValue < hits[same].distanceValue)
                    {
                        hits[same] = hit;
                    }
                }
                hits.Sort((a, b) => a.distanceValue.CompareTo(b.distanceValue));
            }
            return hits.ToArray();
        }

        internal static bool CastNearest(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, Transform skipUnder, bool hitTriggers, out RaycastHit hitInfo)
        {
            List<RaycastHit> hits = Cast(origin, direction, radius, maxDistance, layerMask, skipUnder, hitTriggers);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        /// <summary>One hit per collider, nearest first. Wheel colliders are never hit, nor colliders under skipUnder.</summary>
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, Transform skipUnder, bool hitTriggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f)
            {
                return hits;
            }
            direction = direction.normalized;
            foreach (Collider collider in Engine.AllComponents<Collider>())
            {
                if (collider is WheelCollider || !collider.IsLive || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                if ((collider.isTrigger && !hitTriggers) || (skipUnder != null && collider.transform.IsChildOf(skipUnder)))
                {
                    continue;
                }
                Bounds box = collider.WorldBounds();
                box.Expand(radius * 2f + 1e-3f);
                float enter = 0f, exit = maxDistance;
                if (!Collider.ClipToBox(origin, direction, box.min, box.max, ref enter, ref exit))
                {
                    continue;
                }
                float distance;
                Vector3 point, normal;
                bool hit;
                if (radius > 0f)
                {
                    hit = collider.CastSphere(origin, direction, radius, maxDistance, out distance, out point, out normal);
                }
                else
                {
                    hit = collider.CastRay(origin, direction, maxDistance, out distance, out normal);
                    point = origin + direction * distance;
                }
                if (hit)
                {
                    hits.Add(new RaycastHit { pointValue = point, normalValue = normal, distanceValue = distance, colliderValue = collider });
                }
            }
            hits.Sort((a, b) => a.distanceValue.CompareTo(b.distanceValue));
            return hits;
        }

        // ---------------------------------------------------------------- collision filters

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                Debug.LogError("layer numbers must be between 0 and 31");
                return;
            }
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            // Only null or destroyed colliders are refused here, so a pair whose collider sits on
            // an inactive object is still recorded. Unity gives this error for colliders that are
            // not active.
            if (collider1 == null || collider2 == null)
            {
                Debug.LogError("Ignore collision failed. Both colliders need to be activated when calling this IgnoreCollision");
                return;
            }
            ignoredPairs.Add(PairKey(collider1, collider2));
        }

        internal static bool LayersIgnored(int layer1, int layer2)
        {
            return (ignoredLayers[layer1 & 31] & (1 << (layer2 & 31))) != 0;
        }

        internal static bool PairIgnored(Collider a, Collider b)
        {
            return ignoredPairs.Contains(PairKey(a, b));
        }

        /// <summary>The same key for (a, b) and (b, a).</summary>
        internal static long PairKey(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        // ---------------------------------------------------------------- the step

        /// <summary>Clears the collision filters and contacts (Engine.Reset).</summary>
        internal static void ResetState()
        {
            for (int i = 0; i < ignoredLayers.Length; i++)
            {
                ignoredLayers[i] = 0;
            }
            ignoredPairs.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            Contacts.Clear();
        }

        /// <summary>One physics step: free bodies fall, wheels drive their bodies (grounded ones keep them from
        /// falling), bodies move, free bodies leave the solids they entered, joints turn, then contact messages.</summary>
        internal static void Simulate(float step)
        {
            List<Rigidbody> free = Engine.AllComponents<Rigidbody>().FindAll(body => body.IsFree);
            foreach (Rigidbody body in free)
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * step;
                }
            }
            WheelCollider.StepAll(step);
            foreach (Rigidbody body in Engine.AllComponents<Rigidbody>())
            {
                if (body.IsMoving)
                {
                    body.Step(step);
                }
            }
            free.ForEach(body => body.Settle());
            foreach (Joint joint in Engine.AllComponents<Joint>())
            {
                if (joint.CanMove)
                {
                    joint.Step(step);
                }
            }
            Contacts.Step();
        }
    }
}
