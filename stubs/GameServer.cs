// Stand-in for the game's account server: one in-memory account, answered at once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameServer
{
    public class Account
    {
        public int Blood;
        public int Tokens;
        public Dictionary<string, int> Properties = new Dictionary<string, int>();
    }

    private static Account account = new Account();
    private static readonly List<Dictionary<string, int>> results = new List<Dictionary<string, int>>();

    /// <summary>
    /// A copy of the account, so the game's changes reach the server only through Update.
    /// </summary>
    public static Account Login()
    {
        return new Account
        {
            Blood = account.Blood,
            Tokens = account.Tokens,
            Properties = new Dictionary<string, int>(account.Properties)
        };
    }

    /// <summary>
    /// Sets the paths ("blood" and "tokens" are the balances), then takes the costs. Refuses,
    /// changing nothing, when a balance would fall below 0. Answers with the balances.
    /// </summary>
    public static bool Update(List<string> paths, List<int> values, int bloodCost, int tokenCost, bool durable, out int blood, out int tokens)
    {
        Account next = Login();
        for (int i = 0; i < paths.Count; i++)
        {
            if (paths[i] == "blood")
            {
                next.Blood = values[i];
            }
            else if (paths[i] == "tokens")
            {
                next.Tokens = values[i];
            }
            else
            {
                next.Properties[paths[i]] = values[i];
            }
        }
        next.Blood -= bloodCost;
        next.Tokens -= tokenCost;

        bool accepted = next.Blood >= 0 && next.Tokens >= 0;
        if (accepted)
        {
            account = next;
        }
        Debug.Log(string.Format("GameServer: {0} update{1} [{2}] cost {3} blood {4} tokens", accepted ? "accepted" : "refused", durable ? " (durable)" : "",
            string.Join(", ", paths.Select((p, i) => p + "=" + values[i])), bloodCost, tokenCost));

        blood = account.Blood;
        tokens = account.Tokens;
        return accepted;
    }

    public static void PostResults(int distance, int time, int kills, int bruteKills, int blood)
    {
        results.Add(new Dictionary<string, int>
        {
            { "Distance", distance }, { "Time", time }, { "Kills", kills }, { "BruteKills", bruteKills }, { "Blood", blood }
        });
        Debug.Log(string.Format("GameServer: results {0} m, {1} s, {2} kills, {3} brutes, {4} blood", distance, time, kills, bruteKills, blood));
    }

    /// <summary>
    /// The posted results for a stat, best first. The one account is the player's own, so friends
    /// only lists the same results.
    /// </summary>
    public static List<int> Scores(string stat, bool friendsOnly)
    {
        return results.Select(r => r[stat]).OrderByDescending(v => v).ToList();
    }

    /// <summary>
    /// For the host: a new, empty account and no results.
    /// </summary>
    public static void Reset()
    {
        account = new Account();
        results.Clear();
    }
}
