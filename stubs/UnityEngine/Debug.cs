// Stand-in for the Unity engine's Debug: Log prints to standard output with a "[Log] " prefix.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { System.Console.Out.WriteLine("[Log] " + message); }
        internal static void Error(string message) { System.Console.Out.WriteLine("[Error] " + message); }
    }
}
