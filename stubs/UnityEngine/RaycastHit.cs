// Stand-in for UnityEngine.RaycastHit (Unity 4 API): what a physics query found.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 pointValue;
        internal Vector3 normalValue;
        internal float distanceValue;
        internal Collider colliderValue;

        public Vector3 point
        {
            get { return this.pointValue; }
            set { this.pointValue = value; }
        }

        public Vector3 normal
        {
            get { return this.normalValue; }
            set { this.normalValue = value; }
        }

        public float distance
        {
            get { return this.distanceValue; }
            set { this.distanceValue = value; }
        }

        public Collider collider
        {
            get { return this.colliderValue; }
        }

        public Transform transform
        {
            // This is the collider's transform even when the collider belongs to a rigidbody,
            // where Unity returns the rigidbody's transform instead.
            get { return this.colliderValue == null ? null : this.colliderValue.transform; }
        }
    }
}
