// Stand-in for Unity's PlayerPrefs (UnityEngine): an in-memory store, kept in the JSON file named by
// the environment variable UNITY_PLAYERPREFS when it is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileVariable = "UNITY_PLAYERPREFS";

        // key -> [type ("int" or "string"), value in invariant text]
        private static Dictionary<string, string[]> store;
        private static readonly object gate = new object();

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? "");
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Store().ContainsKey(key);
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Store().Clear();
                Write();
            }
        }

        private static string Get(string key, string type)
        {
            lock (gate)
            {
                string[] e;
                return Store().TryGetValue(key, out e) && e[0] == type ? e[1] : null;
            }
        }

        private static void Set(string key, string type, string value)
        {
            lock (gate)
            {
                Store()[key] = new[] { type, value };
                // Each change is written to the file at once; Unity keeps changes in memory until
                // PlayerPrefs.Save or a normal quit.
                Write();
            }
        }

        private static Dictionary<string, string[]> Store()
        {
            if (store == null)
            {
                store = new Dictionary<string, string[]>();
                string path = FilePath();
                if (path != null && File.Exists(path))
                {
                    string json = File.ReadAllText(path);
                    if (json.Trim().Length > 0)
                    {
                        store = JsonSerializer.Deserialize<Dictionary<string, string[]>>(json);
                    }
                }
            }
            return store;
        }

        private static void Write()
        {
            string path = FilePath();
            if (path != null)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        private static string FilePath()
        {
            string path = Environment.GetEnvironmentVariable(FileVariable);
            return string.IsNullOrEmpty(path) ? null : path;
        }
    }
}
