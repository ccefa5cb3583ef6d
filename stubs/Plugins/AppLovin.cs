// Stand-in for the AppLovin SDK (legacy static API, global namespace).
// Ads are a service: a rewarded video and an interstitial are always ready and nothing is drawn. As the SDK does, events
// go as a string message "onAppLovinEventReceived" to the listener GameObject named in SetUnityAdListener: a shown
// rewarded video reports "HIDDENREWARDED" (watched to the end and closed), a shown interstitial "HIDDENINTER".
using UnityEngine;

public static class AppLovin
{
	private static string listenerName;

	public static void SetSdkKey(string sdkKey) { }

	public static void SetUnityAdListener(string gameObjectName)
	{
		listenerName = gameObjectName;
	}

	public static void InitializeSdk() { }

	public static bool IsIncentInterstitialReady() { return true; }

	public static void LoadRewardedInterstitial() { }

	public static void ShowRewardedInterstitial()
	{
		Send("HIDDENREWARDED");
	}

	public static bool HasPreloadedInterstitial() { return true; }

	public static void PreloadInterstitial() { }

	public static void ShowInterstitial()
	{
		Send("HIDDENINTER");
	}

	private static void Send(string ev)
	{
		GameObject listener = listenerName != null ? GameObject.Find(listenerName) : null;
		if (listener != null)
			listener.SendMessage("onAppLovinEventReceived", ev);
	}
}
