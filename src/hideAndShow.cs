/*
 * Toggles a menu object on each Esc press, pausing the game with a time scale of 0 while it is
 * shown and restoring 1 when it is hidden.
 */
using UnityEngine;

public class hideAndShow : MonoBehaviour
{
    public GameObject EscShowItem;
    private InputActions _inputActions;

    private void Awake()
    {
        _inputActions = new InputActions();
        _inputActions.Player.Esc.performed += ctx => OnEsc();
    }

    private void OnEnable()
    {
        _inputActions.Player.Esc.Enable();
    }

    private void OnDisable()
    {
        _inputActions.Player.Esc.Disable();
    }

    void OnEsc()
    {
        // activeSelf reads the object's own flag, so the toggle still flips even when a parent is
        // inactive.
        if (EscShowItem.activeSelf)
        {
            EscShowItem.SetActive(false);
            Time.timeScale = 1f;
        }
        else
        {
            EscShowItem.SetActive(true);
            Time.timeScale = 0;
        }
    }
}
