/*
 * Tracks which tutorial overlay is on screen and which are done, through one scene object found on
 * first use and cached. Each predicate, such as RunTutorial or BoostTutorial3, tells callers
 * whether a tutorial should run, mostly by checking the done list, and each Show method activates
 * the child overlay of that name. HideTemporarily parks the shown overlay so that ShowIfHidden can
 * bring it back, while Hide marks whichever overlay is shown or parked as done. The boost
 * tutorials form a chain: the third needs the second done, and the fourth needs the third.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The tutorial overlay: one child overlay per tutorial, named after it. One shows at a time. A
/// tutorial is done once Hide() hides it after it was shown.
/// </summary>
public class Tutorials : MonoBehaviour
{
    /// <summary>
    /// This holds the cached search result; get searches again while it is null, which in Unity
    /// includes a destroyed object.
    /// </summary>
    private static Tutorials instance;

    private readonly List<string> done = new List<string>();
    private GameObject shown;
    private GameObject hiddenTemporarily;

    private static Tutorials get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<Tutorials>();
        }
        return instance;
    }

    public static bool Active()
    {
        return get().shown != null;
    }

    public static void Hide()
    {
        Tutorials t = get();
        // A parked overlay counts too, so hiding while a tutorial is hidden temporarily still
        // marks it done.
        GameObject overlay = t.shown != null ? t.shown : t.hiddenTemporarily;
        if (overlay != null)
        {
            overlay.SetActive(false);
            t.done.Add(overlay.name);
        }
        t.shown = null;
        t.hiddenTemporarily = null;
    }

    public static void HideTemporarily()
    {
        Tutorials t = get();
        if (t.shown != null)
        {
            t.shown.SetActive(false);
            t.hiddenTemporarily = t.shown;
            t.shown = null;
        }
    }

    public static void ShowIfHidden()
    {
        Tutorials t = get();
        if (t.hiddenTemporarily != null)
        {
            // show clears the parked reference and turns the overlay back on by name; the round
            // trip doesn't mark it done.
            show(t.hiddenTemporarily.name);
        }
    }

    public static bool RunTutorial()
    {
        return !isDone("RunTutorial");
    }

    public static void ShowRunTutorial()
    {
        show("RunTutorial");
    }

    /// <summary>
    /// Holds while the nailgun is locked and affordable.
    /// </summary>
    public static bool NailgunTutorial1()
    {
        Item nailgun = GameData.GetItem("WP_NAILGUN");
        int blood, tokens;
        // Unlike the others, this ignores the done list: it holds until the nailgun is unlocked or
        // stops being affordable.
        return nailgun.Locked && GameData.CanAfford(nailgun.Price, out blood, out tokens);
    }

    public static void ShowNailgunTutorial1()
    {
        show("NailgunTutorial1");
    }

    public static bool NailgunTutorial4()
    {
        return !isDone("NailgunTutorial4") && !GameData.GetItem("WP_NAILGUN").Locked;
    }

    public static void ShowNailgunTutorial4()
    {
        show("NailgunTutorial4");
    }

    public static bool BoostTutorial1()
    {
        return !isDone("BoostTutorial1") && GameData.LuckyCharms.Any(id => !GameData.GetItem(id).Locked);
    }

    public static void ShowBoostTutorial1()
    {
        show("BoostTutorial1");
    }

    /// <summary>
    /// The shop step: holds while the first boost tutorial is showing.
    /// </summary>
    public static bool BoostTutorial2()
    {
        GameObject shown = get().shown;
        // This reads the live overlay rather than the done list, so it holds only between showing
        // BoostTutorial1 and hiding it.
        return shown != null && shown.name == "BoostTutorial1";
    }

    public static void ShowBoostTutorial2()
    {
        show("BoostTutorial2");
    }

    public static bool BoostTutorial3()
    {
        return !isDone("BoostTutorial3") && isDone("BoostTutorial2");
    }

    public static void ShowBoostTutorial3()
    {
        show("BoostTutorial3");
    }

    public static bool BoostTutorial4()
    {
        return !isDone("BoostTutorial4") && isDone("BoostTutorial3");
    }

    public static void ShowBoostTutorial4()
    {
        show("BoostTutorial4");
    }

    public static bool SpellPieceTutorial()
    {
        return !isDone("SpellPieceTutorial") && MissionManager.CurrentSet.Set >= GameSettings.SpellEnabledMission;
    }

    public static void ShowSpellPieceTutorial()
    {
        show("SpellPieceTutorial");
    }

    private static bool isDone(string tutorial)
    {
        return get().done.Contains(tutorial);
    }

    /// <summary>
    /// Replaces the overlay shown, which is not done by that.
    /// </summary>
    private static void show(string tutorial)
    {
        Tutorials t = get();
        if (t.shown != null)
        {
            t.shown.SetActive(false);
        }
        // Once another tutorial is shown, a later ShowIfHidden does nothing.
        t.hiddenTemporarily = null;

        foreach (Transform child in t.transform)
        {
            // If no child has that name, shown keeps its old value: the previous overlay, now off,
            // or null.
            if (child.name == tutorial)
            {
                t.shown = child.gameObject;
                t.shown.SetActive(true);
            }
        }
    }
}
