using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen between two colours. Fades run on unscaled time, so a paused game still fades.
/// </summary>
public class ScreenFade : MonoBehaviour
{
    public Color CurrentColor;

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

        instance.StartCoroutine(instance.fade(from, to, duration, delay, onFinished, onStart, audio, targetVolume));
    }

    private IEnumerator fade(Color from, Color to, float duration, float delay, Action onFinished, Action onStart, AudioSource audio, float targetVolume)
    {
        if (onStart != null)
        {
            onStart();
        }

        CurrentColor = from;
        float startVolume = audio != null ? audio.volume : 0;
        float elapsed = -delay;

        do
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;

            float t = duration > 0 ? Mathf.Min(1, Mathf.Max(0, elapsed / duration)) : 1;
            CurrentColor = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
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
