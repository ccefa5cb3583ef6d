/*
 * Benchmarks the scene by lowering graphics quality step by step until it runs above 40 frames per
 * second, then saves the result and loads the next scene. Awake starts at quality level 3. Update
 * measures frames over windows of about three seconds. Each failed window increments the static
 * state and calls the matching step, which swaps cameras, hides object groups or lowers
 * resolution. Low ends the run regardless of speed.
 */
using UnityEngine;

public class Benchmark : MonoBehaviour {
    
    public GameObject[] ultra;
    public GameObject[] high;
    public GameObject[] medium;
    public Camera cam_ultra;
    public Camera cam_high;
    public Camera cam_medium;
    public Camera cam_low;
    public TextMesh lbl_percent;
    
    /// <summary>
    /// Step index from 0 to 4. It is static, so LoadSettings can set it without an instance.
    /// </summary>
    private static int state = 0;
    private float time;
    private int frame = 1;
    /// <summary>
    /// Keeps the first frame, and the frame on which a step was applied, out of the timing.
    /// </summary>
    private bool skipFrame = true;
    private int lastPercent = 0;
    
    void Ultra() {
        Debug.Log("Ultra");
        QualitySettings.SetQualityLevel(3);
    }
                
    void High() {
        Debug.Log("High");        
        cam_ultra.gameObject.SetActive(false);
        cam_high.gameObject.SetActive(true);
        
        foreach (GameObject obj in ultra)
            obj.gameObject.SetActive(false);
        
        QualitySettings.SetQualityLevel(2);
    }
    
    void HighLowRes() {
        Debug.Log("HighLowRes");
        
        // Change Cam.
        Vector3 pos = transform.position;
        pos.z = 12.5f;
        transform.position = pos;
        
        // Set Resolution.        
        int width = Screen.width;
        int height = Screen.height;
        
        Debug.Log(Screen.width);
        
        // Only these native resolutions have a lower target. For any other resolution this step is
        // skipped: state is advanced so the Update switch stays aligned with Medium.
        if (Screen.width == 2048 && Screen.height == 1536) {
            width = 1024;
            height = 768;
        } else if (Screen.width == 1920 && Screen.height == 1080) {
            width = 1280;
            height = 720;
        } else if (Screen.width == 1920 && Screen.height == 1200) {
            width = 1280;
            height = 800;
        } else if (Screen.width == 1280 && Screen.height == 720) {
            width = 960;
            height = 540;
        } else {
            state++;
            Medium();
            return;
        }
        
        Screen.SetResolution(width, height, true);
    }
        
    void Medium() {
        Debug.Log("Medium");
        
        cam_high.gameObject.SetActive(false);
        cam_medium.gameObject.SetActive(true);
        
        foreach (GameObject obj in high)
            obj.gameObject.SetActive(false);
        
        QualitySettings.SetQualityLevel(1);
    }
    
    void Low() {
        Debug.Log("Low");
        
        cam_medium.gameObject.SetActive(false);
        cam_low.gameObject.SetActive(true);
        
        foreach (GameObject obj in medium)
            obj.gameObject.SetActive(false);
        
        QualitySettings.SetQualityLevel(0);
    }
    
    private bool CheckFPS() {
        // frame starts at 1, so 130 counted frames over 3.1 s gives (int)41.9 = 41, which passes.
        var fps = (int)(frame / time);
        
        if (fps > 40)
            return true;
        
        return false;
    }
	
    public static bool IsLowMemory() {
        return false;
    }
    
    public static void ApplySettings() {
        // Save Settings.
        PlayerPrefs.SetInt("QualityState", QualitySettings.GetQualityLevel());
        PlayerPrefs.SetInt("ScreenWidth", Screen.width);
        PlayerPrefs.SetInt("ScreenHeight", Screen.height);
        // Casts the saved quality level directly to eQuality.
        User.Quality = (eQuality)QualitySettings.GetQualityLevel();
        QualitySetting.Set(User.Quality);        
        PluginManager.analytics.TrackEvent(eEvent.BenchmarkEnd, new System.Collections.Generic.Dictionary<string, object>() {
            { "Resolution", Screen.width + "x" + Screen.height },
            { "QualityState", User.Quality }
        });
        
        // Tutorial or go to garage.
        if (PlayerPrefs.GetInt("WasIntroPlayed", 0) == 0 && !IsLowMemory()) {
            CGame.ActualLevelId = 0;
            Application.LoadLevel("Intro");
        } else
            Application.LoadLevel("Garage");
    }
    
    /// <summary>
    /// Returns false and resets state to 0 when no benchmark result has been saved. Otherwise it
    /// restores the saved resolution when a width was stored.
    /// </summary>
    public static bool LoadSettings() {
        state = PlayerPrefs.GetInt("QualityState", -1);
        
        if (state == -1) {
            state = 0;
            return false;
        }
        
        var width = PlayerPrefs.GetInt("ScreenWidth", 0);
        var height = PlayerPrefs.GetInt("ScreenHeight", 0);
        
        if (width != 0)
            Screen.SetResolution(width, height, true);
        
        QualitySetting.Set(User.Quality);
        
        return true;
    }
    
    void Awake() {
        PluginManager.analytics.TrackEvent(eEvent.BenchmarkStart);
        
        Application.targetFrameRate = 60;
        Ultra();
    }
    
    public int GetPercent() {
        var percent = 0;
        // Each step is worth 20 percent, filled over its three seconds. For example, state 2 at
        // time 1.5 gives 20*0.5 + 40 = 50.
        percent = (int)(20 * Mathf.Min(1, time / 3)) + 20 * state;
        
        return percent;
    }
    
    void Update() {
        if (lastPercent != GetPercent()) {
            lastPercent = GetPercent();
            lbl_percent.SetText(lastPercent + "%");
        }
        
        if (skipFrame) {
            skipFrame = false;
            return;
        }
        
        // A window ends after 3 seconds. Passing applies the current settings; failing resets the
        // counters and moves to the next step.
        if (time > 3) {
            if (CheckFPS())
                ApplySettings();
            else {                
                state++;
                time = 0;
                frame = 1;
                
                switch (state) {
                    case 1: High(); break;
                    case 2: HighLowRes(); break;
                    case 3: Medium(); break;
                    // The last step saves its settings without measuring.
                    case 4: Low(); ApplySettings(); break;
                }
                
                skipFrame = true;
                return;
            }
        }
        
        time += Time.deltaTime;
        frame++;
    }
}
