/*
 * Buys shop cards and runs GameTransactions against the seeded server account, checking balances,
 * item levels, locks, and the accepted or refused update lines in the log. Start splits
 * space-separated path=value pairs into the seed before the scene loads and then runs commands.
 * Buy clicks a card by title and returns what its callback reported, or null if it did not answer
 * during the call. Store makes real-money purchases succeed at once.
 */
using System;
using System.Linq;
using Xunit;

public class PurchaseTests
{
    class Store : IAPManager
    {
        /// <summary>
        /// Answers synchronously, so Buy sees the result before it returns.
        /// </summary>
        public override void Purchase(string id, Action<bool> paid) => paid(true);
    }

    static readonly string[] shop = { "ShowIntro", "wait 10", "call ShopWindow Show", "wait 1" };

    static void Start(string seed, params string[] run)
    {
        Game.Start(seed: () => Game.Seed(seed.Split(' ')));
        Game.Run(run);
    }

    static ShopItem Card(string title) => UnityEngine.Object.FindObjectsOfType<ShopItem>().First(c => c.Title.text == title);

    static bool? Buy(string title)
    {
        bool? r = null;
        Card(title).BuyClicked(ok => r = ok);
        return r;
    }

    [Fact]
    public void EnoughPays()
    {
        Start("blood=300 tokens=30", shop);
        // The & operator makes all three purchases run even if one fails. Nailgun at 100 and
        // revolver at 50 take 300 blood to 150, and boomstick at 20 tokens takes 30 to 10.
        Assert.True(Buy("Nailgun") & Buy("Revolver") & Buy("Boomstick"));
        Assert.Contains("[itemStates.WP_NAILGUN.Locked=0] cost 100", Game.Log);
        Assert.Contains("blood 150, tokens 10", Game.Screen);
        Assert.Contains("Level 1/3 | Buy | Nailgun | Level 0/3 | Buy | Boomstick | Level 0/3", Game.Screen);
    }

    [Fact]
    public void ShortAsksForShortfall()
    {
        Start("blood=80", shop);
        // 80 blood is 20 short of the nailgun's 100, so the purchase fails and the shortfall
        // dialog opens.
        Assert.False(Buy("Nailgun"));
        Assert.Contains("You need 20 more blood | Blood for", Game.Screen);
        Game.Run("key Escape");
        Assert.False(Buy("Boomstick"));
        Assert.Contains("You need 20 more tokens | Token pack", Game.Screen);
        // A refused purchase sends no weapon update to the server.
        Assert.DoesNotContain("WP_", Game.Log);
    }

    [Fact]
    public void MoneyAndAds()
    {
        Start("blood=0", "call CurrencyWindow ShowBlood", "wait 1");
        // The default IAP manager does not pay, so the blood pack fails until Store replaces it.
        Assert.False(Buy("Blood pack"));
        IAPManager.Instance = new Store();
        Assert.True(Buy("Blood pack") & Buy("Blood for a video"));
        Assert.Contains("paid\nGameServer: accepted update (durable) [blood=500]", Game.Log);
        // The blood pack adds 500 in a durable update, and the video adds 100 more, for 600.
        Assert.Contains("VIDEO\nGameServer: accepted update [blood=600]", Game.Log);
        Game.Run("call GameData SampleWeapon null WP_NAILGUN", "wait 1", "call SampleDialog OnSample");
        Assert.Matches("sampling video.*\nGameServer: accepted", Game.Log);
        // Taking the sample through a video leaves Blood at 600.
        Assert.Equal((600, "WP_NAILGUN"), (GameData.Blood, GameData.SampledWeapon.Id));
    }

    [Fact]
    public void RefusalUndoes()
    {
        Start("blood=0", shop);
        Game.Run("set GameData Blood 500");
        int notified = 0;
        GameData.GetItem("WP_REVOLVER").Changed += () => notified++;
        var t = new GameTransaction(new Price { Type = PriceType.Blood, Quantity = "50" });
        t.AdjustLevel("WP_REVOLVER", 2);
        t.SetLockStatus("WP_NAILGUN", false);
        t.ObjectiveCompleteStatus(1, 2, true);
        t.MissionCompleteStatus(1, true);
        bool? accepted = null;
        // Built on a fresh account, the transaction is refused by the server, and every change
        // listed in the log line must be rolled back.
        t.Execute(false, ok => accepted = ok);
        Assert.False(accepted);
        var m = MissionManager.GetMissionSet(0);
        Assert.Contains("refused update [itemStates.WP_NAILGUN.Locked=0, itemStates.WP_REVOLVER.CurrentLevel=2", Game.Log);
        // Blood stays at 500, the mission set stays incomplete, and the revolver's Changed handler
        // counts two calls.
        Assert.Equal((500, 2, false, false), (GameData.Blood, notified, m.Missions[1].Accomplished, m.RewardCollected));
        Assert.Contains("Level 0/3 | Buy | Nailgun | Locked", Game.Screen);
    }

