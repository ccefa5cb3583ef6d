using System;
using Xunit;

// The game's data and economy: a new player's starting money buys the first weapon and its first
// upgrade through User, and every default balance string loads through its own parser with every
// level, box and weapon the code names in it.
public class DataTests
{
	public DataTests()
	{
		Scenes.Reset();
	}

	// Pays a requirement and runs the timer it starts up to the point where it is granted.
	static void PayAndComplete(ItemRequirement price, eTimerType type, ePartType weapon, float time)
	{
		Assert.True(price.IsProgressCompleted());
		price.PayRequirement();
		TimerSaveData tsd = new TimerSaveData(type, (int)weapon, 0, time, DateTime.Now.AddSeconds(time).Ticks, true, 0);
		User.AddTimer(tsd, false);
		User.CompleteTimer(tsd).MoveNext();
	}

	[Fact]
	public void ANewUserBuysTheRifleAndItsFirstDamageUpgradeWithTheStarterMoney()
	{
		Assert.Equal(GameDatas.USER_STARTER_COIN, User.Params[RewardType.coin]);
		Assert.Equal(GameDatas.USER_STARTER_GOLD, User.Params[RewardType.gold]);
		WeaponDatas rifle = WeaponDatas.GetDatas(ePartType.weapon_rifle);
		Assert.False(User.HasWeapon(ePartType.weapon_rifle));

		PayAndComplete(rifle.Requirement, eTimerType.weapon, ePartType.weapon_rifle, rifle.timer);
		Assert.True(User.HasWeapon(ePartType.weapon_rifle));

		PayAndComplete(rifle.damageUpgradeRequirement[0], eTimerType.weapon_damage, ePartType.weapon_rifle, rifle.damageUpgradeTimes[0]);
		Assert.Equal(1, User.GetWeaponSaveData(ePartType.weapon_rifle).damageLevel);
		int spent = rifle.Requirement.Get(RewardType.coin) + rifle.damageUpgradeRequirement[0].Get(RewardType.coin);
		Assert.True(spent > 0);
		Assert.Equal(GameDatas.USER_STARTER_COIN - spent, User.Params[RewardType.coin]);
	}

	[Fact]
	public void EachDefaultBalanceStringLoadsThroughItsOwnParser()
	{
		foreach (var (type, set, load) in new (CGame.eBalanceType, Action<string>, Func<bool>)[] {
			(CGame.eBalanceType.general, s => GameDatas.generalBalanceString = s, GameDatas.LoadGeneralDatas),
			(CGame.eBalanceType.parts, s => GameDatas.partsBalanceString = s, GameDatas.LoadPartDatas),
			(CGame.eBalanceType.bundles, s => GameDatas.bundleString = s, GameDatas.LoadBundleDatas),
			(CGame.eBalanceType.mysteryboxes, s => GameDatas.mysteryString = s, GameDatas.LoadMysteryBoxDatas),
			(CGame.eBalanceType.vipSystem, s => VIPSystem.balanceString = s, VIPSystem.LoadVipSystemDatas),
			(CGame.eBalanceType.metascore, s => Metascore.balanceString = s, Metascore.LoadMetascoreDatas) })
		{
			set(CGame.GetBalanceDefaultValue(type));
			Assert.True(load(), type.ToString());
		}

		WeaponDatas.balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.weapon);
		foreach (WeaponDatas wd in WeaponDatas.datas)
			Assert.True(wd.LoadWeaponDatas());

