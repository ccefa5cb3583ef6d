/*
 * Plays the intro: it marks the intro as played in PlayerPrefs and waits one second, then runs the
 * camera, road-object and car animations with narration. It loads the Garage scene half a second
 * after the camera clip ends, and analytics events mark the start and end.
 */
using UnityEngine;
using System.Collections;

public class ZZIntro : MonoBehaviour
{
    public Animation anim;
    public Animation anim2;
    public Animation anim3;
    public AudioSource narration;
    public GameObject go;
    public MonoBehaviour text;

    void Start()
    {
        PlayerPrefs.SetInt("WasIntroPlayed",1);
        StartCoroutine(Matinee());
        PluginManager.analytics.TrackEvent(eEvent.IntroStarted);
    }

    IEnumerator Matinee()
    {
        yield return new WaitForSeconds(1f);

        text.enabled = true;
        go.SetActive(true);
        anim.Play("Intro_Camera");
        anim2.Play("Intro_Roadobjects");
        anim3.Play("Intro_Car_Revving");
        narration.Play();
        float len = anim.GetClip("Intro_Camera").length;
        yield return new WaitForSeconds(len + 0.5f);
        PluginManager.analytics.TrackEvent(eEvent.IntroEnded);
        Application.LoadLevel("Garage");
    }
}
