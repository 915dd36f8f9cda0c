/*
 * Each menu window is looked up by name through WindowBase.GetWindow and shown or hidden. A name
 * with no window found is skipped, so no call fails when that window is absent. Only the settings
 * menu passes a close action on to ShowWindow; the others pass null.
 */
using System;

/// <summary>
/// The plain menu windows, by name.
/// </summary>
public static class Menu
{
    public static void ShowStartMenu()
    {
        show("StartMenu", null);
    }

    public static void HideStartMenu()
    {
        hide("StartMenu");
    }

    public static void ShowSetupMenu()
    {
        show("SetupMenu", null);
    }

    public static void HideSetupMenu()
    {
        hide("SetupMenu");
    }

    public static void ShowPausedMenu()
    {
        show("PausedMenu", null);
    }

    public static void HidePausedMenu()
    {
        hide("PausedMenu");
    }

    public static void ShowSettingsMenu(Action closeAction)
    {
        show("SettingsMenu", closeAction);
    }

    public static void HideSettingsMenu()
    {
        hide("SettingsMenu");
    }

    private static void show(string name, Action closeAction)
    {
        WindowBase window = WindowBase.GetWindow(name);
        if (window)
        {
            window.ShowWindow(closeAction);
        }
    }

    private static void hide(string name)
    {
        WindowBase window = WindowBase.GetWindow(name);
        if (window)
        {
            window.HideWindow();
        }
    }
}
