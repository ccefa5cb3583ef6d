using System;
using System.Collections.Generic;

/// <summary>
/// Routes ad calls to the adapters in the order given, one adapter per call: the first one that
/// has the ad cached shows it. While AdsEnabled is off (no-ads owned) no interstitial is shown;
/// rewarded videos stay available, as the player asks for them.
/// </summary>
public class AdManager
{
    public static bool AdsEnabled = true;

    // Fields rather than events, so the adapters can raise them.
    public Action OnVideoStart;
    public Action OnVideoFinished;
    public Action OnVideoCancelled;
    public Action<int> OnVirtualCurrencyEarned;

    private Dictionary<eAdNetwork, IADAdapter> adAdapters;

    public AdManager(Dictionary<eAdNetwork, IADAdapter> adAdapters)
    {
        this.adAdapters = adAdapters;
        foreach (var adapter in adAdapters.Values)
        {
            adapter.Init();
        }
    }

    public bool HasCachedRewardedVideo()
    {
        return GetRewardedVideoAdapter() != null;
    }

    /// <summary>
    /// Only the first adapter with a cached video is asked. A false result is not passed on to the
    /// next one: some adapters return false after their video has started.
    /// </summary>
    public bool ShowRewardedVideo()
    {
        var adapter = GetRewardedVideoAdapter();
        if (adapter == null)
        {
            Logger.Log("No rewarded video cached");
            return false;
        }
        return adapter.ShowRewardedVideo();
    }

    /// <summary>
    /// Asks the adapters in order until one takes the request.
    /// </summary>
    public bool CacheRewardedVideo()
    {
        foreach (var adapter in adAdapters.Values)
        {
            if (adapter.CacheRewardedVideo())
                return true;
        }
        return false;
    }

    public bool ShowVideoInterstitial()
    {
        if (!AdsEnabled)
        {
            return false;
        }
        foreach (var adapter in adAdapters.Values)
        {
            if (adapter.HasCachedVideoInterstitial())
                return adapter.ShowVideoInterstitial();
        }
        return false;
    }

    private IADAdapter GetRewardedVideoAdapter()
    {
        foreach (var adapter in adAdapters.Values)
        {
            if (adapter.HasCachedRewardedVideo())
                return adapter;
        }
        return null;
    }
}
