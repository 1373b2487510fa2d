// Stand-in for UnityEngine's Resources (engine not available here): data files come from the game's data
// folder (BINGO_DATA_DIR, else <program folder>/Resources); art is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path from the game's data folder.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type, string), Object> s_Loaded = new Dictionary<(string, Type, string), Object>();

        private static string DataDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("BINGO_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
            }
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string dir = DataDir;
            var key = (dir, type, path);
            if (s_Loaded.TryGetValue(key, out Object cached) && cached)
            {
                return cached;
            }
            Object loaded = LoadNew(dir, path, type);
            if (loaded != null)
            {
                loaded.name = Path.GetFileName(path);
                s_Loaded[key] = loaded;
            }
            return loaded;
        }

        private static Object LoadNew(string dir, string path, Type type)
        {
            string file = Path.Combine(dir, path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A ScriptableObject is rebuilt here from a JSON file with JsonUtility, whereas
                // Unity loads the serialized asset itself.
                if (!File.Exists(file + ".json"))
                {
                    return null;
                }
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), asset);
                return asset;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                {
                    if (File.Exists(file + ext))
                    {
                        return new TextAsset(File.ReadAllBytes(file + ext));
                    }
                }
                return null;
            }
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                // Prefabs and components always load as null here, unlike Unity, which returns the
                // prefab asset stored under that path.
                return null;
            }
            return (Object)CloneHelper.CreateInstance(type); // art: a blank placeholder
        }
    }
}
