// Stand-in for the Unity engine: GameObject (scene graph node, components, Find, placeholders). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform trans;
        bool active = true;
        internal bool isAsset, keepOnLoad;
        // Blank stand-in for missing art: Find makes missing children, GetComponent<T>() adds a T.
        internal bool IsPlaceholder;
        // A 3D model (Resources "Models/..."): art only, so GetComponent<T>() adds no game script to it (the game adds its own).
        internal bool IsModel;

        /// <summary>
        /// Any string is accepted as a tag here; Unity rejects a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here; Unity only allows 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            Attach(trans);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed) return false;
                Transform p = trans.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }
        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) { if (now) Engine.Activate(this); else Engine.Deactivate(this); }
        }
        internal void SetActiveRaw(bool value) { active = value; }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add '" + type + "' to " + name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && FindComponent(req) == null && !req.IsAbstract) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Awake(mb);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        Component FindOrAdd(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !(IsModel && type.Assembly != typeof(GameObject).Assembly)) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)FindOrAdd(typeof(T)); }
        public Component GetComponent(Type type) { return FindOrAdd(type); }
        public bool TryGetComponent<T>(out T component) { component = (T)(object)FindComponent(typeof(T)); return component != null; }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T t) l.Add(t);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component c = FindInChildren(typeof(T), includeInactive);
            if (c == null && IsPlaceholder) c = FindOrAdd(typeof(T));
            return (T)(object)c;
        }
        Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = FindComponent(type);
            if (c != null) return c;
            foreach (var ch in trans.children)
                if ((c = ch.gameObject.FindInChildren(type, includeInactive)) != null) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (!c.destroyed && c is T t) l.Add(t);
            foreach (var ch in trans.children) ch.gameObject.Collect(l, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = trans; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.FindComponent(typeof(T)) is Component c) return (T)(object)c;
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Invoke(mb, methodName, null, true);
        }

        // "name" finds any active object of that name; "a/b/c" walks down from an active object named "a" ("/a/b": a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name[0] == '/';
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var g in Engine.objects.ToArray())
            {
                if (g.destroyed || g.name != first || !g.activeInHierarchy || (rootOnly && g.trans.parent != null)) continue;
                if (slash < 0) return g;
                Transform t = g.trans.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public enum SendMessageOptions { DontRequireReceiver }
}
