/*
 * Stands in for analytics in the editor. Init only manages its retry subscription to
 * PluginManager.OnConnectionOpened. Both TrackEvent overloads log just the event name and the
 * timed flag, and drop any parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

// Event log adapter for the editor
public class AnalyticsAdapterEditor : IAnalyticsAdapter
{
    public AnalyticsAdapterEditor() : base()
    {
       
    }

    public override void Init()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline, Init waits for the connection. Online, it removes the subscription so the
            // event no longer calls it.
            PluginManager.OnConnectionOpened += Init;
            return;
        }
        else
            PluginManager.OnConnectionOpened -= Init;

    }

    public override void TrackEvent(eEvent e, bool timed = false)
    {
        Logger.Log("EventLog " + e.ToString() + " timed: " + timed.ToString());
    }

    public override void TrackEvent(eEvent e, Dictionary<string, object> par, bool timed = false)
    {
        Logger.Log("EventLog " + e.ToString() + " timed: " + timed.ToString());
    }
}
