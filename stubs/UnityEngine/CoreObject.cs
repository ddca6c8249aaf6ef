// Stand-in for the Unity engine: Object (identity, Unity's null rule, Destroy, Instantiate, DontDestroyOnLoad). Not Unity's code.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        internal void NewId() { instanceId = ++nextId; }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, so assets are destroyed like scene objects, while
        /// Unity refuses to destroy an asset and logs an error unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(g)) g.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }
    }
}
