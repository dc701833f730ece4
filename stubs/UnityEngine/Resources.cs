// Stand-in for the Unity engine: resources from the Resources folder beside the program and the host's prefabs, and PlayerPrefs in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Host: a prefab is an asset, not a part of any scene.</summary>
        public static void Register(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
            Engine.objects.RemoveAll(prefab.Hierarchy().Contains);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return prefabs.GetValueOrDefault(path) as T;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            // Any type but TextAsset yields an AudioClip, so other asset types give null here,
            // unlike Unity.
            Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } : new AudioClip();
            asset.name = Path.GetFileName(path);
            return asset as T;
        }
    }

    public static class PlayerPrefs
    {
        static readonly string s_File = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> s_Prefs;

        static Dictionary<string, string> Prefs
        {
            get { return s_Prefs ??= File.Exists(s_File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_File)) : new Dictionary<string, string>(); }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static string GetString(string key) { return Prefs.GetValueOrDefault(key, ""); }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // Writes to disk on every call, unlike Unity, which saves on quit or on
            // PlayerPrefs.Save.
            File.WriteAllText(s_File, JsonSerializer.Serialize(s_Prefs));
        }

        public static void DeleteAll()
        {
            s_Prefs = new Dictionary<string, string>();
            File.Delete(s_File);
        }
    }
}
