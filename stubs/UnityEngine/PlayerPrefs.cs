// Stand-in for UnityEngine.PlayerPrefs (Unity engine): values kept in PlayerPrefs.json in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_StorePath;
        static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.json");

        static Store S
        {
            get
            {
                // A change of Engine.DataPath drops any values set but not saved and reloads from
                // the new folder, which Unity's PlayerPrefs never does.
                if (s_Store != null && s_StorePath == FilePath) return s_Store;
                s_Store = null;
                s_StorePath = FilePath;
                try { s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
                catch (JsonException e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return s_Store ??= new Store();
            }
        }

        public static void SetInt(string key, int value) { DeleteKey(key); S.Ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); S.Floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); S.Strings[key] = value ?? ""; }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => S.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => S.Floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => S.Strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => S.Ints.ContainsKey(key) || S.Floats.ContainsKey(key) || S.Strings.ContainsKey(key);
        public static void DeleteKey(string key) { S.Ints.Remove(key); S.Floats.Remove(key); S.Strings.Remove(key); }

        public static void Save()
        {
            if (s_Store == null) return;
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
