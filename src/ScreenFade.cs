using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen between two colours. Fades run on unscaled time, so a paused game still fades.
/// There is no renderer, so only the fade's timing, audio and callbacks are kept.
/// </summary>
public class ScreenFade : MonoBehaviour
{
    private static ScreenFade instance;

    /// <summary>
    /// onStart runs at once and onFinished after duration seconds; a zero duration finishes at the
    /// next frame. The audio's volume moves to targetVolume over the fade.
    /// </summary>
    public static void StartFade(Color from, Color to, float duration, float delay, Action onFinished, Action onStart, AudioSource audio, float targetVolume)
    {
        if (instance == null)
        {
            instance = FindObjectOfType<ScreenFade>();
        }

        instance.StartCoroutine(instance.fade(duration, delay, onFinished, onStart, audio, targetVolume));
    }

    private IEnumerator fade(float duration, float delay, Action onFinished, Action onStart, AudioSource audio, float targetVolume)
    {
        if (onStart != null)
        {
            onStart();
        }

        float startVolume = audio != null ? audio.volume : 0;
        float elapsed = -delay;

        do
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;

            float t = duration > 0 ? Mathf.Min(1, Mathf.Max(0, elapsed / duration)) : 1;
            if (audio != null)
            {
                audio.volume = startVolume + (targetVolume - startVolume) * t;
            }
        }
        while (elapsed < duration);

        if (onFinished != null)
        {
            onFinished();
        }
    }
}
