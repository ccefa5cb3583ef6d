using UnityEngine;

/// <summary>
/// One mission of a level: what to do (type), how much of it (paramReach), and the distance window
/// it counts in. A maxDistance of 0 means no window: the mission counts for the whole run.
/// </summary>
public class Mission
{
	/// <summary>
	/// The level balance table stores this as a number, so the order of the names is the table's
	/// contract: new names go at the end.
	/// </summary>
	public enum eType
	{
		AvoidAllFatZombies,
		AvoidAllStrikers,
		AvoidFatZombies,
		AvoidStrikers,
		BeastModeTime,
		BeastModeXTimes,
		BlowUpAllBarrels,
		Combo,
		Combo15,
		Combo20,
		Combo30,
		Combo40,
		Combo50,
		Combo60,
		ConsumeFuel,
		DestroyMarkedBarrels,
		DestroyMarkedBarriers,
		DestroySomeMarkedBarrels,
		Die_OutOfArmor,
		Die_OutOfFuel,
		Distance,
		DontHaveBiggerComboThanX,
		DontHitZombie,
		DontKillGrabberZombies,
		DontKillMoreZombiesThan,
		DontKillZombiesLeftSide,
		DontKillZombiesRightSide,
		DontLoseArmor,
		DontUseWeapon,
		GetOutOfCity,
		GetOutOfDesert,
		GetOutOfForest,
		GetOutOfTunnel,
		HaveXArmor,
		HitBarrelsInBeastMode,
		HitFatZombiesInBeastMode,
		HitJumpers,
		HitJumpersInBeastMode,
		HitObject,
		HitStrikersInBeastMode,
		HitZombies,
		Jump,
		KillAllFatZombies,
		KillAllGrabbers,
		KillAllStrikers,
		KillAllZombies,
		KillMarkedZombies,
		KillSomeMarkedZombies,
		KillXzombiesLeftSide,
		KillXzombiesRightSide,
		KillZombies,
		KillZombiesAfterDie,
		KillZombiesInBeast,
		KillZombiesWithExplosives,
		LoseArmor,
		NoEvent,
		NoMoreMissions,
		PickupArmorsXTimes,
		PickupBeastModeXTimes,
		PickupCoinsXTimes,
		PickupFuelXTimes,
		PickupPowerUpXTimes,
		PickupSpecialObject,
		PickupWeaponXTimes,
		Play,
		ReachCity,
		ReachDesert,
		ReachForest,
		ReachTarget,
		ReachTunnel,
		Revive,
		SawZombies,
		Score,
		ScrapeOffZombies,
		ShootXExplosives,
		ShootXFatZombies,
		ShootXJumpers,
		ShootXStriker,
		ShootXZombies,
		StayLeftSideForXSeconds,
		StayRightSideForXSeconds,
		UseWeapon,
	}

	/// <summary>
	/// The icon shown next to the mission; its value indexes MissionElement.mat_missionTypes.
	/// </summary>
	public enum eIconType
	{
		general,
		zombie,
		weapon,
		vehicle,
		pickup,
		beastMode,
	}

	public eType type;
	public float paramReach;
	public bool fromStart;
	public int bonusCoin;
	public int bonusGold;
	public bool isOneMatch;
	public float minDistance = 0;
	public float maxDistance = 0;

	public Mission(eType type, float paramReach, bool fromStart, int bonusCoin, int bonusGold, bool isOneMatch)
	{
		this.type = type;
		this.paramReach = paramReach;
		this.fromStart = fromStart;
		this.bonusCoin = bonusCoin;
		this.bonusGold = bonusGold;
		this.isOneMatch = isOneMatch;
	}

	/// <summary>
	/// A mission that counts only between minDistance and maxDistance of a run.
	/// </summary>
	public Mission(eType type, float paramReach, float minDistance, float maxDistance, bool isOneMatch)
		: this(type, paramReach, minDistance <= 0, 0, 0, isOneMatch)
	{
		this.minDistance = minDistance;
		this.maxDistance = maxDistance;
	}

	public eIconType iconType
	{
		get
		{
			if (IsShootingMission())
				return eIconType.weapon;
			string s = type.ToString();
			if (s.Contains("BeastMode") || s.Contains("InBeast"))
				return eIconType.beastMode;
			if (s.StartsWith("Pickup"))
				return eIconType.pickup;
			if (s.Contains("ombie") || s.Contains("Striker") || s.Contains("Grabber") || s.Contains("Jumper") || s.StartsWith("Combo"))
				return eIconType.zombie;
			if (s.Contains("Armor") || s.Contains("Fuel") || type == eType.Jump)
				return eIconType.vehicle;
			return eIconType.general;
		}
	}

	/// <summary>
	/// Missions done with the weapon; the weapon requirements of a level point at these.
	/// </summary>
	public bool IsShootingMission()
	{
		switch (type)
		{
		case eType.UseWeapon:
		case eType.ShootXExplosives:
		case eType.ShootXFatZombies:
		case eType.ShootXJumpers:
		case eType.ShootXStriker:
		case eType.ShootXZombies:
		case eType.KillZombiesWithExplosives:
		case eType.KillMarkedZombies:
		case eType.KillSomeMarkedZombies:
		case eType.DestroyMarkedBarrels:
		case eType.DestroySomeMarkedBarrels:
		case eType.DestroyMarkedBarriers:
			return true;
		}
		return false;
	}

	/// <summary>
	/// The run has reached the window's start.
	/// </summary>
	public bool IsStarted()
	{
		return MissionSystem.ingameParams.distance >= minDistance;
	}

	/// <summary>
	/// The run is past the window's end; without a window, the run itself is over.
	/// </summary>
	public bool IsEnded()
	{
		if (maxDistance > 0)
			return MissionSystem.ingameParams.distance > maxDistance;
		// The states after paused are the ended ones.
		return GameLogic.Instance != null && GameLogic.Instance.State > GameLogic.eState.paused;
	}

	/// <summary>
	/// The title, e.g. "Kill 20 zombies between 1 and 2 km".
	/// </summary>
	public override string ToString()
	{
		return string.Format(Localization.Localize("MISSION_" + type), Util.FormatFloat(paramReach), Util.FormatFloat(minDistance / 1000f), Util.FormatFloat(maxDistance / 1000f));
	}

	public string ToStringShortName()
	{
		return Localization.Localize("MISSION_SHORT_" + type);
	}

	/// <summary>
	/// What is left to do; distances are shown in km.
	/// </summary>
	public string ToStringParam(float remaining)
	{
		if (type == eType.Distance)
			return Util.FormatFloat(Mathf.Max(remaining, 0) / 1000f) + " km";
		return Util.FormatFloat(Mathf.Max(remaining, 0));
	}
}
