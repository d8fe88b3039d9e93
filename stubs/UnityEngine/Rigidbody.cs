// Stand-in for UnityEngine.Rigidbody (Unity 4 API): holds what the scripts set; forces change velocity only. Each
// physics step a free body (non-kinematic, with no body above it: a part under a body rides with it, as its joint
// would hold it) falls under Physics.gravity when useGravity is on, every non-kinematic body moves by its velocity and
// angular velocity, and a free body that wheel colliders do not carry is moved out of the solid colliders it overlaps
// the shortest way and stops there (no friction, no bounce, no torque).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>How deep a resting body stays in what holds it, so that its contact lasts from step to step.</summary>
        const float Skin = 0.005f;

        internal Rigidbody()
        {
            this.mass = 1f;
            this.angularDrag = 0.05f;
            this.useGravity = true;
            this.sleepVelocity = 0.14f;
            this.sleepAngularVelocity = 0.14f;
        }

        public float mass { get; set; }

        public float drag { get; set; }

        public float angularDrag { get; set; }

        public bool useGravity { get; set; }

        public bool isKinematic { get; set; }

        public bool freezeRotation { get; set; }

        /// <summary>In the object's local space.</summary>
        public Vector3 centerOfMass { get; set; }

        public Vector3 velocity { get; set; }

        /// <summary>Radians per second, world space.</summary>
        public Vector3 angularVelocity { get; set; }

        public float sleepVelocity { get; set; }

        public float sleepAngularVelocity { get; set; }

        /// <summary>A force over one physics step (ForceMode.Force): velocity changes by force / mass * fixedDeltaTime.</summary>
        public void AddForce(Vector3 force)
        {
            if (!this.isKinematic && this.mass > 0f)
            {
                this.velocity += force / this.mass * Time.fixedDeltaTime;
            }
        }

        /// <summary>Bodies never sleep here, so there is nothing to wake.</summary>
        public void WakeUp()
        {
        }

        internal bool IsMoving
        {
            get { return !this.destroyed && !this.isKinematic && this.go != null && this.go.activeInHierarchy; }
        }

        /// <summary>Moving, and under no other body.</summary>
        internal bool IsFree
        {
            get { return this.IsMoving && (this.transform.parent == null || this.transform.parent.GetComponentInParent<Rigidbody>() == null); }
        }

        /// <summary>One physics step: move by velocity, turn by angular velocity about the centre of mass.</summary>
        internal void Step(float dt)
        {
            Transform t = this.transform;
            Vector3 spin = this.angularVelocity;
            if (!this.freezeRotation && spin.sqrMagnitude > 0f)
            {
                t.RotateAround(t.TransformPoint(this.centerOfMass), spin.normalized, spin.magnitude * dt * Mathf.Rad2Deg);
            }
            if (this.velocity.sqrMagnitude > 0f)
            {
                t.position += this.velocity * dt;
            }
        }

        /// <summary>Out of the solid colliders this body's own colliders overlap: each pass takes the deepest point
        /// (a box's corners, a mesh's vertices, a sphere's centre with its radius) and moves the body out by it, all
        /// but the skin. A body that touches a solid loses its speed: it stops where it touches, as there is no
        /// friction that would end a slide.</summary>
        internal void Settle()
        {
            List<Collider> own = new List<Collider>();
            foreach (Collider c in this.GetComponentsInChildren<Collider>())
            {
                if (c is WheelCollider)
                {
                    return;
                }
                if (c.IsLive && !c.isTrigger && (object)c.attachedRigidbody == this)
                {
                    own.Add(c);
                }
            }
            List<Vector3> points = new List<Vector3>();
            for (int pass = 0; pass < 4; pass++)
            {
                Vector3 deepest = Vector3.zero;
                foreach (Collider mine in own)
                {
                    Bounds box = mine.WorldBounds();
                    float radius;
                    points.Clear();
                    mine.Probes(points, out radius);
                    foreach (Collider other in Engine.AllComponents<Collider>())
                    {
                        if (!other.IsLive || other.isTrigger || other is WheelCollider || !box.Intersects(other.WorldBounds()))
                        {
                            continue;
                        }
                        if ((object)other.attachedRigidbody == this || Physics.LayersIgnored(mine.gameObject.layer, other.gameObject.layer) || Physics.PairIgnored(mine, other))
                        {
                            continue;
                        }
                        foreach (Vector3 point in points)
                        {
                            Vector3 push;
                            if (other.Inside(point, radius, out push) && push.sqrMagnitude > deepest.sqrMagnitude)
                            {
                                deepest = push;
                            }
                        }
                    }
                }
                float depth = deepest.magnitude;
                if (depth == 0f)
                {
                    return;
                }
                this.velocity = Vector3.zero;
                if (depth <= Skin)
                {
                    return;
                }
                this.transform.position += deepest * ((depth - Skin) / depth);
            }
        }
    }
}
