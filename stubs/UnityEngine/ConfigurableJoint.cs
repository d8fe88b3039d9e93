// Stand-in for UnityEngine.ConfigurableJoint (Unity 4 API): the angular X velocity drive the digger scripts use turns
// the body about its axis at targetAngularVelocity.x (radians per second), held within the low/high angular X
// limits when angularXMotion is Limited. The angle is the connected body's turn relative to this one, as the scripts
// read it. The other targets are held.
namespace UnityEngine
{
    public class ConfigurableJoint : Joint
    {
        internal ConfigurableJoint()
        {
            this.angularXMotion = ConfigurableJointMotion.Free;
            this.targetRotation = Quaternion.identity;
        }

        public ConfigurableJointMotion angularXMotion { get; set; }

        public JointDrive angularXDrive { get; set; }

        public SoftJointLimit lowAngularXLimit { get; set; }

        public SoftJointLimit highAngularXLimit { get; set; }

        public Quaternion targetRotation { get; set; }

        public Vector3 targetPosition { get; set; }

        public Vector3 targetVelocity { get; set; }

        public Vector3 targetAngularVelocity { get; set; }

        internal override void Step(float dt)
        {
            if (this.angularXMotion == ConfigurableJointMotion.Locked)
            {
                return;
            }
            float now = -this.TurnedAngle;
            float target = now;
            if ((this.angularXDrive.mode & JointDriveMode.Velocity) != 0)
            {
                target += this.targetAngularVelocity.x * Mathf.Rad2Deg * dt;
            }
            if (this.angularXMotion == ConfigurableJointMotion.Limited)
            {
                target = Mathf.Max(this.lowAngularXLimit.limit, Mathf.Min(target, this.highAngularXLimit.limit));
            }
            this.TurnBy(now - target);
        }
    }
}
