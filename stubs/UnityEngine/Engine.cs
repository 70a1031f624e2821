// Stand-in for the Unity engine's player loop: object lifetime, messages by reflection, Invoke timers, coroutines, frames, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> sRoots = new List<GameObject>();
        internal static readonly Dictionary<string, string> sScenes = new Dictionary<string, string>();
        internal static string sSceneName = "";
        internal static bool sQuit;
        internal static int sFrame;
        internal static double sTime;
        static double sRealTime;
        static int sSuspend;

        sealed class Timer
        {
            public double due; public long seq; public Object owner; public string name; public Action action; public bool cancelled;
        }

        sealed class Routine
        {
            public MonoBehaviour owner; public IEnumerator routine; public int resumeFrame;
        }

        static readonly List<Timer> sTimers = new List<Timer>();
        static readonly List<Routine> sRoutines = new List<Routine>();
        static readonly List<Object> sDestroyQueue = new List<Object>();
        static long sSeq;
        static string sPendingScene;
        static AsyncOperation sPendingOp;

        // ---- layout building: no messages while a layout is being put together ----

        internal static void Suspend() { sSuspend++; }
        internal static void Resume() { sSuspend--; }

        internal static void AddRoot(GameObject go) { sRoots.Add(go); }

        // Sends Awake/OnEnable through a freshly built (or freshly activated) tree.
        internal static void Activate(GameObject go)
        {
            if (go.activeInHierarchy) ActivateTree(go);
        }

        // ---- activation ----

        internal static void ComponentAdded(Component c)
        {
            if (sSuspend > 0 || !c.gameObject.activeInHierarchy) return;
            WakeAndEnable(c);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (sSuspend > 0) return;
            if (active) ActivateTree(go); else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray()) WakeAndEnable(c);
            foreach (Transform child in go.transform.mChildren.ToArray())
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
        }

        static void WakeAndEnable(Component c)
        {
            if (c.mDestroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.mAwoken) { c.mAwoken = true; Send(c, "Awake"); }
            if (c.IsEnabled && !c.mEnabledCalled && !c.mDestroyed && c.gameObject.activeInHierarchy)
            {
                c.mEnabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray()) Disable(c);
            foreach (Transform child in go.transform.mChildren.ToArray())
                if (child.gameObject.mActiveSelf) DeactivateTree(child.gameObject);
        }

        // OnDisable; a deactivated object's coroutines stop, as in Unity.
        static void Disable(Component c)
        {
            sRoutines.RemoveAll(r => r.owner == (object)c);
            if (!c.mEnabledCalled) return;
            c.mEnabledCalled = false;
            Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (sSuspend > 0 || !b.mAwoken || b.mDestroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.mEnabledCalled) { b.mEnabledCalled = true; Send(b, "OnEnable"); }
            else if (!b.enabled && b.mEnabledCalled) { b.mEnabledCalled = false; Send(b, "OnDisable"); }
        }

        internal static void SetParent(Transform t, Transform parent, bool keepWorld)
        {
            if (t.mParent == parent) return;
            for (Transform p = parent; p != null; p = p.mParent)
                if (p == (object)t) { Debug.Error("Cannot make " + t.name + " a child of itself."); return; }
            GameObject go = t.gameObject;
            bool before = go.activeInHierarchy;
            Vector3 world = t.position;
            if (t.mParent != null) t.mParent.mChildren.Remove(t); else sRoots.Remove(go);
            t.mParent = parent;
            if (parent != null) parent.mChildren.Add(t); else if (!go.mIsPrefab && !go.mDestroyed) sRoots.Add(go);
            if (keepWorld) t.position = world;
            bool after = go.activeInHierarchy;
            if (before != after) ActivationChanged(go, after);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.mParent != null) { Debug.Error("DontDestroyOnLoad only works for root GameObjects."); return; }
            go.mKeepOnLoad = true;
        }

        // ---- walking the live objects ----

        internal static List<Component> LiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject root in sRoots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<Component> list)
        {
            if (!go.mActiveSelf || go.mDestroyed || go.mIsPrefab) return;
            foreach (Component c in go.mComponents) if (!c.mDestroyed) list.Add(c);
            foreach (Transform child in go.transform.mChildren) Collect(child.gameObject, list);
        }

        // By name anywhere, or by "/"-path (leading "/" = from a root); active objects only.
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject start in AllLive())
                {
                    if (!start.activeInHierarchy || start.name != parts[0]) continue;
                    if (rooted && start.transform.mParent != null) continue;
                    GameObject found = Descend(start, parts, 1, true);
                    if (found != null) return found;
                }
                return null;
            }
            foreach (GameObject go in AllLive())
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        // A console path from a root; active objects first, else inactive ones too.
        internal static GameObject FindPath(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (bool activeOnly in new[] { true, false })
                foreach (GameObject root in sRoots)
                {
                    if (root.name != parts[0] || (activeOnly && !root.activeInHierarchy)) continue;
                    GameObject found = Descend(root, parts, 1, activeOnly);
                    if (found != null) return found;
                }
            return null;
        }

        static GameObject Descend(GameObject go, string[] parts, int i, bool activeOnly)
        {
            if (i == parts.Length) return go;
            foreach (Transform child in go.transform.mChildren)
            {
                GameObject c = child.gameObject;
                if (c.name != parts[i] || (activeOnly && !c.activeInHierarchy)) continue;
                GameObject found = Descend(c, parts, i + 1, activeOnly);
                if (found != null) return found;
            }
            return null;
        }

        internal static List<GameObject> AllLive()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in sRoots) AddTree(root, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.mChildren) AddTree(child.gameObject, list);
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform p = go.transform.mParent; p != null; p = p.mParent) path = p.gameObject.name + "/" + path;
            return path;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();

        // The method of that name and parameter count on the runtime type, private ones and base classes included.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (sMethods.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type k = type; k != null && found == null; k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            sMethods[key] = found;
            return found;
        }

        // Calls a message if the component has it (or has it without the parameters); game exceptions are printed.
        internal static bool Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null && args.Length > 0) { m = FindMethod(c.GetType(), name, 0); args = new object[0]; }
            if (m == null) return false;
            Call(m, c, args);
            return true;
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (Exception ex) { Report(ex); return null; }
        }

        internal static void SendToAll(GameObject go, string name, params object[] args)
        {
            foreach (Component c in go.mComponents.ToArray())
                if (!c.mDestroyed) Send(c, name, args);
        }

        internal static void Report(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            Console.Out.WriteLine("[Exception] " + ex.GetType().Name + ": " + ex.Message);
            if (ex.StackTrace != null)
                foreach (string line in ex.StackTrace.Split('\n'))
                    if (!line.Contains("System.Reflection") && !line.Contains("UnityEngine.Engine.")) Console.Out.WriteLine("  " + line.Trim());
        }

        // ---- Invoke ----

        static readonly Dictionary<Object, List<Timer>> sByOwner = new Dictionary<Object, List<Timer>>(ReferenceEqualityComparer.Instance);

        internal static void Schedule(Object owner, string name, float delay, Action action)
        {
            Timer t = new Timer { due = sTime + delay, seq = ++sSeq, owner = owner, name = name, action = action };
            sTimers.Add(t);
            if ((object)owner == null) return;
            if (!sByOwner.TryGetValue(owner, out List<Timer> list)) sByOwner[owner] = list = new List<Timer>();
            list.Add(t);
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string name, float delay)
        {
            Schedule(owner, name, delay, () =>
            {
                MethodInfo m = FindMethod(owner.GetType(), name, 0);
                if (m == null) Debug.Error("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                else Call(m, owner, new object[0]);
            });
        }

        internal static bool IsInvoking(Object owner, string name)
        {
            if (!sByOwner.TryGetValue(owner, out List<Timer> list)) return false;
            foreach (Timer t in list) if (t.name == name) return true;
            return false;
        }

        // name null: every timer of that owner.
        internal static void CancelInvoke(Object owner, string name)
        {
            if (!sByOwner.TryGetValue(owner, out List<Timer> list)) return;
            foreach (Timer t in list) if (name == null || t.name == name) t.cancelled = true;
            list.RemoveAll(t => t.cancelled);
        }

        static void DropTimers(Object owner)
        {
            if (!sByOwner.TryGetValue(owner, out List<Timer> list)) return;
            foreach (Timer t in list) t.cancelled = true;
            sByOwner.Remove(owner);
        }

        static void RunTimers()
        {
            sTimers.RemoveAll(t => t.cancelled);
            long limit = sSeq;
            List<Timer> due = sTimers.FindAll(t => t.due <= sTime + 1e-6 && t.seq <= limit);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (Timer t in due)
            {
                if (t.cancelled) continue;
                t.cancelled = true;
                if ((object)t.owner != null && sByOwner.TryGetValue(t.owner, out List<Timer> list)) list.Remove(t);
                if (t.owner is Object o && o.mDestroyed) continue;
                try { t.action(); } catch (Exception ex) { Report(ex); }
            }
            sTimers.RemoveAll(t => t.cancelled);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Error("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, routine = routine };
            if (Advance(r)) sRoutines.Add(r);
            return new Coroutine();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName)
        {
            MethodInfo m = FindMethod(owner.GetType(), methodName, 0);
            if (m == null) { Debug.Error("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine(owner, Call(m, owner, new object[0]) as IEnumerator);
        }

        // Runs to the next yield; a yielded WWW is waited for here, so the next resume sees it done.
        static bool Advance(Routine r)
        {
            try
            {
                if (!r.routine.MoveNext()) return false;
            }
            catch (Exception ex) { Report(ex); return false; }
            // A yielded WWW is waited for on the spot, so the whole frame blocks until it
            // finishes; Unity instead keeps the coroutine suspended over later frames while the
            // request runs.
            if (r.routine.Current is WWW www) www.Wait();
            // Every other yielded value is ignored and the routine resumes on the next frame, so a
            // WaitForSeconds or a nested coroutine yielded here does not wait the way it does in
            // Unity.
            r.resumeFrame = sFrame + 1;
            return true;
        }

        static void RunRoutines()
        {
            foreach (Routine r in sRoutines.FindAll(x => x.resumeFrame <= sFrame))
            {
                if (!sRoutines.Contains(r)) continue;
                if (r.owner.mDestroyed || !r.owner.gameObject.activeInHierarchy || !Advance(r)) sRoutines.Remove(r);
            }
        }

        // ---- the frame ----

        internal static void Step()
        {
            sFrame++;
            // Each frame advances game time by the fixed Time.Step scaled by timeScale, not by
            // measured wall-clock time as in Unity, so frame timing is the same on every run.
            Time.deltaTime = Time.Step * Time.timeScale;
            sTime += Time.deltaTime;
            // realtimeSinceStartup also grows by the fixed step here, unlike Unity, where it
            // follows the real clock and ignores how long frames actually take.
            sRealTime += Time.Step;
            Time.time = (float)sTime;
            Time.realtimeSinceStartup = (float)sRealTime;

            foreach (Component c in LiveComponents())
                if (!c.mStarted && Runs(c)) { c.mStarted = true; Send(c, "Start"); }
            Physics2D.Step();
            foreach (Component c in LiveComponents())
                if (c.mStarted && HasMessage(c, "Update") && Runs(c)) Send(c, "Update");
            RunTimers();
            RunRoutines();
            foreach (Component c in LiveComponents())
                if (c.mStarted && HasMessage(c, "LateUpdate") && Runs(c)) Send(c, "LateUpdate");
            EndOfFrame();
        }

        static bool HasMessage(Component c, string name) { return c is MonoBehaviour && FindMethod(c.GetType(), name, 0) != null; }

        static bool Runs(Component c) { return !c.mDestroyed && c.IsEnabled && c.mAwoken && c.gameObject.activeInHierarchy; }

        static void EndOfFrame()
        {
            ProcessDestroyQueue();
            if (sPendingScene != null)
            {
                string name = sPendingScene;
                AsyncOperation op = sPendingOp;
                sPendingScene = null;
                sPendingOp = null;
                LoadSceneNow(name, op);
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.mDestroyed) return;
            if (t > 0f) Schedule(null, null, t, () => { if (!obj.mDestroyed) sDestroyQueue.Add(obj); });
            else sDestroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (sDestroyQueue.Count > 0)
            {
                Object[] batch = sDestroyQueue.ToArray();
                sDestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.mDestroyed) return;
            if (o is GameObject go) { DestroyGameObject(go, true); return; }
            if (o is Transform) { Debug.Error("Destroying the transform component is not permitted."); return; }
            if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy) Disable(c);
                c.gameObject.mComponents.Remove(c);
                MarkDestroyed(c);
                return;
            }
            o.mDestroyed = true;
        }

        static void DestroyGameObject(GameObject go, bool messages)
        {
            if (go.mDestroyed) return;
            if (messages && go.activeInHierarchy) DeactivateTree(go);
            Transform t = go.transform;
            if (t.mParent != null) t.mParent.mChildren.Remove(t); else sRoots.Remove(go);
            MarkTree(go);
        }

        static void MarkTree(GameObject go)
        {
            go.mDestroyed = true;
            foreach (Component c in go.mComponents) MarkDestroyed(c);
            foreach (Transform child in go.transform.mChildren) MarkTree(child.gameObject);
        }

        static void MarkDestroyed(Component c)
        {
            c.mDestroyed = true;
            DropTimers(c);
            sRoutines.RemoveAll(r => r.owner == (object)c);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (original is Component comp)
            {
                GameObject copy = (GameObject)Instantiate(comp.gameObject);
                return copy?.GetComponent(comp.GetType());
            }
            if (!(original is GameObject go)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (go.mLayout != null) return go.mLayout.BuildInstance();
            // An object built by code: a copy with the same components and position.
            Suspend();
            GameObject clone = new GameObject(go.name + "(Clone)");
            clone.transform.localPosition = go.transform.position;
            clone.transform.localScale = go.transform.localScale;
            clone.transform.rotation = go.transform.rotation;
            // Each component of the original gets a new instance of its type with default field
            // values, and child objects are not copied at all; Unity's Instantiate copies the
            // whole hierarchy along with its serialized field values.
            foreach (Component c in go.mComponents) if (!(c is Transform)) clone.AddComponent(c.GetType());
            Resume();
            Activate(clone);
            return clone;
        }

        // ---- scenes ----

        internal static AsyncOperation RequestScene(string name)
        {
            sPendingScene = name;
            sPendingOp = new AsyncOperation();
            return sPendingOp;
        }

        internal static void LoadSceneNow(string name, AsyncOperation op)
        {
            if (!sScenes.TryGetValue(name, out string text))
            {
                Debug.Error("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in sRoots.ToArray())
                if (!root.mKeepOnLoad) DestroyGameObject(root, true);
            ProcessDestroyQueue();
            sSceneName = name;
            Layout.Parse(text, name).BuildScene();
            if (op != null) op.isDone = true;
        }

        // ---- reset (tests) ----

        internal static void Reset()
        {
            foreach (GameObject root in sRoots.ToArray()) DestroyGameObject(root, false);
            sRoots.Clear();
            sTimers.Clear();
            sByOwner.Clear();
            sRoutines.Clear();
            sDestroyQueue.Clear();
            sPendingScene = null;
            sPendingOp = null;
            sSceneName = "";
            sQuit = false;
            sFrame = 0;
            sTime = 0;
            sRealTime = 0;
            sSuspend = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Input.mousePosition = Vector3.zero;
            Random.sRandom = new System.Random(Random.Seed);
            Physics2D.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }
    }
}
