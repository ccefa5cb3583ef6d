/*
 * Keeps its parent turned toward target every frame. After PlayAnim is called, it plays the
 * animation once, when the marker comes within a rough horizontal view cone of the main camera.
 */
using UnityEngine;

public class TargetMarker : MonoBehaviour
{

    public Transform target;

    public Animation anim;

    public void PlayAnim()
    {
        // Only arms the check; the animation waits in Update until the marker is in view.
        canPlayAnim = true;
    }

    bool canPlayAnim;

    // Update is called once per frame
    void Update()
    {
        if (target == null)
        {
            return;
        }

        if (transform.parent != null)
        {
            transform.parent.LookAt(target);
        }

        if (canPlayAnim)
        {
            Vector3 cameraForward = Camera.main.transform.forward;

            Vector3 targetToCamera = transform.position - Camera.main.transform.position;

            // Twice the angle off the camera's forward axis is compared with the vertical field of
            // view scaled by aspect ratio. For example, a 60 degree field of view at 16:9 accepts
            // up to about 53 degrees off-axis.
            if (Vector3.Angle(cameraForward, targetToCamera) * 2.0f < Camera.main.fieldOfView * ((float) Screen.width / (float) Screen.height))
            {
                anim.Play();
                canPlayAnim = false;
            }
        }
    }
}
