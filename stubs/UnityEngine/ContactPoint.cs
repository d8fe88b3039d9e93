// Stand-in for UnityEngine.ContactPoint (Unity 4 API): one contact of a Collision (the centre of the bounds' overlap).
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 pointValue;
        internal Vector3 normalValue;

        public Vector3 point
        {
            get { return this.pointValue; }
        }

        public Vector3 normal
        {
            get { return this.normalValue; }
        }
    }
}
