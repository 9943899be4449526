// Stand-in for the Unity player loop: the Engine driver the host and tests call, plus Time, Input, Screen, Debug.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool assetMode;
        internal static int quiet, frameCount;
        internal static string pendingScene, activeScene = "";
        internal static float pendingAt;
        static double fixedAccum;
        static List<Action> queued = new List<Action>();

        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToArray();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

        internal static GameObject Prefab(string path)
        {
            if (!prefabs.TryGetValue(path, out var go) && prefabBuilders.TryGetValue(path, out var b))
                prefabs[path] = go = MakePrefab(b);
            return go;
        }

        public static GameObject MakePrefab(Func<GameObject> build)
        {
            bool was = assetMode;
            assetMode = true;
            try { return build(); }
            finally { assetMode = was; }
        }

        public static void SetMouse(bool held, Vector3 screenPosition) { Input.nextHeld = held; Input.nextPos = screenPosition; }
        public static void PressKey(KeyCode key) => Input.nextKeys.Add(key);
        // Runs the action in the next frame before Update, where Unity's UI handles a click.
        public static void Queue(Action action) => queued.Add(action);

        public static void ApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (b.live && !b.destroyed) Messages.Send(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            // Every object goes, as at a scene load, so references to them compare equal to null.
            foreach (var go in objects.ToArray()) Kill(go);
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            toDestroy = new List<Object>();
            prefabs.Clear();
            pendingScene = null;
            queued.Clear();
            activeScene = "";
            assetMode = false;
            quiet = frameCount = 0;
            fixedAccum = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            QuitRequested = false;
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.tr.root.gameObject.keep) Kill(go);
            objects.RemoveAll(o => o.destroyed);
            activeScene = name;
            Log("scene: " + name);
            int first = objects.Count;
            quiet++;
            try { build(); }
            finally { quiet--; }
            foreach (var go in objects.Skip(first).ToArray()) Refresh(go, false);
        }

        public static void Step(float dt)
        {
            frameCount++;
            Input.Latch();
            // Start for every behaviour not yet started, again while new ones appear.
            for (bool again = true; again;)
            {
                again = false;
                foreach (var b in behaviours.ToArray())
                {
                    if (b.started || !b.live || b.destroyed) continue;
                    b.started = again = true;
                    if (Messages.Send(b, "Start") is System.Collections.IEnumerator e) b.StartCoroutine(e);
                }
            }
            Time.Advance(dt);
            var actions = queued;
            queued = new List<Action>();
            foreach (var action in actions)
            {
                try { action(); }
                catch (Exception e) { Log((e.InnerException ?? e).ToString()); }
            }
            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    Send("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                }
                finally { Time.inFixed = false; }
            }
            Send("Update");
            foreach (var co in coroutines.ToArray()) co.Tick();
            coroutines.RemoveAll(c => c.done);
            Send("LateUpdate");
            // End of frame.
            while (toDestroy.Count > 0)
            {
                var list = toDestroy;
                toDestroy = new List<Object>();
                foreach (var o in list) if (o is GameObject go) Kill(go); else if (o is Component c) KillComponent(c);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null && Time.unscaledTime >= pendingAt) { var s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        static void Send(string message)
        {
            foreach (var b in behaviours.ToArray()) if (b.started && b.live && !b.destroyed) Messages.Send(b, message);
        }

        internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        // Makes a component of the given type on go, its constructor seeing gameObject already set.
        internal static Component Create(Type type, GameObject go)
        {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.go = go;
            type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, Type.EmptyTypes).Invoke(c, null);
            go.components.Add(c);
            if (c is MonoBehaviour b && !go.isPrefab) behaviours.Add(b);
            return c;
        }

        // Brings Awake/OnEnable/OnDisable up to date for go and its children.
        internal static void Refresh(GameObject go, bool deep = true)
        {
            if (quiet > 0 || go is null || go.isPrefab || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                if (go.activeInHierarchy && !b.awoken) { b.awoken = true; Messages.Send(b, "Awake"); }
                if (b.destroyed || go.destroyed) return;
                bool live = go.activeInHierarchy && b.enabledFlag && b.awoken;
                if (live == b.live) continue;
                b.live = live;
                Messages.Send(b, live ? "OnEnable" : "OnDisable");
                if (!go.activeInHierarchy) b.StopAllCoroutines();
            }
            if (deep) foreach (var ch in go.tr.children.ToArray()) Refresh(ch.gameObject);
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var ch in go.tr.children.ToArray()) Kill(ch.gameObject);
            foreach (var c in go.components.ToArray()) KillComponent(c);
            go.destroyed = true;
            go.tr.parentTr?.children.Remove(go.tr);
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                if (b.live) { b.live = false; Messages.Send(b, "OnDisable"); }
                if (b.awoken) Messages.Send(b, "OnDestroy");
            }
            c.destroyed = true;
            if (!(c is Transform)) c.go.components.Remove(c);
        }
    }

    public static class Time
    {
        static float dt, smooth;
        static double now, unscaled;
        internal static bool inFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float smoothDeltaTime => smooth;
        /// <summary>
        /// Gives the frame's scaled clock even inside FixedUpdate, unlike Unity, where Time.time
        /// read in FixedUpdate returns Time.fixedTime.
        /// </summary>
        public static float time => (float)now;
        internal static double timeAsDouble => now;
        public static float unscaledTime => (float)unscaled;

        internal static void Advance(float realDt)
        {
            unscaled += realDt;
            // The scaled frame time is never capped, unlike Unity, which limits deltaTime to
            // Time.maximumDeltaTime; so Step(1) with fixedDeltaTime 0.02 runs 50 FixedUpdate steps
            // in one frame.
            dt = realDt * timeScale;
            now += dt;
            smooth = smooth == 0 ? dt : smooth + (dt - smooth) * 0.2f;
        }
        internal static void Reset() { dt = smooth = 0; now = unscaled = 0; timeScale = 1; fixedDeltaTime = 0.02f; inFixed = false; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, R = 114 }

    public static class Input
    {
        internal static bool nextHeld, held, wasHeld;
        internal static Vector3 nextPos;
        internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is modelled: any other button reads as never held and never released,
        /// unlike Unity, which tracks each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Latch()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPos;
            keys = nextKeys;
            nextKeys = new HashSet<KeyCode>();
        }
        internal static void Reset() { nextHeld = held = wasHeld = false; nextPos = Vector3.zero; mousePosition = Vector3.zero; keys.Clear(); nextKeys.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 whatever the window, unlike Unity, which reports the actual screen
        /// or window size; Camera.aspect and ScreenToWorldPoint depend on these values.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        /// <summary>
        /// Errors reach Engine.Log as plain text with an "Error: " prefix, not as a separate
        /// error-type entry as in Unity's console.
        /// </summary>
        public static void LogError(object message) => Engine.Log("Error: " + (message?.ToString() ?? "Null"));
    }
}
