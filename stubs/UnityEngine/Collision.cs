// Stand-in for UnityEngine.Collision (Unity 4 API): what OnCollisionEnter/Stay/Exit get about the other side.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider colliderValue;
        internal Vector3 relativeVelocityValue;
        internal ContactPoint[] contactsValue;

        public Collider collider
        {
            get { return this.colliderValue; }
        }

        public GameObject gameObject
        {
            // Always the collider's object; Unity gives its rigidbody's object when there is one.
            get { return this.colliderValue == null ? null : this.colliderValue.gameObject; }
        }

        public Rigidbody rigidbody
        {
            get { return this.colliderValue == null ? null : this.colliderValue.attachedRigidbody; }
        }

        public Vector3 relativeVelocity
        {
            get { return this.relativeVelocityValue; }
        }

        public ContactPoint[] contacts
        {
            get { return this.contactsValue; }
        }
    }
}
