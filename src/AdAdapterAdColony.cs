/*
 * Connects the game's ad calls to the AdColony SDK, using one zone for plain video interstitials
 * and one for rewarded (V4VC) videos. Init waits for a connection before it configures the SDK,
 * and until it succeeds every other member returns false. A rewarded show saves the listener
 * volume and mutes it, and the V4VC result callback then raises PluginManager.ads.OnVideoFinished,
 * grants currency and restores the volume. Static interstitials, more-games and the offerwall are
 * not offered here.
 */
using System;
using UnityEngine;

public class AdAdapterAdColony : IADAdapter {
    /// <summary>
    /// Set once Init runs while online. Until then every show, check and cache member returns
    /// false, and after it Init returns straight away.
    /// </summary>
    private bool inited;
    /// <summary>
    /// The whole array is passed to AdColony.Configure. Index 0 is the zone used with ShowVideoAd
    /// and IsVideoAvailable, and index 1 is the zone used with ShowV4VC and IsV4VCAvailable.
    /// </summary>
    private string[] zoneIDs = new string[]{"YOUR_ADCOLONY_VIDEO_ZONE_ID", "YOUR_ADCOLONY_V4VC_ZONE_ID"};
    /// <summary>
    /// Holds the volume saved before a rewarded video. It starts at 1, so a result callback that
    /// arrives before any show sets full volume.
    /// </summary>
    private float oVolume = 1f;

    public override void Init() {
        if (this.inited) {
            return;
        }
        // Removing the handler first and adding it back only when offline leaves at most one
        // pending subscription, however often Init is called while offline.
        PluginManager.OnConnectionOpened -= new System.Action(this.Init);
        if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
            // PluginManager calls this same method when a connection opens, and that call removes
            // the handler again.
            PluginManager.OnConnectionOpened += new System.Action(this.Init);
        } else {
            UnityEngine.Debug.Log("Init AdColony");
            this.adNetwork = eAdNetwork.AdColony;
            this.inited = true;
            AdColony.Configure(PlatformData.AdColony_AppVersion, PlatformData.AdColony_AppID, this.zoneIDs);
            // Subscribed only once, because any later Init call returns at the inited guard.
            AdColony.OnV4VCResult += new AdColony.V4VCResultDelegate(this.OnRewardedVideoFinished);
        }
    }

    /// <summary>
    /// Runs after a V4VC video. The grant is a fixed 500, given only when AdColony reports success;
    /// name and amount are ignored. The volume saved in ShowRewardedVideo is restored here.
    /// </summary>
    private void OnRewardedVideoFinished(bool success, string name, int amount) {
        if(PluginManager.ads.OnVideoFinished != null) {
            PluginManager.ads.OnVideoFinished();
        }
        if(success && PluginManager.ads.OnVirtualCurrencyEarned != null) {
            PluginManager.ads.OnVirtualCurrencyEarned(500);
        }
        // Volume stays at 0 from ShowRewardedVideo until this result arrives.
        UnityEngine.AudioListener.volume = this.oVolume;
    }

    /// <summary>
    /// Every static-interstitial member returns false without touching the SDK.
    /// </summary>
    public override bool ShowStaticInterstitial() {
        return false;
    }

    public override bool ShowStaticInterstitial(string param) {
        return false;
    }

    public override bool HasCachedStaticInterstitial() {
        return false;
    }

    public override bool HasCachedStaticInterstitial(string param) {
        return false;
    }

    public override bool CacheStaticInterstitial() {
        return false;
    }

    public override bool CacheStaticInterstitial(string param) {
        return false;
    }

    public override bool ShowVideoInterstitial() {
        // Shows only when the zone-0 video is ready. Otherwise it returns false and requests no
        // load.
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedVideoInterstitial()) {
                    AdColony.ShowVideoAd(this.zoneIDs[0]);
                    return true;
                }
            }
        }
        return false;
    }

    public override bool ShowVideoInterstitial(string param) {
        return false;
    }

    public override bool HasCachedVideoInterstitial() {
        // The string overload ignores its argument and always checks zone 0.
        return this.HasCachedVideoInterstitial(string.Empty);
    }

    public override bool HasCachedVideoInterstitial(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return AdColony.IsVideoAvailable(this.zoneIDs[0]);
            }
        }
        return false;
    }

    public override bool CacheVideoInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // Makes no SDK call. The result is true whenever the adapter is inited and online.
                return true;
            }
        }
        return false;
    }

    public override bool CacheVideoInterstitial(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return true;
            }
        }
        return false;
    }

    public override bool ShowRewardedVideo() {
        return this.ShowRewardedVideo(string.Empty);
    }

    public override bool ShowRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // param goes to HasCachedRewardedVideo(string), which ignores it and checks zone
                // 1.
                if (HasCachedRewardedVideo(param)) {
                    if(PluginManager.ads.OnVideoStart != null) {
                        PluginManager.ads.OnVideoStart();
                    }
                    // The volume is saved and muted before ShowV4VC, and OnRewardedVideoFinished
                    // puts the saved value back.
                    this.oVolume = AudioListener.volume;
                    AudioListener.volume = 0f;
                    AdColony.ShowV4VC(false, this.zoneIDs[1]);
                } else {
                    // On a miss this only calls CacheRewardedVideo, which makes no SDK request
                    // here.
                    this.CacheRewardedVideo(param);
                }
                // Returns false in both branches, so the result never shows whether the video
                // began. OnVideoStart is the signal for that.
                return false;
            }
        }
        return false;
    }

    public override bool HasCachedRewardedVideo() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return AdColony.IsV4VCAvailable(this.zoneIDs[1]);
            }
        }
        return false;
    }

    /// <summary>
    /// Same check as the parameterless overload. param is not used.
    /// </summary>
    public override bool HasCachedRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return AdColony.IsV4VCAvailable(this.zoneIDs[1]);
            }
        }
        return false;
    }

    public override bool CacheRewardedVideo() {
        return this.CacheRewardedVideo(string.Empty);
    }

    public override bool CacheRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// More-games and offerwall are not supported, so these members return false or do nothing.
    /// </summary>
    public override bool CacheMoregames() {
        return false;
    }

    public override bool ShowMoregames() {
        return false;
    }

    public override bool IsOfferwallAvailable() {
        return false;
    }

    public override void ShowOfferwall() {
    }
}
