// Stand-in for the Unity engine: the frame loop the host drives (EngineHost), lifecycle messages, coroutines, cloning, scenes, Time, Application, Screen and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> objs = new();
        internal static List<Component> comps = new();
        internal static List<Coroutine> cos = new();
        internal static List<(MonoBehaviour mb, string name, double at)> invokes = new();
        static List<Object> doomed = new();
        static List<MonoBehaviour> starts = new();
        static Dictionary<string, Action> scenes = new();
        internal static string scene = "", load;
        internal static bool building;
        internal static double now, time, fixedTime, real;
        internal static int frame;
        static PointerEventData ped;

        public static bool QuitRequested { get; internal set; }
        public static string PlayerPrefsPath { get => PlayerPrefs.path; set => PlayerPrefs.Open(value); }
        public static List<GameObject> Objects => objs.Where(g => !g.dead).ToList();
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name)
        {
            load = null;
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered"); return; }
            foreach (var g in objs.ToArray()) if (g.transform.p is null && !g.keep) Kill(g, true);
            Sweep();
            scene = name;
            int n = comps.Count;
            building = true;
            try { build(); } finally { building = false; }
            for (int i = n; i < comps.Count; i++) Refresh(comps[i]);
            Flush();
        }

        public static void Frame()
        {
            frame++;
            Input.Next();
            // Each Frame advances simulated time by a fixed step however long the frame really
            // takes: 1/targetFrameRate, or 1/60 s when no rate is set (-1 by default). Unity
            // measures elapsed real time instead. With targetFrameRate 30 and timeScale 0.5, real
            // grows by 1/30 and time by 1/60.
            double dt = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            real += dt;
            now = time += dt * Time.timeScale;
            Time.deltaTime = (float)(dt * Time.timeScale);
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                now = fixedTime += Time.fixedDeltaTime;
                var d = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Call("FixedUpdate");
                Physics.Step();
                Time.deltaTime = d;
            }
            now = time;
            RunStarts();
            Call("Update");
            RunCos(false);
            foreach (var a in comps.OfType<Animator>().ToArray()) a.Tick(Time.deltaTime);
            RunCos(true);
            foreach (var i in invokes.Where(i => i.at <= now + 1e-6).ToArray())
                if (invokes.Remove(i) && i.mb) Send(i.mb, i.name);
            Flush();
            if (load != null) LoadScene(load);
            Input.End();
        }

        public static void Run(float seconds) { var end = real + seconds - 1e-6; while (real < end && !QuitRequested) Frame(); }

        public static void Reset()
        {
            foreach (var g in objs) g.dead = true;
            foreach (var c in comps) c.dead = true;
            objs.Clear(); comps.Clear(); cos.Clear(); invokes.Clear(); doomed.Clear(); starts.Clear(); Physics.contacts.Clear();
            load = null; scene = ""; ped = null; building = false;
            now = time = fixedTime = real = 0; frame = 0;
            Time.deltaTime = 0; Time.timeScale = 1; Application.targetFrameRate = -1; QuitRequested = false;
            Input.Clear();
            EventSystem.current = null;
        }

        public static void PressMouse(Vector2 screenPosition) { Input.mousePosition = screenPosition; Input.nextMouse = true; }
        public static void PressKey(KeyCode key) => Input.next.Add(key);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void SetTouches(Touch[] touches) => Input.touches = touches ?? new Touch[0];

        public static void PointerDown(GameObject target) { ped = Ped(target); Each<IPointerDownHandler>(target, h => h.OnPointerDown(ped)); }
        public static void Drag(GameObject target, Vector2 offset)
        {
            ped ??= Ped(target);
            var p = ped.pressPosition + offset;
            ped.delta = p - ped.position;
            ped.position = p;
            Each<IDragHandler>(target, h => h.OnDrag(ped));
        }
        public static void PointerUp(GameObject target) { ped ??= Ped(target); Each<IPointerUpHandler>(target, h => h.OnPointerUp(ped)); ped = null; }
        static PointerEventData Ped(GameObject g)
        {
            var p = new PointerEventData(EventSystem.current);
            p.position = p.pressPosition = g.transform is RectTransform r ? r.Rect().c : Vector2.zero;
            return p;
        }
        static void Each<T>(GameObject g, Action<T> a) { foreach (var c in g.comps.ToArray()) if (c is T h) try { a(h); } catch (Exception e) { Log(e); } }

        // ---- lifecycle ----
        internal static void Log(Exception e) => Debug.LogError(e);

        static Dictionary<(Type, string), MethodInfo> msgs = new();
        internal static void Send(MonoBehaviour m, string name, object arg = null)
        {
            var t = m.GetType();
            if (!msgs.TryGetValue((t, name), out var f))
            {
                for (var k = t; f == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    f = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, arg == null ? Type.EmptyTypes : new[] { typeof(Collider) }, null);
                msgs[(t, name)] = f;
            }
            if (f == null) return;
            try { if (f.Invoke(m, arg == null ? null : new[] { arg }) is IEnumerator e) m.StartCoroutine(e); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        // Brings a MonoBehaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Refresh(Component c)
        {
            if (c is not MonoBehaviour m || m.dead) return;
            bool act = m.gameObject.activeInHierarchy;
            if (!act) Stop(m);
            if (building && !m.awoken) return;
            if (act && !m.awoken) { m.awoken = true; Send(m, "Awake"); }
            bool want = m.en && m.gameObject.activeInHierarchy;
            if (want == m.on) return;
            m.on = want;
            Send(m, want ? "OnEnable" : "OnDisable");
            if (want && !m.started && !m.queued) { m.queued = true; starts.Add(m); }
        }

        internal static void Changed(GameObject g) { foreach (var x in Tree(g).ToList()) foreach (var c in x.comps.ToArray()) Refresh(c); }
        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.ch.ToArray().SelectMany(k => Tree(k.gameObject)));

        static void RunStarts()
        {
            while (starts.Count > 0)
            {
                var s = starts.ToArray();
                starts.Clear();
                foreach (var m in s) { m.queued = false; if (m.on && !m.started) { m.started = true; Send(m, "Start"); } }
            }
        }

        static void Call(string msg) { for (int i = 0, n = comps.Count; i < n; i++) if (comps[i] is MonoBehaviour { on: true, started: true } m) Send(m, msg); }

        // ---- destruction ----
        internal static void Destroy(Object o) { if (o) doomed.Add(o); }

        static void Flush()
        {
            while (doomed.Count > 0) { var d = doomed.ToArray(); doomed.Clear(); foreach (var o in d) Kill(o, true); }
            Sweep();
        }

        static void Sweep() { objs.RemoveAll(g => g.dead); comps.RemoveAll(c => c.dead); cos.RemoveAll(c => c.done); }

        static void Kill(Object o, bool msgs)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                var all = Tree(g).ToList();
                var cs = all.SelectMany(x => x.comps).ToList();
                if (msgs)
                {
                    foreach (var c in cs) Off(c);
                    foreach (var c in cs) if (c is MonoBehaviour { awoken: true } m) Send(m, "OnDestroy");
                }
                foreach (var c in cs) Dead(c);
                foreach (var x in all) x.dead = true;
                g.transform.p?.ch.Remove(g.transform);
                g.transform.p = null;
            }
            else if (o is Component c && c is not Transform)
            {
                if (msgs) { Off(c); if (c is MonoBehaviour { awoken: true } m) Send(m, "OnDestroy"); }
                Dead(c);
                c.gameObject.comps.Remove(c);
            }
            else if (o is not Component) o.dead = true;
        }
        static void Off(Component c) { if (c is MonoBehaviour { on: true } m) { m.on = false; Send(m, "OnDisable"); } }
        static void Dead(Component c) { c.dead = true; if (c is MonoBehaviour m) { Stop(m); invokes.RemoveAll(i => i.mb == m); } }

        // ---- coroutines ----
        static void Stop(MonoBehaviour m) { foreach (var c in cos) if (c.mb == m) c.done = true; }

        internal static Coroutine StartCo(MonoBehaviour m, IEnumerator e)
        {
            if (!m.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!"); return null; }
            var c = new Coroutine { mb = m, root = e };
            c.st.Push(e);
            cos.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine up to its next yield; nested IEnumerators (and CustomYieldInstructions) run on its own stack.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.mb.dead || !c.mb.gameObject.activeInHierarchy) { c.done = true; return; }
                if (c.st.Count == 0) { c.done = true; if (c.waiter is { done: false, wait: 3 } w) Step(w); return; }
                var e = c.st.Peek();
                bool more;
                try { more = e.MoveNext(); } catch (Exception x) { Log(x); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.st.Pop(); continue; }
                c.frame = frame;
                c.wait = 0;
                switch (e.Current)
                {
                    case IEnumerator n: c.st.Push(n); continue;
                    case Coroutine s: if (s.done) continue; c.wait = 3; s.waiter = c; return;
                    case WaitForSeconds w: c.wait = 1; c.until = now + w.s; return;
                    case WaitForEndOfFrame: c.wait = 2; return;
                    default: return;
                }
            }
        }

        static void RunCos(bool endOfFrame)
        {
            foreach (var c in cos.ToArray())
                if (!c.done && c.wait != 3 && (c.wait == 2) == endOfFrame && (endOfFrame || c.frame < frame) && (c.wait != 1 || now >= c.until - 1e-6))
                    Step(c);
            cos.RemoveAll(c => c.done);
        }

        // ---- Instantiate ----
        internal static T Clone<T>(T original, Transform parent, bool place, Vector3 pos, Quaternion rot) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(src, map);
            foreach (var (k, v) in map) if (k is Component) foreach (var f in Fields(k.GetType())) f.SetValue(v, Dup(f.GetValue(k), map));
            copy.name = src.name + "(Clone)";
            var t = copy.transform;
            if (parent is not null) { t.p = parent; parent.ch.Add(t); }
            if (place) { t.position = pos; t.rotation = rot; }
            Changed(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, act = s.act };
            if (s.transform is RectTransform) g.AddComponent(typeof(RectTransform));
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (var c in s.comps.Skip(1)) { var k = (Component)Activator.CreateInstance(c.GetType(), true); g.Attach(k); map[c] = k; }
            foreach (var ch in s.transform.ch) { var k = Copy(ch.gameObject, map).transform; k.p = g.transform; g.transform.ch.Add(k); }
            return g;
        }

        // The fields the engine serialises: public or [SerializeField], not static/readonly/[NonSerialized], of a serialisable type.
        static Dictionary<Type, List<FieldInfo>> fields = new();
        static List<FieldInfo> Fields(Type t)
        {
            if (fields.TryGetValue(t, out var l)) return l;
            l = new();
            for (var k = t; k != null; k = k.BaseType)
                l.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Ser(f.FieldType)));
            return fields[t] = l;
        }
        static bool Ser(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Ser(t.GetElementType()) : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Ser(t.GetGenericArguments()[0])
                : t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);

        // Object references inside the copied hierarchy point at their copies; arrays and lists are copied afresh.
        static object Dup(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case Array a: { var r = (Array)a.Clone(); for (int i = 0; i < r.Length; i++) r.SetValue(Dup(a.GetValue(i), map), i); return r; }
                case IList l: { var r = (IList)Activator.CreateInstance(v.GetType()); foreach (var x in l) r.Add(Dup(x, map)); return r; }
                // Values of other types, including instances of [Serializable] classes, are
                // returned as they are, so the clone shares them with the original; Unity's
                // Instantiate gives the clone its own copies of such fields.
                default: return v;
            }
        }
    }

    public static class Time
    {
        public static float time => (float)EngineHost.now;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f, timeScale = 1;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        /// <summary>
        /// These are fixed values in this stub: platform is Android and isEditor is false unless
        /// set; Unity reports where the code actually runs.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor = false;
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only logs the URL; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>
        /// Only logs and sets QuitRequested, which makes EngineHost.Run stop stepping frames; Unity
        /// shuts the player down.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); EngineHost.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        /// <summary>
        /// A plain field with no effect here; in Unity, setting it changes whether the device
        /// screen dims.
        /// </summary>
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message ?? "Null"));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }

    public static class SceneManager
    {
        /// <summary>
        /// The load waits until the end of the current Frame and only works for names registered
        /// with EngineHost.RegisterScene; Unity loads scenes listed in its build settings.
        /// </summary>
        public static void LoadScene(string sceneName) => EngineHost.load = sceneName;
        public static Scene GetActiveScene() => new() { name = EngineHost.scene };
    }
}
