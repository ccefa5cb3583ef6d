/*
 * Runs the step-by-step menu tutorials. A caller asks Show for a tutorial id and a sub-step index,
 * and a coroutine on the GUI_2D instance waits until no blocking popup is open. It then checks the
 * pair against User.ActualTutorialId and the static ActualTutorialIdx, asks Get for that step's
 * coroutine and runs it. Get builds each step, mostly a GUI_MenuHighlight aimed at one button, and
 * may change GUI state first. Complete resets the index, closes the highlight and moves the
 * current id along fixed chains, while CheckTutorialsAfterLevelUp and CheckMapShowedTutorials
 * decide which tutorials to start or resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuTutorial
{
	private List<IEnumerator> Actions;

	/// <summary>
	/// Show returns at once for any id in this list. The list starts empty, so as shown no id is
	/// blocked.
	/// </summary>
	private static List<eID> disabledTutorials = new List<eID>() {};

	/// <summary>
	/// Sub-step within the current tutorial. ShowIE only runs a step whose idx equals this value
	/// and raises it just before running. Complete resets it to 0 for the current id, and step 1 of
	/// playAfterUpgrade sets it to 2 directly.
	/// </summary>
	public static int ActualTutorialIdx = 0;

	public static Dictionary<RewardType, int> MysteryBoxTutorialReward = null;

	/// <summary>
	/// Values are explicit, and none (0) is what CheckTutorialsAfterLevelUp tests through an (int)
	/// cast to mean no tutorial is active. Get has steps for every value except none,
	/// beastmodeHelp2 and MAX, so Show for those runs nothing.
	/// </summary>
	public enum eID
	{
		none = 0,
		welcome = 1,
		controls = 2,
		upgradeFuel = 3,
		upgradeArmor = 4,
		playAfterUpgrade = 5,
		customization = 6,
		playAfterCustomization = 7,
		combo = 8,
		buyWeapon = 9,
		buyMagazine = 10,
		playAfterBuyWeapon = 11,
		weaponHelp = 12,
		beastmodeHelp = 13,
		beastmodeHelp2 = 14,
		showGameModeExplore = 15,
		revive = 16,
		turretMode = 17,
		showGameModeEndurance = 18,
		showGameModeChallenge = 19,
		jumpeZombie = 20,
		fatZombie = 21,
		forge = 22,
		mysterybox = 23,
		MAX,
	}

	/// <summary>
	/// Starts the coroutine on GUI_2D.Instance and returns at once. Several Show calls can be
	/// pending together, and each checks the shared state for itself when its wait ends, so calls
	/// for a step that is not current simply end.
	/// </summary>
	public static void Show(MenuTutorial.eID id, int idx = 0)
	{
		if(disabledTutorials.Contains(id))
		{
			return;
		}
		GUI_2D.Instance.StartCoroutine(ShowIE(id, idx));
	}

	public static IEnumerator ShowIE(MenuTutorial.eID id, int idx)
	{
		// Waits one frame at a time while any popup is open, but stops waiting as soon as one of
		// the six listed popups is open. Steps such as revive 0, customization 5, forge 3 and 5
		// and mysterybox 0 highlight buttons inside those popups.
		while(GUI_2D.Instance.HasPopup() && GUI_2D.Instance.Get<GUI_TimerInProgress>() == null && GUI_2D.Instance.Get<GUI_Revive>() == null && GUI_2D.Instance.Get<GUI_NotEnoughPopup>() == null && GUI_2D.Instance.Get<GUI_GetReward>() == null && GUI_2D.Instance.Get<GUI_ForgeStart>() == null && GUI_2D.Instance.Get<GUI_ForgeFinished>() == null)
		{
			yield return 0;
		}

		// The step goes ahead only when the id is the user's current tutorial, idx equals
		// ActualTutorialIdx and the tutorial is not yet completed.
		if(User.ActualTutorialId == id && ActualTutorialIdx == idx && !User.IsCompletedTutorial(id))
		{
			// Any earlier highlight is dropped and its close is awaited, so the new step does not
			// open on top of the previous one.
			if(GUI_2D.Instance.Get<GUI_MenuHighlight>() != null)
			{
				GUI_2D.Instance.Get<GUI_MenuHighlight>().UnHighLight();
			}
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
			// Checked again because closing the old highlight took frames, during which Complete
			// or another step may have changed the id or index. Completion is not checked a second
			// time.
			if(User.ActualTutorialId == id && ActualTutorialIdx == idx)
			{
				IEnumerator Action = Get(id, idx);
				// A null step, usually because the needed screen is not open, leaves the index as
				// it was and sends no analytics event, so a later Show with the same idx can try
				// again.
				if(Action != null)
				{
					Dictionary<string, object> _data = new Dictionary<string, object>{{"TutorialID", id}, {"TutorialIDNumeric", (int)id}, {"SubTutorialIndex", idx}};
					PluginManager.analytics.TrackEvent(eEvent.MenuTutorial, _data);
					++ActualTutorialIdx;
					yield return GUI_2D.Instance.StartCoroutine(Action);
				}
			}
		}
	}

	/// <summary>
	/// Marks a tutorial done and, for chained tutorials, makes the next one current so that Show
	/// calls for it can pass the id check.
	/// </summary>
	public static void Complete(MenuTutorial.eID id)
	{
		// Only the current tutorial resets the index. Completing some other id leaves the running
		// tutorial's sub-step alone.
		if(id == User.ActualTutorialId)
		{
			ActualTutorialIdx = 0;
		}
		// The highlight close and the chaining happen only when User.CompleteTutorial returns
		// true. Otherwise nothing else changes.
		if(User.CompleteTutorial(id))
		{
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
			// Chains are upgradeFuel → upgradeArmor → playAfterUpgrade, buyWeapon → buyMagazine →
			// playAfterBuyWeapon, and customization → playAfterCustomization. Example: completing
			// upgradeFuel while it is current sets the index to 0 and the id to upgradeArmor, so
			// Show(upgradeArmor, 0) can then run. Other ids leave ActualTutorialId unchanged here.
			switch(id)
			{
				case eID.upgradeFuel:
					User.ActualTutorialId = eID.upgradeArmor;
					break;
				case eID.upgradeArmor:
					User.ActualTutorialId = eID.playAfterUpgrade;
					break;
				case eID.buyWeapon:
					User.ActualTutorialId = eID.buyMagazine;
					break;
				case eID.buyMagazine:
					User.ActualTutorialId = eID.playAfterBuyWeapon;
					break;
				case eID.customization:
					User.ActualTutorialId = eID.playAfterCustomization;
					break;
			}
		}
	}

	/// <summary>
	/// Maps an id and sub-step to the coroutine that shows it, or returns null when that idx has no
	/// step or the required screen is not open. Some branches act on the GUI while building the
	/// step (tab selection, SetFree, SetFreeTimer, RefreshTimer), so these effects happen even if
	/// ShowIE is the only caller.
	/// </summary>
	private static IEnumerator Get(MenuTutorial.eID id, int idx)
	{
		switch(id)
		{
			case eID.welcome:
				if(idx == 0)
				{
					return GUI_2D.Instance.ShowIE<GUI_WelcomePopup>();
				}else if(idx == 1)
				{
					// The start-button highlight waits until the map exists and the welcome popup
					// from step 0 has closed.
					if(GUI_2D.Instance.guiMap != null && GUI_2D.Instance.Get<GUI_WelcomePopup>() == null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(
							Localization.Localize("TUTORIAL_menu_welcome_1"), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.GetActualStartButton().gameObject}, 
							0, new Vector3(0f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}
				break;
			case eID.controls:
				if(idx == 0)
				{
					// In-game tutorials take a fixed entry of IngameTutorialDatas.Datas: controls
					// 0, beastmodeHelp 1, weaponHelp 3, jumpeZombie 4, fatZombie 5, combo 6,
					// turretMode 7.
					return GUI_2D.Instance.ShowIE<GUI_TutorialIngame>(IngameTutorialDatas.Datas[0]);
				}
				break;
			case eID.upgradeFuel:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiTopBar != null && GUI_2D.Instance.guiTopBar.hasMenu)
					{
						// Switches the top bar to the garage tab at build time. The highlight then
						// gets the localized text with its colorized parameter, the objects to
						// highlight, an int and one or two offset vectors, as do all
						// GUI_MenuHighlight steps here.
						GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.garage);
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_upgrade_fuel_0"), Util.Colorize(Localization.Localize("TUTORIAL_menu_upgrade_fuel_0_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiTopBar.menuButtons[(int)GUI_TopBar.eIndex.garage].gameObject}, 
							1, new Vector3(50f, -200f, 0f));
					}
				}else if(idx == 1)
				{
					// The fuel upgrade button is reached through the open GUI_Garage, so this step
					// yields null until the garage screen exists.
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_upgrade_fuel_1"), Util.Colorize(Localization.Localize("TUTORIAL_menu_upgrade_fuel_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().upgradeComp_fuel.generalDatas.btn_upgrade.gameObject}, 
							0, new Vector3(0f, 250f, 0f));
					}
				}
				break;
			case eID.upgradeArmor:
				if(idx == 0)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_upgrade_armor_0"), Util.Colorize(Localization.Localize("TUTORIAL_menu_upgrade_armor_0_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().upgradeComp_armor.generalDatas.btn_upgrade.gameObject}, 
							0, new Vector3(-150f, 250f, 0f));
					}
				}
				break;
			case eID.playAfterUpgrade:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiTopBar != null && GUI_2D.Instance.guiTopBar.hasMenu)
					{
						GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.map);
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_go_back_map"), Util.Colorize(Localization.Localize("TUTORIAL_menu_go_back_map_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiTopBar.menuButtons[(int)GUI_TopBar.eIndex.map].gameObject}, 
							1, new Vector3(350f, -40f, 0f));
					}
				}else if(idx == 1)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						// If the mission info panel is closed, the highlight targets the map
						// button of the user's current mission level in the last selected tier,
						// and yields null if no such button is found.
						if(!GUI_2D.Instance.guiMap.guiMissionInfo.IsDisplayed())
						{
							GUI_MapButton _missionbutton = GUI_2D.Instance.guiMap.GetMapMissionGUI(User.LastSelectedTier, User.ActualMissionLevel[User.LastSelectedTier]);
							if(_missionbutton != null)
							{
								return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_play_after_upgrade_1"), Util.Colorize(Localization.Localize("TUTORIAL_menu_play_after_upgrade_1_param"))), 
									new List<GameObject>(){_missionbutton.gameObject}, 
									0, new Vector3(0f, -125f, 0f));
							}
						}else
						{
							// When the info panel is already open, step 1 is skipped: the index is
							// set to 2 and a new Show for step 2 is queued. This branch then
							// returns null, so ShowIE does not raise the index again and it stays
							// at 2.
							ActualTutorialIdx = 2;
							Show(id, idx + 1);
						}
					}
				}else if(idx == 2)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(Localization.Localize("TUTORIAL_menu_play_after_upgrade_2"), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.GetActualStartButton().gameObject}, 
							0, new Vector3(0f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}
				break;
			case eID.buyWeapon:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiTopBar != null && GUI_2D.Instance.guiTopBar.hasMenu)
					{
						GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.weapon);
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_buyweapon_0"), Util.Colorize(Localization.Localize("TUTORIAL_menu_buyweapon_0_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiTopBar.menuButtons[(int)GUI_TopBar.eIndex.weapon].gameObject}, 
							1, new Vector3(0f, -200f, 0f));
					}
				}else if(idx == 1)
				{
					if(GUI_2D.Instance.Get<GUI_Weapons>() != null)
					{
						// Highlights the buy button when it is active and the free button
						// otherwise. If neither is active the step yields null and the index stays
						// at 1.
						if(GUI_2D.Instance.Get<GUI_Weapons>().btn_buy.gameObject.activeInHierarchy)
						{
							return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_buyweapon_1"), Util.Colorize(Localization.Localize("TUTORIAL_menu_buyweapon_1_param"))), 
								new List<GameObject>(){GUI_2D.Instance.Get<GUI_Weapons>().btn_buy.gameObject}, 
								0, new Vector3(0f, 150f, 0f));
						}else if(GUI_2D.Instance.Get<GUI_Weapons>().btn_free.gameObject.activeInHierarchy)
						{
							return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_buyweapon_1"), Util.Colorize(Localization.Localize("TUTORIAL_menu_buyweapon_1_param"))), 
								new List<GameObject>(){GUI_2D.Instance.Get<GUI_Weapons>().btn_free.gameObject}, 
								0, new Vector3(0f, 150f, 0f));
						}
					}
				}
				break;
			case eID.buyMagazine:
				if(idx == 0)
				{
					// Requires the ammo upgrade component to be active in the hierarchy, not just
					// the weapons screen to be open.
					if(GUI_2D.Instance.Get<GUI_Weapons>() != null && GUI_2D.Instance.Get<GUI_Weapons>().upgradeComp_ammo.gameObject.activeInHierarchy)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_ammo_0"), Util.Colorize(Localization.Localize("TUTORIAL_menu_ammo_0_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Weapons>().upgradeComp_ammo.gameObject}, 
							0, new Vector3(-140f, 250f, 0f), new Vector3(0f, 0f, 0));
					}
				}
				break;
			case eID.playAfterBuyWeapon:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiTopBar != null && GUI_2D.Instance.guiTopBar.hasMenu)
					{
						GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.map);
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_go_back_map"), Util.Colorize(Localization.Localize("TUTORIAL_menu_go_back_map_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiTopBar.menuButtons[(int)GUI_TopBar.eIndex.map].gameObject}, 
							1, new Vector3(350f, -40f, 0f));
					}
				}else if(idx == 1)
				{
					// Every condition must hold: the map, an open info panel, an active start
					// button and a game mode that is not explore. A missing GameMode or an explore
					// mode yields null.
					if(GUI_2D.Instance.guiMap != null && GUI_2D.Instance.guiMap.currentInfoGUI != null && GUI_2D.Instance.guiMap.currentInfoGUI.IsDisplayed() && GUI_2D.Instance.guiMap.GetActualStartButton().gameObject.activeInHierarchy && GUI_2D.Instance.guiMap.currentInfoGUI.GameMode != null && GUI_2D.Instance.guiMap.currentInfoGUI.GameMode.LevelMode != eLevelMode.explore)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(Localization.Localize("TUTORIAL_menu_play_after_weapon_1"), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.GetActualStartButton().gameObject}, 
							0, new Vector3(0f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}
				break;
			case eID.beastmodeHelp:
				if(idx == 0)
				{
					return GUI_2D.Instance.ShowIE<GUI_TutorialIngame>(IngameTutorialDatas.Datas[1]);
				}
				break;
			case eID.weaponHelp:
				if(idx == 0)
				{
					return GUI_2D.Instance.ShowIE<GUI_TutorialIngame>(IngameTutorialDatas.Datas[3]);
				}
				break;
			case eID.jumpeZombie:
				if(idx == 0)
				{
					return GUI_2D.Instance.ShowIE<GUI_TutorialIngame>(IngameTutorialDatas.Datas[4]);
				}
				break;
			case eID.fatZombie:
				if(idx == 0)
				{
					return GUI_2D.Instance.ShowIE<GUI_TutorialIngame>(IngameTutorialDatas.Datas[5]);
				}
				break;
			case eID.combo:
				if(idx == 0)
				{
					return GUI_2D.Instance.ShowIE<GUI_TutorialIngame>(IngameTutorialDatas.Datas[6]);
				}
				break;
			case eID.turretMode:
				if(idx == 0)
				{
					return GUI_2D.Instance.ShowIE<GUI_TutorialIngame>(IngameTutorialDatas.Datas[7]);
				}
				break;
			case eID.customization:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiTopBar != null && GUI_2D.Instance.guiTopBar.hasMenu)
					{
						GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.garage);
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_customization_0"), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_0_param_1")), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_0_param_2"))), 
							new List<GameObject>(){GUI_2D.Instance.guiTopBar.menuButtons[(int)GUI_TopBar.eIndex.garage].gameObject}, 
							1, new Vector3(160f, -200f, 0f));
					}
				}else if(idx == 1)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_customization_1"), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().btn_customization.gameObject}, 
							1, new Vector3(0f, 150f, 0f), new Vector3(0f, 30f, 0f));
					}
				}else if(idx == 2)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_customization_2"), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_2_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.GetPart(ePartType.front_bumper_musclecar1).gameObject}, 
							1, new Vector3(150f, 120f, 0f));
					}
				}else if(idx == 3)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_customization_3"), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_3_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.btn_buy_part.gameObject}, 
							1, new Vector3(-30f, 120f, 0f));
					}
				}else if(idx == 4)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						// The customization timer is refreshed and then made free before the
						// speed-up-free button is highlighted, so the step points at a usable
						// button.
						GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.RefreshTimer();
						GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.SetFreeTimer();
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_customization_4"), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_4_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.btn_speedup_free.gameObject}, 
							1, new Vector3(100f, 150f, 0f));
					}
				}else if(idx == 5)
				{
					if(GUI_2D.Instance.Get<GUI_TimerInProgress>() != null)
					{
						// Makes the open timer popup free before pointing at its free button. This
						// popup is one that ShowIE does not wait on.
						GUI_2D.Instance.Get<GUI_TimerInProgress>().SetFree();
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(Localization.Localize("TUTORIAL_menu_customization_6"), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_TimerInProgress>().btn_free.gameObject}, 
							0, new Vector3(0f, 200f, 0f));
					}
				}
				break;
			case eID.playAfterCustomization:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiTopBar != null && GUI_2D.Instance.guiTopBar.hasMenu)
					{
						GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.map);
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_go_back_map"), Util.Colorize(Localization.Localize("TUTORIAL_menu_go_back_map_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiTopBar.menuButtons[(int)GUI_TopBar.eIndex.map].gameObject}, 
							1, new Vector3(350f, -40f, 0f));
					}
				}
				break;
			case eID.revive:
				if(idx == 0)
				{
					if(GUI_2D.Instance.Get<GUI_Revive>() != null)
					{
						// One highlight covers three objects of the revive popup at once.
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(Localization.Localize("TUTORIAL_menu_revive_0"),
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Revive>().compTut.btn.gameObject, GUI_2D.Instance.Get<GUI_Revive>().lbl_time.gameObject, GUI_2D.Instance.Get<GUI_Revive>().go_pbHolder.gameObject}, 
							0, new Vector3(0f, 400f, 0f));
					}
				}
				break;
			case eID.showGameModeExplore:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(Localization.Localize("TUTORIAL_menu_show_explorer_0"), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.btn_explores.gameObject}, 
							0, new Vector3(100f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}else if(idx == 1)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(Localization.Localize("TUTORIAL_menu_show_explorer_1"), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.guiExploreInfo.btn_start_video_free.gameObject}, 
							0, new Vector3(0f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}else if(idx == 2)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						// The explore timer is made free before its speed-up-free button is
						// highlighted.
						GUI_2D.Instance.guiMap.guiExploreInfo.SetFreeTimer();
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_show_explorer_2"), Util.Colorize(Localization.Localize("TUTORIAL_menu_show_explorer_2_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.guiExploreInfo.btn_speedup_free.gameObject}, 
							0, new Vector3(-120f, 125f, 0f));
					}
				}else if(idx == 3)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(Localization.Localize("TUTORIAL_menu_show_explorer_4"),  
							new List<GameObject>(){GUI_2D.Instance.guiMap.guiExploreInfo.btn_collect.gameObject}, 
							0, new Vector3(0f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}else if(idx == 4)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						// Steps 4 and 5 pass literal text instead of a Localization key.
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>("Let's start another scavenge.",
							new List<GameObject>(){GUI_2D.Instance.guiMap.guiExploreInfo.btn_start.gameObject}, 
							0, new Vector3(0f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}else if(idx == 5)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>("While waiting for the scavenge to finish, let's continue the story.",  
							new List<GameObject>(){GUI_2D.Instance.guiMap.btn_missions.gameObject}, 
							0, new Vector3(200f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}
				break;
			case eID.showGameModeEndurance:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_show_endurance_0"), Util.Colorize(Localization.Localize("TUTORIAL_menu_show_endurance_0_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.btn_endurances.gameObject}, 
							0, new Vector3(0f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}
				break;
			case eID.showGameModeChallenge:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiMap != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format(Localization.Localize("TUTORIAL_menu_show_challenge_0"), Util.Colorize(Localization.Localize("TUTORIAL_menu_show_challenge_0_param"))), 
							new List<GameObject>(){GUI_2D.Instance.guiMap.btn_challenges.gameObject}, 
							0, new Vector3(-50f, 125f, 0f), new Vector3(10f, 15f, 0f));
					}
				}
				break;
			case eID.forge:
				if(idx == 0)
				{
					if(GUI_2D.Instance.guiTopBar != null && GUI_2D.Instance.guiTopBar.hasMenu)
					{
						GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.garage);
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("A new car is available.\nLet's check it out!", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_0_param_1")), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_0_param_2"))), 
							new List<GameObject>(){GUI_2D.Instance.guiTopBar.menuButtons[(int)GUI_TopBar.eIndex.garage].gameObject}, 
							1, new Vector3(160f, -200f, 0f));
					}
				}else if(idx == 1)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						// Highlights the second entry of the garage scroll list, so the list must
						// have at least two items.
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Select the new car.", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().goScrollListItems[1].gameObject}, 
							1, new Vector3(0f, 150f, 0f), new Vector3(0f, 10f, 0f));
					}
				}else if(idx == 2)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Let's get it now.", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().btn_buy.gameObject}, 
							1, new Vector3(-50f, 150f, 0f));
					}
				}else if(idx == 3)
				{
					// Runs inside the not-enough popup and points at its forge button.
					if(GUI_2D.Instance.Get<GUI_NotEnoughPopup>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Not enough silver tokens? Let's forge it from some bronze tokens.", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_NotEnoughPopup>().btnForge.gameObject}, 
							1, new Vector3(0f, -180f, 0f));
					}
				}else if(idx == 4)
				{
					if(GUI_2D.Instance.Get<GUI_Inventory>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Select the car key bronze token.", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Inventory>().guiForge.goTutorialTokenVehicleBronze}, 
							1, new Vector3(100f, 120f, 0f));
					}
				}else if(idx == 5)
				{
					if(GUI_2D.Instance.Get<GUI_ForgeStart>() != null)
					{
						// The forge start screen is made free before its free start button is
						// highlighted.
						GUI_2D.Instance.Get<GUI_ForgeStart>().SetFree();
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("You can use bronze tokens to forge a silver token.", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_ForgeStart>().btn_forge_start_free.gameObject}, 
							1, new Vector3(0f, -120f, 0f));
					}
				}else if(idx == 6)
				{
					if(GUI_2D.Instance.Get<GUI_Inventory>() != null)
					{
						// Only the first forge slot is made free and highlighted.
						GUI_2D.Instance.Get<GUI_Inventory>().guiForge.slots[0].SetFreeTimer();
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Forging has completed! Now you enough silver car key tokens to purchase the new car.", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Inventory>().guiForge.slots[0].btnSpeedUpFree.gameObject}, 
							1, new Vector3(0f, -120f, 0f));
					}
				}else if(idx == 7)
				{
					if(GUI_2D.Instance.Get<GUI_Inventory>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Go back to the garage.", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_0_param_1")), Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_0_param_2"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Inventory>().btn_back.gameObject}, 
							1, new Vector3(350f, -40f, 0f));
					}
				}else if(idx == 8)
				{
					if(GUI_2D.Instance.Get<GUI_Garage>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("You have all the requirements now to get the new ride!", Util.Colorize(Localization.Localize("TUTORIAL_menu_customization_1_param"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Garage>().btn_buy.gameObject}, 
							1, new Vector3(-50f, 150f, 0f));
					}
				}
				break;
			case eID.mysterybox:
				if(idx == 0)
				{
					if(GUI_2D.Instance.Get<GUI_NotEnoughPopup>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Since you don't have enough items, why don't you {0} to get it as a reward?", Util.Colorize("open a mystery box")), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_NotEnoughPopup>().btnMystery.gameObject}, 
							1, new Vector3(0f, -180f, 0f));
					}
				}else if(idx == 1)
				{
					if(GUI_2D.Instance.Get<GUI_Store>() != null)
					{
						// The first store item is made free before it is highlighted, so the store
						// list must not be empty.
						GUI_2D.Instance.Get<GUI_Store>().goScrollListItems[0].SetFree();
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("These mystery boxes can give you the item you need.\nOpen one now to {0}!", Util.Colorize("test your luck")), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Store>().goScrollListItems[0].gameObject}, 
							1, new Vector3(450f, -140f, 0f), new Vector3(0f, -140f, 0f));
					}
				}else if(idx == 2)
				{
					if(GUI_2D.Instance.Get<GUI_Store>() != null)
					{
						return GUI_2D.Instance.ShowIE<GUI_MenuHighlight>(string.Format("Wow! Luck is on your side!\n{0} to buy what you originally wanted.", Util.Colorize(Localization.Localize("Let's go back"))), 
							new List<GameObject>(){GUI_2D.Instance.Get<GUI_Store>().btn_back.gameObject}, 
							1, new Vector3(100f, -180f, 0f));
					}
				}
				break;
		}
		// Reached by every case that returned nothing above, and by ids without a case.
		return null;
	}

	/// <summary>
	/// Waits one frame and ends.
	/// </summary>
	private static IEnumerator OnSkip()
	{
		yield return 0;
	}

	/// <summary>
	/// Runs only when MissionSystem.needToHandleLevelUp is false. The blocks below each start a
	/// tutorial only when the current id is that tutorial or none, and setting the id blocks every
	/// later block. So one call starts at most one new tutorial, with priority upgradeFuel,
	/// customization, forge, explore, endurance, challenge.
	/// </summary>
	public static void CheckTutorialsAfterLevelUp()
	{
		if(!MissionSystem.needToHandleLevelUp)
		{
			// Safe to call every time, because ShowIE runs welcome 0 only while welcome is current
			// at index 0.
			Show(eID.welcome, 0);
			if(User.ActualTutorialId == eID.upgradeFuel || (int)User.ActualTutorialId == 0)
			{
				// Needs upgrade notifications for fuel plus armor of at least 2 (for example 1 +
				// 1), no upgrade timers saved, the garage closed and a tier1 mission level above
				// 1. If upgradeFuel is already current at a later index, Show at idx 0 does
				// nothing.
				if(!User.IsCompletedTutorial(eID.upgradeFuel) && User.GetUpgradeNotificationCount(eVehicleParameters.fuel) + User.GetUpgradeNotificationCount(eVehicleParameters.armor) >= 2 && User.GetUpgradeTimerSaveDataCount() == 0 && GUI_2D.Instance.Get<GUI_Garage>() == null && User.ActualMissionLevel[eTier.tier1] > 1)
				{
					User.ActualTutorialId = eID.upgradeFuel;
					Show(MenuTutorial.eID.upgradeFuel, 0);
				}
			}
			if(User.ActualTutorialId == eID.customization || (int)User.ActualTutorialId == 0)
			{
				// Starts the customization tutorial only for the muscle car without the front
				// bumper part, with no upgrade timers and the garage closed.
				if(!User.IsCompletedTutorial(eID.customization) && GarageLogic.Instance != null && User.SelectedVehicle == eVehicle.musclecar && !User.HasPart(User.SelectedVehicle, ePartType.front_bumper_musclecar1) && User.GetUpgradeTimerSaveDataCount() == 0 && GUI_2D.Instance.Get<GUI_Garage>() == null)
				{
					Vehicle _vehicle = GarageLogic.Instance.GetVehicle();
					// The garage vehicle must have that part with its requirement progress
					// complete, and the user must have reached the customization unlock level in
					// its tier.
					if(_vehicle != null && _vehicle.GetPart(ePartType.front_bumper_musclecar1) != null && _vehicle.GetPart(ePartType.front_bumper_musclecar1).Requirement.IsProgressCompleted() && User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] >= GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID)
					{
						User.ActualTutorialId = eID.customization;
						Show(eID.customization, 0);
					}
				}
			}
			if(User.ActualTutorialId == eID.forge || (int)User.ActualTutorialId == 0)
			{
				// Forge starts only past GameDatas.FORGE_TUTORIAL_LEVEL in tier1, with a selected
				// vehicle, no mustang owned and the garage closed.
				if(User.ActualMissionLevel[eTier.tier1] > GameDatas.FORGE_TUTORIAL_LEVEL && !User.IsCompletedTutorial(eID.forge) && GarageLogic.Instance != null && User.SelectedVehicle != 0 && !User.HasVehicle(eVehicle.mustang) && GUI_2D.Instance.Get<GUI_Garage>() == null)
				{
					VehicleDatas _vehicledata = VehicleDatas.GetVehicleDatas(eVehicle.mustang);
					if(_vehicledata != null && _vehicledata.IsUnlocked())
					{
						TimerSaveData _data = User.GetTimerSaveData(eTimerType.forge);
						TimerSaveData _data2 = User.GetTimerSaveData(eTimerType.forge2);
						TimerSaveData _data3 = User.GetTimerSaveData(eTimerType.forge3);
						// All three forge timers must be absent.
						if(_data == null && _data2 == null && _data3 == null)
						{
							User.ActualTutorialId = eID.forge;
							Show(eID.forge, 0);
						}
					}
				}
			}

			// showGameMode explore
			if((int)User.ActualTutorialId == 0)
			{
				// Each game-mode block needs the map screen shown, the store closed and no popup
				// open.
				if(GUI_2D.Instance.Get<GUI_Map2>() != null && GUI_2D.Instance.Get<GUI_Store>() == null && !GUI_2D.Instance.HasPopup())
				{
					GameMode _gamemode = MissionSystem.GetFirstUnlockedGameMode(eLevelMode.explore);
					// Explore also needs the user not to be on the explore tier and no explore
					// timer saved.
					if(_gamemode != null && _gamemode.RequiredLevel <= User.ActualMissionLevel[_gamemode.RequiredTier] && User.LastSelectedTier != eTier.gm_explore)
					{
						TimerSaveData _data = User.GetTimerSaveData(eTimerType.explore);
						if(_data == null)
						{
							User.ActualTutorialId = eID.showGameModeExplore;
							Show(eID.showGameModeExplore, 0);
						}
					}
				}
			}

			// showGameMode endurance
			if((int)User.ActualTutorialId == 0)
			{
				if(GUI_2D.Instance.Get<GUI_Map2>() != null && GUI_2D.Instance.Get<GUI_Store>() == null && !GUI_2D.Instance.HasPopup())
				{
					GameMode _gamemode = MissionSystem.GetFirstUnlockedGameMode(eLevelMode.endurance);
					if(_gamemode != null && _gamemode.RequiredLevel <= User.ActualMissionLevel[_gamemode.RequiredTier])
					{
						User.ActualTutorialId = eID.showGameModeEndurance;
						Show(eID.showGameModeEndurance, 0);
					}
				}
			}

			// showGameMode challenge
			if((int)User.ActualTutorialId == 0)
			{
				if(GUI_2D.Instance.Get<GUI_Map2>() != null && GUI_2D.Instance.Get<GUI_Store>() == null && !GUI_2D.Instance.HasPopup())
				{
					GameMode _gamemode = MissionSystem.GetFirstUnlockedGameMode(eLevelMode.challenge);
					if(_gamemode != null && _gamemode.RequiredLevel <= User.ActualMissionLevel[_gamemode.RequiredTier])
					{
						User.ActualTutorialId = eID.showGameModeChallenge;
						Show(eID.showGameModeChallenge, 0);
					}
				}
			}

			// If the user already owns the rifle and has played past its required level, the
			// weapon tutorials are completed without being shown.
			if(User.HasWeapon(ePartType.weapon_rifle) && !User.IsCompletedTutorial(eID.buyWeapon))
			{
				WeaponDatas _datas = WeaponDatas.GetDatas(ePartType.weapon_rifle);
				if(User.ActualMissionLevel[_datas.requiredTier] > _datas.requiredLevelId)
				{
					// buyWeapon is completed first because, if that succeeds, it makes buyMagazine
					// current. The next call then resets the index and advances to
					// playAfterBuyWeapon.
					Complete(eID.buyWeapon);
					Complete(eID.buyMagazine);
				}
			}

			// Resumes map steps. Each Show acts only if its id and index are current when it
			// checks.
			Show(eID.playAfterUpgrade, 2);
			Show(eID.playAfterBuyWeapon, 1);
			// Called on every pass, whatever tutorial is current.
			Complete(eID.playAfterCustomization);
		}
	}

	/// <summary>
	/// Called when the map is shown, to resume map-based steps. Step 2 of playAfterUpgrade is
	/// requested as well as step 1 because step 1 can move the index straight to 2.
	/// </summary>
	public static void CheckMapShowedTutorials()
	{
		Show(eID.welcome, 1);
		Show(eID.playAfterUpgrade, 2);
		Show(eID.playAfterUpgrade, 1);
		Show(eID.playAfterBuyWeapon, 1);
	}
}
