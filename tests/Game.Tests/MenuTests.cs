using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The garage's menus as the start builds them, opened from the top bar by taps: the store's tiles, the
// inventory's forge, the VIP benefits, the achievement claims and the languages, tabs and credits of the options.
public class MenuTests
{
	public MenuTests()
	{
		Scenes.Reset();
		MissionSystem.needToHandleLevelUp = false;
		User.IsAvatarSet = true;
		User.Age = 30;
		Scenes.PastTutorials();
		PlayerPrefs.SetString("DB_date", DateTime.Now.ToString("yyyyMMdd"));
		DailyBonus.isActualBonusClaimed = true;
	}

	// The garage, once its start has opened the map, and one of the top bar's menus.
	static T Open<T>(int menuButton) where T : GUI_Base
	{
		Scenes.Garage();
		Host.Run(3f);
		Host.Tap(GUI_2D.Instance.guiTopBar.menuButtons[menuButton].gameObject);
		Host.Run(1f);
		return GUI_2D.Instance.Get<T>();
	}

	static void Tap(Component c)
	{
		Host.Tap(c.gameObject);
		Host.Run(1f);
	}

	[Fact]
	public void StoreTabsListTheirTilesAPaidPackGrantsNothingAndAVideoPaysOnce()
	{
		GUI_Store store = Open<GUI_Store>(6);
		Assert.NotEmpty(store.goScrollListItems);
		Assert.All(store.goScrollListItems, t => Assert.StartsWith("bundle_", t.type.ToString()));
		// A bundle's tile shows its title, its price (the store lists none: "-") and its contents (a crate, coins, gold).
		string Label(Component tile, string name) => tile.transform.FindChild(name)?.GetComponent<TextMesh>().text;
		GUI_Store_IAP_Pack bundle = store.goScrollListItems[0];
		Assert.Equal(new[] { "Starter Bundle", "-", "1", "40,000", "400" },
			new[] { Label(bundle, "lbl_title"), Label(bundle, "lbl_price") }.Concat(bundle.bundleSlots.Select(s => Label(s.transform, "lbl_value"))));
		// A crate's tile shows its title and gold price.
		Tap(store.btnSubMenus[1]);
		Assert.Equal("Small Box", Label(store.goScrollListItems[0], "lbl_title"));
		Assert.Equal("30", Label(store.goScrollListItems[0], "lbl_price"));

		Tap(store.btnSubMenus[3]);
		GUI_Store_IAP_Pack[] tiles = store.GetComponentsInChildren<GUI_Store_IAP_Pack>();
		Assert.Equal(new[] { eIAP.noAds, eIAP.permanent_pack, eIAP.gold_pack_1, eIAP.gold_pack_2, eIAP.gold_pack_3, eIAP.gold_pack_4, eIAP.watch_video_gold },
			tiles.Select(t => t.type));
		// A gold pack's tile shows its title, its gold and its price.
		Assert.NotNull(Label(tiles[2], "lbl_title"));
		Assert.Equal("50", Label(tiles[2], "lbl_value_gold"));
		Assert.Equal("-", Label(tiles[2], "lbl_price"));
		int gold = User.Params[RewardType.gold];

		Tap(tiles[2]);
		Assert.Equal(gold, User.Params[RewardType.gold]);
		Tap(tiles[6]);
		Assert.Equal(gold + 3, User.Params[RewardType.gold]);
	}

	[Fact]
	public void AConversionStartedFromTheForgesTokenPackFinishesOnGUI_ForgeFinished()
	{
		User.ActualMissionLevel[eTier.tier1] = GameDatas.FORGE_TUTORIAL_LEVEL + 1;
		User.Params[RewardType.token_vehicle_bronze] = GameDatas.FORGE_TOKEN_BRONZE_TO_SILVER;
		User.Params[RewardType.gold] = 500;
		GUI_Inventory inventory = Open<GUI_Inventory>(3);
		// The token tab shows no forge packs.
		Assert.Empty(inventory.GetComponentsInChildren<GUI_Store_IAP_Pack>());

		Tap(inventory.btnSubMenus[0]);
		Tap(inventory.GetComponentsInChildren<GUI_Store_IAP_Pack>().First(p => p.type == eIAP.convert_token_vehicle_bronze));
		int bronze = User.Params[RewardType.token_vehicle_bronze];
		Tap(GUI_2D.Instance.Get<GUI_ForgeStart>().btn_forge_start);
		Assert.Equal(bronze - GameDatas.FORGE_TOKEN_BRONZE_TO_SILVER, User.Params[RewardType.token_vehicle_bronze]);

		// The timer completes under the open inventory.
		Tap(inventory.guiForge.slots[0].btnSpeedUpGold);
		Assert.NotNull(GUI_2D.Instance.Get<GUI_ForgeFinished>());
		Assert.Equal(1, User.Params[RewardType.token_vehicle_silver]);
	}

	[Fact]
	public void AVIPLevelButtonOpensThatLevelsBenefits()
	{
		Tap(Open<GUI_Store>(6).btn_vip);
		GUI_VIPInfo info = GUI_2D.Instance.Get<GUI_VIPInfo>();

		Tap(info.vipButtons[0].transform);

		Assert.True(info.goBenefits.activeSelf);
		Assert.True(info.btnCloseBenefits.gameObject.activeInHierarchy);
	}

	[Fact]
	public void OnlyACompletedAchievementCanBeClaimed()
	{
		AchievementSystem.IncreaseValue(eAchievement.Kill_Zombie_Level1, 350f);
		GUI_Achievements screen = Open<GUI_Achievements>(4);
		GUI_Achievement_Component[] rows = screen.scrollList.GetComponentsInChildren<GUI_Achievement_Component>();
		GUI_Achievement_Component completed = Assert.Single(rows, r => r.btn_claim.gameObject.activeInHierarchy);
		int gold = User.Params[RewardType.gold];

		Tap(rows.First(r => r != completed).btn_claim);
		Assert.Equal(gold, User.Params[RewardType.gold]);

		Tap(completed.btn_claim);
		Assert.True(User.Params[RewardType.gold] > gold);
	}

	[Fact]
	public void ChoosingGermanAndBackSwitchesTheLanguageAndTheCreditsOpenAndClose()
	{
		Tap(Open<GUI_Options>(5).btn_lang_ge);
		Assert.Equal(Language.eLanguage.German, Localization.Instance.CurrentLanguageId);
		Assert.Equal("Karte", GUI_2D.Instance.guiTopBar.menuTitles[0].text);
		Assert.Equal(string.Empty, Localization.Localize("no such key"));

		GUI_Options options = GUI_2D.Instance.Get<GUI_Options>();
		Tap(options.btn_lang_en);
		Assert.Equal(Language.eLanguage.USA, Localization.Instance.CurrentLanguageId);
		Assert.Equal("Map", GUI_2D.Instance.guiTopBar.menuTitles[0].text);

		// Only the open tab's buttons take taps: on the general tab the controls' do not, and under the credits the music's does not.
		options = GUI_2D.Instance.Get<GUI_Options>();
		float tilt = User.TiltSensitivity;
		Tap(options.btn_tilt_sensitivity_plus);
		Assert.Equal(tilt, User.TiltSensitivity);
		Tap(options.btn_credits);
		Assert.True(options.go_credits.activeSelf);
		Assert.False(options.btn_close.gameObject.activeInHierarchy);
		Tap(options.btn_music);
		Assert.True(User.IsMusicEnabled);
		Tap(options.btn_credits_close);
		Assert.False(options.go_credits.activeSelf);
		Assert.True(options.btn_close.gameObject.activeInHierarchy);
	}
}
