using UnityEngine;

public class GameHUD : WindowBase
{
    public GameObject PauseButton;

    public static void Show()
    {
        WindowBase window = GetWindow("GameHUD");
        if (window)
        {
            window.ShowWindow();
        }
    }

    public static void Hide()
    {
        WindowBase window = GetWindow("GameHUD");
        if (window)
        {
            window.HideWindow();
        }
    }

    /// <summary>
    /// True while the HUD is shown and its pause button is active.
    /// </summary>
    public static bool PauseButtonActive()
    {
        GameHUD hud = GetWindow("GameHUD") as GameHUD;
        return hud && hud.window.activeSelf && hud.PauseButton.activeInHierarchy;
    }
}
