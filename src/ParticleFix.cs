/*
 * Steps a particle system by hand, by fixedDeltaTime on each physics tick, while playing is set;
 * Restart rewinds the system and sets the flag, and Stop clears it.
 */
using UnityEngine;

public class ParticleFix : MonoBehaviour {

    ParticleSystem ps;
    public bool playing = false;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Restart()
    {
        ps.Simulate(0,true,true);
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    void FixedUpdate()
    {
        if (playing)
        {
            ps.Simulate(Time.fixedDeltaTime, true, false);
        }
    }
}
