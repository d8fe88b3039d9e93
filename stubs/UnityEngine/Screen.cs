// Stand-in for UnityEngine.Screen (Unity 4 API): a 1280x720 screen and the cursor lock.
namespace UnityEngine
{
    public static class Screen
    {
        const int DefaultWidth = 1280;
        const int DefaultHeight = 720;

        public static int width { get; internal set; } = DefaultWidth;

        public static int height { get; internal set; } = DefaultHeight;

        public static bool lockCursor { get; set; }

        internal static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
            lockCursor = false;
        }
    }
}
