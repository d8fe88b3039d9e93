// Stand-in for UnityEngine.JointLimits (Unity 4 API): a hinge joint's angle limits in degrees.
namespace UnityEngine
{
    public struct JointLimits
    {
        public float min;
        public float max;
    }
}
