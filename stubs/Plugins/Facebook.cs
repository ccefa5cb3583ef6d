// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity: FB, FB.Mobile, AccessToken, the result interfaces
// and delegates). Sign-in is a service and is not rebuilt: Init succeeds at once, and a login answers as cancelled unless a
// test's own call to FB.SetTestUser has set a logged-in user. Callbacks are answered at once.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAccessTokenRefreshResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult { }

	public class AccessToken
	{
		public string UserId { get; private set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
		}
	}

	internal class Result : ILoginResult, IAccessTokenRefreshResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	public static class FB
	{
		private static AccessToken current;

		public static bool IsLoggedIn { get { return current != null; } }

		// Test hook: makes userId the logged-in user (null logs out). Only tests call it.
		internal static void SetTestUser(string userId)
		{
			current = userId != null ? new AccessToken(userId) : null;
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
		{
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (callback != null)
				callback(current != null ? new Result { AccessToken = current } : new Result { Cancelled = true });
		}

		public static void LogOut()
		{
			current = null;
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
			{
				if (callback != null)
					callback(current != null ? new Result { AccessToken = current } : new Result { Error = "No logged-in user" });
			}
		}
	}
}
