/*
 * Window that lists leaderboards and is opened and closed by name through WindowBase's static
 * lookup. Awake caches the first child Toggle and every child Leaderboard, including inactive
 * ones. The toggle handler then pushes the toggle's state to all of the cached leaderboards.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;


public class Achievements : WindowBase
{
    Toggle toggle;
    Leaderboard[] leaderBoards;
    public GameObject FriendsOnly;

    protected override void Awake()
    {
        base.Awake();
        toggle = GetComponentsInChildren<Toggle>(true)[0];
        leaderBoards = GetComponentsInChildren<Leaderboard>(true);
    }

    public static void Show(Action closeAction = null)
    {
        WindowBase window = WindowBase.GetWindow("Achievements");
        if (window) {
            window.ShowWindow(closeAction);
        }
    }

    public static void Hide()
    {
        WindowBase window = WindowBase.GetWindow("Achievements");
        if (window) {
            window.HideWindow();
        }
    }

    public void OnToggleFriends()
    {
        foreach(Leaderboard lb in leaderBoards)
        {
            // Each board takes the same toggle state and refreshes at once, so all boards switch
            // between friends and global together.
            lb.FriendsOnly = toggle.isOn;
            lb.Refresh();
        }
    }

    public void onBackButton()
        {
            UISounds.Back();
            HideWindow();
        }

    protected override void onShow()
    {
        // The friends-only control appears only when the account is linked to Facebook.
        if (FriendsOnly) {FriendsOnly.SetActive(GameAccount.FacebookLinked);}
    }
} 
