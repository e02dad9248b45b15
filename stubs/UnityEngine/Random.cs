// Stand-in for the Unity engine's Random (static random numbers backed by System.Random; nothing from the engine's maker copied).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random();

        // Restarts the sequence from a seed, so that a run can be repeated.
        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        // A float between min and max, both ends included (reversed bounds work too).
        public static float Range(float min, float max)
        {
            // A 24-bit step in 0..1 with both ends reachable.
            float t = source.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return min + (max - min) * t;
        }

        // An int from min up to but not including max; when max is below min, from max + 1 up to
        // min; min itself when they are equal.
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return (int)(min + source.NextInt64((long)max - min));
            }
            if (max < min)
            {
                return (int)(min - source.NextInt64((long)min - max));
            }
            return min;
        }
    }
}
