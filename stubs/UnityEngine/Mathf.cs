// Stand-in for the Unity engine's Mathf and Random (a seeded System.Random).
namespace UnityEngine
{
    public static class Mathf
    {
        public static float Ceil(float f) { return (float)System.Math.Ceiling(f); }
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static int Abs(int value) { return System.Math.Abs(value); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
        internal static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
    }

    public static class Random
    {
        internal const int Seed = 12345;
        internal static System.Random sRandom = new System.Random(Seed);

        // max is exclusive for ints, as in Unity.
        public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }

        // max is inclusive for floats, as in Unity.
        public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
    }
}
