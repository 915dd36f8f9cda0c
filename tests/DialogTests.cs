/*
 * Exercises each dialog on its own (like, message, sample, special offer and revive) by calling
 * handlers through Game.Run and checking screen text, log lines and callback results. Much depends
 * on timing: a close or dismiss given right after Show is expected to leave the dialog open, while
 * the same call after a 1.1 second wait closes it. Ad chances that Game.Start zeroes are raised to
 * 1 wherever a test needs the ad path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static UnityEngine.Object;

public class DialogTests
{
    /// <summary>
    /// Plays the intro, starts a run and dies, leaving the revive dialog on screen.
    /// </summary>
    private static readonly string[] die = { "ShowIntro", "wait 10", "StartGame", "wait 2", "Die", "wait 1" };

    [Fact]
    public void LikeShowsImageAndOpensPage()
    {
        Game.Start();
        // OnClose straight after Show is ignored, so the dialog stays up with its background
        // texture loaded.
        Game.Run("call LikeDialog Show", "call LikeDialog OnClose");
        var texture = FindObjectOfType<LikeDialog>().Background.texture;
        Assert.True(texture != null);
        Assert.Contains("LikeDialog", Game.Screen);
        Game.Run("wait 1.1", "call LikeDialog OnClose", "wait 0.1");
        // Once the wait has passed, the close takes effect and the kept texture reference compares
        // equal to null.
        Assert.True(texture == null);
        Game.Run("call LikeDialog Show", "call LikeDialog OnClick");
        Assert.True(GameSettings.LikeClicked);
        Assert.Contains("likeClicked=1", Game.Log);
        Assert.Contains(GameSettings.LikeURL, Game.Log);
        Assert.DoesNotContain("LikeDialog", Game.Screen);
    }

    [Fact]
    public void LikeCap()
    {
        Game.Start();
        GameSettings.LikeAdCap = 1;
        // With the cap at 1, the second Show in the same game must not open the dialog.
        Game.Run("call LikeDialog Show", "wait 1.1", "call LikeDialog OnClose", "call LikeDialog Show");
        Assert.DoesNotContain("LikeDialog", Game.Screen);
    }

    [Fact]
    public void MessageAnswers()
    {
        Game.Start();
        var results = new List<bool>();
        // Every answer is appended to results, so the list records the outcome of each of the
        // three shows in order.
        Action show = () => MessageDialog.Show("DAILY_REWARD", results.Add);
        show();
        Assert.Contains("here ; buttons: ButtonOk \"Collect\", DismissWindow", Game.Screen);
        Game.Run("call MessageDialog OnDismiss", "key Escape");
        show();
        Game.Run("call MessageDialog OnCancel");
        show();
        Game.Run("wait 1.1", "call MessageDialog OnDismiss");
        // Expected outcomes: true from the first show, closed with OnDismiss and Escape; false
        // from OnCancel; and false from a dismiss given after the wait.
        Assert.Equal(new[] { true, false, false }, results);
    }

    [Fact]
    public void MessageHidesButtonsWithoutText()
    {
        Game.Start();
        Game.Run("call MessageDialog Show NONE", "key Escape");
        // Showing NONE lists DismissWindow as the only button, while DAILY_REWARD also brings
        // ButtonOk.
        Assert.Contains("MessageDialog (top):  ; buttons: DismissWindow", Game.Screen);
        Game.Run("call MessageDialog Show DAILY_REWARD");
        Assert.Contains("ButtonOk", Game.Screen);
    }

    [Fact]
    public void SampleCardAndDismiss()
    {
        Game.Start();
        AdManager.VideoReady = false;
        bool? sampled = null;
        GameData.SampleWeapon(result => sampled = result, "WP_NAILGUN");
        // With no video ready, SampleWeapon answers false at once and opens no dialog.
        Assert.False(sampled);
        Assert.DoesNotContain("SampleDialog", Game.Screen);
        AdManager.VideoReady = true;
        Game.Run("call GameData SampleWeapon null WP_BOOMSTICK", "call SampleDialog OnDismiss");
        // The early OnDismiss was ignored, so the card still reads Boomstick, Locked, with a Try
        // button.
        Assert.Contains("window SampleDialog (top): Boomstick | Locked ; buttons: Cost \"Try\"", Game.Screen);
        Game.Run("wait 1.1", "call SampleDialog OnDismiss", "wait 0.1");
        Assert.DoesNotContain("SampleDialog", Game.Screen);
        // No ShopItem may remain in the scene after the dialog has closed.
        Assert.Null(FindObjectOfType<ShopItem>());
    }

    [Fact]
    public void SampledWeaponCarriedThenOffered()
    {
        Game.Start();
        GameSettings.SampleAdChance = 1;
        GameSettings.SpellEnabledMission = 9;
        // The run ends in death, the revive is dismissed and the player returns to the cabin. With
        // SampleAdChance at 1, the sample dialog is up after the message is answered.
        Game.Run("ShowIntro", "wait 10", "call Cabin OnDoorClicked", "wait 2", "Die", "wait 2",
            "call ReviveDialog Dismiss.onClick.Invoke", "wait 3", "EnterCabin", "wait 2", "call MessageDialog OnOk", "wait 2");
        Game.Run("call SampleDialog OnSample", "StartGame", "wait 2");
        int weapon = GameData.WeaponIdFromString(GameData.SampledWeapon.Id);
        // The sampled weapon is the one equipped in the next run: its number is logged and it is
        // the handler's current weapon.
        Assert.Contains("Weapon set: " + weapon, Game.Log);
        Assert.Equal(weapon, FindObjectOfType<vp_FPWeaponHandler>().CurrentWeapon);
        Game.Run("Pause", "EnterCabin", "wait 3");
        Assert.Contains("window SpecialOfferDialog (top)", Game.Screen);
        Game.Run("call SpecialOfferDialog OnDismiss");
        // Dismissing the offer raised on the return to the cabin clears OfferedWeapon.
        Assert.Null(GameData.OfferedWeapon);
    }

    [Fact]
    public void SpecialOfferBuyOrDismiss()
    {
        Game.Start();
        Item nailgun = GameData.OfferedWeapon = GameData.GetItem("WP_NAILGUN");
        Game.Run("call GameData EarnBlood 150", "call SpecialOfferDialog Show WP_NAILGUN");
        // 150 earned blood covers the x100 price shown for the locked nailgun.
        Assert.Contains("(top): Nailgun | Locked | Buy ; buttons: Cost \"x100\"", Game.Screen);
        Game.Run("call SpecialOfferDialog Button1.onClick.Invoke", "wait 0.1");
        Assert.False(nailgun.Locked);
        Assert.Null(GameData.OfferedWeapon);
        // Pressing the Dismiss button right after Show closes the offer.
        Game.Run("call SpecialOfferDialog Show WP_CHAINSAW", "call SpecialOfferDialog Dismiss.onClick.Invoke");
        Assert.DoesNotContain("SpecialOfferDialog", Game.Screen);
    }

    [Fact]
    public void ReviveAdFreeAtLevel0()
    {
        Game.Start();
        GameSettings.ReviveAdChance = 1;
        Game.Run(die);
        // At revive level 0 with the chance at 1, the revive is free. After it is used, the next
        // death prices it at 5 tokens.
        Assert.Contains("Cost \"Free\"", Game.Screen);
        Game.Run("call ReviveDialog Button1.onClick.Invoke", "wait 3");
        Assert.Equal(GameState.Started, GameLoop.CurrentState);
        Game.Run("Die", "wait 1");
        Assert.Contains("Cost \"x5\"", Game.Screen);
    }

    [Fact]
    public void ReviveAdConditions()
    {
        // Game.Start resets everything and the chance is set to 1 before each setup, so each case
        // removes exactly one condition: a later enabling mission, no ready video, or a zero
        // chance.
        foreach (Action setup in new Action[] { () => GameSettings.ReviveAdsEnabledMission = 9, () => AdManager.VideoReady = false, () => GameSettings.ReviveAdChance = 0 })
        {
            Game.Start();
            GameSettings.ReviveAdChance = 1;
            setup();
            Game.Run(die);
            Assert.Contains("Cost \"x5\"", Game.Screen);
        }
    }
}
