/*
 * Follows the game's state flow from setup and intro into the cabin, and through runs, pauses,
 * level switches, deaths, revives and game over. It checks the state and window text on screen and
 * the transition messages in the log. Run reads the live RunningGameState, and Modes joins with
 * commas the names of root objects that start with "Mode".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests
{
    static RunningGameState Run => Object.FindObjectOfType<RunningGameState>();
    static string Modes => string.Join(",", Host.Roots().Select(r => r.name).Where(n => n.StartsWith("Mode")));

    [Fact]
    public void SetupThenIntoIntroThenCabin()
    {
        Game.Start();
        Game.Run("ShowSetup", "wait 2");
        Assert.Contains("window SetupMenu (top)", Game.Screen);
        Assert.DoesNotContain("StartMenu", Game.Screen);
        Game.Run("ShowIntro", "wait 1.5");
        // Partway through the intro only the intro mode root exists; after a further 5.5 seconds
        // it has given way to ModeRunning.
        Assert.Equal("ModeIntro", Modes);
        Game.Run("wait 5.5");
        Assert.StartsWith("state Cabin", Game.Screen);
        Assert.Equal("ModeRunning", Modes);
        Assert.Equal("RunningSkybox(Clone)", RenderSettings.skybox.name);
    }

    [Fact]
    public void DoorRunPauseAndResume()
    {
        Game.Start();
        // A pause event sent in the cabin comes before the door is clicked, and two more follow
        // during the run. None of them may log an invalid transition.
        Game.Run("ShowIntro", "wait 10", "call Host SendApplicationPause true", "call Cabin OnDoorClicked", "wait 1");
        Assert.Contains("window GameHUD (top)", Game.Screen);
        Assert.DoesNotContain("CabinHUD", Game.Screen);
        Game.Run("call Host SendApplicationPause true", "call Host SendApplicationPause true", "wait 1");
        Assert.Contains("window PausedMenu (top)", Game.Screen);
        Assert.DoesNotContain("Invalid transition", Game.Log);
        Assert.EndsWith("snapshot: Paused", Game.Log.Trim());
        Game.Run("Resume", "wait 1");
        Assert.EndsWith("snapshot: Playing", Game.Log.Trim());
        // Only the two unpaused seconds count toward GameTime; the second spent in PausedMenu does
        // not.
        Assert.Equal((2, 10), (Run.GameTime, Run.Distance));
    }

    [Fact]
    public void AbandonPostsAndCredits()
    {
        Game.Start();
        Game.Run("ShowIntro", "wait 10", "StartGame", "wait 1", "set RunningGameState Blooddrops 40", "Pause");
        GameData.GetItem("TR_REVIVE").CurrentLevel = 1;
        Game.Run("EnterCabin", "wait 2");
        Assert.StartsWith("state Cabin, blood 40", Game.Screen);
        // Leaving a paused run for the cabin posts its results and credits the 40 blood collected.
        // It also drops the revive level from 1 to 0.
        Assert.Contains("brutes, 40 blood", Game.Log);
        Assert.Equal(0, GameData.GetItem("TR_REVIVE").CurrentLevel);
    }

    [Fact]
    public void SwitchLevelKeepsHealthAndRun()
    {
        Game.Start();
        Game.Run("ShowIntro", "wait 10", "StartGame", "wait 2", "call vp_FPPlayerDamageHandler Damage 3", "SwitchLevel", "call vp_FPPlayerDamageHandler Damage 200", "wait 3");
        Assert.Equal("ModeWitch", Modes);
        Assert.StartsWith("state Started", Game.Screen);
        // The 200 damage sent during the switch does not land, so health shows only the earlier 3
        // points lost, at 7.
        Assert.Equal((7, 15), (Object.FindObjectOfType<vp_FPPlayerDamageHandler>().m_CurrentHealth, Run.Distance));
        Game.Run("SwitchLevel", "wait 3", "Die", "wait 6.2");
        Assert.Equal("ModeRunning", Modes);
        // After switching back and dying, the 6.2 second wait lets the run end and post 20 m and 4
        // s.
        Assert.Contains("results 20 m, 4 s", Game.Log);
    }

    [Fact]
    public void DeathCountsDownAndReviveGoesOn()
    {
        Game.Start(null, () => Game.Seed("tokens=20"));
        Game.Run("ShowIntro", "wait 10", "StartGame", "wait 2", "call vp_FPPlayerDamageHandler Damage 200", "wait 0.1");
        // The revive countdown shows 4 just after death and 1 three seconds later.
        Assert.Contains("window ReviveDialog (top): (4)", Game.Screen);
        Game.Run("wait 3");
        Assert.Contains("(top): (1)", Game.Screen);
        Game.Run("call ReviveDialog Button1.onClick.Invoke", "wait 2.5");
        // 20 seeded tokens minus the 5 a revive costs leaves 15, and the run continues past 10 m.
        Assert.StartsWith("state Started, blood 0, tokens 15", Game.Screen);
        Assert.True(Run.Distance > 10);
        Game.Run("call vp_FPPlayerDamageHandler Damage 200");
        Assert.StartsWith("state Died", Game.Screen);
    }

    [Fact]
    public void ReviveWithoutTokensThenDismiss()
    {
        Game.Start();
        Game.Run("ShowIntro", "wait 10", "StartGame", "wait 2", "set RunningGameState Blooddrops 30", "Die", "wait 0.5");
        Game.Run("call ReviveDialog Button1.onClick.Invoke", "wait 0.5");
        // With no tokens, the revive button asks for the 5 tokens short and offers a token pack.
        Assert.Contains("You need 5 more tokens | Token pack", Game.Screen);
        Assert.Contains("Dismiss, Button1", Game.Screen);
        Game.Run("key Escape", "call ReviveDialog Dismiss.onClick.Invoke", "wait 1.1");
        string m = (int)Run.Distance + " m";
        Assert.StartsWith("state GameOver, blood 30", Game.Screen);
        // The result window and the posted results both use the run's distance truncated to whole
        // metres.
        Assert.Contains("ResultWindow (top): " + m, Game.Screen);
        Assert.Contains("results " + m, Game.Log);
    }

    [Fact]
    public void CountdownEndsGamesEveryFifthRaisesAd()
    {
        Game.Start();
        Game.Run("ShowIntro", "wait 10");
        for (int game = 1; game <= 6; game++)
        {
            // ShowAd is expected to be false after games one to four and true after the fifth. It
            // stays true after the sixth, which runs with frequency 0.
            GameSettings.InterstitialFrequency = game == 6 ? 0 : 5;
            Game.Run("StartGame", "Die", "wait 6.2");
            Assert.StartsWith("state GameOver", Game.Screen);
            Assert.Equal(game >= 5, CabinHUD.ShowAd);
            Game.Run("EnterCabin", "wait 1");
        }
    }

    [Fact]
    public void CommandsWithoutTransitionOrLoopDrop()
    {
        Game.Start();
        Game.Run("StartGame");
        // StartGame from the title screen is refused and logged, not carried out.
        Assert.Contains("Invalid transition: TitleScreen -> StartGame", Game.Log);
        Game.Start("SpellBookTest");
        Game.Run("ShowIntro");
        // The SpellBookTest launcher builds no GameLoop, so ShowIntro only logs a warning.
        Assert.Contains("Warning: GameLoop not initialised", Game.Log);
    }

    [Fact]
    public void RangeIntValueExcludesTheTruncatedMax()
    {
        Game.Start();
        // Over 200 draws from 1.9 to 3.2, IntValue yields only 1 and 2: the truncated minimum 1 is
        // included and the truncated maximum 3 is not.
        Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, 200).Select(i => new Range(1.9f, 3.2f).IntValue).Distinct().OrderBy(v => v));
    }
}
