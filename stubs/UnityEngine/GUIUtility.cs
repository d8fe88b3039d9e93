// Stand-in for UnityEngine.GUIUtility (Unity 4 API): the control the mouse holds (0: none; nothing is ever
// dragged here).
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static int hotControl { get; set; }
    }
}
