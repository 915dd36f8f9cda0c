// Stand-in for the ad network: a video, when ready, is played and watched at once.
using System;
using UnityEngine;

public static class AdManager
{
    /// <summary>Setting of the stand-in: whether the network has a video ready.</summary>
    public static bool VideoReady = true;

    public static bool HasRewardVideo() => VideoReady;

    public static bool HasPaymentVideo() => VideoReady;

    public static bool HasSamplingVideo() => VideoReady;

    public static void ShowRewardVideo()
    {
        Debug.Log("Ad: reward video");
    }

    public static void PurchaseWithAd(string id, Action<bool> callback)
    {
        Debug.Log("Ad: payment video for " + id);
        callback(VideoReady);
    }

    public static void SampleWithAd(string id, Action<bool> callback)
    {
        Debug.Log("Ad: sampling video for " + id);
        callback(VideoReady);
    }

    public static bool ShowInterstitialBeforeCabin()
    {
        Debug.Log("Ad: interstitial before cabin");
        return VideoReady;
    }
}
