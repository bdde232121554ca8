// Stand-in for UnityEngine.SceneManagement: loads and unloads the scenes that the host registered,
// on a later frame, raising sceneLoaded and sceneUnloaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public readonly struct Scene
    {
        public string name { get; }

        internal Scene(string name) => this.name = name;
    }

    public class AsyncOperation
    {
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueSceneOp(sceneName, mode, false);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.QueueSceneOp(sceneName, mode, false);
            return new AsyncOperation();
        }

        /// <summary>A scene that is not loaded logs an error and gives null.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!Engine.IsLoaded(sceneName))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }

            Engine.QueueSceneOp(sceneName, LoadSceneMode.Single, true);
            return new AsyncOperation();
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => Engine.Raise(sceneLoaded, scene, mode);

        internal static void RaiseUnloaded(Scene scene) => Engine.Raise(sceneUnloaded, scene);

        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
