// Stand-in for the Unity engine's Time: it follows the host's frame steps.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset() { deltaTime = time = 0f; frameCount = 0; timeScale = 1f; }
        internal static void Advance(float realDelta)
        {
            frameCount++;
            deltaTime = realDelta * timeScale;
            time += deltaTime;
        }
    }
}
