// Stand-in for UnityEngine.PlayerPrefs: int, float and string values by key, read lazily from
// PlayerPrefs.json in Application.persistentDataPath and written there by Save() (and on Quit), as
// Unity keeps them until saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;

        /// <summary>
        /// Unity keeps prefs in a platform store (the registry on Windows, a plist on macOS), not
        /// in a JSON file under persistentDataPath.
        /// </summary>
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) values = Load();
                return values;
            }
        }

        private static Dictionary<string, object> Load()
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return result;
            try
            {
                var root = JsonNode.Parse(File.ReadAllText(FilePath))?.AsObject();
                if (root == null) return result;
                foreach (var section in new[] { "int", "float", "string" })
                {
                    if (!(root[section] is JsonObject entries)) continue;
                    foreach (var pair in entries)
                    {
                        object v;
                        // Float entries are loaded and saved, but this stub has no GetFloat or
                        // SetFloat, which Unity's PlayerPrefs provides.
                        if (section == "int") v = pair.Value.GetValue<int>();
                        else if (section == "float") v = pair.Value.GetValue<float>();
                        else v = pair.Value.GetValue<string>();
                        result[pair.Key] = v;
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Debug.LogWarning($"PlayerPrefs: unreadable {FilePath}, starting empty ({e.Message})");
            }
            return result;
        }

        private static T Get<T>(string key, T defaultValue)
        {
            // Any thread may read or write under this lock; Unity allows PlayerPrefs calls only
            // from the main thread.
            lock (gate) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        private static void Set(string key, object value)
        {
            lock (gate) Values[key] = value;
        }

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key) => Get(key, 0);

        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);

        public static string GetString(string key) => Get(key, "");

        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public static bool HasKey(string key)
        {
            lock (gate) return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate) Values.Remove(key);
        }

        /// <summary>Writes all values to the file.</summary>
        public static void Save()
        {
            lock (gate)
            {
                if (values == null) return;
                var root = new JsonObject { ["int"] = new JsonObject(), ["float"] = new JsonObject(), ["string"] = new JsonObject() };
                foreach (var pair in values)
                {
                    switch (pair.Value)
                    {
                        case int i: root["int"][pair.Key] = i; break;
                        case float f: root["float"][pair.Key] = f; break;
                        case string s: root["string"][pair.Key] = s; break;
                    }
                }
                var path = FilePath;
                var temp = path + ".tmp";
                File.WriteAllText(temp, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
                File.Move(temp, path, true);
            }
        }

        /// <summary>Stand-in only: forgets unsaved values and reads the file again, as a restarted program would.</summary>
        public static void ReloadFromDisk()
        {
            lock (gate) values = null;
        }
    }
}
