// Stand-in for UnityEngine's Resources, TextAsset and PlayerPrefs (the engine is not rebuilt here):
// text files from the Resources folder beside the program, prefabs from the harness's table, blank
// placeholders for art; PlayerPrefs kept in a plain text file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            GameObject prefab = type.IsAssignableFrom(typeof(GameObject)) ? Engine.LoadPrefab(path) : null;
            if ((object)prefab != null) return prefab;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                    if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                        return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            if (type == typeof(Object)) return null;
            // Any missing asset of a type other than Object comes back as a new blank one named
            // after the path's last part, unlike Unity, which returns null when nothing is found
            // at the path.
            Object placeholder = Engine.MakeAsset(type);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
    }

    public static class PlayerPrefs
    {
        // Each value is kept as its kind and its text: "i:3", "f:0.5", "s:name".
        static Dictionary<string, string> data = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static PlayerPrefs() { Load(); }

        internal static void Load()
        {
            data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }

        static string Get(string key, string kind)
        {
            string v;
            return data.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { data[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { data[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { data[key] = "s:" + value; }
        public static bool HasKey(string key) { return data.ContainsKey(key); }
        public static void DeleteAll() { data.Clear(); }
    }
}
