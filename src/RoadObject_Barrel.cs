using UnityEngine;

/// <summary>
/// An explosive barrel. A shot that empties its health or a crash with the vehicle blows it up,
/// pushing the road objects around it away.
/// </summary>
public class RoadObject_Barrel : RoadObject
{
	public float explosionRadius = 20f;
	public float explosionForce = 30f;

	public override void OnHitByBullet(float damage)
	{
		if (!isActive || health <= 0f)
			return;

		DoDamage(damage);
		if (isHit)
		{
			MissionSystem.OnEvent(Mission.eType.ShootXExplosives, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.ShootBarrels_Level1, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.ShootBarrels_Level2, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.ShootBarrels_Level3, 1f);
			Explode(true);
		}
	}

	public override void OnHit(eCollisionObject oType, Vector3 hitPosition)
	{
		// Blasts and other objects leave it standing; only the vehicle sets it off.
		if (!isActive || oType != eCollisionObject.vehicle)
			return;

		GameLogic.Instance.vehicle.OnCollideRoadObject(type);
		Explode(false);
	}

	void Explode(bool asShoot)
	{
		// Read before Deactivate, which removes the marker.
		bool hasMark = useZombieMarker > 0;
		isHit = true;

		ParticleManager.Instance.MakeParticle(eParticle.BarrelExplosion, tr.position, Quaternion.identity);
		SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Explosion_Barrel_01, tr.position, 2);
		CameraLogic.Instance.OnExplosion(tr.position);
		GameLogic.Instance.vehicle.vehiclePhysics.OnExplosion(tr.position, explosionRadius, explosionForce);
		RoadObjectGenerator.Instance.ExplodeObjectsInRadius(tr.position, explosionRadius, explosionForce, false, asShoot);

		Deactivate();

		if (hasMark)
			MissionSystem.OnEvent(Mission.eType.DestroySomeMarkedBarrels, 1f);
	}
}
