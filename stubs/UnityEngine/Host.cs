// Stand-in for the Unity player itself: the host's API (scenes, frames, reset) and the text console that plays the screen and touch input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void RegisterScene(string name, string layoutText) { Engine.sScenes[name] = layoutText; }

        // Loads the scene at once (everything not kept by DontDestroyOnLoad goes).
        public static void Start(string sceneName) { Engine.LoadSceneNow(sceneName, null); }

        // One frame of 1/30 s.
        public static void Step() { Engine.Step(); }

        // Frames for that much (unscaled) game time, stopping early on Application.Quit.
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.Step);
            for (int i = 0; i < frames && !Engine.sQuit; i++) Engine.Step();
        }

        // Sends OnApplicationPause(paused) to every active component, as the player does when the app goes to the background and back.
        public static void Pause(bool paused)
        {
            foreach (Component c in Engine.LiveComponents()) if (!c.mDestroyed) Engine.Send(c, "OnApplicationPause", paused);
        }

        // Sends OnApplicationPause(true), then OnApplicationQuit, to every active component, as the player does when the app closes.
        public static void Close()
        {
            Pause(true);
            foreach (Component c in Engine.LiveComponents()) if (!c.mDestroyed) Engine.Send(c, "OnApplicationQuit");
        }

        public static void Reset() { Engine.Reset(); sPressed = null; }

        public static void RunConsole(TextReader input, TextWriter output)
        {
            string line = null;
            while (!Engine.sQuit && (line = input.ReadLine()) != null)
            {
                bool go = Execute(line, output);
                output.Flush();
                if (!go) break;
            }
            if (line == null && !Engine.sQuit) Close();
        }

        static GameObject sPressed;

        // One console command; false on quit (or once the game has called Application.Quit).
        public static bool Execute(string commandLine, TextWriter output)
        {
            List<string> args = Tokenize(commandLine);
            if (args.Count == 0 || args[0].StartsWith("#")) return !Engine.sQuit;
            string cmd = args[0];
            switch (cmd)
            {
                case "quit":
                    Close();
                    return false;
                case "scene":
                    output.WriteLine(Engine.sSceneName);
                    break;
                case "wait":
                    if (args.Count != 2 || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                        output.WriteLine("error: usage: wait <seconds>");
                    else Wait(seconds);
                    break;
                case "show":
                    Show(args.Count > 1 ? args[1] : null, output);
                    break;
                case "call":
                    if (args.Count < 3) { output.WriteLine("error: usage: call <path> <Method> [args...]"); break; }
                    CallMethod(args[1], args[2], args.GetRange(3, args.Count - 3), output);
                    break;
                case "press":
                {
                    if (args.Count != 3 || !bool.TryParse(args[2], out bool down)) { output.WriteLine("error: usage: press <path> true|false"); break; }
                    GameObject go = Resolve(args[1], output);
                    if (go == null) break;
                    Engine.SendToAll(go, "OnPress", down);
                    if (down) sPressed = go;
                    else
                    {
                        if (sPressed == go) Engine.SendToAll(go, "OnClick");
                        sPressed = null;
                    }
                    Engine.Step();
                    break;
                }
                case "drag":
                {
                    if (args.Count != 4 || !float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                        || !float.TryParse(args[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
                    { output.WriteLine("error: usage: drag <path> <dx> <dy>"); break; }
                    GameObject go = Resolve(args[1], output);
                    if (go == null) break;
                    Vector3 m = Input.mousePosition;
                    Input.mousePosition = new Vector3(m.x + dx, m.y + dy, m.z);
                    Engine.SendToAll(go, "OnDrag", new Vector2(dx, dy));
                    Engine.Step();
                    break;
                }
                default:
                    output.WriteLine("error: unknown command '" + cmd + "' (show, call, press, drag, wait, scene, quit)");
                    break;
            }
            return !Engine.sQuit;
        }

        static GameObject Resolve(string path, TextWriter output)
        {
            GameObject go = Engine.FindPath(path);
            if (go == null) output.WriteLine("error: no object at '" + path + "'");
            return go;
        }

        // Words split on spaces; "double quotes" keep spaces.
        static List<string> Tokenize(string line)
        {
            List<string> list = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line ?? "")
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (any) list.Add(sb.ToString());
                    sb.Clear();
                    any = false;
                }
                else { sb.Append(ch); any = true; }
            }
            if (any) list.Add(sb.ToString());
            return list;
        }

        static void Show(string path, TextWriter output)
        {
            if (path != null)
            {
                GameObject go = Resolve(path, output);
                if (go == null) return;
                if (!go.activeInHierarchy) { output.WriteLine("error: '" + path + "' is not active"); return; }
                ShowTree(go, output);
                return;
            }
            foreach (GameObject root in Engine.sRoots.ToArray())
                if (root.activeInHierarchy) ShowTree(root, output);
        }

        static void ShowTree(GameObject go, TextWriter output)
        {
            StringBuilder line = new StringBuilder(Engine.PathOf(go));
            foreach (Component c in go.mComponents)
            {
                if (c.mDestroyed) continue;
                string d = c.DescribeForConsole();
                if (d != null) line.Append(' ').Append(d);
            }
            output.WriteLine(line.ToString());
            foreach (Transform child in go.transform.mChildren.ToArray())
                if (child.gameObject.activeInHierarchy) ShowTree(child.gameObject, output);
        }

        static void CallMethod(string path, string method, List<string> args, TextWriter output)
        {
            GameObject go = Resolve(path, output);
            if (go == null) return;
            foreach (bool publicOnly in new[] { true, false })
                foreach (Component c in go.mComponents.ToArray())
                {
                    MethodInfo m = FindCallable(c.GetType(), method, args.Count, publicOnly);
                    if (m == null) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] values = new object[ps.Length];
                    try
                    {
                        for (int i = 0; i < ps.Length; i++) values[i] = Layout.Convert(args[i], ps[i].ParameterType);
                    }
                    catch (Exception)
                    {
                        output.WriteLine("error: cannot convert the arguments for " + c.GetType().Name + "." + method);
                        return;
                    }
                    Engine.Call(m, c, values);
                    Engine.Step();
                    return;
                }
            output.WriteLine("error: no component of '" + path + "' has a method " + method + " taking " + args.Count + " argument(s)");
        }

        static MethodInfo FindCallable(Type type, string name, int argc, bool publicOnly)
        {
            for (Type k = type; k != null; k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc && (m.IsPublic || !publicOnly))
                        return m;
            return null;
        }
    }
}
