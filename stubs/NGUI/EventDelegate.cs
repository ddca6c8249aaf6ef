// Stand-in for the NGUI UI kit: EventDelegate (callback lists run by buttons and tweens). Not NGUI's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // A fixed argument: a value, an object, or a field/property of an object read when the call runs.
    [Serializable]
    public class Parameter
    {
        public object value;
        public UnityEngine.Object obj;
        public string field;

        public Parameter() { }
        public Parameter(object value) { if (value is UnityEngine.Object o) obj = o; else this.value = value; }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

        public object Resolve()
        {
            if (obj == null) return value;
            if (string.IsNullOrEmpty(field)) return obj;
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = obj.GetType().GetField(field, any);
            if (f != null) return f.GetValue(obj);
            PropertyInfo p = obj.GetType().GetProperty(field, any);
            return p != null ? p.GetValue(obj) : null;
        }
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters;
    public bool oneShot;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }

    // A callback on a MonoBehaviour also keeps its target and name, so a copied (instantiated) one calls the copy.
    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour mb) { target = mb; methodName = call.Method.Name; }
    }

    // Inspector-style wiring: a public method of target by name, with fixed arguments (values or Parameters).
    public EventDelegate(MonoBehaviour target, string methodName, params object[] args)
    {
        this.target = target;
        this.methodName = methodName;
        parameters = Array.ConvertAll(args ?? new object[0], a => a as Parameter ?? new Parameter(a));
    }

    public bool isValid
    {
        get
        {
            if (mCallback != null)
                return !(mCallback.Target is UnityEngine.Object o) || o != null;
            return target != null && !string.IsNullOrEmpty(methodName);
        }
    }

    bool Matches(Callback call) { return mCallback != null && mCallback == call; }

    public bool Execute()
    {
        if (!isValid) return false;
        if (mCallback != null) { mCallback(); return true; }
        int n = parameters == null ? 0 : parameters.Length;
        MethodInfo method = null;
        foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            if (m.Name == methodName && m.GetParameters().Length == n) { method = m; break; }
        if (method == null)
        {
            Debug.LogError("EventDelegate: no method " + target.GetType().Name + "." + methodName + " with " + n + " argument(s)");
            return false;
        }
        ParameterInfo[] ps = method.GetParameters();
        object[] args = new object[n];
        for (int i = 0; i < n; i++) args[i] = Convert(parameters[i].Resolve(), ps[i].ParameterType);
        method.Invoke(target, args);
        return true;
    }

    static object Convert(object v, Type t)
    {
        if (v == null || t.IsInstanceOfType(v)) return v;
        if (typeof(Component).IsAssignableFrom(t))
        {
            if (v is GameObject g) return g.GetComponent(t);
            if (v is Component c) return c.GetComponent(t);
        }
        if (t == typeof(GameObject) && v is Component cc) return cc.gameObject;
        if (t.IsEnum && v is string s) return Enum.Parse(t, s);
        return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Matches(callback)) { d.oneShot = oneShot; return d; }
        EventDelegate ed = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { if (list != null && ev != null && !list.Contains(ev)) list.Add(ev); }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        return list.RemoveAll(d => d != null && d.Matches(callback)) > 0;
    }

    // Runs each entry once. Entries removed from the list by an earlier callback are skipped;
    // entries added meanwhile wait for the next run. One-shot entries leave the list after running.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            if (d == null || list.IndexOf(d) < 0) continue;
            if (d.oneShot) list.Remove(d);
            d.Execute();
        }
    }
}
