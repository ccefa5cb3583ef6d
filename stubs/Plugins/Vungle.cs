// Stand-in for the Vungle SDK (legacy static API: Vungle, AdFinishedEventArgs; global namespace).
// Ads are a service: an ad is always available, nothing is drawn, and each played ad reports at once that it finished:
// an incentivized one as watched to the end, an interstitial as closed.
using System;

public static class Vungle
{
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string androidAppId, string iosAppId, string winAppId) { }

	public static bool isAdvertAvailable() { return true; }

	public static void playAd(bool incentivized, string user, int orientation)
	{
		if (onAdFinishedEvent != null)
			onAdFinishedEvent(new AdFinishedEventArgs(incentivized));
	}
}

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; private set; }

	public AdFinishedEventArgs(bool isCompletedView)
	{
		IsCompletedView = isCompletedView;
	}
}
