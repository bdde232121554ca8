/*
 * Main menu button handlers. PlayGame creates the loading screen and starts loading the PlayerUI
 * scene. Awake destroys the objects found by these names, including the camera, level-up UI and
 * item manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Menu
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField] private GameObject loadingScreen;
        
        public void PlayGame()
        {
            // The loading screen is created before the load starts, so it exists to react when
            // PlayerUI finishes loading.
            Instantiate(loadingScreen);
            SceneManager.LoadSceneAsync("PlayerUI");
        }


        public void QuitGame()
        {
            Debug.Log("Quit");
            Application.Quit();
        }
        
        public void Awake()
        {
            Destroy(GameObject.Find("PlayerCam"));
            Destroy(GameObject.Find("LevelUpUI"));
            Destroy(GameObject.Find("Item-Manager"));
        }
    }
}
