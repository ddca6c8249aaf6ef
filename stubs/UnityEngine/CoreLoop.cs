// Stand-in for the Unity engine: the player loop (life cycle messages, frame phases, coroutines, destroys). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        // While a scene builder runs, Awake/OnEnable wait until the whole scene exists (then AwakeScene), as in Unity.
        internal static bool building;
        const double Eps = 1e-5;

        // ---- messages by method name (any visibility, most derived first)
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static MethodInfo Method(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n <= 1 && (best == null || n == (withArg ? 1 : 0))) best = m;
                }
            return methods[key] = best;
        }
        static object Call(MonoBehaviour b, MethodInfo m, object arg)
        {
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        internal static object Invoke(MonoBehaviour b, string name, object arg, bool withArg)
        {
            var m = Method(b.GetType(), name, withArg);
            return m == null ? null : Call(b, m, arg);
        }
        internal static void SendToAll(string name, object arg, bool withArg)
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.awoken) Invoke(b, name, arg, withArg);
        }

        // ---- life cycle
        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken || building) return;
            b.awoken = true;
            Invoke(b, "Awake", null, false);
            if (!b.destroyed && b.enabled && b.go.activeInHierarchy) Enable(b);
        }
        internal static void Enable(MonoBehaviour b)
        {
            if (b.onEnabled) return;
            b.onEnabled = true;
            Invoke(b, "OnEnable", null, false);
        }
        internal static void Disable(MonoBehaviour b)
        {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            Invoke(b, "OnDisable", null, false);
        }
        internal static void Activate(GameObject g)
        {
            if (building) return;
            foreach (var c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c is MonoBehaviour b && !b.destroyed) { if (!b.awoken) Awake(b); else if (b.enabled) Enable(b); }
            }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }
        internal static void Deactivate(GameObject g)
        {
            if (building) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) { Disable(b); StopAll(b); }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }
        internal static void AwakeScene()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && g.activeInHierarchy) Activate(g);
        }
        static void StopAll(MonoBehaviour b) { foreach (var c in coroutines) if (c.owner == b) c.done = true; }

        // ---- destroy
        internal static void QueueDestroy(Object o, float t) { destroys.Add(new KeyValuePair<Object, double>(o, Time.timeD + t)); }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Gather(g, all);
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Disable(b);
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed && b.awoken) Invoke(b, "OnDestroy", null, false);
                g.transform.SetParentRaw(null);
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
            }
            else if (o is Transform)
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) { Disable(b); if (b.awoken) Invoke(b, "OnDestroy", null, false); }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void Gather(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.transform.children) Gather(ch.gameObject, all);
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    foreach (var waiter in coroutines.ToArray()) if (!waiter.done && waiter.wait == c) Step(waiter);
                    return;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = cur;
                c.frame = Time.frameCount;
                if (cur is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine other) return other.done;
            if (Time.frameCount <= c.frame) return false;
            if (w is WaitForSeconds) return Time.timeD >= c.resumeAt - Eps;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        // ---- one frame
        static void Pass(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started || b.destroyed || !b.enabled || !b.go.activeInHierarchy) continue;
                var m = Method(b.GetType(), message, false);
                if (m != null) Call(b, m, null);
            }
        }
        static void StartPass()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in behaviours.ToArray())
                {
                    if (b.started || !b.awoken || b.destroyed || !b.enabled || !b.go.activeInHierarchy) continue;
                    b.started = any = true;
                    if (Invoke(b, "Start", null, false) is IEnumerator r) StartCoroutine(b, r);
                }
            }
        }
        // OnGUI once a frame after LateUpdate (Unity's repaint), each label drawn kept with the object that drew it.
        static void GuiPass()
        {
            GUI.drawn.Clear();
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started || b.destroyed || !b.enabled || !b.go.activeInHierarchy) continue;
                var m = Method(b.GetType(), "OnGUI", false);
                if (m == null) continue;
                GUI.drawing = b.go;
                try { Call(b, m, null); } finally { GUI.drawing = null; }
            }
        }
        internal static void Frame()
        {
            try
            {
                Time.Advance();
                StartPass();
                // Fixed steps catch up here with no upper limit; Unity caps them with
                // Time.maximumDeltaTime.
                while (Time.fixedDeltaTime > 0f && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + Eps)
                {
                    Time.fixedTimeD += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try { Pass("FixedUpdate"); } finally { Time.inFixed = false; }
                }
                Pass("Update");
                RunCoroutines(false);
                Pass("LateUpdate");
                GuiPass();
                RunCoroutines(true);
                var due = destroys.FindAll(d => d.Value <= Time.timeD + Eps);
                destroys.RemoveAll(d => d.Value <= Time.timeD + Eps);
                foreach (var d in due) if (!d.Key.destroyed) DestroyNow(d.Key);
                SceneManagement.SceneManager.ApplyPending();
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                coroutines.RemoveAll(c => c.done);
            }
            finally
            {
                Input.EndFrame();
            }
        }

        internal static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear(); GUI.drawn.Clear();
            methods.Clear();
            building = false;
        }
    }
}
