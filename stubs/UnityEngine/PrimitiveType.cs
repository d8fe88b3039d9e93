// Stand-in for UnityEngine.PrimitiveType (Unity 4 API): the primitive the scripts create.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Plane = 4
    }
}
