using UnityEngine;

/// <summary>
/// A car, bus or truck on the road. Each spawn shows one of its models, whole and freshly
/// coloured; the vehicle crashing into it wrecks that model.
/// </summary>
public class RoadObject_Car : RoadObject
{
	public CarModel[] models;
	[HideInInspector]
	public CarModel usedModel;

	public override void Activate()
	{
		if (isActive)
			return;

		base.Activate();

		usedModel = models[Random.Range(0, models.Length)];
		for (int i = 0; i < models.Length; i++)
		{
			models[i].gameObject.SetActive(models[i] == usedModel);
		}
		usedModel.Reset();
		usedModel.SetColor();
	}

	public override void OnHit(eCollisionObject oType, Vector3 hitPosition)
	{
		if (!isActive)
			return;

		// Only the first crash with the vehicle counts.
		if (oType == eCollisionObject.vehicle && !isHitWithVehicle)
		{
			GameLogic.Instance.vehicle.OnCollideRoadObject(type);
			GameLogic.Instance.vehicle.vehicleEffects.PlayCarHitParticle(hitPosition);
			usedModel.SetHit();
		}
		base.OnHit(oType, hitPosition);
	}
}
