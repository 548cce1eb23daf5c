// Stand-in for the Unity engine: SceneManagement (scenes are built by builders that the start registers with Engine.RegisterScene).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Scene here carries only its name, taken from the engine's scene data, and gives null when it
    /// holds none; Unity's Scene also has buildIndex, path and isLoaded.
    /// </summary>
    public struct Scene
    {
        internal SceneData data;

        public string name { get { return data?.name; } }
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene { data = Engine.activeScene }; }

        /// <summary>Loads the scene on the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.QueueScene(sceneName, mode, false, false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Engine.QueueScene(sceneName, mode, false, true);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Engine.QueueScene(sceneName, LoadSceneMode.Additive, true, true);
        }

        internal static void RaiseActiveSceneChanged(SceneData previous, SceneData next)
        {
            if (activeSceneChanged == null) return;
            foreach (Action<Scene, Scene> handler in activeSceneChanged.GetInvocationList())
                Engine.Guard(() => handler(new Scene { data = previous }, new Scene { data = next }));
        }

        internal static void ClearListeners() { activeSceneChanged = null; }
    }
}
