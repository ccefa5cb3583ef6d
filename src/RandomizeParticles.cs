/*
 * Activates exactly one randomly chosen particle object on Start and each time the component is
 * enabled.
 */
using UnityEngine;

public class RandomizeParticles : MonoBehaviour
{
	public GameObject[] particles;

	private void Start()
	{
		Randomize();
	}

	private void OnEnable()
	{
		Randomize();
	}

	private void Randomize()
	{
		int chosenIndex = Random.Range(0, particles.Length);
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].SetActive(i == chosenIndex);
		}
	}
}
