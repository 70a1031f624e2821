// Stand-in for the Unity engine's Resources: prefabs from Resources/Prefabs/<path>.txt layouts, text assets from files, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();

        internal static void Reset() { sPrefabs.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Materials and sprites are made up for any path and are never null, unlike Unity,
            // which returns null when no asset is found.
            if (systemTypeInstance == typeof(Material)) return new Material { name = Path.GetFileName(path) };
            if (systemTypeInstance == typeof(Sprite)) return new Sprite { name = Path.GetFileName(path) };
            if (systemTypeInstance == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".txt", ".xml", ".json", ".bytes" })
                {
                    string file = Path.Combine(Host.ResourcesRoot, path + ext);
                    if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                }
                return null;
            }
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
                return LoadPrefab(path);
            return null;
        }

        static GameObject LoadPrefab(string path)
        {
            if (sPrefabs.TryGetValue(path, out GameObject cached) && cached != null) return cached;
            string file = Path.Combine(Host.ResourcesRoot, "Prefabs", path + ".txt");
            if (!File.Exists(file)) { Debug.Error("Resources.Load: no prefab layout " + file); return null; }
            GameObject prefab = Layout.Parse(File.ReadAllText(file), path).BuildPrefab();
            sPrefabs[path] = prefab;
            return prefab;
        }

        // Blank sprites named after the lines of Resources/<path>.sprites ("name" or "name width height").
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string file = Path.Combine(Host.ResourcesRoot, path + ".sprites");
            // Any type other than Sprite gives an empty array, whereas Unity returns every asset
            // of that type under the path.
            if (typeof(T) != typeof(Sprite) || !File.Exists(file)) return list.ToArray();
            foreach (string raw in File.ReadAllLines(file))
            {
                string[] parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
                Sprite s = new Sprite { name = parts[0] };
                if (parts.Length >= 3)
                    s.rect = new Rect(0f, 0f, Layout.ParseFloat(parts[1]), Layout.ParseFloat(parts[2]));
                list.Add((T)(Object)s);
            }
            return list.ToArray();
        }
    }
}
