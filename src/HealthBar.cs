/*
 * Pooled bar that shows hp as a fraction of the Init maximum and turns toward the main camera each
 * frame.
 */
using UnityEngine;

public class HealthBar : PoolObject
{
	public Progressbar progress;
	private float maxHP;

	public void Init (float max_health)
	{
		this.maxHP = max_health;
	}

	public void SetHealth (float hp)
	{
		progress.SetProgress (hp / maxHP);
	}

	void Update ()
	{
		transform.LookAt (Camera.main.transform);
	}
}
