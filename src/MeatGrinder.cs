/*
 * When gore mode is on, plays a sound and starts the particles. A countdown in Update stops them
 * about 1.3 seconds later.
 */
using UnityEngine;

public class MeatGrinder : MonoBehaviour {
    public ParticleSystem[] particles;
    public AudioSource sound;
    private float timer;

    public void DoParticle() {
        if (!User.IsGoreModeEnabled) {
            return;
        }
        sound.Play();
        foreach (ParticleSystem ps in particles) {
            if (!ps.isPlaying) {
                ps.Play();
            }
        }
        timer = 1.3f;
    }
	
    void Update() {
        if (timer >= 0)
            timer -= Time.deltaTime;
        // The timer starts at 0, so it drops below zero after one frame; Stop then runs every
        // frame until the next DoParticle.
        if (timer < 0) {
            foreach (ParticleSystem ps in particles) {
                ps.Stop();
            }
        }
    }
}
