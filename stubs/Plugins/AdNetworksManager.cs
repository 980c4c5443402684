// A stand-in for the ad service, written for this project: no ads are shown. A rewarded video is
// always loaded and reports a completed view at once; an interstitial is only logged.
using System;
using UnityEngine;

public class AdNetworksManager
{
    private static AdNetworksManager _instance;

    /// <summary>
    /// Created on first use.
    /// </summary>
    public static AdNetworksManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdNetworksManager();
            }
            return _instance;
        }
    }

    public bool RewardedVideoLoaded()
    {
        return true;
    }

    public void ShowRewardedVideo(Action<bool> onDone)
    {
        onDone(true);
    }

    public void ShowInterstitial()
    {
        Debug.Log("Interstitial shown");
    }
}
