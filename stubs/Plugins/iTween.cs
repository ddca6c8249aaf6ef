// Stand-in for the iTween plug-in: MoveTo (along a path) over frames, Hash. Not its maker's code.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One tween per component, added to the moved object; Update advances it on game time. Arguments read:
/// path (Vector3[]), time, oncomplete/oncompletetarget (the game's easetype is always linear).
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Hashtable args;
    Vector3[] points;
    float duration, elapsed;
    bool running;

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
            running = true;
            Begin();
        }
        float p = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
        transform.position = At(p);
        if (p >= 1f) Finish();
    }

    void Begin()
    {
        Vector3 from = transform.position;
        if (args["path"] is Vector3[] path && path.Length > 0)
        {
            bool atStart = path[0] == from;
            points = new Vector3[path.Length + (atStart ? 0 : 1)];
            points[0] = from;
            path.CopyTo(points, points.Length - path.Length);
        }
        else points = new[] { from, from };
        duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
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
        receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }
}
