/*
 * Builds the game's plugin managers with concrete adapters and exposes them as static fields, then
 * relays Unity lifecycle events through static Actions. Instance creates the object on first
 * access and calls Start at once, so the managers exist before Unity's own Start runs; the
 * awakened flag makes that later call return early. Start also polls internet reachability every
 * 1.5 seconds and raises OnConnectionOpened or OnConnectionClosed when it changes. On pause it
 * schedules re-engagement notifications through core, plus one for each long-running upgrade or
 * delivery timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;


public class PluginManager : MonoBehaviour
{

    public static Action OnConnectionOpened;
    public static Action OnConnectionClosed;

    public static Action OnStartEvent;

    public static Action<bool> OnApplicationPauseEvent;
    public static Action<bool> OnApplicationFocusEvent;
    public static Action OnInited;

    /// <summary>
    /// Both tables start empty and this class never fills them.
    /// </summary>
    public static Dictionary<eIAP, string> IAP_Ids = new Dictionary<eIAP, string>();
    public static Dictionary<string, string> Ad_Ids = new Dictionary<string, string>();

    /// <summary>
    /// All five stay null until Start has run, so reach them after touching Instance or after the
    /// scene object has started.
    /// </summary>
    public static SocialManager social;
    public static IAPManager iap;
    public static AdManager ads;
    public static AnalyticsManager analytics;
    public static CoreManager core;

    /// <summary>
    /// Stored as a 0/1 int in PlayerPrefs, so it survives restarts and a missing key reads as
    /// false.
    /// </summary>
    private bool WasSavedQuality {
        get { return UnityEngine.PlayerPrefs.GetInt("WasSavedQuality", 0) == 1; }
        set { UnityEngine.PlayerPrefs.SetInt("WasSavedQuality", (value ? 1 : 0)); }
    }

    private static PluginManager _instance = null;
    public static PluginManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("PluginManager");
                _instance = go.AddComponent<PluginManager>();

                var cb = new GameObject("AppLovinEventListener");
                var cbInstance = cb.AddComponent<AppLovinEventListener>();
                // As a child of the persistent root, the listener survives scene loads with it.
                cbInstance.transform.parent = _instance.transform;

                // Runs initialisation immediately so the static managers are usable by the caller
                // on this same access.
                _instance.Start();
            }
            return _instance;
        }
    }

    bool awakened = false;

    public void Start()
    {
        if (awakened == true) return;
        awakened = true;

        // Keeps the object, its coroutine and its handlers alive across scene loads.
        DontDestroyOnLoad(this);
        DontDestroyOnLoad(gameObject);

        _instance = this;

        // Dictionary.Add throws on a repeated key, so each adapter kind may appear once.
        var socialDictionary = new Dictionary<eSocialAdapter, ISocialAdapter>();
        socialDictionary.Add(eSocialAdapter.Facebook, new SocialAdapterFacebook());
        socialDictionary.Add(eSocialAdapter.GooglePlayServices, new SocialAdapterPlayServices());
        social = new SocialManager(socialDictionary);

        iap = new IAPManager(new IAPAdapterGP());

        var adsDictionary = new Dictionary<eAdNetwork, IADAdapter>();
        adsDictionary.Add(eAdNetwork.UnityAds, new AdAdapterUnityAds());
        adsDictionary.Add(eAdNetwork.Chartboost, new AdAdapterChartboost());
        adsDictionary.Add(eAdNetwork.AdColony, new AdAdapterAdColony());
        adsDictionary.Add(eAdNetwork.AppLovin, new AdAdapterApplovin());
        adsDictionary.Add(eAdNetwork.Vungle, new AdAdapterVungle());

        ads = new AdManager(adsDictionary);

        var analyticsDictionary = new Dictionary<eAnalytics, IAnalyticsAdapter>();
        analyticsDictionary.Add(eAnalytics.Flurry, new AnalyticsAdapterFlurry());

        analytics = new AnalyticsManager(analyticsDictionary);

        core = new CoreManager(new CoreAdapterGP());

        social.SetDefaultAdapter(eSocialAdapter.GooglePlayServices);

        // Seeding the state and calling OnConnection once gives listeners the current state at
        // startup; after that, only changes raise events.
        lastReachability = Application.internetReachability;
        OnConnection();
        this.StartCoroutine(CheckConnection());
        if (OnStartEvent != null)
            OnStartEvent();

        Util.CallWithDelay(10, () => {
            // Because the flag is persisted, the automatic quality event is sent once per install,
            // not once per launch.
            if (!WasSavedQuality) {
                WasSavedQuality = true;
                analytics.TrackEvent(eEvent.SetQuality, new Dictionary<string, object>() { { "Placement", "Auto" }, { "Quality", User.Quality.ToString() } }, false);
            }
        });
    }

    void OnApplicationPause(bool pause)
    {
        if (OnApplicationPauseEvent != null)
            OnApplicationPauseEvent(pause);

        // Runs only when going to the background, with notifications enabled and core built.
        if(pause && core != null && User.IsNotificationEnabled) {
            // 60*60*24*3 is 259200 seconds, three days; the next line uses 604800, seven days.
            // Both then repeat weekly.
            core.SendLocalNotification(60 * 60 * 24 * 3, Localization.Localize("LOCALNOTI_1"), "72HOUR", CoreManager.eLocalNotificationRepeatInterval.Week);
            core.SendLocalNotification(60 * 60 * 24 * 7, Localization.Localize("LOCALNOTI_2"), "1WEEK", CoreManager.eLocalNotificationRepeatInterval.Week);
            foreach(var timerData in User.TimerSaveDatas) {
                // Timers with less than 15 remaining are skipped. The delay is EndDate minus now,
                // so a timer ending two hours from now gives 7200 seconds. Types not listed in the
                // switch get no notification.
                if(timerData.GetRechargeCountdown() >= 15) {
                    switch(timerData.type) {
                        case eTimerType.car_fuel:
                        case eTimerType.car_armor:
                            core.SendLocalNotification((float)(timerData.EndDate - DateTime.Now).TotalSeconds, Localization.Localize("LOCALNOTI_car_upgrade"), "UPGRADE_VEHICLE", CoreManager.eLocalNotificationRepeatInterval.Never);
                            break;

                        case eTimerType.weapon_damage:
                        case eTimerType.weapon_reload:
                            core.SendLocalNotification((float)(timerData.EndDate - DateTime.Now).TotalSeconds, Localization.Localize("LOCALNOTI_weapon_upgrade"), "UPGRADE_WEAPON", CoreManager.eLocalNotificationRepeatInterval.Never);
                            break;

                        case eTimerType.car_part:
                            core.SendLocalNotification((float)(timerData.EndDate - DateTime.Now).TotalSeconds, Localization.Localize("LOCALNOTI_part_upgrade"), "CUSTOM_PART_ARRIVED", CoreManager.eLocalNotificationRepeatInterval.Never);
                            break;

                        case eTimerType.car:
                            core.SendLocalNotification((float)(timerData.EndDate - DateTime.Now).TotalSeconds, Localization.Localize("LOCALNOTI_vehicle_arrived"), "CAR_ARRIVED", CoreManager.eLocalNotificationRepeatInterval.Never);
                            break;

                        case eTimerType.weapon:
                            core.SendLocalNotification((float)(timerData.EndDate - DateTime.Now).TotalSeconds, Localization.Localize("LOCALNOTI_weapon_arrived"), "WEAPON_ARRIVED", CoreManager.eLocalNotificationRepeatInterval.Never);
                            break;

                        case eTimerType.explore:
                            core.SendLocalNotification((float)(timerData.EndDate - DateTime.Now).TotalSeconds, Localization.Localize("LOCALNOTI_explore_finished"), "EXPLORE", CoreManager.eLocalNotificationRepeatInterval.Never);
                            break;

                        case eTimerType.forge:
                        case eTimerType.forge2:
                        case eTimerType.forge3:
                            core.SendLocalNotification((float)(timerData.EndDate - DateTime.Now).TotalSeconds, Localization.Localize("LOCALNOTI_forge_finished"), "FORGE", CoreManager.eLocalNotificationRepeatInterval.Never);
                            break;
                    }
                }
            }
        }

        // Raised on every pause and resume, not just once.
        if(OnInited != null) {
            OnInited();
        }
    }
    /// <summary>
    /// The parameter holds the focus state despite its name and is passed on as is.
    /// </summary>
    void OnApplicationFocus(bool pause)
    {
        if (OnApplicationFocusEvent != null)
            OnApplicationFocusEvent(pause);
    }

    /// <summary>
    /// Each run starts a fresh copy of itself instead of looping, so only one chain is active and
    /// changes are seen within about 1.5 seconds.
    /// </summary>
    private IEnumerator CheckConnection()
    {
        yield return new WaitForSeconds(1.5f);
        if (lastReachability != Application.internetReachability)
        {
            lastReachability = Application.internetReachability;
            OnConnection();
        }

        this.StartCoroutine(CheckConnection());
    }

    public bool ForceCheckConnection = false;

    NetworkReachability lastReachability;
    void OnConnection()
    {
        // Any reachability other than NotReachable, carrier data or local network, counts as
        // connected.
        if (lastReachability != NetworkReachability.NotReachable)
        {
            if (OnConnectionOpened != null)
                OnConnectionOpened();
        }
        else
        {
            if (OnConnectionClosed != null)
                OnConnectionClosed();
        }
    }

    void OnDestroy()
    {
        // Ends the reachability polling chain with the object.
        StopAllCoroutines();
    }
}
