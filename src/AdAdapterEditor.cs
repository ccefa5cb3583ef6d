/*
 * Stands in for an ad network with no SDK, so ad flows can be run from the editor. Init waits for
 * a connection and then marks the adapter ready. After that, the parameterless checks report every
 * ad as cached, and show methods log a message and return true. A rewarded show raises
 * OnVideoStart and then OnVideoFinished at once, but never OnVirtualCurrencyEarned. The string
 * overloads of the static and video interstitial checks return false, so their string show
 * overloads never succeed.
 */
using UnityEngine;
using System;

public class AdAdapterEditor : IADAdapter {
    /// <summary>
    /// Gates every member. Each one returns false while this is unset or the device is offline.
    /// </summary>
    private bool inited;

    /// <summary>
    /// Unlike the other adapters, Init has no early return on inited, so calling it again while
    /// online only sets the same two fields again.
    /// </summary>
    public override void Init() {
        // Removing the handler before adding it back keeps at most one retry subscription while
        // offline.
        PluginManager.OnConnectionOpened -= new System.Action(this.Init);
        if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
            PluginManager.OnConnectionOpened += new System.Action(this.Init);
        } else {
            this.adNetwork = eAdNetwork.Editor;
            this.inited = true;
        }
    }

    public override bool ShowStaticInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                // The parameterless check is true whenever inited and online, so this logs and
                // returns true in that case.
                if (HasCachedStaticInterstitial()) {
                    Debug.Log("Static Interstitial shown!");
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// HasCachedStaticInterstitial(string) always returns false, so this overload returns false in
    /// every case and never logs.
    /// </summary>
    public override bool ShowStaticInterstitial(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedStaticInterstitial(param)) {
                    Debug.Log("Static Interstitial shown!");
                    return true;
                }
            }
        }
        return false;
    }

    public override bool HasCachedStaticInterstitial() {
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
    /// Always returns false, which is why ShowStaticInterstitial(string) never succeeds.
    /// </summary>
    public override bool HasCachedStaticInterstitial(string param) {
        return false;
    }

    /// <summary>
    /// Nothing is loaded. The result mirrors HasCachedStaticInterstitial: true when inited and
    /// online.
    /// </summary>
    public override bool CacheStaticInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedStaticInterstitial()) {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks the parameterless HasCachedStaticInterstitial, so this overload, unlike
    /// ShowStaticInterstitial(string), returns true when inited and online.
    /// </summary>
    public override bool CacheStaticInterstitial(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedStaticInterstitial()) {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    public override bool ShowVideoInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedVideoInterstitial()) {
                    Debug.Log("Video Interstitial shown!");
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// HasCachedVideoInterstitial(string) always returns false, so this overload never logs and
    /// always returns false.
    /// </summary>
    public override bool ShowVideoInterstitial(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedVideoInterstitial(param)) {
                    Debug.Log("Video Interstitial shown!");
                    return true;
                }
            }
        }
        return false;
    }

    public override bool HasCachedVideoInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return true;
            }
        }
        return false;
    }

    public override bool HasCachedVideoInterstitial(string param) {
        return false;
    }

    /// <summary>
    /// Nothing is loaded. The result matches HasCachedVideoInterstitial: true when inited and
    /// online.
    /// </summary>
    public override bool CacheVideoInterstitial() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedVideoInterstitial()) {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the parameterless check, so this returns true when inited and online even though the
    /// string check is false.
    /// </summary>
    public override bool CacheVideoInterstitial(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedVideoInterstitial()) {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    public override bool ShowRewardedVideo() {
        // All parameterless rewarded members use the name "Default", which the string overloads
        // ignore.
        return this.ShowRewardedVideo("Default");
    }

    public override bool ShowRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                if (HasCachedRewardedVideo(param)) {
                    // OnVideoStart and OnVideoFinished fire back to back within this call. No
                    // currency event is raised, so reward handling cannot be exercised with this
                    // adapter.
                    if(PluginManager.ads.OnVideoStart != null) {
                        PluginManager.ads.OnVideoStart();
                    }
                    
                    if(PluginManager.ads.OnVideoFinished != null) {
                        PluginManager.ads.OnVideoFinished();
                    }                    
                    
                    Debug.Log("Rewarded Video started!");
                } else {
                    this.CacheRewardedVideo(param);
                }
                // Returns false even after the simulated video, like the rewarded show methods of
                // the AdColony and Chartboost adapters.
                return false;
            }
        }
        return false;
    }

    public override bool HasCachedRewardedVideo() {
        return this.HasCachedRewardedVideo("Default");
    }

    /// <summary>
    /// param is ignored. The result is true whenever inited and online.
    /// </summary>
    public override bool HasCachedRewardedVideo(string param) {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return true;
            }
        }
        return false;
    }

    public override bool CacheRewardedVideo() {
        return this.CacheRewardedVideo("Default");
    }

    /// <summary>
    /// Loads nothing. It reports true whenever inited and online.
    /// </summary>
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
    /// Both more-games members report success when inited and online, and neither shows nor logs
    /// anything.
    /// </summary>
    public override bool CacheMoregames() {
        if(this.inited) {
            if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
                return false;
            } else {
                return true;
            }
        }
        return false;
    }

    public override bool ShowMoregames() {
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
    /// The offerwall is never available, and ShowOfferwall does nothing.
    /// </summary>
    public override bool IsOfferwallAvailable() {
        return false;
    }

    public override void ShowOfferwall() {
    }
}
