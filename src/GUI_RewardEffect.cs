/*
 * Flies cash, gold or turbo icons from one point to another. Init sets the type, amount and
 * endpoints. Update then spawns copies of the matching template every 10–15 ms until the count is
 * reached, moves each copy along a Hermite curve and destroys it at the end. The object destroys
 * itself once all icons have been spawned and have landed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_RewardEffect : MonoBehaviour {

	public Transform cash;
	public Transform gold;
	public Transform beast;

	private bool isSet;
	private Vector3 from;
	private Vector3 to;

	// 1-> cash
	// 2-> gold
	// 3-> Turbo
	private int type;

	private int val;
	private int count;
	private int maxCount;
	private float nextParticleTime;

	private class Particle
	{
		public Transform tr;
		public Vector3 P0;
		public Vector3 P1;
		public Vector3 T0;
		public Vector3 T1;
		public Quaternion Q0;
		public Quaternion Q1;
		public float t;
		public float speed;
		public float tWait = -1f;
	}

	private List<Particle> particles = new List<Particle>();


	public void Init(params object[] values)
	{
		type = (int)values[0];
		val = (int)values[1];
		from = (Vector3)values[2];
		to = (Vector3)values[3];

		// Both ends share one depth, so the curve stays in a single plane.
		from.z = to.z = -110f;

		if(type == 1)
			maxCount = Mathf.Clamp(val / 35, 0, 100);
		else if(type == 2)
			maxCount = Mathf.Clamp(val * 5, 0, 100);
		else
			maxCount = val;
		isSet = true;
	}

	void Update () {

		if(count < maxCount)
		{
			nextParticleTime -= Time.deltaTime;
			if(nextParticleTime <= 0f)
			{
				nextParticleTime += Random.Range(0.01f, 0.015f);

				Particle p = new Particle();
				Vector2 rnd = Random.insideUnitCircle * 20f;
				p.P0 = from + new Vector3(rnd.x, rnd.y, 0f);
				p.P1 = to;
				p.T0 = new Vector3(Random.Range(-300, 300), Random.Range(-100f, 100f), 0f);
				// The end tangent points 500 units up or down, toward the target.
				p.T1 = new Vector3(Random.Range(-300, 300), Mathf.Sign(to.y - from.y) * 500f, 0f);
				p.Q0 = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
				p.Q1 = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));

				// CASH
				if(type == 1)
					p.tr = Instantiate(cash);
				// GOLD
				else if(type == 2)
					p.tr = Instantiate(gold);
				// TURBO
				else
					p.tr = Instantiate(beast);

				p.speed = Random.Range(1.5f, 2f);
				
				particles.Add(p);
				count++;
			}
		}
		else if(particles.Count == 0)
		{
			Destroy(gameObject);
		}

		foreach(Particle p in particles)
		{
			// After t passes 0.2, a half-second slow phase runs at a tenth of the speed; tWait
			// then stays at 0, so this happens only once. At speed 2: 0.1 s to reach 0.2, about
			// 0.1 more gained while slow, then 0.35 s to finish.
			if(p.t > 0.2f && p.tWait == -1f)
			{
				p.tWait = 0.5f;
			}

			if(p.tWait > 0f)
			{
				p.tWait -= Time.deltaTime;
				p.tWait = Mathf.Clamp01(p.tWait);

				p.t += Time.deltaTime * p.speed * 0.1f;
			}
			else
			{
				p.t += Time.deltaTime * p.speed;
				p.t = Mathf.Clamp01(p.t);
			}

			p.tr.position = Util.Hermite(p.P0, p.T0, p.P1, p.T1, p.t);

			if(p.t == 1f)
				Destroy(p.tr.gameObject);
		}

		// Finished particles are removed after the loop, since the list can't change during
		// foreach.
		particles.RemoveAll(p => p.t == 1f);
	}
}
