// Stand-in for UnityEngine.JointMotor (Unity 4 API): a hinge joint's motor, target velocity in degrees per second.
namespace UnityEngine
{
    public struct JointMotor
    {
        public float targetVelocity;
        public float force;
    }
}
