// Stand-in for the NGUI UI kit: EventDelegate (callback lists run by buttons and tweens). Not NGUI's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    public bool oneShot;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }

    // A callback on a MonoBehaviour also keeps its target and name, so a copied (instantiated) one calls the copy.
    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour mb) { target = mb; methodName = call.Method.Name; }
    }

    // Inspector-style wiring: a public method of target by name.
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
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
        MethodInfo method = null;
        foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            if (m.Name == methodName && m.GetParameters().Length == 0) { method = m; break; }
        if (method == null)
        {
            Debug.LogError("EventDelegate: no method " + target.GetType().Name + "." + methodName + " with 0 argument(s)");
            return false;
        }
        method.Invoke(target, new object[0]);
        return true;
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
