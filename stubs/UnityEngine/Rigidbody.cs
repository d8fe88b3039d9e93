// Stand-in for UnityEngine.Rigidbody (Unity 4 API): holds what the scripts set; forces change velocity only, and
// each physics step a non-kinematic body moves by its velocity and angular velocity (no gravity, no collision response).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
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
    }
}
