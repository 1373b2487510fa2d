// Stand-in for UnityEngine's Application and Debug (engine not available here). Log messages go to
// EngineHost.Log; the save folder comes from the BINGO_SAVE_DIR environment variable.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The running player: a desktop build, always playing.
    /// </summary>
    public static class Application
    {
        /// <summary>BINGO_SAVE_DIR if set, else ~/.bingo-save (read at each call).</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("BINGO_SAVE_DIR");
                return string.IsNullOrEmpty(dir)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bingo-save")
                    : dir;
            }
        }

        public static bool isPlaying => true;
        public static string version => "1.0";

        public static void OpenURL(string url) => EngineHost.Log.Add("OpenURL: " + url);

        public static bool CanStreamedLevelBeLoaded(string levelName) => EngineHost.HasScene(levelName);
    }

    /// <summary>
    /// Logging into EngineHost.Log (errors prefixed "ERROR: ", warnings "WARNING: ").
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log.Add(message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("WARNING: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Log("ERROR: " + (message?.ToString() ?? "Null"));
        public static void LogException(Exception exception) => Log("EXCEPTION: " + exception);
    }
}
