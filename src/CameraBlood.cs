/*
 * Plays a camera blood splash only while gore mode is on. PlayBloodShot rolls a percentage chance
 * and fires the particle once. The chance is higher while the vehicle is in beast mode.
 * PlayLotsOfBloodShot fires the particle five times, 0.13 seconds apart, through a coroutine.
 * Awake registers the static instance and tints the shared blood material white or black to match
 * gore mode.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraBlood : MonoBehaviour
{
	public static CameraBlood instance;

	public ParticleSystem particle;
	public Material bloodMaterial;
	[Range(0f, 100f)]
	public float normalChance = 10f;
	[Range(0f, 100f)]
	public float beastModeChance = 80f;


	void Awake()
	{
		instance = this;

		if (User.IsGoreModeEnabled)
		{
			bloodMaterial.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			bloodMaterial.color = new Color(0f, 0f, 0f, 1f);
		}

	}

	public void PlayBloodShot()
	{
		if (!User.IsGoreModeEnabled)
			return;

		float normalChance = this.normalChance;
		if (GameLogic.Instance.vehicle.vehiclePhysics.IsInBeastMode)
			normalChance = beastModeChance;

		// Integer Random.Range(0, 100) returns 0 to 99, so a chance of 10 succeeds on 10 of 100
		// values. A chance of 0 never plays and 100 always does.
		if (UnityEngine.Random.Range(0, 100) < normalChance)
			particle.Play();
	}

	public void PlayLotsOfBloodShot()
	{
		if (!User.IsGoreModeEnabled)
			return;


		StartCoroutine(PlayBloodShot_Co());
	}

	private IEnumerator PlayBloodShot_Co()
	{
		for (int i = 0; i < 5; ++i)
		{
			particle.Play();
			yield return new WaitForSeconds(0.13f);
		}
	}

}
