// Stand-in for UnityEngine.Space (Unity 4 API): the space Transform.Translate and Rotate work in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
