// Stand-in for UnityEngine.HingeJoint (Unity 4 API): with its motor on (and a force) it turns its body about its
// axis at the motor's target velocity each physics step, held within its limits when useLimits is set.
namespace UnityEngine
{
    public class HingeJoint : Joint
    {
        internal HingeJoint()
        {
        }

        public bool useMotor { get; set; }

        public JointMotor motor { get; set; }

        public bool useLimits { get; set; }

        public JointLimits limits { get; set; }

        /// <summary>Degrees turned about the axis since the start pose, relative to the connected body.</summary>
        public float angle
        {
            get { return this.TurnedAngle; }
        }

        internal override void Step(float dt)
        {
            if (!this.useMotor && !this.useLimits)
            {
                return;
            }
            float now = this.TurnedAngle;
            float target = now;
            if (this.useMotor && this.motor.force > 0f)
            {
                target += this.motor.targetVelocity * dt;
            }
            if (this.useLimits)
            {
                target = Mathf.Max(this.limits.min, Mathf.Min(target, this.limits.max));
            }
            this.TurnBy(target - now);
        }
    }
}
