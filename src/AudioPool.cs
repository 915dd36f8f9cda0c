/*
 * Pauses or resumes each AudioSource that FindObjectsOfType finds, so scene sound stops and
 * continues together.
 */
using UnityEngine;

public static class AudioPool
{
    public static void Pause()
    {
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
        {
            source.Pause();
        }
    }

    public static void Unpause()
    {
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
        {
            source.UnPause();
        }
    }
}
