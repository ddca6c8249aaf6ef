// Stand-in for the Unity engine: PlayerPrefs, kept in EngineHost.DataPath/PlayerPrefs.json. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(EngineHost.DataPath, FileName);

        // Drops what is in memory; the file is read again on the next access.
        public static void Reload() { prefs = null; }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    if (p.Value.ValueKind == JsonValueKind.String) prefs[p.Name] = p.Value.GetString();
                    else if (p.Value.ValueKind == JsonValueKind.Number)
                        prefs[p.Name] = p.Value.TryGetInt32(out int i) && !p.Value.GetRawText().Contains('.') ? (object)i : p.Value.GetSingle();
                }
                return prefs;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            using var stream = File.Create(FilePath);
            using var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true });
            w.WriteStartObject();
            foreach (var kv in Prefs)
            {
                if (kv.Value is int i) w.WriteNumber(kv.Key, i);
                else if (kv.Value is float f)
                {
                    string s = f.ToString("R", CultureInfo.InvariantCulture);
                    w.WritePropertyName(kv.Key);
                    w.WriteRawValue(s.Contains('.') || s.Contains('E') ? s : s + ".0");
                }
                else w.WriteString(kv.Key, (string)kv.Value);
            }
            w.WriteEndObject();
        }

        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }
}
