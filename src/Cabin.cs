using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub's room in the running mode: its clickable objects, its ambience and the weapon props.
/// </summary>
public class Cabin : MonoBehaviour
{
    public Button[] Buttons;
    public AudioSource Ambience;
    public GameObject Nailgun;
    public GameObject Boomstick;

    public bool DoorClicked;

    public void OnDoorClicked()
    {
        DoorClicked = true;
        Tutorials.Hide();
        GameLoop.ExecuteCommand(GameCommand.StartGame);
    }

    /// <summary>
    /// The nailgun prop ends the tutorial that points at it and opens the shop on the nailgun.
    /// </summary>
    public void OnNailgunClicked()
    {
        StopSound();
        Tutorials.Hide();
        ShopWindow.ShowNailgun(StartSound);
    }

    public void StopSound()
    {
        Ambience.Stop();
    }

    public void StartSound()
    {
        Ambience.Play();
    }

    public void EnableAllButtons()
    {
        foreach (Button b in Buttons)
        {
            b.interactable = true;
        }
    }

    /// <summary>
    /// Names must match button GameObject names exactly.
    /// </summary>
    public void DisableAllButtonsBut(params string[] names)
    {
        foreach (Button b in Buttons)
        {
            b.interactable = names.Contains(b.name);
        }
    }

    public void CheckWeapon()
    {
        Nailgun.SetActive(!GameData.GetItem("WP_NAILGUN").Locked);
        Boomstick.SetActive(!GameData.GetItem("WP_BOOMSTICK").Locked);
    }
}
