/*
 * Loads the MainMenu scene when the AnyKey action fires; the action is created in Awake and only
 * listens while this component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Returntomenu : MonoBehaviour
{
    private InputActions _inputActions;

    private void Awake()
    {
        _inputActions = new InputActions();
        _inputActions.Player.AnyKey.performed += ctx => OnEsc();
    }

    private void OnEnable()
    {
        _inputActions.Player.AnyKey.Enable();
    }

    private void OnDisable()
    {
        _inputActions.Player.AnyKey.Disable();
    }

    void OnEsc()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
