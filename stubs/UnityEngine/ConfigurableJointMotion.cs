// Stand-in for UnityEngine.ConfigurableJointMotion (Unity 4 API).
namespace UnityEngine
{
    public enum ConfigurableJointMotion
    {
        Locked = 0,
        Limited = 1,
        Free = 2
    }
}
