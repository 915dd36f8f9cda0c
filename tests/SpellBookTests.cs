/*
 * Opens the spell book after the intro and checks mission pages, paging bounds, narration, the
 * mission board's completion marks, paid skips, and the scores and friends views. Seed turns
 * shorthands into server properties. Open starts a game with them and with DebugMode, then shows
 * the book. Do appends a 0.1 second wait to every command list, so Has and No read the screen
 * after a short pause.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SpellBookTests
{
    // "M2": set 2's reward collected, "M2.3": its objective 3 done, "tokens": 50.
    static Action Seed(params string[] shorthands) => () => Game.Seed(shorthands.Select(shorthand => shorthand[0] != 'M' ? shorthand + "=" + (shorthand == "tokens" ? 50 : 1)
        : "missionStates." + shorthand + (shorthand.Contains('.') ? ".Accomplished=1" : ".RewardCollected=1")).ToArray());

    static void Open(Action seed = null, bool debug = false)
    {
        Game.Start(null, () => { seed?.Invoke(); GameSettings.DebugMode = debug; });
        Do("ShowIntro", "wait 10", "call SpellBook Show false");
    }

    const string ScrollLeft = "call MissionPages ScrollLeft", ScrollRight = "call MissionPages ScrollRight", Back = "call SpellBook onBackButton";
    static void Do(params string[] c) => Game.Run(c.Append("wait 0.1").ToArray());
    static void Has(string s) => Assert.Contains(s, Game.Screen);
    static void No(string s) => Assert.DoesNotContain(s, Game.Screen);
    static MissionEntry[] Entries => Object.FindObjectOfType<Missionboard>().GetComponentsInChildren<MissionEntry>();
    /// <summary>
    /// Set and objective are counted from 1 here and converted to the 0-based indexes used by
    /// MissionManager.
    /// </summary>
    static Mission GetMission(int set, int objective) => MissionManager.GetMissionSet(set - 1).Missions[objective - 1];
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
        // Each time the book is reopened, ShowLikeAd is already set after 3.8 seconds with no clip
        // playing. 0.1 seconds later the next narration plays, in the order 1, 2, 0, 1.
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
        // The debug skip completes set 1, collects its reward and pays 50 blood.
        Assert.Contains("M1.3.Accomplished=1, missionStates.M1.RewardCollected=1, blood=50", Game.Log);
        Do(ScrollLeft, ScrollLeft, ScrollRight, ScrollRight, ScrollRight, ScrollRight);
        // Paging past either end stops there, so after four steps right the book rests on Mission
        // 4, which shows PreviousButton and no NextButton.
        Has("Mission 4 |");
        Has("PreviousButton, CollectButton");
        Do("key Escape");
        Assert.Equal(1, MissionManager.CurrentMissionSet);
        // Showing the book with true from a paused run and then going back ends in the cabin
        // state.
        Do("StartGame", "wait 2", "Pause", "call SpellBook Show true", Back, "wait 2");
        Assert.StartsWith("state Cabin", Game.Screen);
        No("window SpellBook");
    }

    [Fact]
    public void RunWithReviveCompletesSetThenCollectAndContinue()
    {
        Game.Start();
        Assert.True(GetMission(1, 1).Accomplished && !GetMission(1, 2).Accomplished);
        Do("ShowIntro", "wait 10", "StartGame", "wait 2", "Die", "wait 1", "Revive", "wait 6", "Pause", "EnterCabin", "wait 2", "call SpellBook Show false");
        // Dying, reviving and running on for 6 seconds completes set 1, and its page records 30 m
        // and 0:06.
        Has("Mission 1 | 30 m | 0:06 |");
        Has("AwardButton \"Collect the reward\", CollectButton \"Collect\"");
        Do("call MissionPages OnCollect");
        // Collecting pays 50 blood and 10 tokens and moves the book on to Mission 2.
        Has("blood 50, tokens 10");
        Has("Mission 2 |");
        Has("(ScoresButton)");
        Assert.False(GetMission(2, 2).Accomplished || GetMission(2, 1).Accomplished);
        Do(ScrollLeft);
        Has("Brutes ; buttons: NextButton, CollectButton \"Continue\"");
        Do("call MissionPages OnCollect");
        No("window SpellBook");
        // Continue on the finished set closes the book and leaves the current set at index 1.
        Assert.Equal(1, MissionManager.CurrentMissionSet);
        Do("StartGame", "wait 1", "Die", "wait 1", "Revive", "wait 3", "Pause", "EnterCabin", "wait 2");
        Assert.True(GetMission(2, 2).Accomplished);
    }

    [Fact]
    public void BoardMarksNewCompletionsOnlyWhenAnimated()
    {
        Open(Seed("M1.2", "M1.3", "M2.1"), true);
        foreach (int n in new[] { 1, 2, 3 })
        {
            Do("wait 0.65");
            // In debug mode one more mark appears every 0.65 seconds, and entry n - 1 plays the
            // clip "Achieved n - 1".
            Assert.Equal(n, Entries.Count(e => e.CompleteMark.activeSelf));
            Assert.Equal("Achieved " + (n - 1), Entries[n - 1].Audio.clip.name);
        }
        Do(ScrollRight);
        // On the next page the seeded M2.1 shows its mark at once, while its AnimationPlayed flag
        // stays false.
        Assert.True(Entries[0].CompleteMark.activeSelf && !GetMission(2, 1).AnimationPlayed);
    }

    [Fact]
    public void SkipPaysAndRateCompletes()
    {
        Open(Seed("M1", "M2", "tokens"));
        Tap(Entries[2].Skip.gameObject);
        // Skipping objective 3 of set 3 costs 10 of the 50 seeded tokens and completes only that
        // objective.
        Assert.True(GetMission(3, 3).Accomplished && !GetMission(3, 2).Accomplished && GameData.Tokens == 40);
        Assert.Contains("M3.3.Accomplished=1] cost 0 blood 10 tokens", Game.Log);
        Tap(Entries[1].RateButton);
        Assert.True(GetMission(3, 2).Accomplished);
    }

    [Fact]
    public void ScoresAndFriendsFilter()
    {
        Game.Start(null, () => { Seed("facebookLinked")(); GameServer.PostResults(30, 6, 2, 1, 4); GameServer.PostResults(40, 5, 0, 0, 9); });
        // Both posted results appear in every column, ranked highest first.
        string both = "(top): Distance: 1. 40, 2. 30 | Time: 1. 6, 2. 5 | Kills: 1. 2, 2. 0 | BruteKills: 1. 1, 2. 0 | Blood: 1. 9, 2. 4 ; buttons: Friends";
        Do("call Achievements Show");
        Has(both);
        Do("set Achievements toggle.isOn true", "call Achievements OnToggleFriends");
        // Turning the friends filter on with facebookLinked seeded leaves the same list.
        Has(both);
        Do("call Achievements onBackButton");
        No("Achievements");
    }

    [Fact]
    public void ComingSoonPagingAndSprites()
    {
        Open(Seed("M1", "M2", "M3", "M4"));
        // With all four sets collected, the book opens on the Coming soon page, one step to the
        // right of Mission 4.
        Has("Coming soon ;");
        Do(ScrollLeft);
        Has("Mission 4 |");
        Has("NextButton");
        Do(ScrollLeft, ScrollRight);
        Has("Coming soon");
        Do(ScrollLeft, ScrollLeft, ScrollLeft, ScrollLeft, Back, "call SpellBook Show false");
        // Reopening the book after paging back returns it to Coming soon, with the award button
        // parenthesised.
        Has("Coming soon ; buttons: (AwardButton \"Complete the set\"), PreviousButton,");
        Assert.Equal("GenericSprite", SpellBook.GetMissionSprite(GetMission(4, 3)).name);
        var charm = new Mission { Type = MissionType.Passed, Variable = new MissionVariable { Type = VariableType.Charms } };
        // A Passed mission on the Charms variable maps to WeaponSprite, while set 4's third
        // objective uses GenericSprite.
        Assert.Equal("WeaponSprite", SpellBook.GetMissionSprite(charm).name);
    }
}
