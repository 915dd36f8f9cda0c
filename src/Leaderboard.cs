using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the scores of one stat from the account's leaderboard.
/// </summary>
public class Leaderboard : MonoBehaviour
{
    public string Stat;
    public Text Scores;
    public bool FriendsOnly;

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        Scores.text = Stat + ": " + string.Join(", ", GameAccount.GetScores(Stat, FriendsOnly).Select((score, i) => (i + 1) + ". " + score));
    }
}
