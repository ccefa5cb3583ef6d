// The start's prefab data for the menus, standing in for what their prefabs hold, in its plainest form:
// the store's tab contents (the bundle and mystery box lists, the IAP and video tiles), the inventory's tab
// panels with the forge's token packs, the daily bonus slots and card, the VIP level buttons and benefits
// panel, and the achievement row prefab with its claim button. Tiles are named after their eIAP, so the
// start can tap them by name; the store's carry the title, value and price labels their pack shows, the bundle
// and crate lists' tiles their title, price and contents.
using System;
using System.Linq;
using UnityEngine;

static partial class Player
{
	/// <summary>A prefab's child object holding a T, found by its name.</summary>
	static T Part<T>(Transform parent, string name) where T : Component
	{
		var c = (T)Resources.Load(parent.GetInstanceID() + "/" + name, typeof(T));
		c.transform.SetParent(parent, false);
		return c;
	}

	/// <summary>One tile (GUI_Store_IAP_Pack) per pack, under the panel that holds it.</summary>
	static GUI_Store_IAP_Pack[] Packs(GameObject panel, params eIAP[] types)
	{
		return types.Select(type =>
		{
			var tile = Part<GUI_Store_IAP_Pack>(panel.transform, type.ToString());
			tile.type = type;
			return tile;
		}).ToArray();
	}

	/// <summary>The store's tiles, each with the labels its pack shows: its title, the coins or gold it gives, and the price of one bought.</summary>
	static void StorePacks(GameObject panel, params eIAP[] types)
	{
		foreach (var tile in Packs(panel, types))
		{
			var data = GameDatas.GetIAPData(tile.type);
			var labels = new[] { ("lbl_title", true), ("lbl_value_cash", data.GetCash() > 0), ("lbl_value_gold", data.GetGold() > 0), ("lbl_price", data.tier > 0 || data.GoldPrice > 0) };
			foreach (var (name, shown) in labels)
				if (shown) Part<TextMesh>(tile.transform, name);
		}
	}

	/// <summary>A bundle or crate list's tile template with the labels its pack shows: its title, its price and its contents
	/// (a bundle's slots, each an icon and its count; a crate's two showcased rewards and the count of its other ones).</summary>
	static void ListPack(GUI_Store_IAP_Pack tile, bool crate)
	{
		foreach (var name in crate ? new[] { "lbl_title", "lbl_price", "lbl_otherCount" } : new[] { "lbl_title", "lbl_price" })
			Part<TextMesh>(tile.transform, name);
		Entries(tile, crate ? "mysterySlots" : "bundleSlots", crate ? 2 : 3);
		foreach (var slot in tile.bundleSlots)
		{
			Part<ZZSprite>(slot.transform, "icon");
			Part<TextMesh>(slot.transform, "lbl_value");
		}
	}

	static void Menus()
	{
		// Store: tabs 0 and 1 hold the bundle and mystery box lists, built from their data; 2 is cash, 3 gold;
		// goAds, shown on both, holds the ad-free packs.
		var store = Resources.Load<GUI_Store>("GUI_Store");
		store.bundleScrollList.transform.SetParent(store.goSubMenusContent[0].transform, false);
		store.mysteryScrollList.transform.SetParent(store.goSubMenusContent[1].transform, false);
		ListPack(store.bundle_go_scrollListItem, false);
		ListPack(store.bundleCar_go_scrollListItem, false);
		ListPack(store.mystery_go_scrollListItem, true);
		StorePacks(store.goSubMenusContent[2], eIAP.coin_pack_1, eIAP.coin_pack_2, eIAP.coin_pack_3, eIAP.coin_pack_4,
			eIAP.doubleCash_timer_1, eIAP.doubleCash_timer_2, eIAP.watch_video_coin);
		StorePacks(store.goSubMenusContent[3], eIAP.gold_pack_1, eIAP.gold_pack_2, eIAP.gold_pack_3, eIAP.gold_pack_4, eIAP.watch_video_gold);
		StorePacks(store.goAds, eIAP.noAds, eIAP.permanent_pack);

		// Inventory: tab 0 the forge with its token conversions, 1 the tokens, 2 the mystery boxes.
		var inventory = Resources.Load<GUI_Inventory>("GUI_Inventory");
		inventory.guiForge.transform.SetParent(inventory.goSubMenusContent[0].transform, false);
		inventory.guiTokens.transform.SetParent(inventory.goSubMenusContent[1].transform, false);
		inventory.guiMysteryBox.transform.SetParent(inventory.goSubMenusContent[2].transform, false);
		Packs(inventory.guiForge.gameObject, ((eIAP[])Enum.GetValues(typeof(eIAP))).Where(t => GameDatas.GetIAPData(t)?.TokenConvert != null).ToArray());

		// Daily bonus: one slot a day, and the card whose icon holds its count label.
		var daily = Resources.Load<GUI_DailyBonus>("GUI_DailyBonus");
		Entries(daily, "slots", DailyBonus.DailyBonuses.Count);
		PrefabFields(daily, "pDailyBonusItem");
		Part<TextMesh>(daily.pDailyBonusItem.goIcon.transform, "lbl");

		// VIP: one button a level from 1, each with its lock and title; the benefits panel holds its close button.
		var profile = Resources.Load<GUI_Profile>("GUI_Profile");
		var info = Resources.Load<GUI_VIPInfo>("GUI_VIPInfo");
		Entries(profile, "vipButtons", 10);
		Entries(info, "vipButtons", 10);
		foreach (var b in profile.vipButtons.Concat(info.vipButtons))
		{
			Part<Transform>(b.transform, "bgr_locked");
			Part<TextMesh>(b.transform, "lbl_title");
		}
		profile.btnCloseBenefits.SetParent(profile.goBenefits.transform, false);
		info.btnCloseBenefits.SetParent(info.goBenefits.transform, false);

		// Achievements: the row is a prefab of its own, whose claim button shows only while its reward waits.
		var achievements = Resources.Load<GUI_Achievements>("GUI_Achievements");
		PrefabFields(achievements, "achi");
		achievements.achi.btn_claim.SetParent(achievements.achi.go_toBeClaimed.transform, false);
	}
}
