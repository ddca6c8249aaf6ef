// Stand-in for the Unity engine: SceneManager (scenes are builders registered with EngineHost.RegisterScene). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

        // Applied at the end of the frame (the next frame's, when called between frames), as Unity does.
        public static void LoadScene(string sceneName)
        {
            if (Known(sceneName)) pending.Add((sceneName, null));
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Known(sceneName)) return null;
            var op = new AsyncOperation();
            pending.Add((sceneName, op));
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
                if (p.op != null && !p.op.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.name);
                if (p.op != null) p.op.isDone = true;
            }
        }

        static void Load(string name)
        {
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && !g.isAsset && !g.keepOnLoad && g.transform.parent == null) Engine.DestroyNow(g);
            Engine.building = true;
            try { builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.building = false; }
            Engine.AwakeScene();
        }

        internal static void Register(string name, Action build) { builders[name] = build; }
        internal static void Reset() { pending.Clear(); }
    }
}
