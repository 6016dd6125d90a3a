// Part of the Unity engine stand-in: Time, read from the simulated clock that Engine.Step advances.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, unscaledTime always equals time and smoothDeltaTime always equals deltaTime,
    /// with no time scale or smoothing.
    /// </summary>
    public static class Time
    {
        internal static double now;
        static float delta = 1f / 60f;

        public static float time { get { return (float)now; } }
        public static float unscaledTime { get { return (float)now; } }
        public static float deltaTime { get { return delta; } }
        public static float smoothDeltaTime { get { return delta; } }
        internal static int frameCount;

        internal static void Advance(float dt)
        {
            delta = dt;
            now += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0;
            frameCount = 0;
            delta = Engine.FrameTime;
        }
    }
}
