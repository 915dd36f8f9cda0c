/*
 * Looks up the window named ResultWindow to show or hide it, and on each show fills its texts from
 * the scene's RunningGameState.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the finished run's figures and credits its blood once per showing.
/// </summary>
public class ResultWindow : WindowBase
{
    public Text Distance;
    public Text Time;
    public Text Kills;
    public Text Blood;

    public static void Show()
    {
        WindowBase window = GetWindow("ResultWindow");
        if (window)
        {
            window.ShowWindow();
        }
    }

    public static void Hide()
    {
        WindowBase window = GetWindow("ResultWindow");
        if (window)
        {
            window.HideWindow();
        }
    }

    protected override void onShow()
    {
        RunningGameState rgs = FindObjectOfType<RunningGameState>();
        // Without a RunningGameState the texts keep their old values and no blood is earned.
        if (rgs)
        {
            // Distance and time are floored, so 42.9 m shows as 42 m.
            Distance.text = Mathf.FloorToInt(rgs.Distance) + " m";
            Time.text = Mathf.FloorToInt(rgs.GameTime) + " s";
            // Normal and brute kills are shown as one total.
            Kills.text = (rgs.GameKills + rgs.BruteGameKills).ToString();
            Blood.text = rgs.Blooddrops.ToString();
            GameData.EarnBlood(rgs.Blooddrops);
        }
    }
}
