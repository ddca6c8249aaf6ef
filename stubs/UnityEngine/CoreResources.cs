// Stand-in for the Unity engine: Resources (text assets from EngineHost.ResourcesRoot, blank placeholders for missing art), TextAsset, AssetBundle. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd();
            }
        }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            // A prefab loaded as Object or as GameObject is the same asset.
            string key = path + "|" + (type == typeof(Object) && TextFile(path) == null ? typeof(GameObject) : type).FullName;
            if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
            Object result = Make(path, type);
            if (result != null) cache[key] = result;
            return result;
        }

        static Object Make(string path, Type type)
        {
            string file = TextFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            if (type == typeof(TextAsset)) return null;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // A path with no matching text file yields a new blank placeholder in this stub, never
            // null, while Unity returns null when no asset exists at the path.
            if (type == typeof(Object) || type == typeof(GameObject)) return Placeholder(name, path.StartsWith("Models/"));
            if (typeof(Component).IsAssignableFrom(type)) return Placeholder(name).GetComponent(type);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // A prefab asset: not in the scene (no life cycle, not found), carries the game's MonoBehaviour named like it.
        internal static GameObject Placeholder(string name, bool model = false)
        {
            var g = new GameObject(name) { IsPlaceholder = true, isAsset = true, IsModel = model };
            Type t = BehaviourType(name);
            if (t != null) g.AddComponent(t);
            return g;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static Type BehaviourType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => x.Name == name && !x.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(x));
                if (t != null) break;
            }
            return types[name] = t;
        }

        static string TextFile(string path)
        {
            string root = EngineHost.ResourcesRoot;
            if (string.IsNullOrEmpty(root)) return null;
            foreach (var ext in TextExtensions)
            {
                string f = Path.Combine(root, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            var list = new List<Object>();
            string dir = Path.Combine(EngineHost.ResourcesRoot ?? "", path);
            if (!Directory.Exists(dir)) return list.ToArray();
            foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
            {
                if (f.EndsWith(".meta")) continue;
                string rel = Path.GetRelativePath(EngineHost.ResourcesRoot, f).Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                bool text = TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant());
                Object o = Load(rel, text ? typeof(Object) : typeof(GameObject));
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns an operation that is already done and frees nothing, while Unity unloads unused
        /// assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        /// <summary>
        /// Empty body: nothing is unloaded, while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        internal static void Reset() { cache.Clear(); }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }
        public static AssetBundle LoadFromFile(string path)
        {
            // Only the file's existence is checked and its contents are never read, so any
            // existing file gives a bundle holding just a placeholder named after the file, while
            // Unity loads the bundle's data.
            if (!File.Exists(path)) return null;
            string n = Path.GetFileNameWithoutExtension(path);
            return new AssetBundle { name = n, mainAsset = Resources.Placeholder(n) };
        }
        public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects && mainAsset != null) Engine.DestroyNow(mainAsset); }
    }
}
