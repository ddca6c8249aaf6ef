// Stand-in helper for the plug-ins below (ads, billing): runs their callbacks on the next engine frame. Not any maker's code.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Plug-ins answer asynchronously; this hidden object runs their answers in the next frame's Update.</summary>
internal class PluginFrames : MonoBehaviour
{
    static PluginFrames inst;
    readonly List<Action> queue = new List<Action>();

    public static void Next(Action action)
    {
        if (inst == null)
        {
            var go = new GameObject("PluginStandIns");
            DontDestroyOnLoad(go);
            inst = go.AddComponent<PluginFrames>();
        }
        inst.queue.Add(action);
    }

    void Update()
    {
        var run = queue.ToArray();
        queue.Clear();
        foreach (var action in run) action();
    }
}
