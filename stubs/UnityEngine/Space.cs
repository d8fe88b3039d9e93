// Stand-in for UnityEngine.Space (Unity 4 API), plain maths done for real.

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
