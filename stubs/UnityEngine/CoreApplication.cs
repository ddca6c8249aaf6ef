// Stand-in for the Unity engine: Application (settings from EngineHost, OpenURL prints), SystemLanguage, NetworkReachability. Not Unity's code.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback logCallback;

        public static string persistentDataPath { get { return EngineHost.DataPath; } }
        public static string dataPath { get { return Path.GetDirectoryName(EngineHost.ResourcesRoot.TrimEnd('/', '\\')); } }
        public static string version { get { return EngineHost.Version; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        /// <summary>
        /// This always reports a local network; Unity reports the device's actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// This prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": case "iv": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }
}
