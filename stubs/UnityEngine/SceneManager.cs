// Stand-in for UnityEngine.SceneManagement (engine not available here): scenes are built by the host's
// builders (EngineHost.RegisterScene); loads are carried out at the start of the next frame.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>Whether a load replaces the loaded scenes or adds to them.</summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>A scene by name.</summary>
    public struct Scene
    {
        private readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name ?? "";
        }

        public string name => m_Name ?? "";
    }

    /// <summary>
    /// Loads and unloads the host-built scenes.
    /// </summary>
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestLoad(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            EngineHost.Unload(sceneName);
            return new AsyncOperation();
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            try
            {
                sceneLoaded?.Invoke(scene, mode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
