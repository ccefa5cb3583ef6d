// Stand-in for Prime31's Chartboost plugin for Android (ChartboostAndroid, ChartboostAndroidManager).
// Ads are a service: every location has an ad ready, nothing is drawn, and a rewarded video reports at once that it was watched to the end, then closes.
using System;

namespace Prime31
{
	public static class ChartboostAndroid
	{
		public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) { }

		public static void cacheInterstitial(string location) { }

		public static bool hasCachedInterstitial(string location) { return true; }

		public static void showInterstitial(string location) { }

		public static void cacheRewardedVideo(string location) { }

		public static bool hasCachedRewardedVideo(string location) { return true; }

		public static void showRewardedVideo(string location)
		{
			ChartboostAndroidManager.CompleteRewardedVideo(0);
			ChartboostAndroidManager.DismissRewardedVideo(location);
		}

		public static void cacheMoreApps(string location) { }

		public static bool hasCachedMoreApps(string location) { return true; }

		public static void showMoreApps(string location) { }
	}

	public static class ChartboostAndroidManager
	{
		// Raised with the reward when a rewarded video was watched to the end.
		public static event Action<int> didCompleteRewardedVideoEvent;

		internal static void CompleteRewardedVideo(int reward)
		{
			if (didCompleteRewardedVideoEvent != null)
				didCompleteRewardedVideoEvent(reward);
		}

		// Raised with the location when a rewarded video closes, watched or not.
		public static event Action<string> didDismissRewardedVideoEvent;

		internal static void DismissRewardedVideo(string location)
		{
			if (didDismissRewardedVideoEvent != null)
				didDismissRewardedVideoEvent(location);
		}
	}
}
