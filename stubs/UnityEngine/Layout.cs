// Stand-in for the Unity engine's scene and prefab files: builds GameObjects from the layout text format (README: Scene and prefab layouts) and wires serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Layout
    {
        sealed class Node
        {
            public string path, name, parentPath, tag;
            public bool inactive;
            public Vector2? pos, size;
            public float? radius;
            public readonly List<string> components = new List<string>();
            public readonly List<(string comp, string field, string value)> fields = new List<(string, string, string)>();
            public readonly Dictionary<string, List<(string, float)>> events = new Dictionary<string, List<(string, float)>>();
        }

        readonly string mName;
        readonly List<Node> mNodes = new List<Node>();
        readonly List<(Component, FieldInfo, string, string)> mRefs = new List<(Component, FieldInfo, string, string)>();

        Layout(string name) { mName = name; }

        internal static Layout Parse(string text, string name)
        {
            Layout layout = new Layout(name);
            Dictionary<string, Node> byPath = new Dictionary<string, Node>();
            foreach (string raw in Expand(text, name))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] tokens = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string path = tokens[0].Trim('/');
                if (!byPath.TryGetValue(path, out Node node))
                {
                    int slash = path.LastIndexOf('/');
                    node = new Node { path = path, name = path.Substring(slash + 1), parentPath = slash < 0 ? null : path.Substring(0, slash) };
                    byPath[path] = node;
                    layout.mNodes.Add(node);
                }
                if (tokens.Length >= 3 && tokens[1] == "@Animator")
                {
                    if (!node.components.Contains("Animator")) node.components.Add("Animator");
                    if (!node.events.TryGetValue(tokens[2], out var list)) node.events[tokens[2]] = list = new List<(string, float)>();
                    for (int i = 3; i < tokens.Length; i++)
                    {
                        int at = tokens[i].LastIndexOf('@');
                        if (at <= 0) { Debug.Error("Layout " + name + ": bad animation event '" + tokens[i] + "'"); continue; }
                        list.Add((tokens[i].Substring(0, at), ParseFloat(tokens[i].Substring(at + 1))));
                    }
                    continue;
                }
                for (int i = 1; i < tokens.Length; i++)
                {
                    string tok = tokens[i];
                    int eq = tok.IndexOf('=');
                    if (tok == "inactive") node.inactive = true;
                    else if (tok.StartsWith("tag=")) node.tag = tok.Substring(4);
                    else if (tok.StartsWith("pos=")) node.pos = ParseVector(tok.Substring(4));
                    else if (tok.StartsWith("size=")) node.size = ParseVector(tok.Substring(5));
                    else if (tok.StartsWith("radius=")) node.radius = ParseFloat(tok.Substring(7));
                    else if (eq > 0 && tok.IndexOf('.') > 0 && tok.IndexOf('.') < eq)
                    {
                        int dot = tok.IndexOf('.');
                        node.fields.Add((tok.Substring(0, dot), tok.Substring(dot + 1, eq - dot - 1), tok.Substring(eq + 1)));
                    }
                    else if (eq < 0) node.components.Add(tok);
                    else Debug.Error("Layout " + name + ": bad token '" + tok + "'");
                }
            }
            return layout;
        }

        // A line with `prefab=<path>` stands for that prefab's lines placed at the line's path, as a prefab instance in a scene.
        static List<string> Expand(string text, string name)
        {
            List<string> lines = new List<string>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                int at = line.IndexOf(" prefab=");
                if (at < 0) { lines.Add(line); continue; }
                string path = line.Substring(0, line.IndexOf(' '));
                string prefab = line.Substring(at + 8).Split(' ')[0];
                string file = System.IO.Path.Combine(Host.ResourcesRoot, "Prefabs", prefab + ".txt");
                if (!System.IO.File.Exists(file)) { Debug.Error("Layout " + name + ": no prefab layout " + prefab); continue; }
                string root = null;
                foreach (string inner in Expand(System.IO.File.ReadAllText(file), prefab))
                {
                    if (inner.Length == 0 || inner.StartsWith("#")) continue;
                    if (root == null) root = inner.Split(' ', '/')[0];
                    lines.Add(System.Text.RegularExpressions.Regex.Replace(inner, "(^|=)" + System.Text.RegularExpressions.Regex.Escape(root) + "(?=/|\\s|$)", "$1" + path));
                }
                lines.Add(line.Remove(at, 8 + prefab.Length));
            }
            return lines;
        }

        internal static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static Vector2 ParseVector(string s)
        {
            string[] p = s.Split(',');
            return new Vector2(ParseFloat(p[0]), p.Length > 1 ? ParseFloat(p[1]) : 0f);
        }

        // ---- building ----

        internal void BuildScene()
        {
            Engine.Suspend();
            List<GameObject> roots;
            try { roots = Build(); } finally { Engine.Resume(); }
            foreach (GameObject root in roots) Engine.Activate(root);
        }

        internal GameObject BuildPrefab()
        {
            Engine.Suspend();
            try
            {
                List<GameObject> roots = Build();
                if (roots.Count == 0) return null;
                foreach (GameObject root in roots)
                {
                    Engine.sRoots.Remove(root);
                    MarkPrefab(root);
                }
                roots[0].mLayout = this;
                return roots[0];
            }
            finally { Engine.Resume(); }
        }

        static void MarkPrefab(GameObject go)
        {
            go.mIsPrefab = true;
            foreach (Transform child in go.transform.mChildren) MarkPrefab(child.gameObject);
        }

        internal GameObject BuildInstance()
        {
            Engine.Suspend();
            GameObject root;
            try
            {
                List<GameObject> roots = Build();
                for (int i = 1; i < roots.Count; i++) Engine.sRoots.Remove(roots[i]);
                root = roots[0];
                root.name = root.name + "(Clone)";
                root.mLayout = this;
            }
            finally { Engine.Resume(); }
            Engine.Activate(root);
            return root;
        }

        List<GameObject> Build()
        {
            Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
            List<GameObject> roots = new List<GameObject>();
            foreach (Node n in mNodes)
            {
                GameObject go = new GameObject(n.name);
                byPath[n.path] = go;
                if (n.parentPath != null && byPath.TryGetValue(n.parentPath, out GameObject parent))
                    Engine.SetParent(go.transform, parent.transform, false);
                else
                {
                    if (n.parentPath != null) Debug.Error("Layout " + mName + ": parent of '" + n.path + "' is not listed before it");
                    roots.Add(go);
                }
                if (n.pos.HasValue) go.transform.localPosition = n.pos.Value;
                if (n.tag != null) go.tag = n.tag;
                go.mActiveSelf = !n.inactive;
            }
            foreach (Node n in mNodes)
            {
                GameObject go = byPath[n.path];
                foreach (string typeName in n.components)
                {
                    Type t = ResolveType(typeName);
                    if (t == null) Debug.Error("Layout " + mName + ": unknown component '" + typeName + "' on " + n.path);
                    else if (t != typeof(Transform))
                    {
                        try { go.AddComponent(t); } catch (Exception ex) { Engine.Report(ex); }
                    }
                }
                if (n.size.HasValue) (go.GetComponent<BoxCollider2D>() ?? go.AddComponent<BoxCollider2D>()).size = n.size.Value;
                if (n.radius.HasValue) (go.GetComponent<CircleCollider2D>() ?? go.AddComponent<CircleCollider2D>()).radius = n.radius.Value;
                foreach (var (comp, field, value) in n.fields) SetMember(go, comp, field, value, n.path);
                if (n.events.Count > 0)
                {
                    Animator anim = go.GetComponent<Animator>();
                    foreach (var e in n.events) anim.mEvents[e.Key] = e.Value;
                }
            }
            HashSet<(Component, FieldInfo)> unset = new HashSet<(Component, FieldInfo)>();
            foreach (var (target, f, value, path) in mRefs)
            {
                // "null": the field was left empty in the inspector, so wiring does not fill it.
                if (value == "null") { unset.Add((target, f)); continue; }
                // A reference field names another object of the layout by its path: the object, or its component of the field's type;
                // a list or array of references names them comma-separated, in order.
                Type elem = ElementType(f.FieldType) ?? f.FieldType;
                List<object> items = new List<object>();
                foreach (string one in value.Split(','))
                {
                    if (!byPath.TryGetValue(one, out GameObject other)) { Debug.Error("Layout " + mName + ": no object '" + one + "' for " + f.Name + " at " + path); continue; }
                    items.Add(elem == typeof(GameObject) ? other : (object)other.GetComponent(elem));
                }
                if (elem == f.FieldType) { if (items.Count > 0) f.SetValue(target, items[0]); continue; }
                if (f.FieldType.IsArray)
                {
                    Array arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    f.SetValue(target, arr);
                    continue;
                }
                IList list = (IList)Activator.CreateInstance(f.FieldType);
                foreach (object item in items) list.Add(item);
                f.SetValue(target, list);
            }
            mRefs.Clear();
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots) AddTree(root, all);
            Wire(all, unset);
            return roots;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.mChildren) AddTree(child.gameObject, list);
        }

        void SetMember(GameObject go, string comp, string member, string value, string path)
        {
            Component target = null;
            foreach (Component c in go.mComponents)
                for (Type k = c.GetType(); k != null && target == null; k = k.BaseType)
                    if (k.Name == comp) target = c;
            if (target == null) { Debug.Error("Layout " + mName + ": no component '" + comp + "' on " + path); return; }
            for (Type k = target.GetType(); k != null; k = k.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                try
                {
                    FieldInfo f = k.GetField(member, flags);
                    if (f != null && (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Object).IsAssignableFrom(ElementType(f.FieldType) ?? typeof(int)))) { mRefs.Add((target, f, value, path)); return; }
                    if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
                    PropertyInfo p = k.GetProperty(member, flags);
                    if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
                }
                catch (Exception)
                {
                    Debug.Error("Layout " + mName + ": cannot set " + comp + "." + member + " to '" + value + "' at " + path);
                    return;
                }
            }
            Debug.Error("Layout " + mName + ": no field '" + member + "' on " + comp + " at " + path);
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        internal static object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A serialized list of plain values, comma-separated (List<bool> mState=false,false,false).
                IList list = (IList)Activator.CreateInstance(type);
                foreach (string item in value.Split(',')) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        // ---- types ----

        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
        static bool sTriedProgram;

        internal static bool IsGameAssembly(Assembly a)
        {
            string n = a.GetName().Name;
            return a != typeof(Engine).Assembly && !n.StartsWith("System") && !n.StartsWith("Microsoft")
                && n != "mscorlib" && n != "netstandard";
        }

        internal static Type ResolveType(string name)
        {
            if (sTypes.TryGetValue(name, out Type cached)) return cached;
            if (!sTriedProgram)
            {
                sTriedProgram = true;
                try { Assembly.Load("Program"); } catch (Exception) { }
            }
            Type found = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                string an = a.GetName().Name;
                if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard") continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                foreach (Type t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                if (found != null) break;
            }
            if (found != null) sTypes[name] = found;
            return found;
        }

        // ---- wiring, as the engine's scene file would have set the fields ----

        static void Wire(List<GameObject> all, HashSet<(Component, FieldInfo)> unset)
        {
            List<Component> comps = new List<Component>();
            foreach (GameObject go in all) comps.AddRange(go.mComponents);
            foreach (Component c in comps)
            {
                if (!IsGameAssembly(c.GetType().Assembly)) continue;
                for (Type k = c.GetType(); k != null && IsGameAssembly(k.Assembly); k = k.BaseType)
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (unset.Contains((c, f))) continue;
                        WireField(c, f, comps);
                    }
            }
        }

        static void WireField(Component c, FieldInfo f, List<Component> comps)
        {
            Type ft = f.FieldType;
            object value = f.GetValue(c);
            GameObject go = c.gameObject;
            if (ft == typeof(string)) { if (value == null) f.SetValue(c, ""); return; }
            if (ft.IsArray)
            {
                if (value != null && ((Array)value).Length > 0) return;
                List<object> items = Indexed(go, f.Name, ft.GetElementType(), comps);
                Array arr = Array.CreateInstance(ft.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                f.SetValue(c, arr);
                return;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                if (list != null && list.Count > 0) return;
                if (list == null) { list = (IList)Activator.CreateInstance(ft); f.SetValue(c, list); }
                foreach (object item in Indexed(go, f.Name, ft.GetGenericArguments()[0], comps)) list.Add(item);
                return;
            }
            if (value != null || !typeof(Object).IsAssignableFrom(ft)) return;
            if (!IsGameAssembly(ft.Assembly))
            {
                if (ft == typeof(Object) || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    // No child named like the field: a component of that type on the object itself, as a scene would wire it.
                    Component own = ft == typeof(Transform) || ft == typeof(GameObject) || Child(go, f.Name) != null ? null : go.GetComponent(ft);
                    f.SetValue(c, own != null ? own : ObjectOn(Child(go, f.Name) ?? NewChild(go, f.Name), ft, true));
                }
                else if (!ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    Object placeholder = (Object)Activator.CreateInstance(ft);
                    placeholder.name = f.Name;
                    f.SetValue(c, placeholder);
                }
                return;
            }
            Component pick = null;
            foreach (Component other in comps)
            {
                if (other == (object)c || other.mDestroyed || !ft.IsInstanceOfType(other)) continue;
                if (pick == null) pick = other;
                if (other.gameObject.name == f.Name) { pick = other; break; }
            }
            if (pick != null) f.SetValue(c, pick);
        }

        static List<object> Indexed(GameObject go, string field, Type elem, List<Component> comps)
        {
            List<object> items = new List<object>();
            if (elem != typeof(GameObject) && !typeof(Component).IsAssignableFrom(elem)) return items;
            for (int i = 0; ; i++)
            {
                GameObject child = Child(go, field + "_" + i);
                if (child == null) break;
                items.Add(ObjectOn(child, elem, !IsGameAssembly(elem.Assembly)));
            }
            return items;
        }

        static object ObjectOn(GameObject go, Type type, bool create)
        {
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            Component c = go.GetComponent(type);
            if (c == null && create && !type.IsAbstract) c = go.AddComponent(type);
            return c;
        }

        static GameObject Child(GameObject go, string name)
        {
            foreach (Transform child in go.transform.mChildren)
                if (child.gameObject.name == name) return child.gameObject;
            return null;
        }

        static GameObject NewChild(GameObject go, string name)
        {
            GameObject child = new GameObject(name);
            Engine.SetParent(child.transform, go.transform, false);
            if (go.mIsPrefab) child.mIsPrefab = true;
            return child;
        }
    }
}
