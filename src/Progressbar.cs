/*
 * Shows progress by writing the transform's local x scale. SetProgress applies a value once, while
 * with isAnimated set Update writes progress_for_animation every frame and overrides it.
 */
using UnityEngine;

public class Progressbar : MonoBehaviour
{
    public bool isAnimated;
    public float progress_for_animation;


    public void SetProgress(float p)
    {
        Vector3 scale = transform.localScale;
        scale.x = p;
        transform.localScale = scale;
    }

	// Update is called once per frame
	void Update ()
    {
        if (isAnimated)
        {
            Vector3 scale = transform.localScale;
            scale.x = progress_for_animation;
            transform.localScale = scale;
        }
	}
}
