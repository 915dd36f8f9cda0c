using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleThenIntroCabinRunPauseAndBack()
    {
        Game.Start();
        Assert.StartsWith("state TitleScreen", Game.Screen);
        Assert.Contains("window StartMenu (top)", Game.Screen);

        Game.Run("ShowIntro", "wait 10");
        Assert.StartsWith("state Cabin", Game.Screen);
        Assert.Contains("window CabinHUD (top)", Game.Screen);

        Game.Run("StartGame", "wait 2");
        float distance = Object.FindObjectOfType<RunningGameState>().Distance;
        Assert.True(distance > 0);

        Game.Run("Pause", "wait 1");
        Assert.Contains("window PausedMenu (top)", Game.Screen);
        distance = Object.FindObjectOfType<RunningGameState>().Distance;
        Game.Run("wait 2");
        Assert.Equal(distance, Object.FindObjectOfType<RunningGameState>().Distance);

        Game.Run("EnterCabin", "wait 2");
        Assert.StartsWith("state Cabin", Game.Screen);
        Assert.Contains("window CabinHUD (top)", Game.Screen);
    }
}
