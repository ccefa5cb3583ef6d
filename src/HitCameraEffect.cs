/*
 * When gore mode is on, flashes a plane in front of the camera. A coroutine fades the plane's
 * vertex alpha from 0 to 0.7 in about 0.05 seconds, then back to 0 over about 0.85 seconds. It
 * resizes the plane to the camera view each frame and hides it at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitCameraEffect : MonoBehaviour
{
    public Renderer plane;
    public Camera cam;

    // Use this for initialization
    void Start ()
    {
        plane.gameObject.SetActive(false);
    }

    public void PlayEffect()
    {
        if (User.IsGoreModeEnabled)
        {
            StartCoroutine(Playing());
        }
    }

    IEnumerator Playing()
    {
        plane.gameObject.SetActive(true);

        Mesh mesh = plane.GetComponent<MeshFilter>().mesh;

        float originAlpha = 0;
        float destAlpha = 0.7f;

        float timer = 0;

        while (timer < 1)
        {
            Color[] colors = mesh.colors;

            for (int i = 0; i < colors.Length; ++i)
            {
                colors[i].a = Mathf.Lerp(originAlpha, destAlpha, timer);
            }

            mesh.colors = colors;

            // Dividing by 0.05 makes the timer reach 1 in 0.05 seconds, which is about three
            // frames at 60 frames per second.
            timer += Time.deltaTime / 0.05f;
            Stretch();

            yield return 0;
        }

        // The last lerp step runs with the timer below 1, so alpha is set to the exact target
        // after each loop.
        Color[] colors1 = mesh.colors;

        for (int i = 0; i < colors1.Length; ++i)
        {
            colors1[i].a = destAlpha;
        }

        mesh.colors = colors1;

        originAlpha = 0.7f;
        destAlpha = 0;
        timer = 0;

        while (timer < 1)
        {
            Color[] colors = mesh.colors;

            for (int i = 0; i < colors.Length; ++i)
            {
                colors[i].a = Mathf.Lerp(originAlpha, destAlpha, timer);
            }

            mesh.colors = colors;

            timer += Time.deltaTime / 0.85f;
            Stretch();

            yield return 0;
        }

        Color[] colors2 = mesh.colors;

        for (int i = 0; i < colors2.Length; ++i)
        {
            colors2[i].a = destAlpha;
        }

        mesh.colors = colors2;

        plane.gameObject.SetActive(false);

        yield break;
    }

    void Stretch()
    {
        Vector2 planeSize = Util.GetCameraPlaneSize(cam, plane.transform.localScale.z);
        // Depth scale is set to 1, so after the first call GetCameraPlaneSize receives 1 as its
        // second argument.
        plane.transform.localScale = new Vector3(planeSize.x, planeSize.y, 1);
    }
}
