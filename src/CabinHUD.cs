/*
 * Main cabin HUD. On each activation it enables every button, then lets the tutorial checks narrow
 * input to one target, and sets the spell book icon from mission rewards. After a one-second delay
 * it offers at most one of a daily reward, a weapon offer or a weapon sample. The static flags
 * ShowAd and ShowLikeAd are consumed once here, and while a delayed dialog is up the player's
 * raycaster stays off until that dialog's close callback turns it back on. Menu buttons stop the
 * cabin sound and restart it from the opened window's close callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CabinHUD : WindowBase
{
    public GameObject ShopButton;
    public GameObject SettingButton;
    public GameObject VideoButton;
    public GameObject SpellBookButtonOpen; 
    public GameObject SpellBookButtonClosed;
    public Button[] Buttons;
    public Animator WitchTotem;

    /// <summary>
    /// One-shot request to try an interstitial before the cabin, cleared on the next activation.
    /// When the interstitial shows, the delayed reward and offer step is skipped.
    /// </summary>
    public static bool ShowAd = false;

    private Cabin cabin;

    public Cabin Cabin
    {
        get
        {
            // The Cabin is found in the scene on first access and cached in the backing field.
            if (cabin == null)
            {
                cabin = FindObjectOfType<Cabin>();
            }

            return cabin;
        }
    }

    /// <summary>
    /// One-shot flag consumed on activation. It only permits the like dialog, as a fallback, when
    /// no weapon sample results.
    /// </summary>
    public static bool ShowLikeAd = false;

    /// <summary>
    /// Per-instance guard, so the boomstick sample is forced at most once in mission set 3.
    /// </summary>
    bool BoomStickSampled;

    public static void Show(Action closeAction = null)
    {
        CabinHUD window = WindowBase.GetWindow("CabinHUD") as CabinHUD;
        if (window)
        {
            window.ShowWindow(closeAction);
        }
    }

    public static void Hide()
    {
        WindowBase window = WindowBase.GetWindow("CabinHUD");
        if (window)
        {
            window.HideWindow();
        }
    }

    protected override void Update()
    {
        base.Update();

        // Debug key: O opens the special offer for a random one of three weapon ids. Integer Range
        // excludes its upper bound, so the index is 0 to 2.
        if (Input.GetKeyDown(KeyCode.O)) {
            string[] ids = {"WP_REVOLVER", "WP_BOOMSTICK", "WP_CHAINSAW"};
            SpecialOfferDialog.Show(ids[UnityEngine.Random.Range(0, ids.Length)]);
        }
    }

    protected override void Start()
    {
        // When the account isn't ready yet, the totem update waits for the OnReady event.
        if (GameAccount.Available) {
            showWitchTotem();
        } else {
            GameAccount.OnReady += () => {
                showWitchTotem();
            };
        }
    }

    protected override void onActivate()
    {
        Player player = eventHandler.GetComponent<Player>();
        player.EnableRaycaster();

       
        // Cabin ad
        bool cabinAd = false;
        if (ShowAd) {
            // The flag is cleared before the attempt, so one request triggers at most one
            // interstitial try.
            ShowAd = false;
            cabinAd = AdManager.ShowInterstitialBeforeCabin();
        }

        // Like ad
        bool tryLikeAd = false;

        if (ShowLikeAd)
        {
            tryLikeAd = true;
            ShowLikeAd = false;
        }

        // The video button is visible only if a reward video is available at this moment.
        VideoButton.SetActive(AdManager.HasRewardVideo());

        Tutorials.Hide();
        
        // All buttons are enabled first, so each tutorial below starts from the full set and
        // disables everything except its target.
        EnableAllButtons();

        
        // Steps guarded by !Tutorials.Active() are skipped while a tutorial is already active.
        // NailgunTutorial4 and BoostTutorial3/4 have no such guard.
        if (!Tutorials.Active() && Tutorials.RunTutorial())
        {   
            DisableAllButtonsButRun();
            Tutorials.ShowRunTutorial();
        }

        if (!Tutorials.Active() && Tutorials.NailgunTutorial1()) {
            DisableAllButtonsButStore();
            Tutorials.ShowNailgunTutorial1();
        }

        if (Tutorials.NailgunTutorial4()) {
            DisableAllButtonsButNailGun();
            Tutorials.ShowNailgunTutorial4();
        }

        if (!Tutorials.Active() && Tutorials.BoostTutorial1()) {
            DisableAllButtonsButWitchTotem();
            Tutorials.ShowBoostTutorial1();
        }

        if (Tutorials.BoostTutorial3()) {
            Tutorials.ShowBoostTutorial3();
        }

        if (Tutorials.BoostTutorial4()) {
            Tutorials.ShowBoostTutorial4();
        }

        if (!Tutorials.Active() && Tutorials.SpellPieceTutorial()) {
            Tutorials.ShowSpellPieceTutorial();
        }

        // When a mission reward is waiting, the open book shows with its sound playing; otherwise
        // the closed book shows and the sound is stopped.
        if (MissionManager.RewardAvailable) {
            SpellBookButtonOpen.SetActive(true);
            SpellBookButtonClosed.SetActive(false);
            SpellBookButtonOpen.GetComponent<AudioSource>().Play();
        } else {
            SpellBookButtonOpen.GetComponent<AudioSource>().Stop();
            SpellBookButtonOpen.SetActive(false);
            SpellBookButtonClosed.SetActive(true);
        }

        //Show Daily Reward, offer, or sampled button
        if (!Tutorials.Active() && !cabinAd) {
            vp_Timer.In(1f, () => {
                // Make sure this window is still shown and not hidden offscreen
                if (IsTopLevelWindow() && !this.Cabin.DoorClicked) {
                    // Daily reward
                    if (GameData.HasDailyReward) {
                        // The raycaster is off so cabin objects can't be clicked behind the
                        // dialog. The callback restores it whatever the result.
                        GameManager.PlayerLocator.GetComponent<Player>().DisableRaycaster();
                        GameData.DailyReward((bool result) => {
                            GameManager.PlayerLocator.GetComponent<Player>().EnableRaycaster();
                        });
                    } else if (GameData.OfferedWeapon != null) {
                        GameManager.PlayerLocator.GetComponent<Player>().DisableRaycaster();
                        SpecialOfferDialog.Show(GameData.OfferedWeapon.Id, () => {
                            // The offer is cleared when its dialog closes, so it is shown only
                            // once.
                            GameData.OfferedWeapon = null;
                            GameManager.PlayerLocator.GetComponent<Player>().EnableRaycaster();
                        });
                    } else {
                        // Check to see if we need to force a user to sample the boomstick in mission set 3
                        string force = null;
                        // Example: in mission set 3, the first eligible activation passes
                        // WP_BOOMSTICK. Later activations pass null and leave the choice to
                        // SampleWeapon.
                        if (MissionManager.CurrentMissionSet == 3 && !BoomStickSampled) {
                            BoomStickSampled = true;
                            force = "WP_BOOMSTICK";
                        }


                        // Sampled weapon
                        GameManager.PlayerLocator.GetComponent<Player>().DisableRaycaster();
                        GameData.SampleWeapon((bool result) => {
                            // true means a weapon was sampled: its string id is mapped to a
                            // numeric id, and the player is asked to switch to that weapon.
                            if (result) {
                                GameManager.PlayerLocator.GetComponent<Player>().EnableRaycaster();
                                int sampledWeaponId = GameData.WeaponIdFromString(GameData.SampledWeapon.Id);
                                eventHandler.SetWeapon.TryStart(sampledWeaponId);
                            } else if (!GameSettings.LikeClicked && tryLikeAd && GameData.EnableLikeAds && UnityEngine.Random.value <= GameSettings.LikeAdChance) {
                                LikeDialog.Show(() => {
                                    GameManager.PlayerLocator.GetComponent<Player>().EnableRaycaster();
                                });
                            } else {
                                GameManager.PlayerLocator.GetComponent<Player>().EnableRaycaster();
                            }
                        }, force);
                    }
                }
            });
        }
        // The totem is rechecked on every activation, since charms may have been unlocked while
        // this HUD was inactive.
        showWitchTotem();
        // Update nailgun/shotgun on cabin
        cabin.CheckWeapon();
    }

    protected override void onDeactivate()
    {
        // The book sound is stopped and both book icons are hidden while the HUD is inactive.
        if (SpellBookButtonOpen.GetComponent<AudioSource>().isPlaying) {
            SpellBookButtonOpen.GetComponent<AudioSource>().Stop();
        }

        SpellBookButtonOpen.SetActive(false);
        SpellBookButtonClosed.SetActive(false);
    }

    protected override void onCancelWindow()
    {
        // Back or cancel on the cabin HUD quits the application.
        Application.Quit();
    }

    public void OnVideo() {
        Tutorials.Hide();

        AdManager.ShowRewardVideo();
    }

    public void OnSpellBook()
    {
        Cabin.StopSound();
        Tutorials.Hide();
        SpellBook.Show(false, () => {
            Cabin.StartSound();
        });
    }

    public void OnSettings()
    {
        Cabin.StopSound();
        Tutorials.Hide();

        Menu.ShowSettingsMenu(() => {
            Cabin.StartSound();
        });
    }

    public void OnShop()
    {
        Cabin.StopSound();
        Tutorials.Hide();

        // During the first nailgun tutorial, the shop opens on the nailgun instead of its default
        // page.
        if (Tutorials.NailgunTutorial1()) {
            ShopWindow.ShowNailgun(() => {
                Cabin.StartSound();
            });
        } else {
            ShopWindow.Show(() => {
                Cabin.StartSound();
            });
        }
    }

    public void OnWitchTotemLuckyCharmClick(string id) {
        float firstCharmPercentage = 0f;
        int handPosition = 0;

        // Maps the charm id to ShowLuckyCharms' first argument and to a tutorial hand slot; for
        // example, LC_RABBITS_FOOT gives 1 and slot 1. Unknown ids keep 0 and slot 0.
        switch (id) {
            case "LC_HEALTH_PACKS":
                firstCharmPercentage = 0.5f;
                handPosition = 0;
                break;
            case "LC_DEADITE_OFF":
                firstCharmPercentage = 1;
                handPosition = 0;
                break;
            case "LC_RABBITS_FOOT":
                firstCharmPercentage = 1;
                handPosition = 1;
                break;
            case "LC_F-BOMB":
                firstCharmPercentage = 1;
                handPosition = 2;
                break;
        }

        bool showHand = true;
        // During the second boost tutorial, the tutorial overlay takes the hand slot and the
        // shop's own hand is suppressed. The tutorial step is shown after the shop opens.
        if (Tutorials.BoostTutorial2()) {
            BoostShopTutorial.HandPosition = handPosition;
            showHand = false;
        }

        Tutorials.Hide();

        ShopWindow.ShowLuckyCharms(firstCharmPercentage, showHand, null);

        if (!showHand) {
            Tutorials.ShowBoostTutorial2();
        }
    }

    public void DisableAllButtonsButRun()
    {
        disableAllButtonsBut("DoorTrigger");
    }

    public void DisableAllButtonsButSpellBook() 
    {
        disableAllButtonsBut("SpellBookClosed", "SpellBookOpen");
    }

    public void DisableAllButtonsButStore()
    {
        disableAllButtonsBut("StoreSign");
    }

    public void DisableAllButtonsButNailGun()
    {
        disableAllButtonsBut("Nailgun");
    }

    public void DisableAllButtonsButWitchTotem() {
        // The witch totem consists of three charm buttons, so all three names stay enabled.
        disableAllButtonsBut("FBomb", "RabbitsFoot", "DeaditeOff");
    }

    public void EnableAllButtons()
    {
        Cabin.EnableAllButtons();

        foreach(Button b in Buttons)
        {
            b.interactable = true;
        }
    }

    /// <summary>
    /// Names are matched against each HUD button's GameObject name, and the Cabin applies the same
    /// list to its own objects. Passing no names disables every button.
    /// </summary>
    public void disableAllButtonsBut(params string[] names)
    {
        Cabin.DisableAllButtonsBut(names);

        foreach(Button b in Buttons)
        {
            if (names.Contains(b.name))
            {
                b.interactable = true;
            }
            else
            {
                b.interactable = false;
            }
        }
    }

    private void showWitchTotem() {
        bool showTotem = false;

        // The totem shows if at least one lucky charm resolves to an item that is unlocked. Ids
        // with no item are ignored.
        foreach (string id in GameData.LuckyCharms) {
            Item item = GameData.GetItem(id);
            if (item != null && !item.Locked) {
                showTotem = true;
                break;
            }
        }

        WitchTotem.gameObject.SetActive(showTotem);
    }
}
