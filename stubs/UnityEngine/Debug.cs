// Stand-in for UnityEngine.Debug (Unity 4 API): the logs print to standard output; drawing does nothing.
namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return Engine.DebugBuild; }
        }

        public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }

        /// <summary>
        /// A null message prints as an empty text after the prefix here, where Unity prints Null.
        /// </summary>
        public static void LogWarning(object message) { Engine.Output("Warning: " + message); }

        public static void LogError(object message)
        {
            Engine.Errors.Add(message == null ? "Null" : message.ToString());
            Engine.Output("Error: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
