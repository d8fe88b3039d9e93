// Stand-in for UnityEngine.PhysicMaterial (Unity 4 API): a named asset a collider holds (no friction maths).
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }
    }
}
