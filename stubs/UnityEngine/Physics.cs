// Stand-in for UnityEngine.Physics (Unity 4 API).
namespace UnityEngine
{
    public static class Physics
    {
        internal static void Simulate(float step)
        {
        }
    }
}
