/*
 * A mission set's objectives, reward and running totals; IsComplete is true once every mission is
 * accomplished, and true for an empty set.
 */
using System.Linq;

public class MissionSet
{
    /// <summary>
    /// One-based set number.
    /// </summary>
    public int Set;
    public Mission[] Missions;
    public Reward Reward;
    public bool RewardCollected;

    public int TotalDistance;
    public float TotalTime;
    public int TotalKills;
    public int TotalBruteKills;

    public bool IsComplete
    {
        get { return Missions.All(m => m.Accomplished); }
    }
}
