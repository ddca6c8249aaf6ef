// Stand-in for the Unity engine: PlayerPrefs, kept in EngineHost.DataPath/PlayerPrefs.json. Not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";
        static Dictionary<string, int> prefs;

        static string FilePath => Path.Combine(EngineHost.DataPath, FileName);

        // Drops what is in memory; the file is read again on the next access.
        public static void Reload() { prefs = null; }

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, int>()
                        : new Dictionary<string, int>();
                return prefs;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>
        /// This stub writes the whole file on every call, unlike Unity, which keeps changes in
        /// memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;
    }
}
