/*
 * A window holding the mission and achievement panels, reached through static Show and Hide that
 * look it up by the name SpellBook. Awake copies the inspector sprites into static fields so
 * GetMissionSprite and other components such as SkipCost can read them without a reference. These
 * statics stay null until a SpellBook has awoken. Leaving goes through onBackButton, which enters
 * the cabin or hides the window according to the flag given to Show. Each activation plays the
 * next narration clip in turn.
 */
using UnityEngine;
using I2.Loc;

public class SpellBook : WindowBase
{
    public GameObject Missions;
    public GameObject Achievements;

    public Sprite BloodSprite;

    public Sprite TokenSprite;

    public Sprite AdSprite;

    public Sprite RunSprite;

    public Sprite CollectBloodSprite;

    public Sprite ReviveSprite;

    public Sprite WeaponSprite;

    public Sprite KillsSprite;

    public Sprite SpellSprite;

    public Sprite UpgradeSprite;

    public Sprite GenericSprite;


    public UnityEngine.UI.Button ScoresButton;

    public AudioClip[] Narration;

    public static Sprite bloodSprite;

    public static Sprite tokenSprite;

    public static Sprite adSprite;

    public static Sprite runSprite;

    public static Sprite collectBloodSprite;

    public static Sprite reviveSprite;

    public static Sprite weaponSprite;

    public static Sprite killsSprite;

    public static Sprite spellSprite;

    public static Sprite upgradeSprite;

    public static Sprite genericSprite;


    /// <summary>
    /// Set on every Show; onBackButton reads it to choose between entering the cabin and hiding.
    /// </summary>
    public bool cabinAfterwards;

    public GameObject DebugSkipButton;

    protected override void Awake()
    {
        bloodSprite = BloodSprite;
        tokenSprite = TokenSprite;
        adSprite = AdSprite;
        runSprite = RunSprite;
        collectBloodSprite = CollectBloodSprite;
        reviveSprite = ReviveSprite;
        weaponSprite = WeaponSprite;
        killsSprite = KillsSprite;
        spellSprite = SpellSprite;
        upgradeSprite = UpgradeSprite;
        genericSprite = GenericSprite;

        // The statics are filled before the base window setup runs.
        base.Awake();
    }

    public static void Show(bool cabinAfterwards, System.Action closeAction = null)
    {
        // If no window has that name, or it is not a SpellBook, the cast gives null and nothing
        // happens.
        SpellBook book = GetWindow("SpellBook") as SpellBook;

        if (book)
        {
            book.cabinAfterwards = cabinAfterwards;
            book.ShowWindow(closeAction);
        }
    }

    public static void Hide()
    {
        WindowBase window = GetWindow("SpellBook");
        if (window)
        {
            window.HideWindow();
        }
    }

    /// <summary>
    /// Cancelling does the same as Continue on the mission page: it starts the current mission,
    /// then leaves.
    /// </summary>
    protected override void onCancelWindow()
    {
        MissionManager.ActivateCurrentMission();
        onBackButton();
    }

    public void DisableButtons()
    {
        ScoresButton.interactable = false;
    }

    public void EnableButtons()
    {
        // Scores opens only from set index 2 on, the third set; indices 0 and 1 keep it disabled.
        ScoresButton.interactable = MissionManager.CurrentMissionSet > 1;
    }

    public void onBackButton()
    {
        UISounds.Back();

        if (cabinAfterwards)
        {
            GameLoop.ExecuteCommand(GameCommand.EnterCabin);
        }
        else
        {
            HideWindow();
        }
    }

    protected override void onShow()
    {
        ScoresButton.interactable = MissionManager.CurrentMissionSet > 1;

        if (DebugSkipButton != null)
        {
            DebugSkipButton.SetActive(GameSettings.DebugMode);
        }

    }

    /// <param name="success"></param>
    protected override void onHide(bool success)
    {
        // Set on every hide, whatever the value of success.
        CabinHUD.ShowLikeAd = true;
    }

    private int currentNarration = 0;

    /// <summary>
    /// Rotates through Narration: with 3 clips, successive activations play 0, 1, 2, 0, each after
    /// 4 s. Narration must not be empty, and the source is re-enabled because onDeactivate turns it
    /// off.
    /// </summary>
    protected override void onActivate()
    {
        AudioSource asource = GetComponent<AudioSource>();
        asource.enabled = true;

        asource.clip = Narration[currentNarration];
        asource.PlayDelayed(4.0f);

        currentNarration++;
        if (currentNarration >= Narration.Length)
        {
            currentNarration = 0;
        }
    }

    protected override void onDeactivate()
    {
        AudioSource asource = GetComponent<AudioSource>();
        asource.enabled = false;
    }

    public void OnScoresClicked()
    {
        // Switches the visible panel; only one of the two is active afterwards.
        Missions.SetActive(false);
        Achievements.SetActive(true);
    }

    public void OnMissionsClicked()
    {
        Achievements.SetActive(false);
        Missions.SetActive(true);
    }

    /// <summary>
    /// Picks an icon by mission type, and for Passed missions by the tracked variable. Charm
    /// variables share the weapon icon; any type or variable not listed gets null.
    /// </summary>
    public static Sprite GetMissionSprite(Mission mission)
    {
        Sprite sprite = null;

        switch (mission.Type)
        {
            case MissionType.Always:
                sprite = genericSprite;
                break;

            case MissionType.Never:
                sprite = genericSprite;
                break;

            case MissionType.Passed:
                switch (mission.Variable.Type)
                {
                    case VariableType.MissionDistance:
                    case VariableType.MissionTime:
                    case VariableType.Distance:
                    case VariableType.Time:
                        sprite = runSprite;
                        break;

                    case VariableType.Blood:
                        sprite = collectBloodSprite;
                        break;

                    case VariableType.SpellPickups:
                    case VariableType.HealthPickups:
                    case VariableType.Rate:
                        sprite = spellSprite;
                        break;

                    case VariableType.WeaponPickups:
                    case VariableType.AmmoPickups:
                    case VariableType.WeaponPickupTypes:
                    case VariableType.AmmoPickupTypes:
                        sprite = weaponSprite;
                        break;

                    case VariableType.Revives:
                    case VariableType.Damage:
                        sprite = reviveSprite;
                        break;

                    case VariableType.Charms:
                    case VariableType.CharmTypes:
                        sprite = weaponSprite;
                        break;

                    case VariableType.MissionDeadites:
                    case VariableType.Deadites:
                    case VariableType.MissionBruteDeadites:
                    case VariableType.BruteDeadites:
                    case VariableType.WitchKills:
                        sprite = killsSprite;
                        break;
                }
                break;

            case MissionType.UpgradeLevel:
                sprite = upgradeSprite;
                break;
        }

        return sprite;
    }



}
