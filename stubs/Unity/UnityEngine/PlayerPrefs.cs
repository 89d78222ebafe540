// Stand-in for UnityEngine.PlayerPrefs: saved values kept in a JSON file (in memory when no file is set).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Keeps the values in this file from now on, loading what it holds (not Unity API: the host's settings).</summary>
        public static void UseFile(string path)
        {
            file = path;
            values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
            {
                var v = p.Value;
                if (v.ValueKind == JsonValueKind.String) values[p.Name] = v.GetString();
                else if (v.TryGetInt32(out int i) && !v.GetRawText().Contains(".")) values[p.Name] = i;
                else values[p.Name] = (float)v.GetDouble();
            }
        }

        static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        /// <summary>
        /// Writes the file on every change, where Unity holds changes in memory until
        /// PlayerPrefs.Save or application quit.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
