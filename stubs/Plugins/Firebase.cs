// Stand-in for Firebase Cloud Messaging (namespace Firebase.Messaging: FirebaseMessaging, TokenReceivedEventArgs).
// Push is a service: no message ever arrives, but the device's registration token (a new GUID, made once a run)
// is handed to each TokenReceived handler at once as it subscribes.
using System;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		private static readonly string token = Guid.NewGuid().ToString("N");

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add { value(null, new TokenReceivedEventArgs(token)); }
			remove { }
		}
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }

		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}
	}
}
