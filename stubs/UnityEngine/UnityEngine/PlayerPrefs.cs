// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value store kept in <persistentDataPath>/playerprefs.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object value = Get(key);
            return value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object value = Get(key);
            return value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object value = Get(key);
            return value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                return key != null && Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                if (key != null && Values.Remove(key))
                {
                    WriteFile();
                }
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Values.Clear();
                WriteFile();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                WriteFile();
            }
        }

        internal static void ResetStatic()
        {
            lock (s_Lock)
            {
                s_Values = null;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static object Get(string key)
        {
            lock (s_Lock)
            {
                object value;
                return key != null && Values.TryGetValue(key, out value) ? value : null;
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            lock (s_Lock)
            {
                Values[key] = value;
                // Each Set, DeleteKey and DeleteAll writes the whole file to disk at once, unlike
                // Unity, which keeps changes in memory until Save is called or the application
                // quits.
                WriteFile();
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = ReadFile();
                }
                return s_Values;
            }
        }

        private static Dictionary<string, object> ReadFile()
        {
            var values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return values;
            }
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(path));
                foreach (var pair in root)
                {
                    switch (pair.Value.Type)
                    {
                        case JTokenType.Integer: values[pair.Key] = pair.Value.Value<int>(); break;
                        case JTokenType.Float: values[pair.Key] = pair.Value.Value<float>(); break;
                        case JTokenType.String: values[pair.Key] = pair.Value.Value<string>(); break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return values;
        }

        // Ints are written as integers, floats always with a decimal point, strings as strings: the type survives the round trip.
        private static void WriteFile()
        {
            var root = new JObject();
            foreach (var pair in Values)
            {
                if (pair.Value is float)
                {
                    root[pair.Key] = new JValue(double.Parse(((float)pair.Value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                }
                else
                {
                    root[pair.Key] = JToken.FromObject(pair.Value);
                }
            }
            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, root.ToString(Formatting.Indented));
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Move(temp, path);
        }
    }
}
