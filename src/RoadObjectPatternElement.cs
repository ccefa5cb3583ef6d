using UnityEngine;

/// <summary>
/// One place in a pattern: the road object spawned at this transform, and its chance in percent.
/// </summary>
public class RoadObjectPatternElement : MonoBehaviour
{
	public RoadObject.eRoadObjectType type;
	public float probability = 100f;
	// -1 rolls its own probability; elements sharing a group id are rolled together.
	public int group = -1;
	public bool isFixedRotation;
	public bool loadTargetMarker;
}
