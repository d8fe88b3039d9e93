// Stand-in for UnityEngine.Time (Unity 4 API): every frame lasts Engine.FrameTime, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        static bool inFixedStep;

        public static float time { get; private set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float unscaledDeltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// In this stub this is the sum of the fixed frame lengths, so it never depends on how long
        /// a frame really took, whereas Unity reports wall-clock seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = unscaledTime = fixedTime = frameDelta = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            unscaledTime += Engine.FrameTime;
            frameDelta = Engine.FrameTime * timeScale;
            time += frameDelta;
        }

        internal static void BeginFixedStep()
        {
            inFixedStep = true;
            fixedTime += fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }
    }
}
