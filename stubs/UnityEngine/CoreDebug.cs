// Stand-in for the Unity engine: Debug (log to the console and to Application's log callback). Not Unity's code.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text);
            var cb = Application.logCallback;
            if (cb != null) cb(text, Environment.StackTrace, type);
        }
        public static void Log(object message) { Write(LogType.Log, "", message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, "Exception: ", exception); }
    }
}
