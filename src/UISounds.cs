/*
 * Plays the back sound on a UISounds found in the scene, and does nothing when there is none.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
    public AudioSource BackSound;

    public static void Back()
    {
        UISounds sounds = FindObjectOfType<UISounds>();
        if (sounds)
        {
            sounds.BackSound.Play();
        }
    }
}