		// The empty vehicle default is refused, which keeps the catalogue's own tables.
		VehicleDatas.balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.vehicle);
		VehicleDatas musclecar = VehicleDatas.GetVehicleDatas(eVehicle.musclecar);
		Assert.False(musclecar.LoadVehicleDatas());
		Assert.Equal(8, musclecar.fuelUpgradeValues.Count);

		Level.balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.level);
		Level.RerfeshBalanceStrings();
		foreach (GameMode gm in MissionSystem.MissionLevels)
		{
			Assert.True(gm.LoadLevelBalance());
			if (gm.LevelMode == eLevelMode.level)
				Assert.NotEmpty(gm.missions);
		}
	}

	[Fact]
	public void EveryLevelBoxAndWeaponTheCodeNamesIsThere()
	{
		// Each tier gate is the last level of its tier. Tier 5 has no levels, so its gate lies past
		// tier 4's last one and never opens.
		foreach (sUnlockTier gate in new[] { GameDatas.TIER_2_UNLOCK_LEVEL, GameDatas.TIER_3_UNLOCK_LEVEL, GameDatas.TIER_4_UNLOCK_LEVEL })
		{
			Assert.NotNull(MissionSystem.GetLevel(gate.tier, gate.levelID));
			Assert.Null(MissionSystem.GetLevel(gate.tier, gate.levelID + 1));
		}
		Assert.NotNull(MissionSystem.GetLevel(GameDatas.TIER_5_UNLOCK_LEVEL.tier, GameDatas.TIER_5_UNLOCK_LEVEL.levelID - 1));
		Assert.Null(MissionSystem.GetLevel(GameDatas.TIER_5_UNLOCK_LEVEL.tier, GameDatas.TIER_5_UNLOCK_LEVEL.levelID));

		// A required level of 0 means the tier alone gates the vehicle.
		foreach (VehicleDatas vd in VehicleDatas.datas)
			Assert.True(vd.requiredLevelId == 0 || MissionSystem.GetLevel(vd.tier, vd.requiredLevelId) != null);
		foreach (GameMode gm in MissionSystem.MissionLevels)
		{
			if (gm is GMExplore)
				Assert.NotNull(GameDatas.GetMysteryBoxData(((GMExplore)gm).RewardMysteryID));
			if (gm.IsTurretMode)
				Assert.True(gm.turretModeData.weaponSaveData.damageLevel < WeaponDatas.GetDatas(ePartType.weapon_rifle_turret_arena).damageUpgradeValues.Count);
		}
		Assert.NotNull(GameDatas.GetRandomRoadMysteryBoxData());
		Assert.NotNull(GameDatas.GetRandomDailyRewardMysteryBoxData());
		Assert.NotEmpty(GameDatas.GetMysteryBoxDatasByReward(RewardType.none));

		for (ePartType w = ePartType.weapon_rifle; w < ePartType.MAX_WEAPON; w++)
		{
			WeaponDatas wd = WeaponDatas.GetDatas(w);
			Assert.Equal(wd.damageUpgradeValues.Count, wd.damageUpgradeRequirement.Count);
			Assert.Equal(wd.cooldownUpgradeValues.Count, wd.cooldownUpgradeTimes.Count);
			Assert.NotNull(MissionSystem.GetLevel(wd.requiredTier, wd.requiredLevelId));
		}

		Assert.Contains(RewardType.coin, GameDatas.GetIAPData(eIAP.watch_video_coin).Convert().Keys);
		Assert.Contains(RewardType.gold, GameDatas.GetIAPData(eIAP.watch_video_gold).Convert().Keys);
		Assert.NotNull(GameDatas.GetIAPData(eIAP.convert_token_weapon_silver).TokenConvert);
	}

	[Fact]
	public void AServerGeneralBalanceSetsAKnownValueAndRefusesAnUnknownName()
	{
		sUnlockTier gate = GameDatas.REVIVE_UNLOCKLEVEL;
		GameDatas.generalBalanceString = "REVIVE_UNLOCKLEVEL#2#" + (gate.levelID + 1) + ";";
		Assert.True(GameDatas.LoadGeneralDatas());
		Assert.Equal(eTier.tier2, GameDatas.REVIVE_UNLOCKLEVEL.tier);
		Assert.Equal(gate.levelID + 1, GameDatas.REVIVE_UNLOCKLEVEL.levelID);

		GameDatas.generalBalanceString = "NO_SUCH_VALUE#1";
		Assert.False(GameDatas.LoadGeneralDatas());
		GameDatas.REVIVE_UNLOCKLEVEL = gate;
	}
}
