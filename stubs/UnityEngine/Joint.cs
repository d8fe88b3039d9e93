// Stand-in for UnityEngine.Joint (Unity 4 API): the base of the joints; the joint's own body turns about its axis
// through its anchor, and its angle is measured against the pose it had relative to connectedBody at the start.
namespace UnityEngine
{
    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        Rigidbody connected;
        bool hasRest;
        Quaternion rest = Quaternion.identity;

        internal Joint()
        {
            this.axis = Vector3.right;
        }

        public Rigidbody connectedBody
        {
            get { return this.connected; }
            set
            {
                this.connected = value;
                this.hasRest = false;
            }
        }

        /// <summary>In the joint's local space.</summary>
        public Vector3 anchor { get; set; }

        /// <summary>In the joint's local space.</summary>
        public Vector3 axis { get; set; }

        /// <summary>This body's rotation relative to the connected body (or the world), in this body's frame.</summary>
        Quaternion Relative
        {
            get
            {
                Quaternion other = this.connected != null ? this.connected.transform.rotation : Quaternion.identity;
                return Quaternion.Inverse(other) * this.transform.rotation;
            }
        }

        /// <summary>Degrees this body has turned about the axis since the start pose (signed, -180..180).</summary>
        internal float TurnedAngle
        {
            get
            {
                if (!this.hasRest)
                {
                    this.rest = this.Relative;
                    this.hasRest = true;
                }
                Quaternion turned = Quaternion.Inverse(this.rest) * this.Relative;
                Vector3 a = this.axis.normalized;
                float along = turned.x * a.x + turned.y * a.y + turned.z * a.z;
                float degrees = 2f * Mathf.Atan2(along, turned.w) * Mathf.Rad2Deg;
                return Mathf.DeltaAngle(0f, degrees);
            }
        }

        /// <summary>Turns this body about the axis through the anchor (degrees, positive as Transform.Rotate).</summary>
        internal void TurnBy(float degrees)
        {
            if (degrees != 0f && this.axis != Vector3.zero)
            {
                Transform t = this.transform;
                t.RotateAround(t.TransformPoint(this.anchor), t.TransformDirection(this.axis), degrees);
            }
        }

        /// <summary>A joint moves its body only when that body is a non-kinematic rigidbody on an active object.</summary>
        internal bool CanMove
        {
            get
            {
                Rigidbody body = this.go.GetComponent<Rigidbody>();
                return body != null && body.IsMoving;
            }
        }

        internal virtual void Step(float dt)
        {
        }
    }
}
