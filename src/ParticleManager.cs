/*
 * Keeps one pool per eParticle value, indexed by the enum's integer, so the pools list must follow
 * enum order. Spawning goes through the static Instance set in Awake. Awake changes pool settings
 * first and only then initialises every pool under this transform, so prewarm and prefab changes
 * are in place before Init runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
	public static ParticleManager Instance;

	public List<Pool> pools;

	private void Awake()
	{
		Instance = this;
		if (User.SelectedWeaponType == ePartType.none || User.GetAmmo(User.SelectedWeaponType) == 0)
		{
			pools[16].prewarm = false;
		}
		if (!User.IsGoreModeEnabled)
		{
			SetGreenParticles();
		}
		foreach (Pool pool in pools)
		{
			pool.Init(base.transform);
		}
	}

	private void SetGreenParticles()
	{
		for (int i = 0; i < pools.Count; i++)
		{
			// For each pool whose enum name contains "Green", the pool with the same name minus
			// "_Green" takes its prefab and LOD prefab. For example, X_Green at index i copies its
			// prefabs onto the pool for X.
			if (((eParticle)i).ToString().Contains("Green"))
			{
				eParticle index = (eParticle)Enum.Parse(typeof(eParticle), ((eParticle)i).ToString().Replace("_Green", string.Empty));
				pools[(int)index].prefab = pools[i].prefab;
				pools[(int)index].prefab_lod = pools[i].prefab_lod;
			}
		}
	}

	public ZParticle CreateParticle(eParticle particle, Vector3 pos, Quaternion rot)
	{
		ZParticle zParticle = (ZParticle)pools[(int)particle].Spawn(pos, rot, true, false);
		if (zParticle != null)
		{
			zParticle.transform.localPosition = pos;
			zParticle.transform.localRotation = rot;
			zParticle.type = particle;
		}
		return zParticle;
	}

	public void MakeParticle(eParticle particle, Vector3 pos, Quaternion rot)
	{
		pools[(int)particle].Spawn(pos, rot, true, false);
	}

	public void MakeParticle(eParticle particle, Vector3 pos, Quaternion rot, float speed)
	{
		PoolObject poolObject = pools[(int)particle].Spawn(pos, rot, true, false);
		if (poolObject != null)
		{
			foreach (ParticleSystem particleSystem in poolObject.GetComponentsInChildren<ParticleSystem>())
			{
				particleSystem.startSpeed = speed;
			}
		}
	}

	public void MakeParticle(eParticle particle, Vector3 pos, Quaternion rot, Transform parent, float duration = 2f)
	{
		PoolObject po = pools[(int)particle].Spawn(pos, rot, true, false);
		if (po != null)
		{
			po.transform.parent = parent;
			po.transform.localPosition = pos;
			po.transform.localRotation = rot;
			if (duration > 0f)
			{
				// After the delay the object is moved back under the manager's transform. A
				// duration of 0 or less leaves it under parent.
				Util.CallWithDelay(duration, delegate
				{
					po.transform.parent = base.transform;
				});
			}
		}
	}
}
