using UnityEngine;

/// <summary>
/// A pickup on the road (fuel, nitro, repair kit, ammo, coin, supply crate). The vehicle driving
/// into it takes its effect by type, and it leaves the road.
/// </summary>
public class RoadObject_PowerUp : RoadObject
{
	public override void OnHit(eCollisionObject oType, Vector3 hitPosition)
	{
		if (!isActive || oType != eCollisionObject.vehicle)
			return;

		GameLogic.Instance.vehicle.OnCollideRoadObject(type);
		Deactivate();
	}
}
