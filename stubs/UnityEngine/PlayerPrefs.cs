// Stand-in for Unity's UnityEngine.PlayerPrefs: a key-value store kept in a file under the folder
// named by the environment variable UNITY_DATA (default ./userdata), so saves persist between runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;
        private static readonly object _lock = new object();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, JsonElement>();
                    if (File.Exists(FilePath))
                    {
                        var loaded = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
                        if (loaded != null)
                            _values = loaded;
                    }
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { lock (_lock) return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { lock (_lock) Values.Remove(key); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            lock (_lock)
                if (Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v))
                    return v;
            return defaultValue;
        }

        /// <summary>
        /// A number stored by SetInt also reads back as a float here. In Unity, reading a key as
        /// the wrong type gives the default.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonElement e;
            lock (_lock)
                if (Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number)
                    return e.GetSingle();
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            lock (_lock)
                if (Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String)
                    return e.GetString();
            return defaultValue;
        }

        /// <summary>
        /// Only this call writes the file; Unity also writes preferences when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }

        private static void Set<T>(string key, T value)
        {
            lock (_lock) Values[key] = JsonSerializer.SerializeToElement(value);
        }
    }
}
