// The start's prefab data for popups and panels: the VIP level-up carries the Animation its show clip plays
// on, and each screen's buttons sit in the group the code shows them with (the upgrade panel's speed-up in its
// timer panel, the "not enough" popup's offers in the menu of their reward, the revive's in their panel, the
// results' in the completed or failed panel, the logins in their state, and the like).
using System;
using UnityEngine;

static partial class Player
{
	/// <summary>Puts a prefab's children (its fields of those names, or each entry of an array field) under its group's field.</summary>
	static void Under(object owner, string group, params string[] names)
	{
		var t = owner.GetType();
		var parent = ((GameObject)t.GetField(group).GetValue(owner)).transform;
		foreach (var n in names)
		{
			var v = t.GetField(n).GetValue(owner);
			foreach (var c in v as Array ?? new[] { v })
				(c is GameObject go ? go.transform : ((Component)c).transform).SetParent(parent, false);
		}
	}

	static void Popups()
	{
		Resources.Load<GUI_VIPLevelUp>("GUI_VIPLevelUp").gameObject.AddComponent<Animation>();
		var upgrade = Resources.Load<GUI_Upgrade_Component>("GUI_Upgrade_Component");
		Under(upgrade.timerDatas, "go", "btn_speedup");
		Under(upgrade.generalDatas, "go", "btn_upgrade");
		Under(upgrade.general2Datas, "go", "btn_upgrade");

		var notEnough = Resources.Load<GUI_NotEnoughPopup>("GUI_NotEnoughPopup");
		Under(notEnough, "goTokens", "goPurchaseBundleDisabled", "goMysteryDisabled", "goForgeDisabled", "goExploreDisabled",
			"btnPurchaseBundle", "btnMystery", "btnForge", "btnExplorer");
		Under(notEnough, "goCash", "goPurchaseCashDisabled", "goWatchVideoCashDisabled", "btnPurchaseCash", "btnWatchVideoCash", "lblVideoCashPlus");
		Under(notEnough, "goGold", "goPurchaseGoldDisabled", "goWatchVideoGoldDisabled", "btnPurchaseGold", "btnWatchVideoGold", "lblVideoGoldPlus");
		Under(notEnough, "goEndurance", "goEnduranceTicketGold1Disabled", "goEnduranceTicketGold2Disabled", "goWatchVideoEnduranceTicketDisabled",
			"btnBuyEnduranceTicket1", "btnBuyEnduranceTicket2", "btnWatchVideoEnduranceTicket", "lblEnduranceTicket1Gold", "lblEnduranceTicket2Gold",
			"lblEnduranceTicket1Plus", "lblEnduranceTicket2Plus", "lblVideoEnduranceTicketPlus");
		Under(notEnough, "goChallenge", "goChallengeTicketGold1Disabled", "goChallengeTicketGold2Disabled", "goWatchVideoChallengeTicketDisabled",
			"btnBuyChallengeTicket1", "btnBuyChallengeTicket2", "btnWatchVideoChallengeTicket", "lblChallengeTicket1Gold", "lblChallengeTicket2Gold",
			"lblChallengeTicket1Plus", "lblChallengeTicket2Plus", "lblVideoChallengeTicketPlus");

		// Options: the credits replace the main panel (its tabs, the credits button, the language buttons, as no languages
		// tab opens, and the others).
		var options = Resources.Load<GUI_Options>("GUI_Options");
		Under(options, "go_main", "btn_close", "btn_menu_general", "btn_menu_controls", "btn_menu_quality", "btn_menu_language", "btn_menu_language_lock",
			"btn_menu_selected", "btn_credits", "btn_intro", "btn_tos", "btn_privacy", "btn_support", "btn_restore",
			"btn_lang_en", "btn_lang_ge", "btn_lang_sp", "btn_lang_po", "btn_lang_ru", "btn_lang_cn", "btn_lang_jp", "btn_lang_ko", "btn_lang_th", "btn_lang_hu");
		Under(options, "go_credits", "btn_credits_close");
		// Its tabs: each one's buttons in its panel.
		Under(options, "go_general", "btn_music", "btn_sound", "btn_noti", "btn_goremode", "btn_facebook");
		Under(options, "go_controls", "btn_control_touch_1", "btn_control_touch_2", "btn_control_tilt", "btn_tilt_sensitivity_plus", "btn_tilt_sensitivity_minus");
		Under(options, "go_quality", "btn_quality_low", "btn_quality_med", "btn_quality_high", "btn_quality_ultra");

		var revive = Resources.Load<GUI_Revive>("GUI_Revive");
		foreach (var comp in new[] { revive.compVideo, revive.compGold, revive.compTut })
			Under(comp, "go", "btn", "lbl_price", "lbl_add_fuel", "lbl_add_armor");

		foreach (var results in new GUI_Base[] { Resources.Load<GUI_Results_Challenge>("GUI_Results_Challenge"), Resources.Load<GUI_Results_Turret>("GUI_Results_Turret") })
		{
			Under(results, "goFailed", "btn_restart", "btn_back");
			Under(results, "goCompleted", "btn_continue");
		}
		Under(Resources.Load<GUI_Results>("GUI_Results"), "go_ranking_notAvailable", "btnLoginToGC");

		var login = Resources.Load<GUI_ServerConnection>("GUI_ServerConnection");
		Under(login, "goLoaded", "btn_login_fb", "btn_login_guest");
		Under(login, "goGuestLoginAttention", "btn_login_guest_ok", "btn_login_guest_fb");
		Under(login, "goLoaded_FB", "btn_fb_logged_in");
		Under(login, "goErrorNoNet", "btn_retry_nointernet");
		Under(login, "goErrorServerIssue", "btn_retry_noserver");
		Under(login, "goNewVersionAvailable", "btn_new_version");

		// Forge: the start popup's buttons by whether the tokens are there, each slot's by its state, the tabs in their row.
		var forgeStart = Resources.Load<GUI_ForgeStart>("GUI_ForgeStart");
		Under(forgeStart, "goForgeAvailable", "btn_forge_start", "btn_forge_start_free", "btn_forge_instant");
		Under(forgeStart, "goForgeLocked", "btn_get_more");
		var inventory = Resources.Load<GUI_Inventory>("GUI_Inventory");
		Under(inventory, "goSubMenuParent", "btnSubMenus");
		Under(inventory.guiForge, "goPopupNoSlot", "btnCloseNoSlot");
		foreach (var slot in inventory.guiForge.slots)
		{
			Under(slot, "goForgeInProgress", "btnSpeedUpGold", "btnSpeedUpFree", "btnSpeedUpVideo");
			Under(slot, "goLocked", "btnUnlockSlot");
		}

		// The garage, the weapons and the customization: buy, speed-up and view buttons in their panels.
		var garage = Resources.Load<GUI_Garage>("GUI_Garage");
		Under(garage, "go_availableCar", "btn_buy");
		Under(garage, "go_timer", "btn_speedup");
		Under(garage, "go_gui", "btn_view_car");
		Under(garage, "go_fullscreen_car", "btn_view_car_back");
		var weapons = Resources.Load<GUI_Weapons>("GUI_Weapons");
		Under(weapons, "go_available_weapon", "btn_buy", "btn_free");
		Under(weapons, "go_timer", "btn_speedup");
		Under(weapons, "go_gui", "btn_view_weapon");
		Under(weapons, "go_fullscreen_weapon", "btn_view_weapon_back");
		Under(garage.guiCarCustomization, "go_noPart", "btn_buy_part");
		Under(garage.guiCarCustomization, "go_timer", "btn_speedup_gold", "btn_speedup_video", "btn_speedup_free");

		// The HUD's turret and weapon buttons, the top bar's menu row.
		var hud = Resources.Load<GUI_HUD>("GUI_HUD");
		Under(hud, "go_turret", "btn_turret_fire", "btn_turret_reload");
		Under(hud, "go_weapon", "btn_weapon");
		Under(Resources.Load<GUI_TopBar>("GUI_TopBar"), "goMenu", "menuButtons");
	}
}
