/*
 * Opens the garage through Scenes and taps GUI_2D menus with Host, then checks User's coins, gold,
 * timers, parts and vehicles after each flow. The constructor, which xUnit runs before every test,
 * puts the user on tier-1 level 12 with tutorials passed and no level-up pending. OpenMenu and Tap
 * give each tap a fixed run time before the next read. EndTimer pushes a timer past its end so the
 * open menu completes it. One test saves and then reloads User through its non-public LoadData to
 * check that a mounted weapon survives.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The garage's menus as the start builds them: reward, purchase and customization screens, the
// cars' mounts, timers completing under a menu or unseen, the customization tutorial, a gold shortfall's offers, the screenshot.
public class ScreenTests
{
	public ScreenTests()
	{
		Scenes.Reset();
		// Cleared so the garage shows no level-up unless a test sets it, as the level-up test
		// does.
		MissionSystem.needToHandleLevelUp = false;
		User.ActualMissionLevel[eTier.tier1] = 12;
		User.LastSelectedLevelId = 12;
		User.IsAvatarSet = true;
		User.Age = 30;
		Scenes.PastTutorials();
	}

	/// <summary>
	/// Defaults to three seconds after the tap before the next menu is read; the screenshot test
	/// passes two.
	/// </summary>
	static void Tap(Transform t, float seconds = 3f)
	{
		Host.Tap(t.gameObject);
		Host.Run(seconds);
	}

	/// <summary>The garage scene, then the top bar's menu button i (1 garage, 2 weapons).</summary>
	static void OpenMenu(int i)
	{
		// Three seconds pass after the garage loads before the top bar's buttons are read.
		Scenes.Garage();
		Host.Run(3f);
		Tap(GUI_2D.Instance.guiTopBar.menuButtons[i]);
	}

	/// <summary>A timer's end comes (as the clock passing it would); the menu open completes it.</summary>
	static void EndTimer(eTimerType type)
	{
		// Speeds the stored timer of that type by 86400 seconds, a day's worth, then runs frames
		// so the menu can complete it.
		User.SpeedUpTimer(User.GetTimerSaveData(type), 24 * 3600);
		Host.Run(3f);
	}

	[Fact]
	public void AWonLevelShowsTheLevelUpThenTheUnlockedWeaponAndTheMapGoesOn()
	{
		// Level 4 with a level-up pending makes the garage open on GUI_LevelUp, and its share
		// button leads to the unlock screen.
		User.ActualMissionLevel[eTier.tier1] = 4;
		User.LastSelectedLevelId = 4;
		MissionSystem.needToHandleLevelUp = true;
		Scenes.Garage();
		Host.Run(5f);

		Tap(GUI_2D.Instance.Get<GUI_LevelUp>().btn_share);
		GUI_Unlock_New_Content unlock = GUI_2D.Instance.Get<GUI_Unlock_New_Content>();
		Assert.NotNull(unlock);
		Tap(unlock.btn_ok);

		Assert.False(MissionSystem.needToHandleLevelUp);
		Assert.Null(GUI_2D.Instance.Get<GUI_Unlock_New_Content>());
	}

	[Fact]
	public void ACarTimerCompletesWhileTheGarageIsOpenAndItsPopupClosesWithOk()
	{
		OpenMenu(1);
		// The timer is added after the garage is open, so it completes under the menu and brings
		// up GUI_Buy_Car.
		User.AddTimer(new TimerSaveData(eTimerType.car, (int)eVehicle.mustang, 0, 1, DateTime.Now.AddSeconds(1).Ticks));
		EndTimer(eTimerType.car);

		Tap(GUI_2D.Instance.Get<GUI_Buy_Car>().btn_ok);
		Assert.True(User.HasVehicle(eVehicle.mustang));
		Assert.Null(GUI_2D.Instance.Get<GUI_Buy_Car>());
	}

	[Fact]
	public void ABoughtWeaponIsMountedOnTheCarAndAgainOnTheNextStart()
	{
		User.Params[RewardType.coin] = 1000;
		OpenMenu(2);
		// The buy starts a weapon timer, which the next line ends.
		Tap(GUI_2D.Instance.Get<GUI_Weapons>().btn_buy);
		EndTimer(eTimerType.weapon);
		Tap(GUI_2D.Instance.Get<GUI_Buy_Weapon>().btn_ok);
		// Magazines stop at the weapon's slot count: the ammo button of a full weapon charges nothing.
		WeaponDatas rifle = WeaponDatas.GetDatas(ePartType.weapon_rifle);
		// Adds just the difference up to the slot count. For example, with 5 slots and 2 held it
		// adds 3.
		User.AddAmmo(rifle.collection, rifle.ammoSlotCount - User.GetAmmo(rifle.collection));
		// The coin total is recorded so the ammo tap can be shown to charge nothing.
		int coins = User.Params[RewardType.coin] = 10000;
		Tap(GUI_2D.Instance.Get<GUI_Weapons>().upgradeComp_ammo.general2Datas.btn_upgrade);
		Assert.Equal(rifle.ammoSlotCount, User.GetAmmo(rifle.collection));
		Assert.Equal(coins, User.Params[RewardType.coin]);
		// Menu button 1 returns to the garage, where the car's mounted parts are checked.
		Tap(GUI_2D.Instance.guiTopBar.menuButtons[1]);
		Assert.Contains(GarageLogic.Instance.GetVehicle().addedParts, p => p.partType == ePartType.weapon_rifle);

		User.SaveData();
		// LoadData is private and static, so reflection invokes it with no target and no arguments
		// to read back what SaveData wrote.
		typeof(User).GetMethod("LoadData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		Scenes.Garage();
		Host.Run(3f);
		Assert.Contains(GarageLogic.Instance.GetVehicle().addedParts, p => p.partType == ePartType.weapon_rifle);
	}

	[Fact]
	public void ABoughtPartIsInstalledOnceItsTimerEnds()
	{
		OpenMenu(1);
		GUI_Garage garage = GUI_2D.Instance.Get<GUI_Garage>();
		Tap(garage.btn_customization);
		GUI_CarCustomization custom = garage.guiCarCustomization;
		// The second part entry's background button selects that part, and its type is read next.
		Tap(custom.guiCarCustomizationParts[1].btn_bgr);
		ePartType part = custom.guiCarCustomizationParts[1].GetPart().partType;
		Tap(custom.btn_buy_part);
		Assert.NotNull(User.GetTimerSaveData(eTimerType.car_part));

		EndTimer(eTimerType.car_part);
		Tap(custom.btn_close);
		Assert.True(User.HasPart(User.SelectedVehicle, part));
		Assert.Contains(GarageLogic.Instance.GetVehicle().addedParts, p => p.partType == part);
	}

	[Fact]
	public void APartWhoseTimerEndedUnseenIsThereOnTheNextStartAndItsInstallButtonInstallsIt()
	{
		// Today's date goes under DB_date and the bonus is marked claimed before the garage
		// starts. The timer's end is the current time, so it has already passed when the garage
		// opens on GUI_Buy_Parts.
		PlayerPrefs.SetString("DB_date", DateTime.Now.ToString("yyyyMMdd"));
		DailyBonus.isActualBonusClaimed = true;
		User.AddTimer(new TimerSaveData(eTimerType.car_part, (int)eVehicle.musclecar, (int)ePartType.front_bumper_musclecar1, 10, DateTime.Now.Ticks));
		Scenes.Garage();
		Host.Run(5f);

		Tap(GUI_2D.Instance.Get<GUI_Buy_Parts>().btn_install_it);
		Assert.Null(GUI_2D.Instance.Get<GUI_Buy_Parts>());
		Assert.Contains(GarageLogic.Instance.GetVehicle().addedParts, p => p.partType == ePartType.front_bumper_musclecar1);
	}

	[Fact]
	public void TheCustomizationTutorialRunsToItsEnd()
	{
		// Removing the tutorial from the completed list makes it run again. Gold is recorded to
		// show the free speed-up costs none.
		User.CompletedTutorials.Remove(MenuTutorial.eID.customization);
		User.Params[RewardType.coin] = 1000;
		int gold = User.Params[RewardType.gold];
		OpenMenu(1);
		GUI_Garage garage = GUI_2D.Instance.Get<GUI_Garage>();
		Tap(garage.btn_customization);
		GUI_CarCustomization custom = garage.guiCarCustomization;
		Tap(custom.GetPart(ePartType.front_bumper_musclecar1).btn_bgr);
		Tap(custom.btn_buy_part);
		Tap(custom.btn_speedup_free);

		Assert.True(User.IsCompletedTutorial(MenuTutorial.eID.customization));
		Assert.Equal(gold, User.Params[RewardType.gold]);
		Assert.Contains(GarageLogic.Instance.GetVehicle().addedParts, p => p.partType == ePartType.front_bumper_musclecar1);
	}

	[Fact]
	public void AGoldCrateShowsItsCardsAndOkClosesIt()
	{
		OpenMenu(1);
		// The coroutine runs on GUI_2D and is given three seconds to build the crate's cards.
		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward3D(GameDatas.GetMysteryBoxData(1), false));
		Host.Run(3f);
		GUI_GetReward crate = GUI_2D.Instance.Get<GUI_GetReward>();

		Assert.NotEmpty(crate.parent2D.GetComponentsInChildren<GUI_RewardItemCard>());
		Tap(crate.btn_ok);
		Assert.Null(GUI_2D.Instance.Get<GUI_GetReward>());
	}

	[Fact]
	public void AFinishedForgeShowsTheTokenMadeAndOkClosesIt()
	{
		OpenMenu(1);
		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_ForgeFinished>(eIAP.convert_token_vehicle_silver));
		Host.Run(1f);
		GUI_ForgeFinished forge = GUI_2D.Instance.Get<GUI_ForgeFinished>();

		// The silver token's card, with its particle's clip playing.
		Assert.NotNull(forge.cardParent.GetComponentInChildren<GUI_RewardItemCard>());
		Assert.Contains(forge.cardParent.GetComponentsInChildren<Animation>(), a => a.IsPlaying("RewardItemCardParticle_Special"));
		Tap(forge.btn_ok);
		Assert.Null(GUI_2D.Instance.Get<GUI_ForgeFinished>());
	}

	[Fact]
	public void AGoldShortfallsPopupTakesTapsOnItsGoldOffersOnlyAndItsVideoPays()
	{
		OpenMenu(1);
		// Asks for a popup about a shortfall of 100 gold.
		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.gold, 100));
		Host.Run(1f);
		GUI_NotEnoughPopup popup = GUI_2D.Instance.Get<GUI_NotEnoughPopup>();
		int coins = User.Params[RewardType.coin];
		int gold = User.Params[RewardType.gold];

		// A tap on the cash video must leave coins unchanged, while the gold video adds its IAP
		// gold amount.
		Tap(popup.btnWatchVideoCash);
		Assert.Equal(coins, User.Params[RewardType.coin]);
		Tap(popup.btnWatchVideoGold);
		Assert.Equal(gold + GameDatas.GetIAPData(eIAP.watch_video_gold).GetGold(), User.Params[RewardType.gold]);
	}

	[Fact]
	public void TheGarageScreenshotIsWrittenAndTheCameraGoesOn()
	{
		OpenMenu(1);
		// Two seconds are given for the file to be written and the garage camera to be re-enabled.
		Tap(GUI_2D.Instance.Get<GUI_Garage>().btn_screenshot, 2f);

		Assert.True(File.Exists(LCSocialShareCamera.Instance.ScreenshotFilePath));
		Assert.True(GarageCamera.instance.enabled);
	}
}
