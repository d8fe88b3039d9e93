// Stand-in for UnityEngine.WheelFrictionCurve (Unity 4 API): only the stiffness the scripts tune (no slip maths).
namespace UnityEngine
{
    public struct WheelFrictionCurve
    {
        public float stiffness;
    }
}
