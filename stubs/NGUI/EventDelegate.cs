// Stand-in for the NGUI UI kit: EventDelegate (callback lists run by buttons and tweens). Not NGUI's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public class Parameter
    {
        public object value;
        public Parameter() { }
        public Parameter(object value) { this.value = value; }
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters;
    public bool oneShot;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }

    // Inspector-style wiring: a public method of target by name, with optional fixed arguments.
    public EventDelegate(MonoBehaviour target, string methodName, params object[] args)
    {
        this.target = target;
        this.methodName = methodName;
        parameters = Array.ConvertAll(args ?? new object[0], a => new Parameter(a));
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
        foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            if (m.Name == methodName && m.GetParameters().Length == n) { method = m; break; }
        if (method == null)
        {
            Debug.LogError("EventDelegate: no public method " + target.GetType().Name + "." + methodName + " with " + n + " argument(s)");
            return false;
        }
        ParameterInfo[] ps = method.GetParameters();
        object[] args = new object[n];
        for (int i = 0; i < n; i++) args[i] = Convert(parameters[i].value, ps[i].ParameterType);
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

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        Add(list, callback);
    }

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
