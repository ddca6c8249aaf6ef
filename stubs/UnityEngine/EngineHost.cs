// Stand-in for the Unity engine: EngineHost, the handle the Player and the tests drive the engine with (settings, scenes, frames, taps). Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesRoot;
        public static string DataPath;
        public static string Version;
        public static Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static GameObject TapTarget;

        static EngineHost() { LoadSettings(); }

        public static void LoadSettings()
        {
            ResourcesRoot = Env("GAME_RESOURCES") ?? FindResources();
            DataPath = Env("GAME_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlimeGame");
            Version = Env("GAME_VERSION") ?? "1.0.0";
            HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in (Env("GAME_HOSTS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) HostMap[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
        }
        static string Env(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }
        static string FindResources()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "001_AnimationOrTween")))
                        return Path.Combine(d.FullName, "001_AnimationOrTween", "Resources");
            return Path.Combine(Directory.GetCurrentDirectory(), "001_AnimationOrTween", "Resources");
        }

        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        public static void Frame() { Engine.Frame(); }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        // The finger stays where it tapped: seen through eye (the UI camera), that is Input.mousePosition.
        public static void Tap(GameObject go, Camera eye = null)
        {
            if (eye != null) Input.mouse = eye.WorldToScreenPoint(go.transform.position);
            GameObject before = TapTarget;
            TapTarget = go;
            Input.held[0] = Input.down[0] = Input.up[0] = true;
            try { Engine.Frame(); }
            finally { TapTarget = before; }
        }

        // One frame with the mouse pressed and released at a screen point (pixels from the bottom left) over no object.
        public static void Press(Vector3 point) { Input.mouse = point; Tap(null); }

        // Holds one finger down that moves by delta each frame (Input.GetTouch(0)); null lifts it.
        public static void Touch(Vector2? delta) { Input.finger = delta; }

        // Sends OnApplicationPause(paused) / OnApplicationQuit to every awake MonoBehaviour, as the device would.
        public static void ApplicationPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused, true); }
        public static void ApplicationQuit() { Engine.SendToAll("OnApplicationQuit", null, false); }

        public static GameObject FindPath(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (var r in Roots)
            {
                if (r.name != parts[0]) continue;
                Transform t = r.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    // NAME#N: the N-th (from 1) of the children named NAME, in sibling order
                    string name = parts[i];
                    int hash = name.LastIndexOf('#'), nth = 1;
                    if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n)) { name = name.Substring(0, hash); nth = n; }
                    t = t.children.Where(c => !c.destroyed && c.gameObject.name == name).Skip(nth - 1).FirstOrDefault();
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // The labels the object's OnGUI drew in the last frame.
        public static IEnumerable<string> GuiLabels(GameObject go)
        {
            return GUI.drawn.Where(d => d.Key == go).Select(d => d.Value).ToList();
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return Engine.objects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null).ToList(); }
        }

        // Everything goes (no callbacks), scenes stay registered; clock, input, asset cache and PlayerPrefs start afresh.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            TapTarget = null;
            Application.logCallback = null;
            PlayerPrefs.Reload();
        }
    }
}
