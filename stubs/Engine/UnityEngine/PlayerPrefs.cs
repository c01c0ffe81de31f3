// Stand-in for UnityEngine.PlayerPrefs: typed key/value settings kept in a JSON file in the data
// folder (Application.persistentDataPath), written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Prefs
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Prefs.floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Prefs.ints[key] = value;
            // Every set, and every DeleteKey, rewrites the whole file at once. Unity keeps changes
            // in memory until PlayerPrefs.Save or application quit.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Prefs.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Prefs.strings[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs.ints.Remove(key);
            Prefs.floats.Remove(key);
            Prefs.strings.Remove(key);
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }
}
