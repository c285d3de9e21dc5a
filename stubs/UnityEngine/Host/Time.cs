// Stands in for the Unity engine: UnityEngine.Time, advanced by the frame driver.
namespace UnityEngine
{
    public static class Time
    {
        static float s_LevelLoadTime;

        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, which smooths deltaTime over recent frames, this stub just returns the
        /// current deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int captureFramerate { get; set; }
        public static float realtimeSinceStartup => (float)FrameDriver.RealSeconds;
        public static float timeSinceLevelLoad => time - s_LevelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unlike Unity, this stub does not cap dt at maximumDeltaTime, so one long frame moves
            // time by all of it.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() => s_LevelLoadTime = time;
    }
}
