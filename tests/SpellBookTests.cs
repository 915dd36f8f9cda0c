using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SpellBookTests
{
    // "M2": set 2's reward collected, "M2.3": its objective 3 done, "tokens": 50.
    static Action Seed(params string[] p) => () => GameServer.Update(p.Select(x => x[0] != 'M' ? x : "missionStates." + x
        + (x.Contains('.') ? ".Accomplished" : ".RewardCollected")).ToList(), p.Select(x => x == "tokens" ? 50 : 1).ToList(), 0, 0, false, out _, out _);

    static void Open(Action seed = null, bool debug = false)
    {
        Game.Start(null, () => { seed?.Invoke(); GameSettings.DebugMode = debug; });
        Do("ShowIntro", "wait 10", "call SpellBook Show false");
    }

    const string L = "call MissionPages ScrollLeft", R = "call MissionPages ScrollRight", Back = "call SpellBook onBackButton";
    static void Do(params string[] c) => Game.Run(c.Append("wait 0.1").ToArray());
    static void Has(string s) => Assert.Contains(s, Game.Screen);
    static void No(string s) => Assert.DoesNotContain(s, Game.Screen);
    static MissionEntry[] Entries => Object.FindObjectOfType<Missionboard>().GetComponentsInChildren<MissionEntry>();
    static Mission M(int s, int o) => MissionManager.GetMissionSet(s - 1).Missions[o - 1];
    static void Tap(GameObject o) => o.GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void ShowsSetSwapsPagesAndGoesBack()
    {
        Open();
        Has("SpellBook (top): Missions | Open the spell book | Run 25 m");
        Assert.Equal("GenericSprite RunSprite RunSprite", string.Join(" ", Entries.Select(e => e.Icon.sprite.name)));
        Do("call SpellBook OnScoresClicked");
        Has("(top): Distance: | Time: | Kills: | BruteKills: | Blood: ; buttons: (ScoresButton), BackButton, MissionsButton");
        Do("call SpellBook OnMissionsClicked", Back);
        Has("CabinHUD (top)");
        No("window SpellBook");
    }

    [Fact]
    public void NarrationInTurnAndHideAsksLikeAd()
    {
        Game.Start("SpellBookTest");
        AudioSource a = Object.FindObjectOfType<SpellBook>().GetComponent<AudioSource>();
        foreach (char n in "1201")
        {
            Do(Back, "call SpellBook Show false", "wait 3.8");
            Assert.True(CabinHUD.ShowLikeAd && !a.isPlaying);
            Do("wait 0.1");
            Assert.Equal("Narration " + n + true, a.clip.name + a.isPlaying);
        }
    }

    [Fact]
    public void DebugSkipPagingInBoundsEscapeAndShownWithTrue()
    {
        Open(null, true);
        Tap(Object.FindObjectOfType<SpellBook>().DebugSkipButton);
        Assert.Contains("M1.3.Accomplished=1, missionStates.M1.RewardCollected=1, blood=50", Game.Log);
        Do(L, L, R, R, R, R);
        Has("Mission 4 |");
        Has("PreviousButton, CollectButton");
        Do("key Escape");
        Assert.Equal(1, MissionManager.CurrentMissionSet);
        Do("StartGame", "wait 2", "Pause", "call SpellBook Show true", Back, "wait 2");
        Assert.StartsWith("state Cabin", Game.Screen);
        No("window SpellBook");
    }

    [Fact]
    public void RunWithReviveCompletesSetThenCollectAndContinue()
    {
        Game.Start();
        Assert.True(M(1, 1).Accomplished && !M(1, 2).Accomplished);
        Do("ShowIntro", "wait 10", "StartGame", "wait 2", "Die", "wait 1", "Revive", "wait 6", "Pause", "EnterCabin", "wait 2", "call SpellBook Show false");
        Has("Mission 1 | 30 m | 0:06 |");
        Has("AwardButton \"Collect the reward\", CollectButton \"Collect\"");
        Do("call MissionPages OnCollect");
        Has("blood 50, tokens 10");
        Has("Mission 2 |");
        Has("(ScoresButton)");
        Assert.False(M(2, 2).Accomplished || M(2, 1).Accomplished);
        Do(L);
        Has("Brutes ; buttons: NextButton, CollectButton \"Continue\"");
        Do("call MissionPages OnCollect");
        No("window SpellBook");
        Assert.Equal(1, MissionManager.CurrentMissionSet);
        Do("StartGame", "wait 1", "Die", "wait 1", "Revive", "wait 3", "Pause", "EnterCabin", "wait 2");
        Assert.True(M(2, 2).Accomplished);
    }

    [Fact]
    public void BoardMarksNewCompletionsOnlyWhenAnimated()
    {
        Open(Seed("M1.2", "M1.3", "M2.1"), true);
        foreach (int n in new[] { 1, 2, 3 })
        {
            Do("wait 0.65");
            Assert.Equal(n, Entries.Count(e => e.CompleteMark.activeSelf));
            Assert.Equal("Achieved " + (n - 1), Entries[n - 1].Audio.clip.name);
        }
        Do(R);
        Assert.True(Entries[0].CompleteMark.activeSelf && !M(2, 1).AnimationPlayed);
    }

    [Fact]
    public void SkipPaysAndRateCompletes()
    {
        Open(Seed("M1", "M2", "tokens"));
        Tap(Entries[2].Skip.gameObject);
        Assert.True(M(3, 3).Accomplished && !M(3, 2).Accomplished && GameData.Tokens == 40);
        Assert.Contains("M3.3.Accomplished=1] cost 0 blood 10 tokens", Game.Log);
        Tap(Entries[1].RateButton);
        Assert.True(M(3, 2).Accomplished);
    }

    [Fact]
    public void ScoresAndFriendsFilter()
    {
        Game.Start(null, () => { Seed("facebookLinked")(); GameServer.PostResults(30, 6, 2, 1, 4); GameServer.PostResults(40, 5, 0, 0, 9); });
        string both = "(top): Distance: 1. 40, 2. 30 | Time: 1. 6, 2. 5 | Kills: 1. 2, 2. 0 | BruteKills: 1. 1, 2. 0 | Blood: 1. 9, 2. 4 ; buttons: Friends";
        Do("call Achievements Show");
        Has(both);
        Do("set Achievements toggle.isOn true", "call Achievements OnToggleFriends");
        Has(both);
        Do("call Achievements onBackButton");
        No("Achievements");
    }

    [Fact]
    public void ComingSoonPagingAndSprites()
    {
        Open(Seed("M1", "M2", "M3", "M4"));
        Has("Coming soon ;");
        Do(L);
        Has("Mission 4 |");
        Has("NextButton");
        Do(L, R);
        Has("Coming soon");
        Assert.Equal("GenericSprite", SpellBook.GetMissionSprite(M(4, 3)).name);
        var charm = new Mission { Type = MissionType.Passed, Variable = new MissionVariable { Type = VariableType.Charms } };
        Assert.Equal("WeaponSprite", SpellBook.GetMissionSprite(charm).name);
    }
}
