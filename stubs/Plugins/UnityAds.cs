// Stand-in for Unity Ads (namespace UnityEngine.Advertisements: Advertisement, ShowOptions, ShowResult).
// Ads are a service: every placement is ready, nothing is drawn, and a shown ad reports at once through its result
// callback that it was watched to the end (Finished).
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public enum DebugLevel { None, Debug }

		public static bool isSupported { get { return true; } }

		public static DebugLevel debugLevel { get; set; }

		public static void Initialize(string gameId, bool testMode) { }

		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult { Failed, Skipped, Finished }
}
