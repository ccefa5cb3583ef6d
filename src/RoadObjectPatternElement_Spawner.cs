using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pattern element for a spawner; its list is handed to the spawned RoadObject_Spawner.
/// </summary>
public class RoadObjectPatternElement_Spawner : RoadObjectPatternElement
{
	public List<RoadObject.eRoadObjectType> spawnables = new List<RoadObject.eRoadObjectType>();
}
