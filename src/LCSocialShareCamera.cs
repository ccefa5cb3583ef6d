/// <summary>
/// Renders the target camera into a full-screen render texture and keeps it until a share needs it.
/// CheckKeepScreenshot then scales it by TextureScale and writes it as a JPEG to
/// ScreenshotFilePath. It also passes that path to LCSocialShareUtil.CreateCaptureFromFile.
/// CaptureScreenshot must run first; without a kept render texture, CheckKeepScreenshot returns and
/// does nothing. GetScreenShot re-encodes KeepScreenshot at quality 95, so it needs an earlier
/// CheckKeepScreenshot. Awake stores the last-awoken component in the static instance, which static
/// callers use.
/// </summary>
public class LCSocialShareCamera : UnityEngine.MonoBehaviour {

	static LCSocialShareCamera instance = null;
	public static LCSocialShareCamera Instance { get { return instance; } }
	
	// Unity variables
	[UnityEngine.SerializeField]
	private UnityEngine.Camera targetCamera = null;
	[UnityEngine.SerializeField]
	private string screenshotName = "screenshot.png";
	
	private bool IsCameraComponent = false;
	private bool TakeScreenshot = false;
	private UnityEngine.RenderTexture keepRenderTexture = null;
	private UnityEngine.Texture2D KeepScreenshot = null;
	private float TextureScale = 1.0f;

	
	private void Awake () {
		instance = this;
	}


	public static string ScreenshotName { get {
		if (instance != null) {
			return instance.screenshotName;
		}
		// This falls back to the field's default name when no instance has awoken yet.
		return "screenshot.png";
	} }
	
	public byte[] GetScreenShot () {
		return KeepScreenshot.EncodeToJPG (95);
	}
	
	public void CaptureScreenshot () {
		// Any earlier capture that was never consumed is destroyed before a new one is allocated.
		if (this.keepRenderTexture != null)
			UnityEngine.Object.Destroy (this.keepRenderTexture);

		this.keepRenderTexture = new UnityEngine.RenderTexture (UnityEngine.Screen.width, UnityEngine.Screen.height, 24);
		
		UnityEngine.RenderTexture.active = this.keepRenderTexture;
		this.targetCamera.targetTexture = this.keepRenderTexture;
		this.TakeScreenshot = true;
		// Render draws into keepRenderTexture at once. Afterwards the camera target and the active
		// texture are cleared, so later frames go back to the screen.
		this.targetCamera.Render ();
		this.TakeScreenshot = false;
		this.targetCamera.targetTexture = null;
		UnityEngine.RenderTexture.active = null;
	}

	private void OnPostRender () {
	}

	private System.Collections.IEnumerator WaitRenderTexture () {
		yield return 0;
	}
	
	public string ScreenshotFilePath {
		get {
			string path = this.screenshotName;
			// Only iOS and Android put the file under persistentDataPath. Other platforms use the
			// bare name, relative to the working directory.
			switch (UnityEngine.Application.platform) {
				case UnityEngine.RuntimePlatform.IPhonePlayer:
					path = System.IO.Path.Combine (UnityEngine.Application.persistentDataPath, path);
				break;
				case UnityEngine.RuntimePlatform.Android:
					path = System.IO.Path.Combine (UnityEngine.Application.persistentDataPath, path);
				break;
			}

			return path;
		}
	}

	public void CheckKeepScreenshot () {
		if (this.keepRenderTexture == null) {
			return;
		}

		// With TextureScale 0.5 on a 1920x1080 screen, the kept image is 960x540. The int cast
		// drops fractional pixels.
		int w = (int) (UnityEngine.Screen.width * this.TextureScale);
		int h = (int) (UnityEngine.Screen.height * this.TextureScale);

		// ReadPixels reads from RenderTexture.active, so a scaled copy of the capture is made
		// active for the read and the previous target restored after.
		UnityEngine.RenderTexture prevRenderTexture = UnityEngine.RenderTexture.active;
		UnityEngine.RenderTexture scaledRenderTexture = UnityEngine.RenderTexture.GetTemporary (w, h, 0);
		UnityEngine.Graphics.Blit (this.keepRenderTexture, scaledRenderTexture);
		UnityEngine.RenderTexture.active = scaledRenderTexture;
		if (this.KeepScreenshot != null)
			UnityEngine.Object.Destroy (this.KeepScreenshot);
		this.KeepScreenshot = new UnityEngine.Texture2D (w, h, UnityEngine.TextureFormat.RGB24, false);
		this.KeepScreenshot.ReadPixels (new UnityEngine.Rect (0, 0, w, h), 0, 0);
		this.KeepScreenshot.Apply ();
		UnityEngine.RenderTexture.active = prevRenderTexture;
		UnityEngine.RenderTexture.ReleaseTemporary (scaledRenderTexture);
		
		string path = this.ScreenshotFilePath;
		// Writes the JPEG at quality 85 and frees the render texture, and only then hands the file path
		// to the native side.
		System.IO.File.WriteAllBytes (path, this.KeepScreenshot.EncodeToJPG (85));

		UnityEngine.Object.Destroy (this.keepRenderTexture);
		this.keepRenderTexture = null;

		LCSocialShareUtil.CreateCaptureFromFile (path);
	}

	public void DeleteScreenshot () {
		LCSocialShareUtil.CreateCaptureFromFile (null);

		string path = this.ScreenshotFilePath;
		if (System.IO.File.Exists (path)) {
			System.IO.File.Delete (path);
		}
	}

	public void SetScale (float s) {
		this.TextureScale = s;
	}

	
	void Start () {
		if (this.targetCamera == null) {
			// With no camera assigned, a Camera on this GameObject is used before Camera.main.
			this.IsCameraComponent = !!GetComponent<UnityEngine.Camera> ();
			if (this.IsCameraComponent) {
				this.targetCamera = GetComponent<UnityEngine.Camera> ();
			} else {
				this.targetCamera = UnityEngine.Camera.main;
			}
		}

		this.TextureScale = 1.0f;
	}
	
	void Update () {
	
	}
}
