/*
 * Keeps each child Leaderboard's friends-only filter equal to the first child Toggle and refreshes
 * every board when it changes. The FriendsOnly object is shown only while the account is linked to
 * Facebook.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePages : MonoBehaviour
{
    private Toggle toggle;
    private Leaderboard[] leaderBoards;

    public GameObject FriendsOnly;

    void Awake()
    {
        // Index 0 requires at least one Toggle below this object; inactive ones are included.
        toggle = GetComponentsInChildren<Toggle>(true)[0];
        leaderBoards = GetComponentsInChildren<Leaderboard>(true);
    }

    public void OnToggleFriends()
    {
        foreach (Leaderboard leaderboard in leaderBoards)
        {
            leaderboard.FriendsOnly = toggle.isOn;
            leaderboard.Refresh();
        }
    }

    void OnEnable()
    {
        if(FriendsOnly)
        {
            FriendsOnly.SetActive(GameAccount.FacebookLinked);
        }
    }
}
