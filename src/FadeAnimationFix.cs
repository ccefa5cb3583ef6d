/*
 * Every frame, copies field a into the "_Fade" float of this object's own material instance.
 */
using UnityEngine;

public class FadeAnimationFix : MonoBehaviour
{
    public float a = 0f;

    private Renderer renderer;

    private void Start()
    {
        renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        renderer.material.SetFloat("_Fade", a);
    }
}
