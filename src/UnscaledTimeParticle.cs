/*
 * Advances the particle system by real time while the game is nearly paused.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour {

	ParticleSystem ps;

	void Awake () {
		ps = GetComponent<ParticleSystem>();
	}

	void Update () {
		if (Time.timeScale < 0.01f)
			ps.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
