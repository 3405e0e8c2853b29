// Stand-in for UnityEngine.Time (Unity engine): frame time kept by the stand-in's player loop (advanced by EngineHost.Frame, not by the wall clock).
namespace UnityEngine
{
    public partial class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static double s_LevelLoadTime;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static float s_SmoothDeltaTime;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;
        static float s_MaximumDeltaTime = 1f / 3f;
        static int s_FrameCount;
        internal static bool s_InFixedTimeStep;

        public static float time
        {
            get { return s_InFixedTimeStep ? (float)s_FixedTime : (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_InFixedTimeStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        // Simulated like the rest of time, so that runs are repeatable.
        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
        }

        public static float fixedTime
        {
            get { return (float)s_FixedTime; }
        }

        public static bool inFixedTimeStep
        {
            get { return s_InFixedTimeStep; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - s_LevelLoadTime); }
        }

        public static float smoothDeltaTime
        {
            get { return s_SmoothDeltaTime; }
        }

        public static float maximumDeltaTime
        {
            get { return s_MaximumDeltaTime; }
            set { s_MaximumDeltaTime = value; }
        }

        internal static void Advance(float dt)
        {
            if (dt < 0f)
            {
                dt = 0f;
            }
            s_FrameCount++;
            // This stub does not clamp dt by maximumDeltaTime, so one long step advances time by
            // its full length. In Unity, deltaTime is capped at maximumDeltaTime.
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = dt * s_TimeScale;
            s_Time += s_DeltaTime;
            s_SmoothDeltaTime = s_FrameCount == 1 ? s_DeltaTime : s_SmoothDeltaTime + (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
        }

        internal static void MarkLevelLoaded()
        {
            s_LevelLoadTime = s_Time;
        }

        internal static void ResetStatic()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_FixedTime = 0;
            s_LevelLoadTime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_SmoothDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_MaximumDeltaTime = 1f / 3f;
            s_FrameCount = 0;
            s_InFixedTimeStep = false;
        }
    }
}
