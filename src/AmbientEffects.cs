/*
 * Schedules ambient particle effects at random intervals. Update advances a timer for each entry
 * and, when the timer passes a random target between minTime and maxTime, marks the entry as
 * showable and rolls a new target. CanShowEffect reads the flag and ShowEffect clears it, so the
 * flag stays up until ShowEffect runs while the timer keeps cycling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AmbientEffect
{
    public eParticle type;
    public float minTime;
    public float maxTime;

    [HideInInspector]
    public bool canShow;

    [HideInInspector]
    public float generateTime;

    [HideInInspector]
    public float nextGenTime;

    public void ResetTimer()
    {
        generateTime = 0;
        // Random.Range with float bounds can return either bound, so a target of exactly maxTime
        // is possible.
        nextGenTime = UnityEngine.Random.Range(minTime, maxTime);
    }
}

public class AmbientEffects : MonoBehaviour
{
    public List<AmbientEffect> effects = new List<AmbientEffect>();

	// Use this for initialization
	void Start ()
    {
        foreach(AmbientEffect e in effects)
        {
            e.ResetTimer();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
		for(int i = 0; i < effects.Count; ++i)
        {
            effects[i].generateTime += Time.deltaTime;

            if (effects[i].generateTime >= effects[i].nextGenTime)
            {
                effects[i].canShow = true;
                effects[i].ResetTimer();
            }
        }
	}

    public void ShowEffect(eParticle type)
    {
        for(int i = 0; i < effects.Count; ++i)
        {
            if (effects[i].type == type)
            {
                effects[i].canShow = false;
            }
        }
    }

    public bool CanShowEffect(eParticle type)
    {
        for (int i = 0; i < effects.Count; ++i)
        {
            if (effects[i].type == type)
            {
                // Only the first entry of a type is read here, while ShowEffect clears every entry
                // of that type; a type with no entry is always allowed.
                return effects[i].canShow;
            }
        }

        return true;
    }
}
