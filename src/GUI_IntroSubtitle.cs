/*
 * Plays the intro story as timed subtitles. Each frame adds the frame time to a running clock, and
 * once the clock passes the current entry's time, that entry's localized text is shown and the
 * index moves on. The final entry has null text and hides the whole object instead. A first click
 * shows a skip hint for three seconds. A second click inside that window records an analytics
 * event and loads the "Garage" scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_IntroSubtitle : MonoBehaviour
{
 

    public TextMesh lbl_text;
    public TextMesh lbl_skip;

    
    /// <summary>
    /// Entries must stay in ascending time order and end with a null-text entry; that entry's
    /// branch never increments idx, so the index never runs past the list.
    /// </summary>
    private List<Sub> subtitle = new List<Sub>()
     { 
        new Sub(1.0f, "STORY_1" ),
        new Sub(4.5f, "STORY_2" ),
        new Sub(8.0f, "STORY_3" ),

        new Sub(13.5f, "STORY_4" ),
        new Sub(17.7f, "STORY_5" ),
        new Sub(18.9f, "STORY_6" ),

        new Sub(22.0f, "STORY_7" ),
        new Sub(27.5f, "STORY_8" ),
        new Sub(29.0f, "STORY_9" ),

        new Sub(32.7f, "STORY_10" ),
        new Sub(41.5f, "STORY_11"),
        new Sub(49.8f, "STORY_12"),
        new Sub(54.0f, null)
     };


    private int idx;
    private float elapsed;
    private bool wantToSkip;

    private void Awake()
    {
        HideSkip();
    }

    void Update()
    {
        elapsed += Time.deltaTime;

        // At most one entry is consumed per frame, even if several times have already passed.
        if (elapsed > subtitle[idx].time)
        {
            if (subtitle[idx].GetText() != null)
                lbl_text.SetText(subtitle[idx++].GetText(), eFont.Font1, centered: true);
            else
                gameObject.SetActive(false);
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (!wantToSkip)
            {
                wantToSkip = true;
                lbl_skip.gameObject.SetActive(true);
                // HideSkip is invoked by name, and it clears wantToSkip, so the confirming click
                // counts only within these 3 seconds.
                Invoke("HideSkip", 3.0f);
            }
            else
            {
                PluginManager.analytics.TrackEvent(eEvent.IntroEnded);

                Application.LoadLevel("Garage");
            }

            
        }
    }

    void HideSkip()
    {
        wantToSkip = false;
        lbl_skip.gameObject.SetActive(false);
    }


    private class Sub
    {
        public float time;
        public string text;
        
        public Sub(float t, string tt)
        {
            time = t;
            text = tt;
        }

        public string GetText()
        {
            if (text != null)
                return Localization.Localize(text);
            
            return null;
        }
    }           
}
