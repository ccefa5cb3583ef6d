// Stand-in for Prime31's Etcetera plugin for Android (EtceteraAndroid, EtceteraAndroidManager): local notifications.
// Nothing is shown: a scheduled notification only gets an id, and no notification ever comes back.
using System;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		private static int lastId;

		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
		{
			return ++lastId;
		}

		public static void checkForNotifications() { }

		public static void cancelNotification(int notificationId) { }
	}

	public static class EtceteraAndroidManager
	{
		// Raised with a touched notification's extra data; no notification is shown, so never raised.
		public static event Action<string> notificationReceivedEvent;
	}
}
