/*
 * Plays an animation on a scenery object when the player's vehicle is within `distance` along Z
 * and beyond a Z threshold, subject to a percentage roll. Each instance joins a static list in
 * Start and leaves it in OnDestroy. That list lets a trigger that disallows repeats hide every
 * object of the same trigger type once it fires. After the threshold is passed, the component
 * disables itself whether or not the roll succeeded. Init re-enables it, and Stop makes
 * FixedUpdate return early.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerObject : MonoBehaviour
{

    /// <summary>
    /// Shared by all instances; an object joins only after its Start has run.
    /// </summary>
    public static List<TriggerObject> triggerObjects = new List<TriggerObject>();
    public eTriggerType triggerType;
    public float kmtreshold;
    public Animation animator;

    bool disabled;

    [HideInInspector]
    public bool played;

    public float probability = 100;
    public bool allowMoreThanOnce = true;

    public float distance = 100;

    public string animationName = "anim";

    public void Init()
    {
        enabled = true;
    }

    public void Stop()
    {
        disabled = true;
    }

    // Use this for initialization
    void Start()
    {
        triggerObjects.Add(this);
    }

    void OnDestroy()
    {
        triggerObjects.Remove(this);
    }

    void FixedUpdate()
    {
        if (disabled)
            return;

        if (GameLogic.Instance == null || GameLogic.Instance.vehicle == null)
            return;

        // Only separation along Z is measured; X and Y offsets are ignored.
        float dist = Mathf.Abs(GameLogic.Instance.vehicle.transform.position.z - transform.position.z);
        if (dist < distance)
        {
            if (GameLogic.Instance.vehicle.transform.position.z > kmtreshold)
            {
                // probability is a percentage. Because Random.value lies in [0, 1], a probability
                // of 100 always passes.
                if (Random.value * 100.0f <= probability)
                {
                    played = true;
                    animator.Play(animationName);

                    if (!allowMoreThanOnce)
                    {
                        // The loop includes this object, so it is deactivated too.
                        foreach (TriggerObject to in triggerObjects)
                        {
                            if (to.triggerType == triggerType)
                                to.gameObject.SetActive(false);
                        }
                    }
                }
                // Runs after a success or a failed roll, so the check happens once until Init is
                // called again.
                enabled = false;
            }
        }
    }
}
