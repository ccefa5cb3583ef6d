/*
 * Every 1/fps seconds picks a random target within amplitude of the Awake position and eases
 * toward it each physics step with SmoothDamp over smooth seconds.
 */
using UnityEngine;

public class GUI_Wiggler2 : MonoBehaviour
{
    public float fps = 20f;
    public float smooth = 1f;
    public float amplitude = 2f;
    public bool lockZ = false;

    private Vector3 vel = Vector3.zero;
    private Vector3 center;
    private Vector3 destination;
    private float time;

    private void Awake()
    {
        center = transform.position;
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep; time starts at 0, so a
        // target is chosen on the first step.
        time -= Time.deltaTime;
        if (time <= 0f)
        {
            time = 1f / fps;
            destination = center + UnityEngine.Random.insideUnitSphere * amplitude;
            if (lockZ)
            {
                destination.z = center.z;
            }
        }
        transform.position = Vector3.SmoothDamp(transform.position, destination, ref vel, smooth);
    }
}
