// Stand-in for UnityEngine.Debug (Unity 4 API): the logs print to standard output; drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return Engine.DebugBuild; }
        }

        public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }

        public static void Log(object message, Object context) { Log(message); }

        public static void LogWarning(object message) { Engine.Output("Warning: " + message); }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message)
        {
            Engine.Errors.Add(message == null ? "Null" : message.ToString());
            Engine.Output("Error: " + message);
        }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception) { Engine.LogException(exception); }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        public static void Break() { }
    }
}
