// Stand-in for the Unity 4 shortcut properties of Component and GameObject (renderer, rigidbody, collider,
// camera, animation, particleSystem, hingeJoint): the first such component on the object.
namespace UnityEngine
{
    public partial class Component
    {
        public Renderer renderer { get { return this.go == null ? null : this.go.renderer; } }

        public Rigidbody rigidbody { get { return this.go == null ? null : this.go.rigidbody; } }

        public Collider collider { get { return this.go == null ? null : this.go.collider; } }

        public Camera camera { get { return this.go == null ? null : this.go.camera; } }

        public Animation animation { get { return this.go == null ? null : this.go.animation; } }

        public ParticleSystem particleSystem { get { return this.go == null ? null : this.go.particleSystem; } }

        public HingeJoint hingeJoint { get { return this.go == null ? null : this.go.hingeJoint; } }
    }

    public sealed partial class GameObject
    {
        public Renderer renderer { get { return this.GetComponent<Renderer>(); } }

        public Rigidbody rigidbody { get { return this.GetComponent<Rigidbody>(); } }

        public Collider collider { get { return this.GetComponent<Collider>(); } }

        public Camera camera { get { return this.GetComponent<Camera>(); } }

        public Animation animation { get { return this.GetComponent<Animation>(); } }

        public ParticleSystem particleSystem { get { return this.GetComponent<ParticleSystem>(); } }

        public HingeJoint hingeJoint { get { return this.GetComponent<HingeJoint>(); } }
    }
}
