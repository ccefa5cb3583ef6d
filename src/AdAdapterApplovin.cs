/*
 * Connects the game's ad calls to the AppLovin SDK for rewarded videos and video interstitials.
 * Init waits for a connection, sets the SDK key, names the event listener, initializes the SDK and
 * preloads one ad of each kind. Show methods save and mute the volume and then hand the ad to the
 * SDK. Later SDK events arrive as strings in OnAppLovinEventReceived, which grants the reward,
 * restores the volume, raises OnVideoFinished and preloads the next ad.
 */
using UnityEngine;
using System;
using System.Globalization;

public class AdAdapterApplovin : IADAdapter 
{
    /// <summary>
    /// Set only when Init runs while online. Every cache and show member except
    /// HasCachedVideoInterstitial returns false while it is false.
    /// </summary>
    private bool initied = false;
    /// <summary>
    /// Written by each Show call and read back on a HIDDENREWARDED or HIDDENINTER event. Its
    /// default is 0, so a hide event before any show sets the volume to 0.
    /// </summary>
    private float originalVolume;
	
    public override void Init()
    {
        if(initied)
        {
            return;
        }
        
        // Removing the handler before adding it back keeps at most one retry subscription while
        // the device stays offline.
        PluginManager.OnConnectionOpened -= Init;
        
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			PluginManager.OnConnectionOpened += Init;
			return;
		}        
		
        adNetwork = eAdNetwork.AppLovin;
        initied = true;

        AppLovin.SetSdkKey(PlatformData.AppLovin_SdkKey);
        // The name passed here matches the AppLovinEventListener class whose static event is
        // subscribed a few lines below.
        AppLovin.SetUnityAdListener("AppLovinEventListener");
        AppLovin.InitializeSdk();
        
        AppLovinEventListener.OnAppLovinEventReceived += OnAppLovinEventReceived;
        
        // Preloading comes after initied is set, because both cache methods return false while it
        // is false.
        CacheRewardedVideo();
        CacheVideoInterstitial();
        

   }
    
   public override bool HasCachedRewardedVideo() 
   {
        if (!initied) {
            return false;
        }

		if (Application.internetReachability == NetworkReachability.NotReachable) 
        {
			return false;
		}
			
        return AppLovin.IsIncentInterstitialReady();
    }
    
    public override bool ShowRewardedVideo() 
    {
        if (Application.internetReachability == NetworkReachability.NotReachable || !initied)
        {
            return false;
        }
        
        if(!HasCachedRewardedVideo())
        {
            return false;    
        }
        
        if(PluginManager.ads.OnVideoStart != null)
        {
            PluginManager.ads.OnVideoStart();
        }
        
        originalVolume = AudioListener.volume;
            AudioListener.volume = 0f;
        
        AppLovin.ShowRewardedInterstitial();
        
        return true;
    }
    
    public override bool CacheRewardedVideo() 
    {
       if (Application.internetReachability == NetworkReachability.NotReachable || !initied)
       {
          return false;
       } 
       
        AppLovin.LoadRewardedInterstitial();
        return true;
    }
    
    public override bool IsOfferwallAvailable()
    {
        return false;
    }  	
    
    public override bool CacheVideoInterstitial(){
		
        if (Application.internetReachability == NetworkReachability.NotReachable || !initied) 
        {
			return false;
		}
		
        // Skips a second preload when one is already held, so true means ready or requested.
        if(AppLovin.HasPreloadedInterstitial())
        {
            return true;
        }
        
        AppLovin.PreloadInterstitial();
        
        return true;
	}
	
    public override bool CacheMoregames(){
        return false;
	} 

    /// <summary>
    /// Asks the SDK directly, without the initied and reachability checks the other members use.
    /// The placement overload forwards here and ignores its argument.
    /// </summary>
    public override bool HasCachedVideoInterstitial(){
        return AppLovin.HasPreloadedInterstitial();
    }
    
    public override bool HasCachedVideoInterstitial(string placement){
        return HasCachedVideoInterstitial();
    }
    
    public override bool ShowVideoInterstitial(){
        if (Application.internetReachability == NetworkReachability.NotReachable || !initied)
        {
            return false;
		}
            
        if(!HasCachedVideoInterstitial())
        {
			return false;
        }
    
        originalVolume = AudioListener.volume;
            AudioListener.volume = 0f;
        
        AppLovin.ShowInterstitial();
        
        return true;
	}
	
    /// <summary>
    /// Follows the same steps as the parameterless overload. placement is not used.
    /// </summary>
    public override bool ShowVideoInterstitial(string placement){
        if (Application.internetReachability == NetworkReachability.NotReachable || !initied)
        {
            return false;
		}
            
        if(!HasCachedVideoInterstitial())
        {
			return false;
        }
    
        originalVolume = AudioListener.volume;
            AudioListener.volume = 0f;
        
        AppLovin.ShowInterstitial();
        return true;
    }

    public override bool ShowMoregames(){
        return false;
	}
	
    public void OnAppLovinEventReceived(string ev) 
    {
        Debug.Log("ccc- onAppLovinEventReceived - 1 - " + ev);
        
        // Tokens are matched with Contains in this order, and only the first matching branch runs.
        // A reward event is split on '|'. For example, "REWARDAPPROVEDINFO|12.9|coins" gives field
        // 1 = "12.9", which parses with invariant culture to 12.9 and is granted as (int)12.9 =
        // 12.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            char[] separator = "|".ToCharArray();
            string[] sArray = ev.Split(separator); 
            
            double amount;
            if (sArray.Length < 2 || !double.TryParse(sArray[1], NumberStyles.Float, CultureInfo.InvariantCulture, out amount))
            {
                // A missing or non-numeric amount ends handling without any grant.
                return;
            }
            string currency = sArray.Length > 2 ? sArray[2] : null;
			            
            if(PluginManager.ads.OnVirtualCurrencyEarned != null)
            {
                PluginManager.ads.OnVirtualCurrencyEarned((int)amount);
            }
        }
        else if (ev.Contains("VIDEOSTOPPED"))
        {
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
			
            // When a rewarded video closes, this restores the saved volume, reports the finish and
            // starts loading the next rewarded video.
            AudioListener.volume = originalVolume;
            
            if(PluginManager.ads.OnVideoFinished != null)
            {
				PluginManager.ads.OnVideoFinished();
            }
            
            CacheRewardedVideo();
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            // When an interstitial closes, this preloads the next one. OnVideoFinished is not
            // raised for interstitials.
            CacheVideoInterstitial();

			AudioListener.volume = originalVolume;
		}
	}
}
