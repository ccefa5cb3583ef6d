using System;
using UnityEngine;

/// <summary>
/// Receives the AppLovin SDK's messages: the SDK sends "onAppLovinEventReceived" with the event
/// string to the GameObject named in AppLovin.SetUnityAdListener ("AppLovinEventListener").
/// </summary>
public class AppLovinEventListener : MonoBehaviour
{
    public static Action<string> OnAppLovinEventReceived;

    void onAppLovinEventReceived(string ev)
    {
        if (OnAppLovinEventReceived != null)
            OnAppLovinEventReceived(ev);
    }
}
