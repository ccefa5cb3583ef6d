/*
 * Connects the game's ad layer to Unity Ads, using three placement ids: static interstitial, video
 * interstitial and rewarded video. Init must succeed before anything else works, and Init waits
 * for a connection. Until the inited flag is set, every show, has-cached and cache method returns
 * false, and so does each one while the device is offline. When Init runs offline, it registers
 * itself on PluginManager.OnConnectionOpened and tries again on reconnect. The string-taking
 * overloads and the more-games and offerwall members report false or do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdAdapterUnityAds : IADAdapter
{
    /// <summary>
    /// Set only once Init gets past the connectivity check. It gates every other member and makes
    /// later Init calls return at once.
    /// </summary>
    private bool inited;

    public AdAdapterUnityAds() : base()
    {
    }

    public override void Init()
    {
        if (this.inited)
        {
            return;
        }
        // Removing first keeps at most one copy of Init on the event, so a run started by
        // reconnecting does not stay attached. Removing a delegate that is not attached changes
        // nothing.
        PluginManager.OnConnectionOpened -= new Action(this.Init);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline: Init retries when the connection opens. inited stays false, so show and
            // cache calls keep returning false meanwhile.
            PluginManager.OnConnectionOpened += new Action(this.Init);
            return;
        }
        // On an unsupported platform Initialize is skipped, but the adapter is still marked inited
        // below, so later calls go on to reach Advertisement.IsReady.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(PlatformData.UnityAdAppID, false);
        }
        else
        {
            Logger.Log("Platform not supported");
        }
        Advertisement.debugLevel = Advertisement.DebugLevel.Debug;
        base.adNetwork = eAdNetwork.UnityAds;
        this.inited = true;
    }

    public override bool ShowStaticInterstitial()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        try
        {
            // Shows only when the placement reports ready. The empty result callback means the
            // outcome of this ad is not passed on anywhere.
            if (Advertisement.IsReady("staticInterstitial"))
            {

                var options = new ShowOptions();
                options.resultCallback = result =>
                {
                };

                Advertisement.Show("staticInterstitial", options);
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception)
        {
            // Any exception from the SDK is swallowed and reported as not shown.
            return false;
        }
    }

    /// <summary>
    /// Placement-specific overloads are not supported by this adapter and return false.
    /// </summary>
    public override bool ShowStaticInterstitial(string param)
    {
		return false;
    }

    public override bool HasCachedStaticInterstitial()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
        	return false;
        }
        else
        {
            return Advertisement.IsReady("staticInterstitial");
        }
    }

    public override bool HasCachedStaticInterstitial(string param)
    {
		return false;
    }

    /// <summary>
    /// Nothing is requested from the SDK here. The result only says whether the adapter is
    /// initialised and online: false before Init or while offline, true otherwise.
    /// </summary>
    public override bool CacheStaticInterstitial()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
        	return false;
        }
        else
        {
        	return true;
        }
    }

    public override bool CacheStaticInterstitial(string param)
    {
        return false;
    }

    public override bool ShowVideoInterstitial()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        try
        {
            if (Advertisement.IsReady("videoInterstitial"))
            {
                var options = new ShowOptions();
                options.resultCallback = result =>
                {
                };

                Advertisement.Show("videoInterstitial", options);
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    public override bool ShowVideoInterstitial(string param)
    {
		return false;
    }

    public override bool HasCachedVideoInterstitial()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
        	return false;
        }
        else 
        {
            return Advertisement.IsReady("videoInterstitial");
        }
    }

    public override bool HasCachedVideoInterstitial(string param)
    {
		return false;
    }

    public override bool CacheVideoInterstitial()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

	public override bool CacheVideoInterstitial(string param)
	{
		return false;
	}

    public override bool ShowRewardedVideo()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        try
        {
            // OnVideoAdStart is raised before Show, so listeners hear of a start even if Show then
            // throws.
            OnVideoAdStart();
            var options = new ShowOptions();
            // The result decides the reward. ShowResult.Finished raises OnVideoAdFinished and
            // grants 500 virtual currency; any other result, such as Skipped or Failed, raises
            // OnVideoAdCancelled instead.
            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    this.OnVideoAdFinished();
                    this.OnVirtualCurrencyEarned(500);
                }
                else
                {
                    this.OnVideoAdCancelled();
                }
            };

            // Unlike the interstitials, the rewarded placement is shown without an IsReady check
            // here. Callers can test readiness first with HasCachedRewardedVideo.
            Advertisement.Show("rewardedVideo", options);
        }
        catch (Exception)
        {
        }

        return true;
    }

    public override bool ShowRewardedVideo(string param)
    {
		return false;
    }

    public override bool HasCachedRewardedVideo()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else
        {
            return Advertisement.IsReady("rewardedVideo");
        }
    }

	public override bool HasCachedRewardedVideo(string param)
	{
		return false;
	}

    public override bool CacheRewardedVideo()
    {
        if (!this.inited || Application.internetReachability == NetworkReachability.NotReachable)
        {
        	return false;
        }
        else
        {
        	return true;
        }
    }

	public override bool CacheRewardedVideo(string param)
	{
		return false;
	}

    /// <summary>
    /// More-games and offerwall are not offered through this network.
    /// </summary>
    public override bool CacheMoregames()
    {
        return false;
    }

    public override bool ShowMoregames()
    {
        return false;
    }

    public override bool IsOfferwallAvailable()
    {
        return false;
    }

    public override void ShowOfferwall()
    {
    }
}
