// Stand-in for the Unity engine's PlayerPrefs: string values kept in playerprefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only strings are kept; Unity's int and float getters and setters are absent here.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> sValues;
        static string sFile;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (sValues == null || file != sFile)
                {
                    sFile = file;
                    sValues = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return sValues;
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            Dictionary<string, string> values = Values;
            File.WriteAllText(sFile, JsonSerializer.Serialize(values));
        }

        internal static void Reset() { sValues = null; sFile = null; }
    }
}
