// Stand-in for UnityEngine.GUI (Unity 4 API).
namespace UnityEngine
{
    public static class GUI
    {
        internal static void BeginFrame()
        {
        }

        internal static void EndFrame()
        {
        }
    }
}
