// Engine stand-in: PlayerPrefs, kept in PlayerPrefs.json in Application.persistentDataPath (written on every change).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>One value per key, a string, int or float; asking for another type gives the default.</summary>
    public static partial class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedPath;

        /// <summary>The store of the current persistent folder, read again when the folder changes.</summary>
        static Dictionary<string, object> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, FileName);
                if (path != loadedPath)
                {
                    loadedPath = path;
                    values = new Dictionary<string, object>();
                    if (File.Exists(path))
                        foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }))
                            values[pair.Key] = pair.Value is long l ? (int)l : pair.Value is double d ? (float)d : pair.Value;
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        /// <summary>Writes the store to its file (every change does this already).</summary>
        public static void Save()
        {
            var current = Values;
            File.WriteAllText(loadedPath, JsonConvert.SerializeObject(current, Formatting.Indented));
        }
    }
}
