/*
 * Moves this object along a CatmullRomSpline at roughly `speed` units per second. Each frame it
 * searches for a parameter step whose spline point lies the wanted distance from the current
 * position, then turns the object to face its direction of travel. Movement runs only between
 * StartMoving and PauseMoving or StopMoving, and StopMoving also snaps back to the spline start.
 */
using UnityEngine;

public class CatmullRomMover : MonoBehaviour
{
    public CatmullRomSpline spline;
    /// <summary>
    /// Spline parameter of the current position, kept between 0 and spline.GetMaxT() because each
    /// candidate is clamped before it is accepted.
    /// </summary>
    float t;

    public float speed = 0.5f;

    public float threshold = 0.5f;
    public float maxStep = 0.5f;

    public float maxIterations = 100;

    Vector3 prevPos;

    bool isMoving;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    void Init()
    {
        t = 0;
        transform.position = spline.GetPoint(t);
        prevPos = transform.position;
    }

    public void StartMoving()
    {
        isMoving = true;
    }

    public void StopMoving()
    {
        isMoving = false;
        Init();
    }

    public void PauseMoving()
    {
        isMoving = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isMoving)
            return;

        // Distance wanted for this frame; for example, speed 0.5 at 60 frames per second asks for
        // about 0.0083 units.
        float desiredDistt = Time.deltaTime * speed;

        float step = maxStep;

        int i = 0;

        // Adaptive step search: an overshoot halves the step and a shortfall grows it by half. It
        // stops when the distance error is within threshold or after maxIterations tries.
        while (i++ < maxIterations)
        {
            float nextT = t + step;
            if (nextT > spline.GetMaxT())
                nextT = spline.GetMaxT();

            Vector3 nextPos = spline.GetPoint(nextT);

            float dist = Vector3.Distance(nextPos, transform.position);

            float distDiff = desiredDistt - dist;

            if (Mathf.Abs(distDiff) < threshold)
            {
                transform.position = nextPos;
                t = nextT;
                break;
            }
            else if (distDiff < 0)
            {
                step = step / 2.0f;
            }
            else
            {
                step = step + step / 2.0f;
            }
        }

        // `i` is post-incremented even by the failing loop test, so it equals maxIterations + 1
        // only when no try was accepted. In that case t is pushed forward by threshold, capped at
        // the end of the spline.
        if (i - 1 == maxIterations)
        {
            t = Mathf.Min(t + (threshold * Mathf.Sign(speed)), spline.GetMaxT());
            transform.position = spline.GetPoint(t);

            Debug.Log("ITERATION REACHED");
        }

        // LookAt points forward at last frame's position, and the 180 degree yaw turns it to face
        // away from there, along the motion.
        transform.LookAt(prevPos);
        transform.Rotate(0, 180, 0);
        prevPos = transform.position;
    }
}
