/*
 * Persistent helper that chains scene loads. When the PlayerUI scene loads, it additively loads
 * the play scene. When the play scene loads, it unloads the menu scene, and once the menu scene
 * unloads it destroys itself. Handlers are added in Start and removed in OnDestroy, so the static
 * SceneManager events stop calling it after it is gone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Menu
{
    public class LoadingScreen : MonoBehaviour
    {
        [SerializeField] private string playerUi = "PlayerUI";
        [SerializeField] private string playScene;
        [SerializeField] private string menuScene = "MainMenu";
        private void Awake()
        {
            // Kept across scene loads so its handlers still run after the scene that created it is
            // replaced.
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == playerUi)
            {
                SceneManager.LoadSceneAsync(playScene, LoadSceneMode.Additive);
            }
            if (scene.name == playScene)
            {
                SceneManager.UnloadSceneAsync(menuScene);
            }

        }

        private void OnSceneUnloaded(Scene scene)
        {
           
            // Only the menu scene's unload ends this object; other unloads are ignored.
            if (scene.name != menuScene) return;

            Destroy(gameObject);
        }
    }
}
