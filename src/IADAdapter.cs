/// <summary>
/// Base of the ad network adapters. Every member is a default that reports nothing cached and
/// nothing shown; derived adapters override what their network offers. AdManager calls Init once
/// after building each adapter.
/// </summary>
public abstract class IADAdapter
{
    protected eAdNetwork adNetwork;

    public virtual void Init() { }

    public virtual bool ShowStaticInterstitial() { return false; }
    /// <summary>
    /// The string overloads do not fall back to the parameterless ones, or the reverse. An adapter
    /// that overrides only one form of a pair still returns false from the other.
    /// </summary>
    public virtual bool ShowStaticInterstitial(string param) { return false; }
    public virtual bool HasCachedStaticInterstitial() { return false; }
    public virtual bool HasCachedStaticInterstitial(string param) { return false; }
    /// <summary>
    /// Cache returns false here as well, so an adapter without this ad type reports it neither
    /// cached nor shown.
    /// </summary>
    public virtual bool CacheStaticInterstitial() { return false; }
    public virtual bool CacheStaticInterstitial(string param) { return false; }

    public virtual bool ShowVideoInterstitial() { return false; }
    public virtual bool ShowVideoInterstitial(string param) { return false; }
    public virtual bool HasCachedVideoInterstitial() { return false; }
    public virtual bool HasCachedVideoInterstitial(string param) { return false; }
    public virtual bool CacheVideoInterstitial() { return false; }
    public virtual bool CacheVideoInterstitial(string param) { return false; }

    /// <summary>
    /// Rewarded videos follow the same Show, HasCached and Cache pattern as the two interstitial
    /// kinds above.
    /// </summary>
    public virtual bool ShowRewardedVideo() { return false; }
    public virtual bool ShowRewardedVideo(string param) { return false; }
    public virtual bool HasCachedRewardedVideo() { return false; }
    public virtual bool HasCachedRewardedVideo(string param) { return false; }
    public virtual bool CacheRewardedVideo() { return false; }
    public virtual bool CacheRewardedVideo(string param) { return false; }

    public virtual bool CacheMoregames() { return false; }
    public virtual bool ShowMoregames() { return false; }
    /// <summary>
    /// ShowOfferwall returns nothing, so IsOfferwallAvailable is the only answer a caller gets.
    /// Both stay false or empty unless an adapter overrides them.
    /// </summary>
    public virtual bool IsOfferwallAvailable() { return false; }
    public virtual void ShowOfferwall() { }

    // The helpers raise the AdManager delegates; a null delegate means no listener.
    protected void OnVideoAdStart()
    {
        // Invoking a null delegate would throw a NullReferenceException, so each helper checks its
        // delegate before raising it.
        if (PluginManager.ads.OnVideoStart != null)
            PluginManager.ads.OnVideoStart();
    }

    protected void OnVideoAdFinished()
    {
        if (PluginManager.ads.OnVideoFinished != null)
            PluginManager.ads.OnVideoFinished();
    }

    protected void OnVideoAdCancelled()
    {
        if (PluginManager.ads.OnVideoCancelled != null)
            PluginManager.ads.OnVideoCancelled();
    }

    /// <summary>
    /// The amount goes unchanged to whatever listener AdManager holds.
    /// </summary>
    protected void OnVirtualCurrencyEarned(int amount)
    {
        if (PluginManager.ads.OnVirtualCurrencyEarned != null)
            PluginManager.ads.OnVirtualCurrencyEarned(amount);
    }
}
