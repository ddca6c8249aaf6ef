// Stand-in for the iTween plug-in: MoveTo (to a point or along a path) over frames, Hash. Not its maker's code.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One tween per component, added to the moved object; Update advances it on game time. Arguments read:
/// path (Vector3[]) or position (Vector3/Transform) with x/y/z, time or speed, delay, islocal, easetype,
/// oncomplete/oncompletetarget/oncompleteparams.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo }

    Hashtable args;
    Vector3[] points;
    float duration, elapsed;
    bool running, local;
    EaseType ease;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (var old in target.GetComponents<iTween>())
        {
            old.args = null;
            Destroy(old);
        }
        target.AddComponent<iTween>().args = args;
    }

    void Update()
    {
        if (args == null) return;
        elapsed += Time.deltaTime;
        if (!running)
        {
            float delay = Num("delay", 0f);
            if (elapsed < delay) return;
            elapsed -= delay;
            running = true;
            Begin();
        }
        float p = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
        Vector3 at = At(Ease(p));
        if (local) transform.localPosition = at;
        else transform.position = at;
        if (p >= 1f) Finish();
    }

    void Begin()
    {
        local = args["islocal"] is bool b && b;
        Vector3 from = local ? transform.localPosition : transform.position;
        if (args["path"] is Vector3[] path && path.Length > 0)
        {
            bool atStart = path[0] == from;
            points = new Vector3[path.Length + (atStart ? 0 : 1)];
            points[0] = from;
            path.CopyTo(points, points.Length - path.Length);
        }
        else
        {
            Vector3 to = from;
            if (args["position"] is Vector3 v) to = v;
            else if (args["position"] is Transform tr) to = local ? tr.localPosition : tr.position;
            to = new Vector3(Num("x", to.x), Num("y", to.y), Num("z", to.z));
            points = new[] { from, to };
        }
        if (args.ContainsKey("speed"))
        {
            float length = 0f;
            for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
            duration = length / Num("speed", 1f);
        }
        else duration = Num("time", 1f);
        object e = args["easetype"];
        ease = e is EaseType et ? et : e is string s && Enum.TryParse(s, true, out EaseType es) ? es : EaseType.easeOutExpo;
    }

    float Num(string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    float Ease(float p)
    {
        switch (ease)
        {
            case EaseType.easeInQuad: return p * p;
            case EaseType.easeOutQuad: return p * (2f - p);
            case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
            case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * p);
            default: return p;
        }
    }

    /// <summary>A point on the path at t in [0,1]: straight for two points, a Catmull-Rom curve through more.</summary>
    Vector3 At(float t)
    {
        int n = points.Length - 1;
        if (n == 0) return points[0];
        float f = t * n;
        int i = Math.Min((int)f, n - 1);
        float u = f - i;
        Vector3 p1 = points[i], p2 = points[i + 1];
        if (n == 1) return p1 + (p2 - p1) * u;
        Vector3 p0 = points[Math.Max(i - 1, 0)], p3 = points[Math.Min(i + 2, n)];
        return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p2 * 3f + p3 - p0) * (u * u * u)) * 0.5f;
    }

    void Finish()
    {
        var a = args;
        args = null;
        Destroy(this);
        if (!(a["oncomplete"] is string method)) return;
        var receiver = a["oncompletetarget"] as GameObject ?? gameObject;
        if (a.ContainsKey("oncompleteparams")) receiver.SendMessage(method, a["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }
}
