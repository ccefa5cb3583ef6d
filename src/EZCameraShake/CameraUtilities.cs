/*
 * Vector helpers for camera motion: per-axis angle smoothing of Euler rotations and component-wise
 * multiplication.
 */
using UnityEngine;

namespace EZCameraShake
{
    public class CameraUtilities
    {
        public static Vector3 SmoothDampEuler(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            Vector3 result = default(Vector3);
            // SmoothDampAngle takes the short way round 360 degrees and writes back into the
            // matching velocity component, so the caller must keep velocity between frames.
            result.x = Mathf.SmoothDampAngle(current.x, target.x, ref velocity.x, smoothTime);
            result.y = Mathf.SmoothDampAngle(current.y, target.y, ref velocity.y, smoothTime);
            result.z = Mathf.SmoothDampAngle(current.z, target.z, ref velocity.z, smoothTime);
            return result;
        }

        public static Vector3 MultiplyVectors(Vector3 v, Vector3 w)
        {
            v.x *= w.x;
            v.y *= w.y;
            v.z *= w.z;

            return v;
        }
    }
}
