// Stand-in for UnityEngine.QualitySettings (Unity 4 API): Unity's default quality levels plus the project's
// "LowMemory" level, and the current level.
namespace UnityEngine
{
    public static class QualitySettings
    {
        const int DefaultLevel = 3;
        static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic", "LowMemory" };
        static int level = DefaultLevel;

        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
        }

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index >= 0 && index < levelNames.Length)
            {
                level = index;
            }
        }

        internal static void Reset()
        {
            level = DefaultLevel;
        }
    }
}
