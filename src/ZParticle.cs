/*
 * A pooled particle effect that shows itself, restarts its particle system and returns to the pool
 * when the system stops or its duration runs out. Playback goes through ParticleFix when one is
 * assigned and through the ParticleSystem otherwise. While active, it can hold its world rotation
 * fixed or move itself through the space in front of the camera.
 */
using UnityEngine;

public class ZParticle : PoolObject
{
    public ParticleSystem pSystem;
    public ParticleFix px;
    public bool stayWithCamera = false;
    public eParticle type;
    public bool needDestroy = true;

    [HideInInspector]
    public CameraFollowObject camFollowComp;
    public bool inheritLocalRotation = true;
    private int hotfix;

    public float time = -1;
    float stayWithCamStartTime;

    void Awake()
    {
        camFollowComp = GetComponent<CameraFollowObject>();
        if (px != null)
            px.enabled = false;
        gameObject.SetActive(false);
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        if (px != null)
            px.enabled = true;
        base.Activate();
        if (px == null)
        {
            pSystem.Stop(true);          
            pSystem.Play(true);
        }
        else
        {
            px.Restart();
        }
        // With needDestroy set, Deactivate is also scheduled after the system's duration, in
        // addition to the stop check in LateUpdate.
        if (needDestroy)
        {
            Util.CallWithDelay(pSystem.duration, () =>
            {
                Deactivate();
            });
        }

        hotfix = 0;
        // A very large sentinel, so the first Mathf.Min in LateUpdate takes the current time.
        stayWithCamStartTime = 9.999999e+6f;
    }

    public override void Deactivate()
    {
        // Reparenting under the particle manager moves the object out of whatever it was attached
        // to while it was active.
        transform.parent = ParticleManager.Instance.transform;
        base.Deactivate();
        pSystem.Stop(true);
        SetCamerFollow(false, -1);
        if (px != null)
            px.Stop();
        if (px != null)
            px.enabled = false;
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        if (!isActive)
            return;
        if (time == pSystem.time)
            hotfix++;
        if ((px == null && (pSystem.isPaused || !pSystem.isPlaying)) ||
            (px != null && !px.playing))
        {
            Deactivate();
        }
        else
        {
            if(!inheritLocalRotation)
                transform.rotation = Quaternion.identity;
            if (stayWithCamera && Camera.main != null)
            {
                Vector3 pos = transform.position;
                Vector3 camPos = Camera.main.transform.position;
                if (pos.z < camPos.z + 10 && pos.z > camPos.z)
                {
                    // Here time still holds the previous frame's system time. Example: entering at
                    // 0.5 with a duration of 2.5, a time of 1.5 gives a fraction of 0.5 and an
                    // offset of 0. The effect moves from 10 ahead of camera z to 10 behind it.
                    stayWithCamStartTime = Mathf.Min(time, stayWithCamStartTime);
                    pos.z = camPos.z + Mathf.Lerp(10,-10,(time - stayWithCamStartTime) / (pSystem.duration - stayWithCamStartTime));
                    transform.position = pos;
                }
            }
        }
        time = pSystem.time;
    }

    public void SetCamerFollow(bool enable, float dist)
    {
        if (camFollowComp != null)
        {
            camFollowComp.enabled = enable;
            if (enable)
            {
                camFollowComp.Init();
                camFollowComp.DistanceLimit = dist;
            }
        }
    }
}
