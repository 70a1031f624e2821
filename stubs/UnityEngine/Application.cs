// Stand-in for the Unity engine's Application, Screen, NetworkReachability, SystemLanguage and AsyncOperation.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Korean, English, Japanese }

    public static class Application
    {
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isPlaying { get { return true; } }

        // The folder from the PERSISTENT_DATA_PATH setting, else ./savedata; created on first use.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = "savedata";
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() { Engine.sQuit = true; }
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestScene(levelName); }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    // Done once the requested scene has been loaded at the end of a frame.
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
