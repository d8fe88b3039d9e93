// Stand-in for UnityEngine.Camera (Unity 4 API).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static void RenderAll()
        {
        }
    }
}
