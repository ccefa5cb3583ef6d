/*
 * Sends events to Flurry through the Prime31 plugin. Init starts the session once a connection
 * exists, deferring itself to PluginManager.OnConnectionOpened otherwise. The parameter overload
 * turns every value into a string, because the Flurry call takes a string dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

// Event log Adapter for Prime31 FlurryAnalytics
public class AnalyticsAdapterFlurry : IAnalyticsAdapter
{
    private bool initied;
    
    public AnalyticsAdapterFlurry() : base()
    {
       
    }

    public override void Init()
    {
        // Detach first so a reconnect-triggered run does not stay subscribed.
        PluginManager.OnConnectionOpened -= Init;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.OnConnectionOpened += Init;
            return;
        }
        
        initied = true;
        FlurryAnalytics.startSession(PlatformData.FlurryApiKey, false);
    }

    public override void TrackEvent(eEvent e, bool timed = false)
    {
        FlurryAnalytics.logEvent(e.ToString(), timed);
    }

    public override void TrackEvent(eEvent e, Dictionary<string, object> par, bool timed = false)
    {
        Dictionary<string, string> currentParameters = new Dictionary<string, string>();
        foreach (string key in par.Keys)
        {
            // Keys come from a dictionary, so Add never meets a duplicate. A null value would
            // throw at ToString.
            currentParameters.Add(key, par[key].ToString());
        }
        FlurryAnalytics.logEvent(e.ToString(), currentParameters, timed);
    }
}
