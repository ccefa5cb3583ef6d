/// <summary>
/// Static share helpers. On Android they call the Java plugin, and elsewhere they fall back to
/// opening web share pages.
/// </summary>
public class LCSocialShareUtil {

	public enum Type {
		Facebook,
		Twitter,
		Any,
	}

	public enum ActivityType {
		Facebook,
		Twitter,
		Other,
	}

	static UnityEngine.AndroidJavaClass _plugin = null;

	/// <summary>
	/// The Java class is created once, lazily, and only on Android. Elsewhere this returns null, so
	/// every caller checks the platform first.
	/// </summary>
	public static UnityEngine.AndroidJavaClass plugin { get {
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			if (_plugin == null) {
				_plugin = new UnityEngine.AndroidJavaClass ("com.laurel_code.unity.plugin.LCSocialShareUtil");
			}
		}
		return _plugin;
	} }

	/// <summary>
	/// A value outside the three cases does nothing.
	/// </summary>
	public static void Share (Type type, string mes, string url) {
		switch (type) {
			case Type.Facebook: FacebookShare (mes, url); break;
			case Type.Twitter: TwitterTweet (mes, url); break;
			case Type.Any: AnyShare (mes, url); break;
		}
	}
	
	/// <summary>
	/// Shares the facebook.
	/// </summary>
	/// <param name="mes">message.</param>
	/// <param name="url">URL.</param>
	public static void FacebookShare (string mes, string url) {
		// Each share first writes any pending camera capture to the file so the plugin can attach
		// it.
		if (LCSocialShareCamera.Instance != null) {
			LCSocialShareCamera.Instance.CheckKeepScreenshot ();
		}

		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			plugin.CallStatic ("AnyShare", mes, url, "facebook");
		} else {
			// Outside Android, only the URL reaches the Facebook sharer and the message is
			// dropped.
			UnityEngine.Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString (url));
		}
	}

	/// <summary>
	/// Tweets to twitter.
	/// </summary>
	/// <param name="mes">message.</param>
	/// <param name="url">URL.</param>
	public static void TwitterTweet (string mes, string url) {
		if (LCSocialShareCamera.Instance != null) {
			LCSocialShareCamera.Instance.CheckKeepScreenshot ();
		}

		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			plugin.CallStatic ("AnyShare", mes, url, "twitter");
		} else {
			// The message plus two newlines and the URL are escaped separately and joined into the
			// single text parameter.
			string pathSendTweet = "https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString (mes + "\n\n") + System.Uri.EscapeDataString (url);
			UnityEngine.Application.OpenURL (pathSendTweet);
		}
	}
	
	/// <summary>
	/// Share by "Android Intent Share" dialog. only Android
	/// </summary>
	/// <param name="mes">message.</param>
	/// <param name="url">URL.</param>
	public static void AnyShare (string mes, string url) {
		if (LCSocialShareCamera.Instance != null) {
			LCSocialShareCamera.Instance.CheckKeepScreenshot ();
		}

		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			plugin.CallStatic ("AnyShare", mes, url);
		} else {
			// Outside Android the generic share becomes a tweet.
			TwitterTweet (mes, url);
		}
	}

	/// <summary>
	/// Keeps the native-capture.
	/// </summary>
	public static void KeepCapture () {
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			UnityEngine.Application.CaptureScreenshot (LCSocialShareCamera.ScreenshotName);

			// Matches where CaptureScreenshot puts a relative file name on Android.
			string path = System.IO.Path.Combine (UnityEngine.Application.persistentDataPath, LCSocialShareCamera.ScreenshotName);
			CreateCaptureFromFile (path);
		} else {
			UnityEngine.Application.CaptureScreenshot (LCSocialShareCamera.ScreenshotName);
		}
	}
	
	/// <summary>
	/// Creates the capture from file.
	/// </summary>
	/// <param name="file">File.</param>
	public static void CreateCaptureFromFile (string file) {
		// Only Android does anything here.
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			plugin.CallStatic ("CreateCaptureFromFile", file);
		} else {
			// nop
		}
	}
	
	/// <summary>
	/// Shows the is finish.
	/// </summary>
	/// <returns><c>true</c>, if is finish was shared, <c>false</c> otherwise.</returns>
	public static bool ShareIsFinish () {
		// Returns true on every platform.
		return true;
	}
	
	/// <summary>
	/// Shows the is completed.
	/// </summary>
	/// <returns><c>true</c>, if is completed was shared, <c>false</c> otherwise.</returns>
	public static bool ShareIsCompleted () {
		return true;
	}
	
	public static ActivityType ShareGetActivityType () {
		// Always reports Other.
		return ActivityType.Other;
	}

	/// <summary>
	/// Shows the activity type string.
	/// </summary>
	public static string ShareGetActivityTypeString () {
		return string.Empty;
	}
	
}
