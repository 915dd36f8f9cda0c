/*
 * Rebuilds a mission list: Populate destroys the entries it made last time, sets the award button
 * for the given set, then instantiates one entry per mission under EntryRoot. Newly accomplished
 * missions get staggered completion marks, each with its own clip from Achieved. existingEntries
 * keeps the created entries so the next Populate and the button enable/disable methods can reach
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Missionboard : MonoBehaviour
{
    public MissionEntry EntryPrefab;

    public Text Title;

    public GameObject EntryRoot;

    public Button AwardButton;

    /// <summary>
    /// Gameobject that contains this text "Collect x50 Blood"
    /// </summary>
    public GameObject AwardButtonContentReady;

    /// <summary>
    /// Gameobject that contains this text "Complete Mission 1 to collect x50 Blood"
    /// </summary>
    public GameObject AwardButtonContentIncomplete;

    /// <summary>
    /// Null before the first Populate with a set and after a clear; the button methods skip it
    /// then.
    /// </summary>
    private MissionEntry[] existingEntries;
    public AudioClip[] Achieved;

    public void DisableButtons()
    {
        if (existingEntries != null)
        {
            foreach (MissionEntry entry in existingEntries)
            {
                if (entry != null)
                {
                    entry.Skip.GetComponent<Button>().interactable = false;
                    entry.RateButton.GetComponent<Button>().interactable = false;
                }
            }
        }
    }

    public void EnableButtons()
    {
        if (existingEntries != null)
        {
            foreach (MissionEntry entry in existingEntries)
            {
                if (entry != null)
                {
                    entry.Skip.GetComponent<Button>().interactable = true;
                    entry.RateButton.GetComponent<Button>().interactable = true;
                }
            }
        }
    }

    public void Populate(MissionSet missionSet, bool animated = true)
    {
        if (existingEntries != null)
        {
            foreach (MissionEntry entry in existingEntries)
            {
                if (entry != null)
                {
                    Destroy(entry.gameObject);
                }
            }

            existingEntries = null;
        }

        // A null set is treated as incomplete, so the button shows its incomplete content and is
        // not interactable.
        bool complete = missionSet != null ? missionSet.IsComplete : false;

        if (AwardButton != null)
        {
            AwardButton.gameObject.SetActive(true);
            AwardButton.interactable = complete;
            AwardButtonContentReady.SetActive(complete);
            AwardButtonContentIncomplete.SetActive(!complete);

            // Once the reward is collected, the award button is hidden entirely.
            if (missionSet != null && missionSet.RewardCollected)
            {
                AwardButton.gameObject.SetActive(false);
            }
        }

        if (missionSet != null)
        {
            // Grows by 0.75 s per newly animated mission: the first new one is marked at 0.75 s
            // and the second at 1.5 s. Already animated missions use the delay reached so far,
            // which is 0 before any new one.
            float delay = 0.0f;

            int newMission = 0;
            foreach (Mission mission in missionSet.Missions)
            {
                MissionEntry entry = Instantiate(EntryPrefab);
                entry.Populate(mission);
                entry.transform.SetParent(EntryRoot.transform, false);

                if (mission.Accomplished)
                {
                    AudioClip missionAudioClip = null;
                    
                    if(animated && !mission.AnimationPlayed)
                    {
                        // Set here so each mission's completion animates only once across
                        // repopulations.
                        mission.AnimationPlayed = true;

                        delay += .75f;
                        // Achieved needs at least as many clips as missions newly animated in one
                        // call.
                        missionAudioClip = Achieved[newMission];
                        newMission++;
                    }
                    
                    entry.MarkAsCompleteIn(delay, missionAudioClip);
                }
            }

            existingEntries = GetComponentsInChildren<MissionEntry>();
        }
    }
}
