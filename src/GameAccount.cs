using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logs in to the account server and applies the account to the game's data. The server answers at
/// once, so the account is ready when Awake ends.
/// </summary>
public class GameAccount : MonoBehaviour
{
    public static bool Available { get; private set; }

    public static bool FacebookLinked { get; private set; }

    public static event Action OnReady;

    void Awake()
    {
        GameServer.Account account = GameServer.Login();
        GameData.Blood = account.Blood;
        GameData.Tokens = account.Tokens;
        GameData.Load(account.Properties);
        MissionManager.Load(account.Properties);

        int value;
        GameSettings.LikeClicked = account.Properties.TryGetValue("likeClicked", out value) && value == 1;
        FacebookLinked = account.Properties.TryGetValue("facebookLinked", out value) && value == 1;

        var rewards = new List<Reward>();
        string[] lines = Resources.Load<TextAsset>("DailyRewards").text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] fields = lines[i].Trim().Split(',');
            if (fields.Length >= 2)
            {
                rewards.Add(new Reward { Blood = int.Parse(fields[0]), Tokens = int.Parse(fields[1]) });
            }
        }
        GameSettings.DailyRewards = rewards.ToArray();

        MissionManager.Process();

        Available = true;
        if (OnReady != null)
        {
            OnReady();
        }
    }

    /// <summary>
    /// The handlers belong to the scene that goes with this account.
    /// </summary>
    void OnDestroy()
    {
        Available = false;
        OnReady = null;
    }

    public static void PostResults(float distance, float time, int kills, int bruteKills, int blood)
    {
        GameServer.PostResults(Mathf.FloorToInt(distance), Mathf.FloorToInt(time), kills, bruteKills, blood);
    }

    /// <summary>
    /// The costs come off the local balances first; GameTransaction adds them back on failure.
    /// </summary>
    public static void UpdateProperties(List<string> paths, List<int> values, int bloodCost, int tokenCost, bool durable, Action<bool, int, int> callback)
    {
        GameData.Blood -= bloodCost;
        GameData.Tokens -= tokenCost;

        int blood, tokens;
        bool success = GameServer.Update(paths, values, bloodCost, tokenCost, durable, out blood, out tokens);
        callback(success, blood, tokens);
    }

    public static List<int> GetScores(string stat, bool friendsOnly)
    {
        return GameServer.Scores(stat, friendsOnly);
    }
}
