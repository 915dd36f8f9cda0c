// Stand-in for the ad network: every video is played and watched at once.
using System;
using UnityEngine;

public static class AdManager
{
    /// <summary>Setting of the stand-in: whether the network has a video ready.</summary>
    public static bool VideoReady = true;

    public static bool HasRewardVideo()
    {
        return VideoReady;
    }

    public static bool HasPaymentVideo()
    {
        return VideoReady;
    }

    public static bool HasSamplingVideo()
    {
        return VideoReady;
    }

    public static void ShowRewardVideo()
    {
        Debug.Log("Ad: reward video");
    }

    /// <summary>Plays a video that pays for the product; the callback gets whether it was watched.</summary>
    public static void PurchaseWithAd(string id, Action<bool> callback)
    {
        Debug.Log("Ad: payment video for " + id);
        callback(VideoReady);
    }

    /// <summary>Plays a video that lends the product for a trial; the callback gets whether it was watched.</summary>
    public static void SampleWithAd(string id, Action<bool> callback)
    {
        Debug.Log("Ad: sampling video for " + id);
        callback(VideoReady);
    }

    /// <summary>Shows an interstitial; true if one was shown.</summary>
    public static bool ShowInterstitialBeforeCabin()
    {
        Debug.Log("Ad: interstitial before cabin");
        return VideoReady;
    }
}
