// Stand-in for UnityEngine.Time: a frame clock that EngineLoop advances by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        internal const float step = 0.02f;
        static float _timeScale = 1f;

        /// <summary>
        /// Unlike Unity, which measures real frame time, each frame here counts exactly 0.02
        /// seconds.
        /// </summary>
        public static float deltaTime { get { return step * _timeScale; } }
        public static float unscaledDeltaTime { get { return step; } }
        public static float fixedDeltaTime = step;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            realtimeSinceStartup += step;
        }

        internal static void Reset() { time = 0; realtimeSinceStartup = 0; frameCount = 0; _timeScale = 1f; }
    }
}
