/*
 * Draws a smoothed frame time and FPS in the top-left corner on each OnGUI call. A Debug toggle
 * reveals recent log lines caught by the registered log callback. Update feeds the smoothing, and
 * HandleLog fills the list that OnGUI joins into one label.
 */
using UnityEngine;
using System.Collections.Generic;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    public bool TFR;
    GUIStyle style = new GUIStyle();
    Rect rect;
    bool EnableLog = false;
    List<string> _log = new List<string>();


    void Awake()
    {
        Application.RegisterLogCallback(HandleLog);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = Screen.height * 2 / 100;
        style.normal.textColor = Color.white;
        int w = Screen.width, h = Screen.height;
        rect = new Rect(0, 0, w, h * 2 / 100);
        if (TFR) Application.targetFrameRate = 60;
    }
    void Update()
    {
        // Moves 10% of the way toward the latest frame time on each frame: an average of 0.020 s
        // and a 0.030 s frame give 0.021 s.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);

        string debug_text = string.Empty;
        foreach (string s in _log)
        {
            debug_text += s;
        }
        EnableLog = GUI.Toggle(new Rect(200, 0, 100, 30), EnableLog, "Debug");
        if (EnableLog)
            GUI.Label(new Rect(0, 40, w, h * 2 / 100), debug_text, style);
    }

    public void HandleLog(string logString, string stackTrace, LogType logType)
    {
        string color = string.Empty;
        if (logType == LogType.Error)
        { color = "[ERROR]"; }
        else if (logType == LogType.Warning)
        {
            color = "[WARNING]";
            return;//幹 這三小 LOG一堆 消掉
        }
        // Warnings return before reaching this point. The oldest line is dropped once more than 40
        // are held, which caps the list at 41 lines.
        if (_log.Count > 40)
        {
            _log.RemoveAt(0);
        }
        _log.Add(color + logString + "\n");

    }
}
