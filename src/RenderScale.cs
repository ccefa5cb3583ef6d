/*
 * Shows an on-screen slider and button that switch to fullscreen at a fraction of the resolution
 * read in Start.
 */
using UnityEngine;

public class RenderScale : MonoBehaviour
{      
	private Resolution originalResolution;
    private float renderScale = 1.0f;
    
	// Use this for initialization
	void Start ()
    {	
		originalResolution = Screen.currentResolution;
	}

    void OnGUI()
    {
		renderScale = GUI.HorizontalSlider(new Rect(50, 50, 150, 50), renderScale, 0.0f, 1.0f);
        
		if (GUI.Button(new Rect(50, 150, 150, 50), "Apply "+renderScale.ToString()))
        {            
			// The casts truncate, so 1920 x 1080 at scale 0.5 gives 960 x 540.
			Screen.SetResolution((int)(originalResolution.width * renderScale), (int)(originalResolution.height * renderScale), true);
        }
    }
}
