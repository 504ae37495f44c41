// Stand-in for the Unity engine's scene management: scenes registered by the host, loaded by index or name at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Has only progress and isDone; Unity's AsyncOperation also has allowSceneActivation, priority
    /// and a completed event.
    /// </summary>
    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene { public string name; public int buildIndex; }

    public static class SceneManager
    {
        class Entry { public string name; public Action build; }
        class Pending { public Entry scene; public LoadSceneMode mode; public AsyncOperation op; public bool async; }

        static readonly List<Entry> _scenes = new List<Entry>();

        // Raised once a loaded scene's objects are awake, before their Start.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        static readonly List<Pending> _pending = new List<Pending>();

        public static void AddScene(string name, Action build)
        {
            var e = _scenes.Find(s => s.name == name);
            if (e != null) e.build = build; else _scenes.Add(new Entry { name = name, build = build });
        }

        /// <summary>
        /// An unknown index or name throws ArgumentException at the call, while Unity logs an error
        /// and loads nothing.
        /// </summary>
        static Entry Get(int index) { return index >= 0 && index < _scenes.Count ? _scenes[index] : throw new ArgumentException("Scene index " + index + " is not registered"); }
        static Entry Get(string name) { return _scenes.Find(s => s.name == name) ?? throw new ArgumentException("Scene '" + name + "' is not registered"); }

        public static void LoadScene(int sceneBuildIndex) { Queue(Get(sceneBuildIndex), LoadSceneMode.Single, false); }
        public static void LoadScene(string sceneName) { Queue(Get(sceneName), LoadSceneMode.Single, false); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Get(sceneName), mode, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(Get(sceneName), mode, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(Get(sceneBuildIndex), mode, true); }

        static AsyncOperation Queue(Entry e, LoadSceneMode mode, bool async)
        {
            var p = new Pending { scene = e, mode = mode, op = new AsyncOperation(), async = async };
            _pending.Add(p);
            return p.op;
        }

        // Called at the start of each frame: a plain load is built at once; an async load's progress rises by a quarter a frame up to 0.9, then it is built.
        internal static void Step()
        {
            foreach (var p in _pending.ToList())
            {
                if (p.async && p.op.progress < 0.9f) { p.op.progress = Mathf.Min(0.9f, p.op.progress + 0.25f); continue; }
                _pending.Remove(p);
                Build(p.scene, p.mode);
                p.op.progress = 1f;
                p.op.isDone = true;
                if (p.mode == LoadSceneMode.Single) break;
            }
        }

        static void Build(Entry e, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.All.Where(g => g.transform.parent == null && !g.persistent && !g.asset).ToList()) EngineLoop.DestroyNow(go);
                EngineLoop.PendingDestroy.RemoveAll(d => !d.obj);
            }
            var before = new HashSet<GameObject>(GameObject.All);
            EngineLoop.Building = true;
            try { e.build(); }
            finally { EngineLoop.Building = false; }
            foreach (var go in GameObject.All.Where(g => !before.Contains(g)).ToList()) EngineLoop.Wake(go);
            sceneLoaded?.Invoke(new Scene { name = e.name, buildIndex = _scenes.IndexOf(e) }, mode);
        }

        internal static void Clear()
        {
            _pending.Clear();
        }
    }
}
