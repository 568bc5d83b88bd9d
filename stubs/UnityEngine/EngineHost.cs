// Stand-in for the Unity engine's player loop: lifecycle messages, frames, coroutines, deferred
// Destroy, Instantiate and scene loads. Hosts (the example, the tests) drive it with Frame/RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> keep = new HashSet<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        internal static AsyncOperation pendingLoad;
        internal static bool buildingPrefab;

        public static string ActiveScene = "";
        public static readonly List<string> ScenesLoaded = new List<string>();
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;
        public static int FrameCount;
        public static event Action<string> SceneLoaded;

        /// <summary>Throws away every object, preference, timer and input: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject r in roots.ToArray()) DestroyNow(r);
            roots.Clear(); keep.Clear(); behaviours.Clear(); routines.Clear(); destroyQueue.Clear();
            nextFrame.Clear(); animators.Clear(); colliders.Clear(); renderers.Clear(); touching.Clear(); visible.Clear();
            pendingLoad = null; ActiveScene = ""; ScenesLoaded.Clear(); Log.Clear(); QuitRequested = false; FrameCount = 0;
            SceneLoaded = null;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Application.Reset();
        }

        public static void Write(string line) { Log.Add(line); }
        public static void NextFrame(Action action) { nextFrame.Add(action); }

        /// <summary>Runs frames of dt seconds until the condition holds (true) or maxSeconds pass (false).</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float dt = 1f / 30f)
        {
            for (float t = 0; t < maxSeconds && !QuitRequested; t += dt)
            {
                if (condition()) return true;
                Frame(dt);
            }
            return condition();
        }
        public static void RunFor(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += dt) Frame(dt);
        }

        public static void Frame(float dt = 1f / 30f)
        {
            FrameCount++;
            Time.Advance(dt);
            Action[] actions = nextFrame.ToArray(); nextFrame.Clear();
            foreach (Action a in actions) a();
            Input.DispatchMouse();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && Live(b)) { b.started = true; RunStart(b); }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b)) Send(b, "Update");
            StepRoutines(false);
            foreach (Animator a in animators.ToArray()) a.Step(Time.deltaTime);
            Physics2D.StepTriggers(touching);
            StepVisibility();
            StepRoutines(true);
            FlushDestroy();
            StepLoad();
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabledField && b.go.activeInHierarchy; }

        static void RunStart(MonoBehaviour b)
        {
            MethodInfo m = FindMethod(b.GetType(), "Start");
            if (m == null) return;
            object r = Invoke(b, m, null);
            if (r is IEnumerator e) StartRoutine(b, e, null);
        }

        // ---- messages -------------------------------------------------------------------
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo found)) return found;
            for (Type c = t; c != null && c != typeof(MonoBehaviour); c = c.BaseType)
            {
                found = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
                if (found != null) break;
            }
            methods[(t, name)] = found;
            return found;
        }
        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            // An exception thrown by a message escapes from Frame, RunUntil or Instantiate in this
            // stub, keeping its own stack trace and cutting the rest of that frame short; Unity
            // instead logs the exception and goes on with the other behaviours.
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            return m == null ? null : Invoke(b, m, args);
        }
        /// <summary>Sends a message to every live behaviour on the object, like an animation event.</summary>
        public static void SendMessage(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Send(b, message, args);
        }

        // ---- lifecycle ------------------------------------------------------------------
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (c.go.activeInHierarchy) Wake(b);
            }
            Register(c);
        }
        internal static void Register(Component c)
        {
            if (c is Animator a) animators.Add(a);
            if (c is Collider2D col) colliders.Add(col);
            if (c is Renderer r) renderers.Add(r);
        }
        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabledField && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnEnable");
        }
        internal static void HierarchyActivation(GameObject go, bool active)
        {
            List<Component> list = new List<Component>();
            Collect(go.transform, list);
            foreach (Component c in list)
            {
                if (c.destroyed) continue;
                if (c is MonoBehaviour b)
                {
                    if (active) Wake(b);
                    else
                    {
                        if (b.awoken && b.enabledField) Send(b, "OnDisable");
                        StopRoutines(b, null);
                    }
                }
                else if (c is Animator a) a.Activated(active);
            }
        }
        static void Collect(Transform t, List<Component> list)
        {
            list.AddRange(t.go.components);
            foreach (Transform c in t.children.ToArray())
                if (c.go.activeSelfField) Collect(c, list);
        }

        // ---- destroy --------------------------------------------------------------------
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] items = destroyQueue.ToArray(); destroyQueue.Clear();
                foreach (Object o in items) DestroyNow(o);
            }
        }
        /// <summary>
        /// No OnDestroy message is ever sent in this stub, unlike Unity, which calls OnDestroy on
        /// each behaviour that had Awake when it or its GameObject is destroyed.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) HierarchyActivation(go, false);
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.go);
                foreach (Component c in go.components) Unregister(c);
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                roots.Remove(go); keep.Remove(go);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken && b.enabledField && c.go.activeInHierarchy) Send(b, "OnDisable");
                c.go.components.Remove(c);
                Unregister(c);
            }
            else o.destroyed = true;
        }
        static void Unregister(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) { behaviours.Remove(b); StopRoutines(b, null); }
            if (c is Animator a) animators.Remove(a);
            if (c is Collider2D col) colliders.Remove(col);
            if (c is Renderer r) { renderers.Remove(r); visible.Remove(r); }
        }

        // ---- coroutines -----------------------------------------------------------------
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in routines.ToArray())
                if (co.owner == (object)owner && (name == null || co.methodName == name)) { co.done = true; routines.Remove(co); }
        }
        static void StepRoutines(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; routines.Remove(co); continue; }
                object w = co.waitingFor;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-5f;
                else if (w is Coroutine other) ready = other.done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Advance(co);
            }
        }
        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
            co.done = true;
            routines.Remove(co);
        }

        // ---- visibility -----------------------------------------------------------------
        static void StepVisibility()
        {
            // Only Camera.main decides OnBecameVisible and OnBecameInvisible in this stub; Unity
            // counts a renderer as visible when any camera, the Scene view included, renders it.
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (Renderer r in renderers.ToArray())
            {
                if (r.destroyed) continue;
                bool now = r.enabledField && r.go.activeInHierarchy && cam.Sees(r.bounds);
                if (now == visible.Contains(r)) continue;
                if (now) visible.Add(r); else visible.Remove(r);
                if (r.go.activeInHierarchy) SendMessage(r.go, now ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }

        // ---- scenes ---------------------------------------------------------------------
        internal static void StepLoad()
        {
            AsyncOperation op = pendingLoad;
            if (op == null) return;
            // Loading runs in fixed steps here: each frame raises progress by 0.3, capped at 0.9,
            // and the scene switches on a later frame once allowSceneActivation is true. In Unity
            // the timing depends on the real load.
            if (op.progressField < 0.9f) { op.progressField = Math.Min(0.9f, op.progressField + 0.3f); return; }
            if (!op.allowSceneActivation) return;
            pendingLoad = null;
            foreach (GameObject r in roots.ToArray()) if (!keep.Contains(r)) DestroyNow(r);
            op.progressField = 1f;
            op.loaded = true;
            ActiveScene = op.scene;
            ScenesLoaded.Add(op.scene);
            SceneLoaded?.Invoke(op.scene);
        }
    }

    /// <summary>Instantiate: clones a GameObject tree with new components and copied fields.</summary>
    static class Cloner
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static Object Clone(Object original)
        {
            if (original is Component comp)
            {
                GameObject g = (GameObject)Clone(comp.gameObject);
                int index = comp.gameObject.components.IndexOf(comp);
                return g.components[index];
            }
            GameObject src = (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = EngineHost.buildingPrefab;
            EngineHost.buildingPrefab = true;
            GameObject copy = CopyTree(src, null, map);
            EngineHost.buildingPrefab = wasBuilding;
            foreach (Object o in map.Values) if (o is GameObject g) g.isPrefab = false;
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            EngineHost.roots.Add(copy);
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Value is Component c)
                {
                    if (c is MonoBehaviour b) EngineHost.behaviours.Add(b);
                    EngineHost.Register(c);
                }
            if (copy.activeInHierarchy) EngineHost.HierarchyActivation(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name) { tag = src.tag, activeSelfField = src.activeSelfField };
            map[src] = g;
            if (src.transform is RectTransform) g.transform.ToRect();
            Transform t = g.transform, s = src.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (s is RectTransform rs) { ((RectTransform)t).anchoredPosition = rs.anchoredPosition; ((RectTransform)t).sizeDelta = rs.sizeDelta; }
            if (parent != null) { t.parentField = parent; parent.children.Add(t); }
            map[s] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in s.children) CopyTree(child.go, t, map);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (!engineType && !serialized) continue;
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v != null && v.GetType().IsClass && v.GetType().IsSerializable && !(v is string) && !(v is IEnumerable) && !(v is Delegate))
                return memberwiseClone.Invoke(v, null);
            if (v is Array arr)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in dict) copy[e.Key] = Map(e.Value, map);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            return v;
        }
    }
}
