/*
 * Parses the mission CSV into sets ordered by number, restores accomplished and collected flags
 * from the account's properties, and tracks the active set and the one shown. After a run, Stop
 * adds the scene's RunningGameState figures to the active set's totals, then Process checks each
 * unaccomplished objective of that set and sends all that now hold in one GameTransaction.
 * NotifyRevive counts revives until the next Stop. Until Load runs, sets is empty, so no set is
 * active and CurrentSet is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The mission sets from Resources/Missions.csv. The active set is the first whose reward is not
/// collected; CurrentMissionSet is the index the spell book shows.
/// </summary>
public static class MissionManager
{
    /// <summary>
    /// Starts empty so the properties work before Load.
    /// </summary>
    private static MissionSet[] sets = new MissionSet[0];
    private static int revives;

    public static int CurrentMissionSet { get; private set; }

    public static MissionSet CurrentSet
    {
        // The bounds check covers the empty array before Load, where CurrentMissionSet is 0.
        get { return CurrentMissionSet < sets.Length ? sets[CurrentMissionSet] : null; }
    }

    public static int MissionSetCount
    {
        get { return sets.Length; }
    }

    public static MissionSet GetMissionSet(int index)
    {
        // Not bounds-checked; index must be below MissionSetCount.
        return sets[index];
    }

    /// <summary>
    /// Reads the sets and applies the account's "missionStates.M&lt;s&gt;.&lt;o&gt;.Accomplished" and
    /// "missionStates.M&lt;s&gt;.RewardCollected" properties, then shows the active set.
    /// </summary>
    public static void Load(Dictionary<string, int> properties)
    {
        var missions = new List<Mission>();
        var rewards = new Dictionary<int, Reward>();
        string[] lines = Resources.Load<TextAsset>("Missions").text.Split('\n');
        // Starts at 1 to skip the header row.
        for (int i = 1; i < lines.Length; i++)
        {
            // Trim removes a carriage return left by splitting on '\n'; a blank line, such as a
            // trailing one, gives one field and is skipped.
            string[] f = lines[i].Trim().Split(',');
            if (f.Length < 9)
            {
                continue;
            }

            // Fields are set, type, variable, target, skip price type, skip quantity, item id,
            // blood reward and token reward; a malformed number or enum name throws and stops the
            // load.
            int set = int.Parse(f[0]);
            // Objectives count from 1 within a set in row order, so a set's third row is objective
            // 3 even when rows of other sets sit between.
            Mission mission = new Mission
            {
                Set = set,
                Objective = missions.Count(m => m.Set == set) + 1,
                Type = (MissionType)Enum.Parse(typeof(MissionType), f[1]),
                Variable = new MissionVariable
                {
                    Type = f[2] == "" ? VariableType.Distance : (VariableType)Enum.Parse(typeof(VariableType), f[2]),
                    Value = int.Parse(f[3])
                },
                ItemId = f[6]
            };
            // An empty skip price type leaves SkipPrice null, and the mission shows no skip cost.
            if (f[4] != "")
            {
                mission.SkipPrice = new Price { Type = (PriceType)Enum.Parse(typeof(PriceType), f[4]), Quantity = f[5] };
            }

            int value;
            // A missing key leaves value at 0, so only a stored 1 marks the mission accomplished.
            properties.TryGetValue(string.Format("missionStates.M{0}.{1}.Accomplished", set, mission.Objective), out value);
            mission.SetAccomplished(value == 1);
            missions.Add(mission);
            // Each row of a set overwrites its reward, so the set's last row decides it.
            rewards[set] = new Reward { Blood = int.Parse(f[7]), Tokens = int.Parse(f[8]) };
        }

        // Every Load builds new sets, so the totals restart at 0.
        sets = rewards.Keys.OrderBy(s => s).Select(s =>
        {
            int collected;
            properties.TryGetValue(string.Format("missionStates.M{0}.RewardCollected", s), out collected);
            return new MissionSet { Set = s, Missions = missions.Where(m => m.Set == s).ToArray(), Reward = rewards[s], RewardCollected = collected == 1 };
        }).ToArray();

        revives = 0;
        // Runs after sets is replaced, so the shown index points into the new array.
        ActivateCurrentMission();
    }

    public static void NextMissionSet()
    {
        // Stops at the last set rather than wrapping.
        if (CurrentMissionSet < sets.Length - 1)
        {
            CurrentMissionSet++;
        }
    }

    public static void PreviousMissionSet()
    {
        if (CurrentMissionSet > 0)
        {
            CurrentMissionSet--;
        }
    }

    private static int activeIndex
    {
        // -1 when every reward is collected or no sets are loaded.
        get { return Array.FindIndex(sets, s => !s.RewardCollected); }
    }

    public static bool CurrentMissionIsActiveMission()
    {
        return CurrentMissionSet == activeIndex;
    }

    /// <summary>
    /// Shows the active set, or the last one once every reward is collected.
    /// </summary>
    public static void ActivateCurrentMission()
    {
        // With no sets this falls back to 0, which CurrentSet turns into null.
        CurrentMissionSet = activeIndex >= 0 ? activeIndex : Math.Max(0, sets.Length - 1);
    }

    public static bool RewardAvailable
    {
        // True when every objective of the first uncollected set is accomplished.
        get { return activeIndex >= 0 && sets[activeIndex].IsComplete; }
    }

    public static bool ComingSoon
    {
        // Sets exist but all their rewards are collected.
        get { return sets.Length > 0 && activeIndex < 0; }
    }

    /// <summary>
    /// Sends every objective of the active set that now holds as complete, in one transaction.
    /// </summary>
    public static void Process(bool activate = false)
    {
        if (activeIndex >= 0)
        {
            MissionSet set = sets[activeIndex];
            // Without a RunningGameState in the scene, run variables read as 0.
            RunningGameState rgs = UnityEngine.Object.FindObjectOfType<RunningGameState>();
            GameTransaction transaction = null;
            foreach (Mission mission in set.Missions)
            {
                if (!mission.Accomplished && holds(mission, set, rgs))
                {
                    // The transaction is made only once some objective holds, so nothing is sent
                    // when none does.
                    if (transaction == null)
                    {
                        transaction = new GameTransaction();
                    }
                    transaction.ObjectiveCompleteStatus(set.Set, mission.Objective, true);
                }
            }

            if (transaction != null)
            {
                // No callback is given, so Process does not learn whether the objectives were
                // recorded.
                transaction.Execute(false, null);
            }
        }

        // Activation is optional, so a caller can keep the board on the set it shows.
        if (activate)
        {
            ActivateCurrentMission();
        }
    }

    /// <summary>
    /// Adds the finished run to the active set's totals, then processes the missions. The revives
    /// count for that run alone.
    /// </summary>
    public static void Stop()
    {
        RunningGameState rgs = UnityEngine.Object.FindObjectOfType<RunningGameState>();
        if (rgs && activeIndex >= 0)
        {
            MissionSet set = sets[activeIndex];
            // Distance is floored before it is added: a 123.9 m run adds 123.
            set.TotalDistance += Mathf.FloorToInt(rgs.Distance);
            set.TotalTime += rgs.GameTime;
            set.TotalKills += rgs.GameKills;
            set.TotalBruteKills += rgs.BruteGameKills;
        }
        // Runs after the totals are added, so Mission variables include this run.
        Process();
        // Cleared after Process, so a Revives mission still sees this run's count.
        revives = 0;
    }

    public static void NotifyRevive()
    {
        revives++;
    }

    private static bool holds(Mission mission, MissionSet set, RunningGameState rgs)
    {
        switch (mission.Type)
        {
            case MissionType.Always:
                return true;
            case MissionType.Passed:
                // A Distance mission with target 500 holds once the run's Distance reaches 500.
                return value(mission.Variable.Type, set, rgs) >= mission.Variable.Value;
            case MissionType.UpgradeLevel:
                Item item = GameData.GetItem(mission.ItemId);
                // An item id not found never holds.
                return item != null && item.CurrentLevel >= mission.Variable.Value;
            default:
                // Never and any other type never hold.
                return false;
        }
    }

    /// <summary>
    /// Run variables come from the last run's RunningGameState, Mission* ones from the set's
    /// totals. Variables with no source here stay 0.
    /// </summary>
    private static float value(VariableType type, MissionSet set, RunningGameState rgs)
    {
        switch (type)
        {
            case VariableType.Distance: return rgs ? rgs.Distance : 0;
            case VariableType.Time: return rgs ? rgs.GameTime : 0;
            case VariableType.Deadites: return rgs ? rgs.GameKills : 0;
            case VariableType.BruteDeadites: return rgs ? rgs.BruteGameKills : 0;
            case VariableType.Blood: return rgs ? rgs.Blooddrops : 0;
            case VariableType.MissionDistance: return set.TotalDistance;
            case VariableType.MissionTime: return set.TotalTime;
            case VariableType.MissionDeadites: return set.TotalKills;
            case VariableType.MissionBruteDeadites: return set.TotalBruteKills;
            // Counted since the last Stop, not read from the run's state.
            case VariableType.Revives: return revives;
            default: return 0;
        }
    }
}
