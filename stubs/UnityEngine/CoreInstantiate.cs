// Stand-in for the Unity engine: Instantiate's deep copy (object tree, serialized fields, references remapped). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Game types copy what Unity serializes (public or [SerializeField], not [NonSerialized]/readonly); the stand-ins'
    // own types (this assembly) copy every instance field but [NonSerialized] and delegates (collections as new copies).
    internal static class Cloner
    {
        static readonly object Skip = new object();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Objects that are neither GameObjects nor components are copied shallowly here,
                // so their arrays, lists and nested class instances stay shared with the original,
                // while Unity copies their serialized data.
                var copy = (Object)MemberwiseCopy(original);
                copy.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, sc.GetType(), map, 0);
            Transform st = srcGo.transform, rt = root.transform;
            if (parent != null) rt.SetParentRaw(parent);
            else if (st.parent != null) { rt.localPosition = st.position; rt.localRotation = st.rotation; rt.localScale = st.lossyScale; }
            if (pos != null) { rt.position = pos.Value; rt.rotation = rot.Value; }
            if (root.activeInHierarchy) Engine.Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag; g.layer = src.layer; g.IsPlaceholder = src.IsPlaceholder; g.IsModel = src.IsModel;
            g.SetActiveRaw(src.activeSelf);
            map[src] = g;
            Transform st = src.transform, t = g.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                map[c] = nc;
            }
            foreach (var child in st.children.ToArray())
                CopyTree(child.gameObject, map).transform.SetParentRaw(t);
            return g;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool ours = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!ours && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
                    object v = CopyValue(f.GetValue(src), map, ours, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool ours, int depth)
        {
            // A null field of a [Serializable] class stays null in the clone in this stub, while
            // Unity's serializer gives such a field a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate || depth > 7) return Skip;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, ours, depth + 1); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var ne = CopyValue(e, map, ours, depth + 1); nl.Add(ne == Skip ? null : ne); }
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object n = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            if (!ours) return Skip;
            foreach (var ctor in t.GetConstructors())
            {
                var ps = ctor.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType != typeof(object) && ps[0].ParameterType.IsAssignableFrom(t)) return ctor.Invoke(new[] { v });
            }
            return v;
        }

        static object MemberwiseCopy(object o)
        {
            var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return m.Invoke(o, null);
        }
    }
}
