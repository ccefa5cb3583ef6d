/*
 * Plays a random audio source at a random position, then waits a random time between minRange and
 * maxRange seconds and starts a new coroutine for the next round.
 */
using System.Collections;
using UnityEngine;

public class RandomSound : MonoBehaviour
{
	public Transform[] positions;

	public AudioSource[] audioSources;

	public float minRange = 1f;

	public float maxRange = 2f;

	public void Start()
	{
		StopAllCoroutines();
		StartCoroutine(PlaySound(Random.Range(minRange, maxRange)));
	}

	private IEnumerator PlaySound(float delay)
	{
		PlayRandom(positions[Random.Range(0, positions.Length)].position);
		yield return new WaitForSeconds(delay);
		StartCoroutine(PlaySound(Random.Range(minRange, maxRange)));
	}

	private void PlayRandom(Vector3 position)
	{
		// With sound off, nothing is spawned, but the loop keeps running.
		if (User.IsSoundEnabled)
		{
			AudioSource audioSource = Object.Instantiate(audioSources[Random.Range(0, audioSources.Length)]);
			audioSource.transform.parent = base.transform;
			audioSource.transform.position = position;
			audioSource.Play();
			// Each copy is destroyed once its clip length has passed.
			Object.Destroy(audioSource.gameObject, audioSource.clip.length);
		}
	}
}
