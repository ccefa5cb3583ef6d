/*
 * Each Fact gets a fresh class instance, so the constructor's Scenes.Reset runs before every test,
 * and the tests then change static game state (GameDatas strings and values, User balances,
 * VIPSystem points) directly. Purchases are checked by paying an ItemRequirement and then
 * completing the timer it would start, since ownership and upgrade levels only change when that
 * timer completes. The GUI tests instead tap buttons through Host and advance time with Host.Run,
 * so popups open and close in the order the scene schedules them. The balance tests feed each
 * loader the default string for its own table and check that it accepts the string.
 */
using System;
using UnityEngine;
using Xunit;

// The game's data and economy: a new player's starting money buys the first weapon and its first
// upgrade through User, and every default balance string loads through its own parser with every
// level, box and weapon the code names in it.
public class DataTests
{
	public DataTests()
	{
		// Everything below, including the starter coin and gold checks, relies on this reset
		// giving a user who owns nothing and holds only the starter amounts.
		Scenes.Reset();
	}

	// Pays a requirement and runs the timer it starts up to the point where it is granted.
	static void PayAndComplete(ItemRequirement price, eTimerType type, ePartType weapon, float time)
	{
		// This is the precondition that the player already holds the whole price, so a failure
		// here means the starting money is too low rather than that paying went wrong.
		Assert.True(price.IsProgressCompleted());
		price.PayRequirement();
		// The timer's id is the part enum cast to int, and its end is now plus the given number of
		// seconds; the car test reads the same kind of id back from a car timer.
		TimerSaveData tsd = new TimerSaveData(type, (int)weapon, 0, time, DateTime.Now.AddSeconds(time).Ticks, true, 0);
		User.AddTimer(tsd, false);
		// Only the first step of the completion enumerator runs, so the test relies on the grant
		// happening before that enumerator's first yield.
		User.CompleteTimer(tsd).MoveNext();
	}

	[Fact]
	public void ANewUserBuysTheRifleAndItsFirstDamageUpgradeWithTheStarterMoney()
	{
		// A new user must hold exactly the starter constants, because the coin check at the end
		// subtracts from USER_STARTER_COIN.
		Assert.Equal(GameDatas.USER_STARTER_COIN, User.Params[RewardType.coin]);
		Assert.Equal(GameDatas.USER_STARTER_GOLD, User.Params[RewardType.gold]);
		WeaponDatas rifle = WeaponDatas.GetDatas(ePartType.weapon_rifle);
		Assert.False(User.HasWeapon(ePartType.weapon_rifle));

		PayAndComplete(rifle.Requirement, eTimerType.weapon, ePartType.weapon_rifle, rifle.timer);
		Assert.True(User.HasWeapon(ePartType.weapon_rifle));

		PayAndComplete(rifle.damageUpgradeRequirement[0], eTimerType.weapon_damage, ePartType.weapon_rifle, rifle.damageUpgradeTimes[0]);
		Assert.Equal(1, User.GetWeaponSaveData(ePartType.weapon_rifle).damageLevel);
		// Only coin is summed, so any gold part of either price is not checked; for example, a
		// rifle costing 100 coin and an upgrade costing 50 coin must leave the starter amount
		// minus 150.
		int spent = rifle.Requirement.Get(RewardType.coin) + rifle.damageUpgradeRequirement[0].Get(RewardType.coin);
		// Without this, a price of zero coin would make the final equality pass even if nothing
		// were paid.
		Assert.True(spent > 0);
		Assert.Equal(GameDatas.USER_STARTER_COIN - spent, User.Params[RewardType.coin]);
	}

