// Stand-in for UnityEngine.Collision (Unity 4 API): what OnCollisionEnter/Stay/Exit get about the other side.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider colliderValue;

        public Collider collider
        {
            get { return this.colliderValue; }
        }

        public GameObject gameObject
        {
            get { return this.colliderValue == null ? null : this.colliderValue.gameObject; }
        }
    }
}
