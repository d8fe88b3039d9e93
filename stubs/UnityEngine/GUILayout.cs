// Stand-in for UnityEngine.GUILayout (Unity 4 API): the automatic-layout calls, recorded like GUI's (no layout
// is computed, so their rectangles are zero).
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text) { GUI.Record("label", text, new Rect()); }

        public static bool Button(string text) { return GUI.Click("button", text, new Rect()); }

        public static void Space(float pixels) { }

        public static void BeginHorizontal() { }

        public static void EndHorizontal() { }
    }
}
