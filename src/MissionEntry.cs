/*
 * Fills one mission's row on the board and handles its two buttons. Skip and rate each send a
 * transaction marking the mission's objective complete, skip paying the skip price and rate paying
 * nothing. A successful transaction refreshes the enclosing MissionPages. MarkAsCompleteIn shows
 * the complete mark and plays a clip after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission on the board, with its skip price and, for a Rate mission, its rate button.
/// </summary>
public class MissionEntry : MonoBehaviour
{
    public Text Text;
    public Image Icon;
    public SkipCost Skip;
    public GameObject RateButton;
    public GameObject CompleteMark;
    public AudioSource Audio;

    private Mission mission;

    void Awake()
    {
        // Listeners are added once here, so Populate can be called again with another mission
        // without stacking handlers.
        Skip.GetComponent<Button>().onClick.AddListener(OnSkip);
        RateButton.GetComponent<Button>().onClick.AddListener(OnRate);
    }

    /// <summary>
    /// The text is the term "Missions/&lt;variable&gt;" for a Passed mission, else
    /// "Missions/&lt;type&gt;", with the target filled in.
    /// </summary>
    public void Populate(Mission mission)
    {
        this.mission = mission;
        string key = mission.Type == MissionType.Passed ? mission.Variable.Type.ToString() : mission.Type.ToString();
        Text.text = string.Format(Translate.Text("Missions/" + key), mission.Variable.Value);
        Icon.sprite = SpellBook.GetMissionSprite(mission);

        // An accomplished mission has nothing left to skip, so the cost is populated with no
        // price.
        Skip.Populate(mission.Accomplished ? null : mission.SkipPrice);
        RateButton.SetActive(!mission.Accomplished && mission.Variable.Type == VariableType.Rate);
        CompleteMark.SetActive(false);
    }

    public void MarkAsCompleteIn(float delay, AudioClip clip)
    {
        vp_Timer.In(delay, () =>
        {
            // The timer can fire after the entry is destroyed; Unity's null check on this keeps
            // the callback off destroyed components.
            if (this)
            {
                CompleteMark.SetActive(true);
                if (clip)
                {
                    Audio.clip = clip;
                    Audio.Play();
                }
            }
        });
    }

    public void OnSkip()
    {
        GameTransaction transaction = new GameTransaction(mission.SkipPrice);
        transaction.ObjectiveCompleteStatus(mission.Set, mission.Objective, true);
        transaction.Execute(false, refresh);
    }

    public void OnRate()
    {
        GameTransaction transaction = new GameTransaction();
        transaction.ObjectiveCompleteStatus(mission.Set, mission.Objective, true);
        transaction.Execute(false, refresh);
    }

    private void refresh(bool success)
    {
        // Failed transactions and entries outside a MissionPages leave the board as it is.
        MissionPages pages = GetComponentInParent<MissionPages>();
        if (success && pages)
        {
            pages.Refresh();
        }
    }
}