	[Fact]
	public void EachDefaultBalanceStringLoadsThroughItsOwnParser()
	{
		// Each entry pairs a balance type with the setter for the static string its loader reads
		// and with that loader; pairing a setter with the wrong loader would feed the loader
		// another table's text. The type name becomes the assertion message, so a failure names
		// the table.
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
		// Weapons load one instance at a time from the single shared WeaponDatas.balanceString
		// that was just set.
		foreach (WeaponDatas wd in WeaponDatas.datas)
			Assert.True(wd.LoadWeaponDatas());

		// The vehicle default repeats the catalogue's upgrade tables: one value more than steps.
		VehicleDatas.balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.vehicle);
		VehicleDatas musclecar = VehicleDatas.GetVehicleDatas(eVehicle.musclecar);
		Assert.True(musclecar.LoadVehicleDatas());
		// Eight upgrade values for seven requirements means levels 0 to 7, with one price for each
		// step between them.
		Assert.Equal(8, musclecar.fuelUpgradeValues.Count);
		Assert.Equal(7, musclecar.fuelUpgradeRequirement.Count);

		Level.balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.level);
		// The shared level string is set and refreshed first, and only then is each level's own
		// balance loaded from it.
		Level.RerfeshBalanceStrings();
		foreach (GameMode gm in MissionSystem.MissionLevels)
		{
			Assert.True(gm.LoadLevelBalance());
			// Only story levels are required to have missions; other modes need only load.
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
			// The gate level must exist and the next id must not, which is what makes the gate the
			// last level of its tier.
			Assert.NotNull(MissionSystem.GetLevel(gate.tier, gate.levelID));
			Assert.Null(MissionSystem.GetLevel(gate.tier, gate.levelID + 1));
		}
		// For tier 5, the level just below the gate id exists but the gate id itself does not.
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
			// Every upgrade value needs a matching price and every cooldown value a matching time,
			// or indexing one list by the other's level would run past its end.
			Assert.Equal(wd.damageUpgradeValues.Count, wd.damageUpgradeRequirement.Count);
			Assert.Equal(wd.cooldownUpgradeValues.Count, wd.cooldownUpgradeTimes.Count);
			// A weapon whose unlock level does not exist could never be unlocked.
			Assert.NotNull(MissionSystem.GetLevel(wd.requiredTier, wd.requiredLevelId));
		}

		Assert.Contains(RewardType.coin, GameDatas.GetIAPData(eIAP.watch_video_coin).Convert().Keys);
		Assert.Contains(RewardType.gold, GameDatas.GetIAPData(eIAP.watch_video_gold).Convert().Keys);
		Assert.NotNull(GameDatas.GetIAPData(eIAP.convert_token_weapon_silver).TokenConvert);
	}

	[Fact]
	public void BuyingACarTakesItsPriceAndAPlayerShortOfItGetsTheNotEnoughPopup()
	{
		// The avatar, age and tutorial state are set first so the garage opens straight onto its
		// normal screen, and the Run calls give the scene and then the garage's show coroutine
		// time to finish.
		User.IsAvatarSet = true;
		User.Age = 30;
		Scenes.PastTutorials();
		Scenes.Garage();
		Host.Run(3f);
		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Garage>());
		Host.Run(1f);
		GUI_Garage garage = GUI_2D.Instance.Get<GUI_Garage>();
		// SelectVehicle takes the vehicle's index in VehicleDatas.datas, not its enum value.
		garage.SelectVehicle(VehicleDatas.datas.FindIndex(v => v.vType == eVehicle.mustang));
		int price = VehicleDatas.GetVehicleDatas(eVehicle.mustang).Requirement.Get(RewardType.coin);
		Assert.True(price > 0);

		// One coin short must open the popup and leave both the balance and the car timer
		// untouched.
		User.Params[RewardType.coin] = price - 1;
		Host.Tap(garage.btn_buy.gameObject);
		Host.Run(1f);
		Assert.NotNull(GUI_2D.Instance.Get<GUI_NotEnoughPopup>());
		Assert.Equal(price - 1, User.Params[RewardType.coin]);
		Assert.Null(User.GetTimerSaveData(eTimerType.car));

		// The popup is closed before the second tap so the retry starts from the bare garage.
		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_NotEnoughPopup>());
		Host.Run(1f);
		User.Params[RewardType.coin] = price;
		Host.Tap(garage.btn_buy.gameObject);
		Host.Run(1f);
		// Paying exactly the price leaves 0 coin, and the car arrives through a car timer carrying
		// the mustang's id rather than at once.
		Assert.Equal(0, User.Params[RewardType.coin]);
		Assert.Equal((int)eVehicle.mustang, User.GetTimerSaveData(eTimerType.car).id);
	}

	[Fact]
	public void VipPointsFromAGoldBoxRaiseTheLevelAndItsFuelBonusFillsTheRunsTank()
	{
		User.IsAvatarSet = true;
		User.Age = 30;
		Scenes.PastTutorials();
		Scenes.Garage();
		Host.Run(3f);
		// Points are reset to 0 so the level starts at 0, and the handler is removed right after
		// use because OnLevelUp is static and would otherwise stay subscribed for later tests.
		VIPSystem.Instance.SetPoints(0);
		Assert.Equal(0, VIPSystem.Instance.Level);
		int raised = -1;
		Action<int> onLevelUp = level => raised = level;
		VIPSystem.OnLevelUp += onLevelUp;

		// As GUI_GetReward does for a box bought with gold.
		VIPSystem.Instance.AddPoints(VIPSystem.VIP_POINTS_PER_GOLD * GameDatas.GetMysteryBoxData(1).GoldPrice);
		VIPSystem.OnLevelUp -= onLevelUp;

		Assert.Equal(1, raised);
		Assert.Equal(1, VIPSystem.Instance.Level);
		// It shows once the map's daily bonus and its reward are out of the way.
		Host.Tap(GUI_2D.Instance.Get<GUI_DailyBonus>().btn_claim.gameObject);
		Host.Run(2f);
		Host.Tap(GUI_2D.Instance.Get<GUI_GetReward_2D>().btn_ok.gameObject);
		Host.Run(2f);
		// Its show clip played, so its OK button takes the tap.
		Host.Tap(GUI_2D.Instance.Get<GUI_VIPLevelUp>().btn_ok.gameObject);
		Host.Run(1f);
		Assert.Null(GUI_2D.Instance.Get<GUI_VIPLevelUp>());
		Host.Tap(GUI_2D.Instance.guiMap.GetActualStartButton().gameObject);
		Host.Run(2f);
		Vehicle car = GameLogic.Instance.vehicle;
		Assert.True(VIPSystem.Instance.FuelBonus > 0);
		// The run's vehicle gets the VIP fuel bonus added to its base fuel as its maximum tank.
		Assert.Equal(car.Parameters.fuel + VIPSystem.Instance.FuelBonus, car.maxFuel);
	}

	[Fact]
	public void AServerGeneralBalanceSetsAKnownValueAndRefusesAnUnknownName()
	{
		sUnlockTier gate = GameDatas.REVIVE_UNLOCKLEVEL;
		// An entry is written as name#tier#level; here tier 2 and one level past the current gate.
		GameDatas.generalBalanceString = "REVIVE_UNLOCKLEVEL#2#" + (gate.levelID + 1) + ";";
		Assert.True(GameDatas.LoadGeneralDatas());
		Assert.Equal(eTier.tier2, GameDatas.REVIVE_UNLOCKLEVEL.tier);
		Assert.Equal(gate.levelID + 1, GameDatas.REVIVE_UNLOCKLEVEL.levelID);

		// A name the loader does not know makes the whole load return false.
		GameDatas.generalBalanceString = "NO_SUCH_VALUE#1";
		Assert.False(GameDatas.LoadGeneralDatas());
		// The original gate is put back because REVIVE_UNLOCKLEVEL is static.
		GameDatas.REVIVE_UNLOCKLEVEL = gate;
	}
}
