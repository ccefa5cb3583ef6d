/*
 * Runs the splash sequence: plays one random clip on brirarioAnim, waits, reports the splash
 * event, swaps to gardemexAnim and plays one random clip there, waits again and then picks the
 * first scene to load. Start also sets the audio output sample rate to 44100 Hz.
 */
using UnityEngine;
using System.Collections;
using System;

public class ZZSplash : MonoBehaviour
{
    public Color camBackgroundColor = Color.white;
    public Camera cam;
    public Animation gardemexAnim;
    public Animation brirarioAnim;
    public float gardemexWaitTime = 2f;
    public float brirarioWaitTime = 1f;
    public Devices devices;

    private void Awake()
    {
        cam.backgroundColor = camBackgroundColor;
        var plugin = PluginManager.Instance;
    }

    private void Start()
    {
        SetResolutions();
        StartCoroutine(Matinee());
        var audioSettings = AudioSettings.GetConfiguration();
        audioSettings.sampleRate = 44100;
        // AudioSettings.Reset applies the changed configuration by restarting the audio system.
        AudioSettings.Reset(audioSettings);

        var quality = User.Quality;
    }

    private IEnumerator Matinee()
    {
        // Random.Range with ints excludes the maximum, so the index lies from 0 to clip count
        // minus one; the loop walks the animation states to the one at that position.
        int index = UnityEngine.Random.Range(0, brirarioAnim.GetClipCount());
        int j = 0;
        foreach (AnimationState animationState in brirarioAnim)
        {
            if (j == index)
            {
                brirarioAnim.Play(animationState.name);
                break;
            }
            j++;
        }
        yield return new WaitForSeconds(brirarioWaitTime);

        PluginManager.analytics.TrackEvent(eEvent.Splash, false);

        // The first animation object is hidden before the second is shown and played.
        brirarioAnim.gameObject.SetActive(false);
        gardemexAnim.gameObject.SetActive(true);

        index = UnityEngine.Random.Range(0, gardemexAnim.GetClipCount());
        j = 0;
        foreach (AnimationState animationState in gardemexAnim)
        {
            if (j == index)
            {
                gardemexAnim.Play(animationState.name);
                break;
            }
            j++;
        }

        yield return new WaitForSeconds(gardemexWaitTime);

        LoadGame();
    }

    private void SetResolutions()
    {
    }

    /// <summary>
    /// Asks Android's PackageManager, through the current Unity activity over JNI, which installer
    /// package installed this app; this only works on Android.
    /// </summary>
    private string GetAndroidInstallSource()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        string packageName = currentActivity.Call<string>("getPackageName");
        return packageManager.Call<string>("getInstallerPackageName", packageName);
    }

    private void LoadGame()
    {
        // -1 leaves the frame rate to the platform default.
        Application.targetFrameRate = -1;
        // Without saved benchmark settings the Benchmark scene loads; otherwise a tier1 mission
        // level of 0 or below without low memory starts the Intro at tier1 level 0, and anything
        // else goes to the Garage.
        if (!Benchmark.LoadSettings())
        {
            Application.LoadLevel("Benchmark");
        }
        else
        {
            if (User.ActualMissionLevel[eTier.tier1] <= 0 && !Benchmark.IsLowMemory())
            {
                CGame.ActualTier = eTier.tier1;
                CGame.ActualLevelId = 0;
                Application.LoadLevel("Intro");
            }
            else
            {
                Application.LoadLevel("Garage");
            }
        }
    }
}
