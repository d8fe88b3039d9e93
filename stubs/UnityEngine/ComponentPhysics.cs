// Stand-in for the Unity 4 physics shortcuts of UnityEngine.Component: rigidbody, collider, hingeJoint.
namespace UnityEngine
{
    public partial class Component
    {
        public Rigidbody rigidbody
        {
            get { return this.go == null ? null : this.go.GetComponent<Rigidbody>(); }
        }

        public Collider collider
        {
            get { return this.go == null ? null : this.go.GetComponent<Collider>(); }
        }

        public HingeJoint hingeJoint
        {
            get { return this.go == null ? null : this.go.GetComponent<HingeJoint>(); }
        }
    }
}
