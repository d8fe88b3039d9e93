// Stand-in for UnityEngine.JointDriveMode (Unity 4 API).
namespace UnityEngine
{
    public enum JointDriveMode
    {
        None = 0,
        Position = 1,
        Velocity = 2,
        PositionAndVelocity = 3
    }
}
