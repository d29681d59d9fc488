// Stand-in for Unity's scene loading (UnityEngine.SceneManagement), which can't be had here. A load
// takes effect at the next frame step; the host builds the scene's objects on sceneLoaded.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static Scene s_active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            EngineLoop.s_pendingScene = sceneName;
        }

        internal static void RaiseLoaded(string sceneName)
        {
            s_active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(s_active, LoadSceneMode.Single);
        }
    }
}
