// Stand-in for UnityEngine's PlayerPrefs (engine not available here): values are kept in
// <Application.persistentDataPath>/PlayerPrefs.json, read when that path changes and written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Small key/value store that survives between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store s_Store;
        private static string s_Path;

        private static Store Current
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != s_Path)
                {
                    s_Path = path;
                    s_Store = null;
                    if (File.Exists(path))
                    {
                        try
                        {
                            s_Store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
                        }
                        catch (JsonException e)
                        {
                            Debug.LogError("PlayerPrefs file unreadable: " + e.Message);
                        }
                    }
                    s_Store ??= new Store();
                }
                return s_Store;
            }
        }

        /// <summary>Makes the next access read the file again.</summary>
        internal static void Forget() => s_Path = null;

        public static string GetString(string key, string defaultValue = "") => Current.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static bool HasKey(string key) => Current.strings.ContainsKey(key);

        public static void SetString(string key, string value)
        {
            Current.strings[key] = value ?? "";
            // Every SetString writes the whole file at once, unlike Unity, which keeps changes in
            // memory and writes them to disk only on Save or when the application quits.
            Save();
        }

        public static void Save()
        {
            Store s = Current;
            Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
            File.WriteAllText(s_Path, JsonConvert.SerializeObject(s, Formatting.Indented));
        }
    }
}
