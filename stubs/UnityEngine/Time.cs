// Stand-in for the Unity engine's Time: game time advanced by the host's fixed 1/30 s frames.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 30f;
        static float sTimeScale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get { return sTimeScale; } set { sTimeScale = value < 0f ? 0f : value; } }
    }
}
