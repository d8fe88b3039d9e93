// Stand-in for UnityEngine.WheelCollider (Unity 4 API), a plain model: each physics step the wheel is grounded when
// a ray down from it meets a collider within suspensionDistance + radius, its spin follows the torques, and grounded
// wheels drive their rigidbody (no suspension springs, no slip maths).
using System.Collections.Generic;

namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        /// <summary>Share of the spin lost per second to rolling resistance, so a free wheel settles.</summary>
        const float RollingDamping = 0.5f;

        float spin;
        bool grounded;
        Vector3 groundNormal;
        float groundDistance;

        internal WheelCollider()
        {
            this.radius = 0.5f;
            this.suspensionDistance = 0.1f;
            this.mass = 1f;
            this.forwardFriction = new WheelFrictionCurve { stiffness = 1f };
            this.sidewaysFriction = new WheelFrictionCurve { stiffness = 1f };
        }

        public Vector3 center { get; set; }

        public float radius { get; set; }

        public float suspensionDistance { get; set; }

        public float mass { get; set; }

        public float motorTorque { get; set; }

        public float brakeTorque { get; set; }

        /// <summary>Degrees about the wheel's up axis; positive turns its front to the right.</summary>
        public float steerAngle { get; set; }

        public WheelFrictionCurve forwardFriction { get; set; }

        public WheelFrictionCurve sidewaysFriction { get; set; }

        /// <summary>Revolutions per minute; positive rolls the wheel along its forward direction.</summary>
        public float rpm
        {
            get { return this.spin * 60f / (2f * Mathf.PI); }
        }

        public bool isGrounded
        {
            get { return this.grounded; }
        }

        internal override Bounds WorldBounds()
        {
            return new Bounds(this.transform.TransformPoint(this.center), Vector3.one * (this.radius * 2f));
        }

        Vector3 Origin
        {
            get { return this.transform.TransformPoint(this.center); }
        }

        /// <summary>Speed of the tyre's rim, units per second.</summary>
        float RimSpeed
        {
            get { return this.spin * this.radius; }
        }

        /// <summary>The wheel's forward turned by its steer angle about its up axis.</summary>
        Vector3 RollingDirection
        {
            get { return this.transform.rotation * (Quaternion.AngleAxis(this.steerAngle, Vector3.up) * Vector3.forward); }
        }

        /// <summary>Ground test and spin: angular acceleration = (motor - brake against the spin) / (mass * radius^2).</summary>
        void Turn(float dt)
        {
            Rigidbody body = this.attachedRigidbody;
            Transform vehicle = body != null ? body.transform : this.transform.root;
            RaycastHit hit;
            this.grounded = Physics.CastNearest(this.Origin, -this.transform.up, 0f, this.suspensionDistance + this.radius, ~0, vehicle, false, out hit);
            this.groundNormal = this.grounded ? hit.normal : Vector3.up;
            this.groundDistance = this.grounded ? hit.distance : 0f;
            float r = Mathf.Max(Mathf.Abs(this.radius), 0.01f);
            float inertia = Mathf.Max(this.mass, 0.0001f) * r * r;
            this.spin += this.motorTorque / inertia * dt;
            float braking = Mathf.Abs(this.brakeTorque) / inertia * dt;
            this.spin = Mathf.Abs(this.spin) <= braking ? 0f : this.spin - Mathf.Sign(this.spin) * braking;
            this.spin /= 1f + RollingDamping * dt;
        }

        /// <summary>One physics step for every wheel, then every non-kinematic body with grounded wheels is driven by them.</summary>
        internal static void StepAll(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<List<WheelCollider>> wheelsOf = new List<List<WheelCollider>>();
            foreach (WheelCollider wheel in Engine.AllComponents<WheelCollider>())
            {
                if (!wheel.IsLive)
                {
                    wheel.grounded = false;
                    continue;
                }
                wheel.Turn(dt);
                Rigidbody body = wheel.attachedRigidbody;
                if (!wheel.grounded || body == null || !body.IsMoving)
                {
                    continue;
                }
                int index = bodies.IndexOf(body);
                if (index < 0)
                {
                    bodies.Add(body);
                    wheelsOf.Add(new List<WheelCollider>());
                    index = bodies.Count - 1;
                }
                wheelsOf[index].Add(wheel);
            }
            for (int i = 0; i < bodies.Count; i++)
            {
                Drive(bodies[i], wheelsOf[i]);
            }
        }

        /// <summary>The body moves at the wheels' average rim speed along their mean forward direction on the ground. It yaws
        /// so that no wheel slides sideways (steered or articulated wheels: the bicycle model), plus the left/right rim
        /// speed difference over the track width (tracked machines). Grounded wheels also hold the body up.</summary>
        static void Drive(Rigidbody body, List<WheelCollider> wheels)
        {
            Vector3 up = Vector3.zero, forward = Vector3.zero, middle = Vector3.zero;
            float speed = 0f, lift = 0f;
            foreach (WheelCollider wheel in wheels)
            {
                up += wheel.groundNormal;
                forward += wheel.transform.forward;
                middle += wheel.Origin;
                speed += wheel.RimSpeed;
                lift = Mathf.Max(lift, wheel.radius - wheel.groundDistance);
            }
            up.Normalize();
            forward = Vector3.ProjectOnPlane(forward, up).normalized;
            if (forward == Vector3.zero)
            {
                return;
            }
            Vector3 side = Vector3.Cross(up, forward);
            middle /= wheels.Count;
            speed /= wheels.Count;
            Vector3 pivot = body.transform.TransformPoint(body.centerOfMass);

            // No sideways sliding: solve for the sideways speed a and yaw rate w that best keep each wheel rolling straight.
            float aa = 0f, ab = 0f, bb = 0f, ac = 0f, bc = 0f;
            float leftSpeed = 0f, rightSpeed = 0f, leftAt = 0f, rightAt = 0f;
            int lefts = 0, rights = 0;
            foreach (WheelCollider wheel in wheels)
            {
                Vector3 across = Vector3.Cross(up, Vector3.ProjectOnPlane(wheel.RollingDirection, up).normalized);
                Vector3 arm = Vector3.Cross(up, wheel.Origin - pivot);
                float a = Vector3.Dot(side, across), b = Vector3.Dot(arm, across), c = -speed * Vector3.Dot(forward, across);
                aa += a * a;
                ab += a * b;
                bb += b * b;
                ac += a * c;
                bc += b * c;
                float offset = Vector3.Dot(wheel.Origin - middle, side);
                if (offset < -0.001f)
                {
                    leftSpeed += wheel.RimSpeed;
                    leftAt += offset;
                    lefts++;
                }
                else if (offset > 0.001f)
                {
                    rightSpeed += wheel.RimSpeed;
                    rightAt += offset;
                    rights++;
                }
            }
            float sideways = 0f, yaw = 0f;
            float det = aa * bb - ab * ab;
            if (Mathf.Abs(det) > 1e-6f)
            {
                sideways = (ac * bb - ab * bc) / det;
                yaw = (aa * bc - ab * ac) / det;
            }
            if (lefts > 0 && rights > 0)
            {
                float width = rightAt / rights - leftAt / lefts;
                yaw += (leftSpeed / lefts - rightSpeed / rights) / width;
            }

            float rising = Mathf.Max(0f, Vector3.Dot(body.velocity, up));
            body.velocity = forward * speed + side * sideways + up * rising;
            body.angularVelocity = up * yaw;
            if (lift > 0f)
            {
                body.transform.position += up * lift;
            }
        }
    }
}
