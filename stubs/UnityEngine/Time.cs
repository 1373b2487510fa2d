// Stand-in for UnityEngine's Time and Input (engine not available here). Time is simulated: each
// EngineHost.Step advances it by EngineHost.FrameTime (scaled by timeScale); keys come from EngineHost.PressKey.
namespace UnityEngine
{
    /// <summary>
    /// Simulated clock of the player loop.
    /// </summary>
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        private static double s_LevelLoadTime;
        private static float s_TimeScale = 1f;

        public static float time => (float)s_Time;
        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = EngineHost.FrameTime * s_TimeScale;
            s_Time += deltaTime;
            s_UnscaledTime += EngineHost.FrameTime;
        }

        internal static void LevelLoaded() => s_LevelLoadTime = s_Time;

        internal static void ResetClock()
        {
            s_Time = s_UnscaledTime = s_LevelLoadTime = 0;
            s_TimeScale = 1f;
            deltaTime = EngineHost.FrameTime;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Keys pressed by the host for one frame; there is no mouse or touch.
    /// </summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) => EngineHost.s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => EngineHost.s_Keys.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool multiTouchEnabled { get; set; } = true;
    }
}
