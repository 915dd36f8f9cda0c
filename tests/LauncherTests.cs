/*
 * Starts the game through each named launcher and checks that the matching window opens with its
 * text.
 */
using Xunit;

public class LauncherTests
{
    [Fact]
    public void LaunchersOpenTheirWindows()
    {
        Game.Start("AchievementsTest");
        Assert.Contains("window Achievements (top)", Game.Screen);
        Game.Start("SpellBookTest");
        Assert.Contains("window SpellBook (top): Missions | Open the spell book", Game.Screen);
        Assert.Contains("Mission 1", Game.Screen);
        Game.Start("CurrencyTest");
        Assert.Contains("window CurrencyWindow (top): 0 | 0 | Token pack", Game.Screen);
        // With both balances at 0, B and T ask for 20 more blood and 20 more tokens.
        Game.Run("key B");
        Assert.Contains("You need 20 more blood | Blood for a video", Game.Screen);
        Game.Run("key T");
        Assert.Contains("You need 20 more tokens | Token pack", Game.Screen);
    }
}
