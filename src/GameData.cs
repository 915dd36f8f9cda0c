using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's balances and items, and the purchases and rewards built on them. Items come from
/// Resources/Items.csv with the account's states applied.
/// </summary>
public static class GameData
{
    public static int Blood;
    public static int Tokens;

    public static Item SampledWeapon;
    public static Item OfferedWeapon;

    public static bool ShowHealthPickups;
    public static bool CanSample;

    private static List<Item> items = new List<Item>();
    private static int dailyRewardDay = -1;
    private static int dailyRewardIndex = 0;

    /// <summary>
    /// Reads the items and applies the account's "itemStates.&lt;id&gt;.Locked/CurrentLevel" and
    /// "dailyReward" and "dailyRewardIndex" properties.
    /// </summary>
    public static void Load(Dictionary<string, int> properties)
    {
        items = new List<Item>();
        string[] lines = Resources.Load<TextAsset>("Items").text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] f = lines[i].Trim().Split(',');
            if (f.Length < 8)
            {
                continue;
            }

            Item item = new Item
            {
                Id = f[0],
                Category = f[1],
                TotalLevels = int.Parse(f[2]),
                Locked = f[3] == "1",
                Price = new Price { Type = (PriceType)Enum.Parse(typeof(PriceType), f[4]), Id = f[0], Quantity = f[5] },
                Reward = new Reward { Blood = int.Parse(f[6]), Tokens = int.Parse(f[7]) }
            };

            int value;
            if (properties.TryGetValue("itemStates." + item.Id + ".Locked", out value))
            {
                item.Locked = value == 1;
            }
            if (properties.TryGetValue("itemStates." + item.Id + ".CurrentLevel", out value))
            {
                item.CurrentLevel = value;
            }
            items.Add(item);
        }

        if (!properties.TryGetValue("dailyReward", out dailyRewardDay))
        {
            dailyRewardDay = -1;
        }
        properties.TryGetValue("dailyRewardIndex", out dailyRewardIndex);
        SampledWeapon = null;
        OfferedWeapon = null;
    }

    public static Item GetItem(string id)
    {
        return items.FirstOrDefault(i => i.Id == id);
    }

    /// <summary>
    /// The items of a shop category, in file order.
    /// </summary>
    public static Item[] GetCategory(string category)
    {
        return items.Where(i => i.Category == category).ToArray();
    }

    public static string[] LuckyCharms
    {
        get { return GetCategory("Charms").Select(i => i.Id).ToArray(); }
    }

    /// <summary>
    /// blood and tokens get the amounts the price asks for, whether or not they are held.
    /// </summary>
    public static bool CanAfford(Price price, out int blood, out int tokens)
    {
        blood = price.Type == PriceType.Blood ? int.Parse(price.Quantity) : 0;
        tokens = price.Type == PriceType.Tokens ? int.Parse(price.Quantity) : 0;
        return Blood >= blood && Tokens >= tokens;
    }

    public static void Buy(Price price, Action<bool> callback)
    {
        new GameTransaction(price).Execute(false, callback);
    }

    /// <summary>
    /// The weapon's 1-based position among the Weapons category.
    /// </summary>
    public static int WeaponIdFromString(string id)
    {
        return Array.FindIndex(GetCategory("Weapons"), i => i.Id == id) + 1;
    }

    public static bool EnableLikeAds
    {
        get { return MissionManager.CurrentSet.Set >= GameSettings.LikeAdEnabledMission; }
    }

    public static bool EnableAdRevives
    {
        get { return MissionManager.CurrentSet.Set >= GameSettings.ReviveAdsEnabledMission; }
    }

    /// <summary>
    /// Revive items count the revives of one run. They change locally only.
    /// </summary>
    public static void ResetRevives()
    {
        foreach (Item item in items.Where(i => i.Id.StartsWith("TR_")))
        {
            item.CurrentLevel = 0;
            item.NotifyChange();
        }
    }

    public static void EarnBlood(int blood)
    {
        GameTransaction transaction = new GameTransaction();
        transaction.BloodAdjustment(blood);
        transaction.Execute(false, null);
    }

    /// <summary>
    /// A weapon offered or sampled is dropped once it is bought.
    /// </summary>
    public static void ProcessWeapons()
    {
        if (OfferedWeapon != null && !OfferedWeapon.Locked)
        {
            OfferedWeapon = null;
        }
        if (SampledWeapon != null && !SampledWeapon.Locked)
        {
            SampledWeapon = null;
        }
    }

    private static int today
    {
        get { return (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay); }
    }

    public static bool HasDailyReward
    {
        get { return GameSettings.DailyRewards != null && GameSettings.DailyRewards.Length > 0 && dailyRewardDay != today; }
    }

    /// <summary>
    /// Shows the daily reward message, then credits the next reward and records the claim day.
    /// </summary>
    public static void DailyReward(Action<bool> callback)
    {
        MessageDialog.Show("DAILY_REWARD", (bool result) =>
        {
            int day = today;
            Reward reward = GameSettings.DailyRewards[dailyRewardIndex % GameSettings.DailyRewards.Length];

            GameTransaction transaction = new GameTransaction();
            transaction.BloodAdjustment(reward.Blood);
            transaction.TokenAdjustment(reward.Tokens);
            transaction.AddCustomProperty("dailyReward", day);
            transaction.AddCustomProperty("dailyRewardIndex", dailyRewardIndex + 1);
            transaction.Execute(false, (bool success) =>
            {
                if (success)
                {
                    dailyRewardDay = day;
                    dailyRewardIndex++;
                }
                if (callback != null) callback(success);
            });
        });
    }

    /// <summary>
    /// Offers a weapon trial: the forced weapon, or, when sampling is allowed here and the roll
    /// passes, a random locked weapon, while a sampling video is ready. The callback tells whether
    /// it was sampled.
    /// </summary>
    public static void SampleWeapon(Action<bool> callback, string force)
    {
        Item item = null;
        if (force != null)
        {
            item = GetItem(force);
        }
        else if (CanSample && MissionManager.CurrentSet.Set >= GameSettings.SampleAdsEnabledMission && UnityEngine.Random.value <= GameSettings.SampleAdChance)
        {
            Item[] locked = GetCategory("Weapons").Where(i => i.Locked).ToArray();
            if (locked.Length > 0)
            {
                item = locked[UnityEngine.Random.Range(0, locked.Length)];
            }
        }

        if (item == null || !AdManager.HasSamplingVideo())
        {
            if (callback != null) callback(false);
            return;
        }

        CanSample = false;
        SampleDialog.Show(item, () =>
        {
            if (callback != null) callback(SampledWeapon == item);
        });
    }

    public static void GiftReward(Reward reward, int set, Action<bool> callback)
    {
        GetRewardTransaction(new Reward[] { reward }, set).Execute(false, callback);
    }

    public static GameTransaction GetRewardTransaction(Reward[] rewards, int set)
    {
        GameTransaction transaction = new GameTransaction();
        foreach (Reward reward in rewards)
        {
            transaction.BloodAdjustment(reward.Blood);
            transaction.TokenAdjustment(reward.Tokens);
        }
        transaction.MissionCompleteStatus(set, true);
        return transaction;
    }
}
