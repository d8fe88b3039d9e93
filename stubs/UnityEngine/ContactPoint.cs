// Stand-in for UnityEngine.ContactPoint (Unity 4 API): one contact of a Collision (the centre of the bounds' overlap).
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 pointValue;
        internal Vector3 normalValue;
        internal Collider thisColliderValue;
        internal Collider otherColliderValue;

        public Vector3 point
        {
            get { return this.pointValue; }
        }

        public Vector3 normal
        {
            get { return this.normalValue; }
        }

        public Collider thisCollider
        {
            get { return this.thisColliderValue; }
        }

        public Collider otherCollider
        {
            get { return this.otherColliderValue; }
        }
    }
}
