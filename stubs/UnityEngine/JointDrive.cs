// Stand-in for UnityEngine.JointDrive (Unity 4 API): how a configurable joint drives one of its motions.
namespace UnityEngine
{
    public struct JointDrive
    {
        public JointDriveMode mode;
    }
}
