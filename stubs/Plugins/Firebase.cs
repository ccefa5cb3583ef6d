// Stand-in for Firebase Cloud Messaging (namespace Firebase.Messaging: FirebaseMessaging, TokenReceivedEventArgs).
// Push is a service: handlers can subscribe, and no token or message ever arrives.
using System;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }
	}
}
