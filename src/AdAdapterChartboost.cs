/*
 * Connects the game's ad calls to the Chartboost Android plugin by way of named locations:
 * StaticInterstitial, VideoInterstitial, RewardedVideo and Default for more-apps. Init waits for a
 * connection, initializes the plugin and subscribes to its rewarded-video completion and dismissal
 * events. A rewarded show mutes audio and slows Time.timeScale almost to a stop. Either event then
 * restores both, and only completion reports a finish and a reward. Only the parameterless
 * interstitial members reach the plugin, because their string overloads return false.
 */
using Prime31;
using System;
using UnityEngine;

public class AdAdapterChartboost : IADAdapter {
    /// <summary>
    /// Set once Init runs while online. Every member returns false until then, and later Init calls
    /// return at once.
    /// </summary>
    private bool inited;
    /// <summary>
    /// Holds the volume saved by ShowRewardedVideo. It starts at 1, so an event that arrives before
    /// any show sets full volume.
    /// </summary>
    private float oVolume = 1f;

    public override void Init() {
        if (this.inited) {
            return;
        }
        // Removing the handler before adding it back keeps at most one retry subscription while
        // offline.
        PluginManager.OnConnectionOpened -= new System.Action(this.Init);
        if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
            PluginManager.OnConnectionOpened += new System.Action(this.Init);
        } else {
            UnityEngine.Debug.Log("Init Chartboost");
            this.adNetwork = eAdNetwork.Chartboost;
            this.inited = true;
            ChartboostAndroid.init(PlatformData.ChartboostAppID, PlatformData.ChartboostAppSignature, true);
            // Completion and dismissal are separate events. Both reset time scale and volume, and
            // only completion grants the reward.
            ChartboostAndroidManager.didCompleteRewardedVideoEvent += new System.Action<int>(this.OnRewardedVideoFinished);
            ChartboostAndroidManager.didDismissRewardedVideoEvent += new System.Action<string>(this.OnRewardedVideoDismissed);
        }
    }

    private void OnRewardedVideoFinished(int s1) {
        // A completed video always grants a fixed 1. The plugin's int argument s1 is not used.
        if(PluginManager.ads.OnVideoFinished != null) {
            PluginManager.ads.OnVideoFinished();
        }
        if(PluginManager.ads.OnVirtualCurrencyEarned != null) {
            PluginManager.ads.OnVirtualCurrencyEarned(1);
        }
        // Puts back normal speed after the 0.001 scale set in ShowRewardedVideo.
        Time.timeScale = 1f;
        AudioListener.volume = this.oVolume;
    }

    private void OnRewardedVideoDismissed(string location) {
        // A dismissal raises neither OnVideoFinished nor OnVirtualCurrencyEarned. It only resets
        // time and audio.
        Time.timeScale = 1f;
        AudioListener.volume = this.oVolume;
    }

    public override bool ShowStaticInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // Shows only what the StaticInterstitial location already holds. On a miss it
                // returns false and asks for no load.
                if (HasCachedStaticInterstitial()) {
                    ChartboostAndroid.showInterstitial("StaticInterstitial");
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The string overloads of the interstitial show, check and cache members return false and
    /// never reach the plugin.
    /// </summary>
    public override bool ShowStaticInterstitial(string param) {
        return false;
    }

    public override bool HasCachedStaticInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return ChartboostAndroid.hasCachedInterstitial("StaticInterstitial");
            }
        }
        return false;
    }

    public override bool HasCachedStaticInterstitial(string param) {
        return false;
    }

    public override bool CacheStaticInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // A true result means the ad is ready now. On a miss the cache request is made and
                // false is returned, so false can also mean "requested".
                if (HasCachedStaticInterstitial()) {
                    return true;
                }
                
                ChartboostAndroid.cacheInterstitial("StaticInterstitial");
                return false;
            }
        }
        return false;
    }

    public override bool CacheStaticInterstitial(string param) {
        return false;
    }

    public override bool ShowVideoInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // Uses the VideoInterstitial location. Like static interstitials, it shows nothing
                // and requests nothing on a miss.
                if (HasCachedVideoInterstitial()) {
                    ChartboostAndroid.showInterstitial("VideoInterstitial");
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
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return ChartboostAndroid.hasCachedInterstitial("VideoInterstitial");
            }
        }
        return false;
    }

    public override bool HasCachedVideoInterstitial(string param) {
        return false;
    }

    public override bool CacheVideoInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // Follows the same contract as CacheStaticInterstitial, for the VideoInterstitial
                // location.
                if (HasCachedVideoInterstitial()) {
                    return true;
                }
                                
                ChartboostAndroid.cacheInterstitial("VideoInterstitial");
                return false;
            }
        }
        return false;
    }

    public override bool CacheVideoInterstitial(string param) {
        return false;
    }

    public override bool ShowRewardedVideo() {
        // All parameterless rewarded members use the location RewardedVideo.
        return this.ShowRewardedVideo("RewardedVideo");
    }

    public override bool ShowRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // param is the Chartboost location, and the same name is used both to check and to
                // show.
                if (HasCachedRewardedVideo(param)) {
                    if(PluginManager.ads.OnVideoStart != null) {
                        PluginManager.ads.OnVideoStart();
                    }
                    this.oVolume = AudioListener.volume;
                    AudioListener.volume = 0f;
                    // Game time nearly stops while the video plays; OnRewardedVideoFinished or
                    // OnRewardedVideoDismissed sets it back.
                    Time.timeScale = 0.001f;
                    ChartboostAndroid.showRewardedVideo(param);
                } else {
                    // On a miss this only requests a load, so the caller has to call again once
                    // the video is cached.
                    this.CacheRewardedVideo(param);
                }
                // Returns false in both branches. OnVideoStart, not the return value, tells
                // whether a video began.
                return false;
            }
        }
        return false;
    }

    public override bool HasCachedRewardedVideo() {
        return this.HasCachedRewardedVideo("RewardedVideo");
    }

    public override bool HasCachedRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return ChartboostAndroid.hasCachedRewardedVideo(param);
            }
        }
        return false;
    }

    public override bool CacheRewardedVideo() {
        return this.CacheRewardedVideo("RewardedVideo");
    }

    public override bool CacheRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // Unlike the interstitial cache methods, this requests a load every time and
                // returns true when inited and online, even if a video is already cached.
                ChartboostAndroid.cacheRewardedVideo(param);
                return true;
            }
        }
        return false;
    }

    public override bool CacheMoregames() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // Returns true only when Default is already cached. Otherwise it requests caching
                // and returns false.
                if(ChartboostAndroid.hasCachedMoreApps("Default")) {
                    return true;
                }
                ChartboostAndroid.cacheMoreApps("Default");
                return false;
            }
        }
        return false;
    }

    public override bool ShowMoregames() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // Shows without checking the cache and returns true whenever inited and online.
                ChartboostAndroid.showMoreApps("Default");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The offerwall is not supported: this returns false, and ShowOfferwall does nothing.
    /// </summary>
    public override bool IsOfferwallAvailable() {
        return false;
    }

    public override void ShowOfferwall() {
    }
}
