using UnityEngine;

/// <summary>
/// A brick barrier. The vehicle crashing into it is slowed down; bullets wear its health down
/// until it breaks and leaves the road.
/// </summary>
public class RoadObject_Barrier : RoadObject
{
	public override void OnHit(eCollisionObject oType, Vector3 hitPosition)
	{
		if (!isActive)
			return;

		if (oType == eCollisionObject.vehicle && !isHitWithVehicle)
		{
			GameLogic.Instance.vehicle.OnCollideRoadObject(type);
			GameLogic.Instance.vehicle.vehicleEffects.PlayBarrierHitParticle(hitPosition);
		}
		base.OnHit(oType, hitPosition);
	}

	public override void OnHitByBullet(float damage)
	{
		if (!isActive || health <= 0f)
			return;

		base.OnHitByBullet(damage);
		if (health <= 0f)
		{
			ParticleManager.Instance.MakeParticle(eParticle.BarrierHit, tr.position, Quaternion.identity);
			Deactivate();
		}
	}
}
