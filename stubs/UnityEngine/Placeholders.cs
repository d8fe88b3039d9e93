// Blank placeholder art for the engine stand-in (no Unity type): what Resources.Load gives for a missing asset.
using System;

namespace UnityEngine
{
    static class Placeholders
    {
        internal static Object Make(Type type, string path)
        {
            return null;
        }
    }
}
