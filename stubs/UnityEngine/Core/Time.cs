// Engine stand-in: Time, advanced only by EngineLoop frames (real time is frame time here).
namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta, savedDelta;
        static bool inFixedStep;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        /// <summary>
        /// Unlike Unity, where this restarts at each scene load, this stub returns the same scaled
        /// time as time, counted since Reset.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
        internal static void BeginFixedStep() { inFixedStep = true; fixedTime += fixedDeltaTime; }
        internal static void EndFixedStep() => inFixedStep = false;
        internal static void Reset()
        {
            scaledDelta = savedDelta = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = fixedTime = 0;
            frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixedStep = false;
        }
    }
}
