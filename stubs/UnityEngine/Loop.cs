// Stand-in for the Unity engine's player loop: frames, simulated Time, message dispatch, Invoke timers, end-of-frame Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;
        public static event Action OnUpdate;
        public static event Action OnLateUpdate;
        public static event Action OnReset;

        internal static bool Building;
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly List<(Object obj, float due)> PendingDestroy = new List<(Object, float)>();
        internal class Timer { public MonoBehaviour target; public string method; public float due; }
        internal static readonly List<Timer> Timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Frame()
        {
            SceneManager.Step();
            Time.frameCount++;
            // In Unity, deltaTime follows the real length of each frame. Here every frame lasts
            // exactly FrameTime, scaled by timeScale, so time-based results repeat from run to
            // run.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            foreach (var b in Live()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            // Unity runs FixedUpdate on its own Time.fixedDeltaTime step, zero or several times
            // per frame. Here it runs exactly once per frame with the same step as Update, and not
            // at all while timeScale is zero.
            if (Time.deltaTime > 0f)
            {
                foreach (var b in Running()) Send(b, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            foreach (var b in Running()) Send(b, "Update");
            OnUpdate?.Invoke();
            foreach (var b in Running()) Send(b, "LateUpdate");
            OnLateUpdate?.Invoke();
            foreach (var t in Timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).ToList())
                if (Timers.Remove(t) && t.target) Send(t.target, t.method);
            foreach (var d in PendingDestroy.ToList())
                if (d.due <= Time.time) { PendingDestroy.Remove(d); DestroyNow(d.obj); }
        }

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime / 2f;
            while (Time.unscaledTime < end) Frame();
        }

        public static void Reset()
        {
            foreach (var go in GameObject.All) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            GameObject.All.Clear();
            Behaviours.Clear();
            PendingDestroy.Clear();
            Timers.Clear();
            SceneManager.Clear();
            Physics.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            OnReset?.Invoke();
        }

        public static void MakeAsset(GameObject root) { root.asset = true; }

        static List<Behaviour> Live() { return Behaviours.Where(b => b.awoken && !b.destroyed && !b.gameObject.IsAsset).ToList(); }
        static IEnumerable<Behaviour> Running() { return Live().Where(b => b.started && !b.destroyed && b.isActiveAndEnabled); }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return _methods[(type, name)] = m;
        }

        internal static void Send(Behaviour b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return;
            try { m.Invoke(b, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Added(Behaviour b)
        {
            Behaviours.Add(b);
            if (!Building && !b.gameObject.IsAsset && b.gameObject.activeInHierarchy) Awaken(b);
        }

        static void Awaken(Behaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        // Awake (+OnEnable) for every active behaviour under root that has not been woken yet.
        internal static void Wake(GameObject root)
        {
            if (root.IsAsset || !root.activeInHierarchy) return;
            foreach (var c in root.components.ToList()) if (c is Behaviour b && !b.awoken && !b.destroyed) Awaken(b);
            foreach (var child in root.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (Building || go.IsAsset) return;
            if (!active) Disable(go);
            else if (go.activeSelf)
            {
                foreach (var c in go.components.ToList())
                    if (c is Behaviour b && !b.destroyed) { if (!b.awoken) Awaken(b); else if (b.enabled) Send(b, "OnEnable"); }
                foreach (var child in go.transform.children.ToList()) ActiveChanged(child.gameObject, true);
            }
        }

        static void Disable(GameObject go)
        {
            foreach (var c in go.components.ToList()) if (c is Behaviour b && b.awoken && b.enabled && !b.destroyed) Send(b, "OnDisable");
            foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Disable(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !Building) Disable(go);
                Kill(go);
                go.transform.SetParent(null, false);
                go.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b.awoken && b.isActiveAndEnabled) Send(b, "OnDisable");
                    if (b.awoken) Send(b, "OnDestroy");
                    Behaviours.Remove(b);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is Behaviour b) { if (b.awoken) Send(b, "OnDestroy"); Behaviours.Remove(b); }
                c.destroyed = true;
            }
            foreach (var child in go.transform.children.ToList()) Kill(child.gameObject);
            go.destroyed = true;
            GameObject.All.Remove(go);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// In Unity this is wall-clock time since startup, unaffected by timeScale or pauses. Here
        /// it is the simulated unscaled time, which advances only when Frame runs.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
