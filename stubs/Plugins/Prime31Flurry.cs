// Stand-in for Prime31's Flurry Analytics plugin (FlurryAnalytics). Analytics is a service: the calls are accepted and sent nowhere.
using System.Collections.Generic;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableCrashReporting) { }

		public static void logEvent(string eventName, bool isTimed) { }

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) { }

		public static void setUserID(string userId) { }
	}
}
