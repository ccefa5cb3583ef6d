// Stand-in for the AdColony SDK (legacy static API, global namespace).
// Ads are a service: every zone has a video ready, nothing is drawn, and a V4VC (rewarded) video reports at once that it was watched to the end.
public static class AdColony
{
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	// Raised when a V4VC video ends.
	public static event V4VCResultDelegate OnV4VCResult;

	public static void Configure(string appVersion, string appId, params string[] zoneIds) { }

	public static bool IsVideoAvailable(string zoneId) { return true; }

	public static void ShowVideoAd(string zoneId) { }

	public static bool IsV4VCAvailable(string zoneId) { return true; }

	public static void ShowV4VC(bool popupResult, string zoneId)
	{
		if (OnV4VCResult != null)
			OnV4VCResult(true, string.Empty, 0);
	}
}
