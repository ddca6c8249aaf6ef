// Stand-in for the Unity engine: SceneManager (scenes are builders registered with EngineHost.RegisterScene). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> order = new List<string>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static Scene active = new Scene { name = null, buildIndex = -1 };

        public static Scene GetActiveScene() { return active; }

        // Applied at the end of the frame (the next frame's, when called between frames), as Unity does.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Known(sceneName)) pending.Add((sceneName, mode, null));
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName)) return null;
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }
        static bool Known(string sceneName)
        {
            if (sceneName != null && builders.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        internal static void ApplyPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null && !p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                pending.Remove(p);
                Load(p.name, p.mode);
                if (p.op != null) { p.op.progress = 1f; p.op.isDone = true; }
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Engine.objects.ToArray())
                    if (!g.destroyed && !g.isAsset && !g.keepOnLoad && g.transform.parent == null) Engine.DestroyNow(g);
                active = new Scene { name = name, buildIndex = order.IndexOf(name) };
            }
            Engine.building = true;
            try { builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.building = false; }
            Engine.AwakeScene();
        }

        internal static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) order.Add(name);
            builders[name] = build;
        }
        internal static void Reset() { pending.Clear(); active = new Scene { name = null, buildIndex = -1 }; }
    }
}
