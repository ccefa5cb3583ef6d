using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns its spawnables at its own place through the generator once the vehicle spots it.
/// </summary>
public class RoadObject_Spawner : RoadObject
{
	[HideInInspector]
	public List<RoadObject.eRoadObjectType> spawnables;

	public override void OnSpotted()
	{
		// isSpotted stays set until Deactivate, so each activation spawns once.
		if (isSpotted)
			return;

		base.OnSpotted();

		foreach (RoadObject.eRoadObjectType t in spawnables)
		{
			RoadObjectGenerator.Instance.SpawnRoadObject(t, tr.localPosition, tr.localRotation, isFixedRotation);
		}
	}
}
