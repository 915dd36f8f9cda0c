/*
 * Drives the cabin hub through Game's command runner and checks its tutorial steps, the
 * charm-table hands, shop scroll positions, hub buttons and the order of cabin pop-ups, using the
 * screen text and the console log. Each test starts a fresh game and may seed the server account
 * before the scene loads. It then plays the intro and acts on the cabin. The helpers read live
 * scene objects: hands gives the active flags under one Tutorials overlay, and scroll gives the
 * shop page's horizontal position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CabinTests
{
    /// <summary>
    /// Leaves through the door, pauses and enters the cabin again, with waits between the steps so
    /// that each timed transition finishes before the next command runs.
    /// </summary>
    private static readonly string[] back = { "call Cabin OnDoorClicked", "wait 3", "Pause", "wait 1", "EnterCabin", "wait 1.5" };

    private static T find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Takes the child of Tutorials at index overlay and returns the activeSelf of each of its own
    /// children in order. For example, {false, false, true, false} from hands(3) means only the
    /// third hand under overlay 3 is showing.
    /// </summary>
    private static bool[] hands(int overlay) => find<Tutorials>().transform.GetChild(overlay).Cast<Transform>().Select(h => h.gameObject.activeSelf).ToArray();

    private static float scroll => find<ShopPage>().Scroll.horizontalNormalizedPosition;

    [Fact]
    public void Activation()
    {
        // With the nailgun and F-bomb unlocked and missions M1.2 and M1.3 done before the scene
        // loads, the cabin is expected to open on NailgunTutorial4.
        Game.Start(null, () => Game.Seed("itemStates.LC_F-BOMB.Locked=0", "itemStates.WP_NAILGUN.Locked=0", "missionStates.M1.2.Accomplished=1", "missionStates.M1.3.Accomplished=1"));
        AdManager.VideoReady = false;
        Game.Run("ShowIntro", "wait 10");
        // Nailgun is the only cabin name here without parentheses, and it is the button the test
        // presses next.
        Assert.Contains("NailgunTutorial4\nwindow CabinHUD (top):  ; buttons: (StoreSign), (SettingButton), (SpellBookOpen), (HealthPacks), (DeaditeOff), (RabbitsFoot), (FBomb)\ncabin:  ; buttons: Nailgun, (DoorTrigger)", Game.Screen);
        Assert.True(find<CabinHUD>().SpellBookButtonOpen.GetComponent<AudioSource>().isPlaying);
        find<Cabin>().Nailgun.GetComponent<Button>().onClick.Invoke();
        Assert.Contains("window ShopWindow (top): Revolver", Game.Screen);
        Game.Run("key Escape");
        // Leaving the shop moves the tutorial on to RunTutorial and swaps the markings, so the
        // door becomes the plain entry and the nailgun is parenthesised.
        Assert.Contains("tutorial: RunTutorial\nwindow CabinHUD (top)", Game.Screen);
        Assert.EndsWith("cabin:  ; buttons: (Nailgun), DoorTrigger", Game.Screen);
        Assert.True(find<Cabin>().Ambience.isPlaying);
    }

    [Fact]
    public void TutorialsShowUntilDoneWithLocksAndHands()
    {
        Game.Start(null, () => Game.Seed("itemStates.LC_RABBITS_FOOT.Locked=0", "itemStates.LC_F-BOMB.Locked=0"));
        Game.Run("ShowIntro", "wait 10");
        Assert.Matches(@"RunTutorial\n.*\(FBomb\)\ncabin:  ; buttons: DoorTrigger", Game.Screen);
        Game.Run(back);
        Assert.Matches(@"BoostTutorial1\n.*\(HealthPacks\), DeaditeOff, RabbitsFoot, FBomb\ncabin:  ; buttons: \(DoorTrigger", Game.Screen);
        // Of the four hands under overlay 3, only the third is expected to be active on this step.
        Assert.Equal(new[] { false, false, true, false }, hands(3));
        // Clicking the rabbit's foot charm and escaping out of what it opened must bring up
        // BoostTutorial3 as the next step.
        Game.Run("call CabinHUD OnWitchTotemLuckyCharmClick LC_RABBITS_FOOT", "key Escape");
        foreach (string tutorial in new[] { "BoostTutorial3", "BoostTutorial4", "SpellPieceTutorial" })
        {
            Assert.Contains(tutorial, Game.Screen);
            // Opening and then hiding the settings menu moves each of these three steps on, so no
            // tutorial text is left once the loop ends.
            Game.Run("call CabinHUD OnSettings", "call Menu HideSettingsMenu");
        }
        Assert.DoesNotContain("tutorial", Game.Screen);
    }

    [Fact]
    public void CharmTable()
    {
        Game.Start();
        Game.Run("ShowIntro", "wait 10", "call CabinHUD OnWitchTotemLuckyCharmClick LC_F-BOMB");
        Assert.True(find<ShopWindow>().Hand.activeSelf);
        Game.Run("key Escape", "call Tutorials ShowBoostTutorial1");
        Assert.DoesNotContain(true, hands(3));
        // Each row gives a charm id, the shop scroll position it must open at and which hand under
        // overlay 4 must be active. For example, LC_HEALTH_PACKS opens at 0.5 with hand 0, and the
        // unknown id X falls back to position 0 and hand 0.
        foreach (var (id, fraction, hand) in new[] { ("LC_HEALTH_PACKS", .5f, 0), ("LC_DEADITE_OFF", 1f, 0), ("LC_RABBITS_FOOT", 1f, 1), ("LC_F-BOMB", 1f, 2), ("X", 0f, 0) })
        {
            Game.Run("call Tutorials ShowBoostTutorial1", "call CabinHUD OnWitchTotemLuckyCharmClick " + id);
            Assert.Equal(fraction, scroll);
            Assert.True(hands(4)[hand]);
            // While the tutorial overlay is up, the shop window's own hand stays hidden, unlike
            // the first charm click made before the tutorial was shown.
            Assert.False(find<ShopWindow>().Hand.activeSelf);
            Game.Run("key Escape");
        }
    }

    [Fact]
    public void DelayedPopupsUnlessInterstitial()
    {
        Game.Start();
        GameSettings.SpellEnabledMission = 9;
        // Game.Start sets every ad chance to 0, so this makes the like-dialog roll succeed.
        GameSettings.LikeAdChance = 1;
        Game.Run("ShowIntro", "wait 10");
        CabinHUD.ShowAd = true;
        Game.Run(back);
        // With ShowAd set, this return plays an interstitial and raises no dialog.
        Assert.Contains("interstitial", Game.Log);
        Assert.DoesNotContain("Dialog", Game.Screen);
        // This return drops back's final wait and opens settings half a second after entering the
        // cabin. The pending dialog must therefore hold off until the menu is hidden.
        Game.Run(back.Take(5).Concat(new[] { "wait 0.5", "call CabinHUD OnSettings", "wait 1" }).ToArray());
        Assert.DoesNotContain("Dialog", Game.Screen);
        Game.Run("call Menu HideSettingsMenu", "wait 1.5");
        // The player's raycaster is expected to be off while a dialog is up, and on again once the
        // last dialog closes.
        Behaviour raycaster = GameManager.PlayerLocator.GetComponent<Player>().Raycaster;
        Assert.Contains("MessageDialog (top)", Game.Screen);
        Assert.False(raycaster.enabled);
        GameData.OfferedWeapon = GameData.GetItem("WP_CHAINSAW");
        Game.Run("call MessageDialog OnOk", "wait 1.5");
        Assert.Equal(20, GameData.Blood);
        // Resetting dailyReward and adding a GameAccount lets DailyReward run. Its message lifts
        // Blood from 20 to 50, and only then does the queued chainsaw offer appear.
        Game.Seed("dailyReward=0");
        new GameObject("Login").AddComponent<GameAccount>();
        Game.Run("call GameData DailyReward null", "call MessageDialog OnOk");
        Assert.Equal(50, GameData.Blood);
        Assert.Contains("SpecialOfferDialog (top): Chainsaw", Game.Screen);
        Game.Run("call SpecialOfferDialog OnDismiss", "wait 1.5");
        Assert.True(raycaster.enabled);
        Assert.DoesNotContain("Dialog", Game.Screen);
        string next = "call MissionManager NextMissionSet";
        // Three mission-set advances followed by opening and closing the spell book give the next
        // pop-up its turn. The first time it is the Boomstick sample; after Button1 takes that
        // sample, it is the like dialog.
        string[] book = { next, next, next, "call CabinHUD OnSpellBook", "call SpellBook onBackButton", "wait 1.5" };
        Game.Run(book);
        Assert.Contains("SampleDialog (top): Boomstick", Game.Screen);
        Game.Run("call SampleDialog Button1.onClick.Invoke");
        Game.Run(book);
        Assert.Contains("Weapon set: 3", Game.Log);
        Assert.Contains("LikeDialog (top)", Game.Screen);
    }

    [Fact]
    public void HubButtons()
    {
        Game.Start(null, () => Game.Seed("blood=100"));
        Game.Run("ShowIntro", "wait 10");
        Game.Run(back);
        Assert.Contains("NailgunTutorial1\nwindow CabinHUD (top):  ; buttons: StoreSign, (SettingButton)", Game.Screen);
        Game.Run("call CabinHUD OnShop");
        Assert.Equal(1 / 3f, scroll);
        AudioSource ambience = find<Cabin>().Ambience;
        Game.Run("key Escape", "call CabinHUD OnVideo", "call CabinHUD OnSettings");
        // Ambience stops while the settings menu is open and plays again once the menu is hidden.
        Assert.False(ambience.isPlaying);
        Game.Run("call Menu HideSettingsMenu", "key O");
        Assert.True(ambience.isPlaying);
        Assert.Contains("SpecialOfferDialog (top)", Game.Screen);
        Game.Run("key Escape", "key Escape");
        // The log must hold both the reward video from OnVideo and Application.Quit after the two
        // Escapes.
        Assert.Contains("reward video", Game.Log);
        Assert.Contains("Application.Quit", Game.Log);
    }
}
