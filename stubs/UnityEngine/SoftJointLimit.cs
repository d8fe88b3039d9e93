// Stand-in for UnityEngine.SoftJointLimit (Unity 4 API): one angular limit of a configurable joint, in degrees.
namespace UnityEngine
{
    public struct SoftJointLimit
    {
        public float limit;
    }
}
