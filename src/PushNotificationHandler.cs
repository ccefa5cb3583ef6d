/*
 * Gets a push notification device token and passes it to the static OnTokenArrived callback. On
 * iOS a native call is made, and OnDeviceTokenArrived forwards a token delivered to this object.
 * On Android a Firebase TokenReceived handler forwards non-empty tokens. Other platforms receive
 * null at once.
 */
using System;
using System.Runtime.InteropServices;
using Firebase.Messaging;
using UnityEngine;

public class PushNotificationHandler : MonoBehaviour
{
	public static PushNotificationHandler instance;

	public static Action<string> OnTokenArrived;

	[DllImport("__Internal")]
	private static extern void _getPushNotiDeviceToken();

	[DllImport("__Internal")]
	private static extern void _registerForRemoteNotifications();

	private static void GetPushNotiDeviceToken()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_getPushNotiDeviceToken();
			return;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			// A new handler is added on every call, and it invokes OnTokenArrived directly, so the
			// callback must be assigned before a token arrives.
			FirebaseMessaging.TokenReceived += delegate(object sender, TokenReceivedEventArgs args)
			{
				if (args != null && args.Token != null && args.Token != string.Empty)
				{
					Debug.Log("TOKEN received");
					OnTokenArrived(args.Token);
				}
			};
			return;
		}
		OnTokenArrived(null);
	}

	public static void RegisterForRemoteNotifications()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_registerForRemoteNotifications();
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public void RetrieveDeviceToken()
	{
		GetPushNotiDeviceToken();
	}

	public void OnDeviceTokenArrived(string token)
	{
		if (OnTokenArrived != null)
		{
			OnTokenArrived(token);
		}
	}
}
