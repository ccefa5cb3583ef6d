/*
 * Connects the ad layer to Vungle, mainly for rewarded video and video interstitials. Init waits
 * for a connection. It then starts the SDK with per-platform app ids and subscribes OnFinishedAd
 * to the SDK's ad-finished event. ShowRewardedVideo mutes the AudioListener and records that a
 * rewarded ad is playing. OnFinishedAd uses the rewardedAdPlaying flag to tell which kind of ad
 * ended, and restores the saved volume.
 */
using System;
using UnityEngine;

//! Vungle adapter
public class AdAdapterVungle : IADAdapter
{
    /// <summary>
    /// Set by Init once online. Only the rewarded-video members check it; the interstitial ones do
    /// not.
    /// </summary>
    private bool initied;
    /// <summary>
    /// Volume saved before an ad plays and put back by OnFinishedAd.
    /// </summary>
    private float originalVolume;
    private bool rewardedAdPlaying;
    
    public AdAdapterVungle() : base()
    {
    }

    public override void Init()
    {
        PluginManager.OnConnectionOpened -= new Action(this.Init);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.OnConnectionOpened += new Action(this.Init);
            return;
        }

        adNetwork = eAdNetwork.Vungle;

        initied = true;
        Vungle.init(PlatformData.AndroidAppID, PlatformData.IOSAppID, PlatformData.UWPAppID);
        Vungle.onAdFinishedEvent += new System.Action<AdFinishedEventArgs>(this.OnFinishedAd);
    }

    public override bool HasCachedRewardedVideo()
    {
        if (!initied)
        {
            return false;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return Vungle.isAdvertAvailable();
    }

    //! Play Rewarded Video
    public override bool ShowRewardedVideo()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable || !initied)
        {
            return false;
        }
        // This call repeats both checks above and adds the SDK's availability test.
        if (!HasCachedRewardedVideo())
        {
            return false;
        }

        // Save the volume, then mute. With 0.8 before the ad, the volume is 0 while it plays and
        // 0.8 again after OnFinishedAd.
        originalVolume = AudioListener.volume;
        AudioListener.volume = 0;

        rewardedAdPlaying = true;
        // The first argument is true on this rewarded path and false on the interstitial path
        // below.
        Vungle.playAd(true, "user-tag", 6);

        return true;
    }

    public override bool CacheRewardedVideo()
    {
        return base.CacheRewardedVideo();
    }

    public override bool IsOfferwallAvailable()
    {
        return false;
    }
    
    /// <summary>
    /// Unlike HasCachedRewardedVideo, this does not depend on init or connectivity.
    /// </summary>
    public override bool HasCachedVideoInterstitial()
    {
        return Vungle.isAdvertAvailable();
    }

    public override bool HasCachedVideoInterstitial(string placement)
    {
        return Vungle.isAdvertAvailable();
    }

	public override bool CacheMoregames()
	{
		return false;
	}

    public override bool ShowVideoInterstitial()
    {
        // The volume is saved but left unmuted here. Clearing rewardedAdPlaying means OnFinishedAd
        // grants nothing for this ad.
        if (Vungle.isAdvertAvailable())
        {
            originalVolume = AudioListener.volume;
            rewardedAdPlaying = false;
            Vungle.playAd(false, "user-tag", 6);
            return true;
        }
        // With no ad available, this calls the base CacheVideoInterstitial, since this class does
        // not override it, and returns false.
        CacheVideoInterstitial();
        return false;
    }

    public override bool ShowVideoInterstitial(string placement)
    {
        // The placement argument is ignored.
        return ShowVideoInterstitial();
    }

    public override bool ShowMoregames() {
        return false;
    }

    //! Called on video end
    private void OnFinishedAd(AdFinishedEventArgs args)
    {
        if (args == null)
        {
            return;
        }

        // Restored for every finished ad, rewarded or not, to the value saved when it started.
        AudioListener.volume = originalVolume;

        // Only a completed rewarded view raises OnVideoFinished and grants 1 currency unit. Each delegate
        // is null-checked because no listener may be attached.
        if (args.IsCompletedView && rewardedAdPlaying)
        {
            if (PluginManager.ads.OnVideoFinished != null)
            {
                PluginManager.ads.OnVideoFinished();
            }
            if (PluginManager.ads.OnVirtualCurrencyEarned != null)
            {
                PluginManager.ads.OnVirtualCurrencyEarned(1);
            }
        }
    }
}