    [Fact]
    public void AccountLoads()
    {
        Start("blood=120 tokens=7 itemStates.WP_NAILGUN.Locked=0 itemStates.WP_REVOLVER.CurrentLevel=2 missionStates.M1.2.Accomplished=1 missionStates.M1.RewardCollected=1 likeClicked=1");
        var m = MissionManager.GetMissionSet(0);
        Assert.Equal((120, 7, false, 2), (GameData.Blood, GameData.Tokens, GameData.GetItem("WP_NAILGUN").Locked, GameData.GetItem("WP_REVOLVER").CurrentLevel));
        Assert.Equal((false, true, true, true), (m.Missions[2].Accomplished, m.Missions[1].Accomplished, m.RewardCollected, GameSettings.LikeClicked));
    }

    [Fact]
    public void CurrencyWindowPage()
    {
        Game.Start("CurrencyTest");
        // Escape given while TransactionInProgress is set leaves the token page open, and
        // reopening pages does not create a second ShopPage.
        Game.Run("key B", "call CurrencyWindow ShowTokens", "wait 1", "set ShopPage TransactionInProgress true", "key Escape");
        Assert.Contains("(top): 0 | 0 | Token pack", Game.Screen);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopPage>());
    }

    [Fact]
    public void PriceDisplay()
    {
        Start("blood=150", shop);
        Game.Run("call CurrencyWindow ShowBlood", "wait 1");
        var c = new[] { "Revolver", "Boomstick", "Blood for a video", "Blood pack" }.Select(t => Card(t).Cost).ToArray();
        Assert.Equal("x50 x20 Free $0.99", string.Join(" ", c.Select(x => x.Text.text)));
        Assert.Equal(new[] { SpellBook.bloodSprite, SpellBook.tokenSprite, SpellBook.adSprite }, c.Take(3).Select(x => x.CurrencyImage.sprite));
        // The blood pack is priced in money, so it shows no currency icon.
        Assert.False(c[3].CurrencyImage.gameObject.activeSelf);
        for (int i = 0; i < 3; i++)
        {
            Buy("Revolver");
        }
        // The 150 blood covers three revolver buys at 50 each. After them the revolver's cost is
        // no longer shown.
        Assert.False(c[0].gameObject.activeSelf);
    }

    [Fact]
    public void TransactionRules()
    {
        Start("blood=100");
        var t = new GameTransaction();
        foreach (var (id, locked) in new[] { ("WP_BOOMSTICK", true), ("WP_BOOMSTICK", false), ("WP_REVOLVER", false) })
        {
            t.SetLockStatus(id, locked);
        }
        foreach (var (id, levels) in new[] { ("WP_REVOLVER", 2), ("WP_REVOLVER", 5), ("WP_NAILGUN", -1), ("TR_REVIVE", 1) })
        {
            t.AdjustLevel(id, levels);
        }
        t.AddCustomProperty("x", 1);
        t.AddCustomProperty("x", 2);
        t.BloodAdjustment(30);
        t.BloodAdjustment(-10);
        t.TokenAdjustment(5);
        t.Execute(false, null);
        // Expected results: the last lock setting for the boomstick wins, and the revolver's
        // unlock adds no entry. Levels 2 and 5 on the revolver end at 3, and the nailgun's -1
        // leaves no entry. x keeps its last value, 2. Blood becomes 100+30-10=120, and tokens
        // become 0+5=5.
        Assert.Contains("accepted update [itemStates.WP_BOOMSTICK.Locked=0, itemStates.WP_REVOLVER.CurrentLevel=3, x=2, blood=120, tokens=5] cost 0", Game.Log);
        // TR_REVIVE reaches level 1 locally, though the logged update lists no entry for it.
        Assert.Equal((3, 1), (GameData.GetItem("WP_REVOLVER").CurrentLevel, GameData.GetItem("TR_REVIVE").CurrentLevel));
    }
}
