// Stands in for UnityEngine.Time: simulated game time, advanced by Engine.Frame only.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double realNow;

        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)now; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)realNow; }
        }
    }
}
