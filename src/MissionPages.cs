/*
 * Pages through MissionManager's mission sets, plus a trailing coming-soon page while
 * MissionManager.ComingSoon is true, and fills the first child Missionboard with the set being
 * viewed. The showComingSoon flag records whether that extra page is showing, and navigation
 * either flips it or steps the manager's set index. Every navigation or reward path ends in
 * Refresh, which sets panels and the collect button's graphic, then calls updateMissionIndicator
 * and updateNav. The Localise callbacks format Localize.MainTranslation with the current set's
 * totals and blank it on the coming-soon page.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionPages : MonoBehaviour
{
    public GameObject ActiveIfCompleted;

    public GameObject ActiveIfIncomplete;

    public Text MissionIndicator;

    public Text TotalDistance;

    public Text TotalTime;

    public Text TotalKills;

    public Text TotalBruteKills;

    public Text Distance;

    public Text Time;

    public Text Kills;

    public Text BruteKills;

    public GameObject PreviousButton;

    public GameObject NextButton;

    public Button CollectButton;

    public Graphic ContinueButtonText;

    public Graphic CollectButtonText;
    private Missionboard[] missionBoards;
    private SpellBook spellBook;
    public GameObject ComingSoon;

    private AudioSource audioSource;

    void Awake()
    {
        // Passing true includes inactive children; only element 0 is ever used, so at least one
        // Missionboard must sit below this object.
        missionBoards = GetComponentsInChildren<Missionboard>(true);
        spellBook = GetComponentInParent<SpellBook>();

        // Get a reference to the AudioSource component
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Only read when MissionManager.ComingSoon is true; displayComingSoon combines the two.
    /// </summary>
    private bool showComingSoon = true;

    void OnEnable()
    {
        // Enabling while a coming-soon page exists always lands on that page first. Otherwise the
        // flag keeps its old value, which is ignored.
        if (MissionManager.ComingSoon)
        {
            showComingSoon = true;
        }

        Refresh();
    }

    /// <summary>
    /// From the coming-soon page, left only clears the flag, so the set that was current before
    /// reappears without the index changing. Refresh(false) skips completion animations while
    /// paging.
    /// </summary>
    public void ScrollLeft()
    {
        if (MissionManager.ComingSoon && showComingSoon)
        {
            showComingSoon = false;
        }
        else {
            MissionManager.PreviousMissionSet();
        }
        Refresh(false);
    }

    public void ScrollRight()
    {
        // While the coming-soon page exists but is hidden, right opens it from whichever set is
        // showing, without advancing the set index.
        if (MissionManager.ComingSoon && !showComingSoon)
        {
            showComingSoon = true;
        }
        else {
            MissionManager.NextMissionSet();
        }
        Refresh(false);
    }



    /// <summary>
    /// Locks navigation, the board's entry buttons and the SpellBook buttons while a reward is
    /// being gifted; EnableButtons unlocks them again, and updateNav restores Previous and Next.
    /// </summary>
    public void DisableButtons()
    {
        missionBoards[0].DisableButtons();
        CollectButton.interactable = false;
        PreviousButton.GetComponent<Button>().interactable = false;
        NextButton.GetComponent<Button>().interactable = false;

        if (spellBook != null)
        {
            spellBook.DisableButtons();
        }
}

    public void EnableButtons()
    {
        missionBoards[0].EnableButtons();
        CollectButton.interactable = true;
        if (spellBook != null)
        {
            spellBook.EnableButtons();
        }

        updateNav();
    }


    /// <summary>
    /// Last set shown by the set branch of Refresh; the coming-soon branch leaves it unchanged, and
    /// OnCollect reads it.
    /// </summary>
    private MissionSet current;

    /// <summary>
    /// The animated value is passed to Populate, so only newly accomplished missions animate, and
    /// only when this is true (on enable and after collecting).
    /// </summary>
    public void Refresh(bool animated = true)
    {
        if (MissionManager.ComingSoon && showComingSoon)
        {
            // A null set clears the old entries and leaves the award button enabled-state false
            // with its incomplete content.
            missionBoards[0].Populate(null, false);
            ComingSoon.SetActive(true);

            if (ActiveIfCompleted)
            {
                ActiveIfCompleted.SetActive(false);
            }

            if (ActiveIfIncomplete)
            {
                ActiveIfIncomplete.SetActive(true);
            }

            // The collect button tints whichever graphic is its target, so swapping it chooses
            // between the Continue and Collect labels.
            CollectButton.targetGraphic = ContinueButtonText;

        }
        else {
            int index = MissionManager.CurrentMissionSet;
            current = MissionManager.GetMissionSet(index);

            missionBoards[0].Populate(current, animated);
            // A set whose reward is already collected counts as not complete here, so it shows the
            // incomplete panel and the Continue label.
            bool complete = current.IsComplete && !current.RewardCollected;

            if (ActiveIfCompleted)
            {
                ActiveIfCompleted.SetActive(complete);
            }

            if (ActiveIfIncomplete)
            {
                ActiveIfIncomplete.SetActive(!complete);
            }

            if (complete)
            {
                CollectButton.targetGraphic = CollectButtonText;
            }
            else {
                CollectButton.targetGraphic = ContinueButtonText;
            }

            ComingSoon.SetActive(false);
        }

        updateMissionIndicator();
        updateNav();
    }

    /// <summary>
    /// With an uncollected reward on a finished set, it gifts the reward and keeps the page open.
    /// Otherwise it starts the current mission and leaves through the parent SpellBook.
    /// </summary>
    public void OnCollect()
    {
        if (current != null && current.IsComplete && !current.RewardCollected)
        {
            audioSource.Play();                
            DisableButtons();
            // The callback runs whether or not the gift succeeded: buttons come back, the manager
            // reprocesses, and the page redraws.
            GameData.GiftReward(current.Reward, current.Set, (success) =>
            {
                EnableButtons();
                MissionManager.Process(true);

                // GetComponentInParent checks this object before its ancestors.
                GetComponentInParent<MissionPages>().Refresh();
            });
        }
        else {
            MissionManager.ActivateCurrentMission();
            GetComponentInParent<SpellBook>().onBackButton();
        }
    }

    /// <summary>
    /// Debug path: only for the active set with its reward still pending, it builds that set's
    /// reward transaction, marks objectives 1 to 3 complete and redraws if execution succeeds.
    /// </summary>
    public void OnDebugSkip()
    {
        if (MissionManager.CurrentMissionIsActiveMission())
        {
            MissionSet set = MissionManager.CurrentSet;

            if (!set.RewardCollected)
            {
                GameTransaction transaction = GameData.GetRewardTransaction(new Reward[] { set.Reward }, set.Set);

                // Set all the kills...
                transaction.ObjectiveCompleteStatus(set.Set, 1, true);
                transaction.ObjectiveCompleteStatus(set.Set, 2, true);
                transaction.ObjectiveCompleteStatus(set.Set, 3, true);

                transaction.Execute(false, delegate (bool success)
                {
                    if (success)
                    {
                        GetComponentInParent<MissionPages>().Refresh();
                    }
                });
            }
        }
    }

    #region Private functions

    private bool displayComingSoon()
    {
        
        return MissionManager.ComingSoon && showComingSoon;
    }

    private void updateNav()
    {
       
        // With MissionSetCount 5, index 4 is the last set.
        bool lastMission = MissionManager.CurrentMissionSet == (MissionManager.MissionSetCount - 1);

        bool currentIsActive = MissionManager.CurrentMissionIsActiveMission();

        bool disableNext;
        // if next mission would be uncompleted, dont allow movement
        if (MissionManager.ComingSoon && showComingSoon)
        {
            // the coming soon page is the last page, so there is nothing further
            disableNext = true;
        }
        else
        {
            // Example: without a coming-soon page, set 4 of 5 hides Next. With one, set 4 shows
            // Next unless it is the active set outside debug mode, and Next then opens the
            // coming-soon page.
            disableNext = (lastMission && !MissionManager.ComingSoon)
            || (currentIsActive && !GameSettings.DebugMode);
        }

        // Interactable is reset because DisableButtons clears it. From the coming-soon page,
        // Previous goes back to the current set, whichever it is.
        PreviousButton.SetActive(MissionManager.CurrentMissionSet != 0 || displayComingSoon());
        PreviousButton.GetComponent<Button>().interactable = true;

        NextButton.SetActive(!disableNext);
        NextButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Hides all nine stat texts on the coming-soon page. Otherwise it forces each Localize to run
    /// again, which calls the Localise methods below with the current values.
    /// </summary>
    private void updateMissionIndicator()
    {
        MissionIndicator.gameObject.SetActive(!displayComingSoon());
        TotalDistance.gameObject.SetActive(!displayComingSoon());
        TotalTime.gameObject.SetActive(!displayComingSoon());
        TotalKills.gameObject.SetActive(!displayComingSoon());
        TotalBruteKills.gameObject.SetActive(!displayComingSoon());
        Distance.gameObject.SetActive(!displayComingSoon());
        Time.gameObject.SetActive(!displayComingSoon());
        Kills.gameObject.SetActive(!displayComingSoon());
        BruteKills.gameObject.SetActive(!displayComingSoon());

    if (MissionManager.CurrentSet != null && !displayComingSoon())
        {
            MissionIndicator.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            TotalDistance.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            TotalTime.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            TotalKills.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            TotalBruteKills.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            Distance.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            Time.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            Kills.GetComponent<I2.Loc.Localize>().OnLocalize(true);
            BruteKills.GetComponent<I2.Loc.Localize>().OnLocalize(true);
        }
    }

    /// <summary>
    /// Inserts the 1-based set number into {0}, so set index 0 shows as 1. The coming-soon page
    /// gets a single space.
    /// </summary>
    public void LocaliseMissionTitle()
    {
        if (!displayComingSoon()) { 
            Localize.MainTranslation = string.Format(Localize.MainTranslation, MissionManager.CurrentMissionSet + 1);
        }
        else
        {
            Localize.MainTranslation = " ";
        }
    }

    public void LocaliseMissionDistance()
    {
        if (!displayComingSoon()) { 
                Localize.MainTranslation = string.Format(Localize.MainTranslation, MissionManager.CurrentSet.TotalDistance);
        }
        else
        {
            Localize.MainTranslation = " ";
        }
    }

    public void LocaliseMissionTime()
    {
        if (!displayComingSoon())
        {
            // Seconds become a time of day after midnight so DateTime formatting can be used.
            // "m:ss" shows minutes and seconds only: 125 s gives 2:05, and 3725 s also gives 2:05
            // because the hour is dropped.
            TimeSpan ts = TimeSpan.FromSeconds(MissionManager.CurrentSet.TotalTime);
            DateTime dt = DateTime.Now.Date.Add(ts);

            string displayTime = dt.ToString("m:ss");
            
            Localize.MainTranslation = string.Format(Localize.MainTranslation, displayTime);

        }
        else
        {
            Localize.MainTranslation = " ";
        }
    }

    public void LocaliseMissionKills()
    {
        if (!displayComingSoon())
        {
            Localize.MainTranslation = string.Format(Localize.MainTranslation, MissionManager.CurrentSet.TotalKills);
        }
        else
        {
            Localize.MainTranslation = " ";
        }
    }

    public void LocaliseMissionBruteKills()
    {
        if (!displayComingSoon())
        {
            Localize.MainTranslation = string.Format(Localize.MainTranslation, MissionManager.CurrentSet.TotalBruteKills);
        }
        else
        {
            Localize.MainTranslation = " ";
        }
    }
    #endregion
}
