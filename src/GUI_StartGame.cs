/*
 * Shows the pre-game screen for one level and lets the player start it, go back, or open
 * customization. Show takes a tier and a level id, looks up the game mode, turns on one mode
 * header and creates the matching info panel. It also creates two recommendation widgets and five
 * upgrade widgets under upgradeParent. Refresh decides which of those widgets to show, lays them
 * out in a centred row and hides the rest; it runs again on reactivation and after every upgrade
 * through the OnUpgraded callbacks. Update sends taps to OnStart, OnBack or customization, and
 * inputEnabled gates both Update and those coroutines.
 */
#pragma warning disable 0168
#pragma warning disable 0219

using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_StartGame : GUI_Base
{
	/// <summary>
	/// Not serialized because Show takes it from the start button of the info panel it creates;
	/// until Show runs, no tap can match it.
	/// </summary>
	[NonSerialized]
	public Transform btn_start;

	[Header ("Back")]
	public Transform				btn_back;
	public Transform btn_customization;
	/// <summary>
	/// Active while the player's mission level in the unlock tier is below the unlock level id;
	/// Update makes the same comparison before it opens customization.
	/// </summary>
	public GameObject btn_customization_lock;
	public GameObject btn_customization_badge;

	[Header ("Panels")]
	public GameObject				go_panel_parent;
	public GUI_Map_InfoPanel_Mission p_guiMissionInfo;
	public GUI_Map_InfoPanel_Challenge p_guiChallengeInfo;
	public GUI_Map_InfoPanel_Endurance p_guiEnduranceInfo;
	/// <summary>
	/// The info panel instance created in Show. Refresh, OnStart and Update use it without a null
	/// check, so Show must run first; only RefreshRanking checks for null.
	/// </summary>
	[NonSerialized]
	public GUI_Map_InfoPanel_Base currentInfoGUI;

	public TextMesh 				lbl_recommendation_warning;
	[Header ("Upgrades")]
	public GameObject				goPanelLeft;
	public Transform upgradeParent;
	
	[Header ("Recommendation Component")]
	public GUI_Recommendation_Component pRecommendationComponent;
	/// <summary>
	/// Two instances of the same prefab: Refresh fills the first with vehicle data and the second
	/// with weapon data.
	/// </summary>
	GUI_Recommendation_Component vehicleRecommendationComponent;
	GUI_Recommendation_Component weaponRecommendationComponent;

	[Header ("Upgrade help")]
	public GameObject				go_upgrade_help;
	public TextMesh					txt_upgrade_help;
	public Transform				tr_upgrade_help_arrow;
	
	[Header ("Game modes")]
	public GameObject goMission;
	public GameObject goEndurance;
	public GameObject goChallenge;
	public GameObject goTurret;
	
	
	[Header ("Missions")]
	public Transform tr_missions_parent;
	
	[Header ("Endurance")]
	public TextMesh txt_endurance_task;
	public TextMesh txt_endurance_gameover;
	
	[Header ("Challenge")]
	public TextMesh txt_challenge_task;
	public TextMesh txt_challenge_special;

	
	[Header ("Car Icons")]
	public GameObject car_musclecar;
	public GameObject car_mustang;
	public GameObject car_hotrod;
	public GameObject car_camaro;
	public GameObject car_pickup;
	
	[Header ("Weapon Icons")]
	public GameObject weapon_rifle_1;
	public GameObject weapon_rifle_2;
	public GameObject weapon_rifle_3;
	
	
	public GameObject weapon_shotgun_1;
	public GameObject weapon_shotgun_2;
	public GameObject weapon_shotgun_3;
	
	public GameObject weapon_minigun_1;
	public GameObject weapon_minigun_2;
	public GameObject weapon_minigun_3;
	
	/// <summary>
	/// Created in Show and null before it; ResetHighlights and Hide check for null, but Refresh
	/// tests only upgrFuel.
	/// </summary>
	private GUI_Upgrade_Component upgrFuel;
	private GUI_Upgrade_Component upgrArmor;
	private GUI_Upgrade_Component upgrReload;
	private GUI_Upgrade_Component upgrDamage;
	private GUI_Upgrade_Component upgrAmmo;

	/// <summary>
	/// Set from Show's arguments; _gm is the level looked up from the tier and id.
	/// </summary>
	private eTier _tier;
	private int _gmId;
	private GameMode _gm;
	
	
	/// <summary>
	/// values[0] must be an eTier and values[1] an int level id, because the casts below throw on
	/// anything else. Input stays off until setup, the base Show and the ad check are done.
	/// </summary>
	public override IEnumerator Show (params object[] values)
	{
		gameObject.SetActive (true);
		go_upgrade_help.SetActive(false);
		
		inputEnabled = false;
		
		OnCloseAction = OnBack;
		
		GUI_2D.Instance.ShowTopBar(transform, false);
		
		_tier = (eTier)values[0];
		_gmId = (int)values[1];
		_gm = MissionSystem.GetLevel(_tier, _gmId);
		
		goMission.SetActive(false);
		goChallenge.SetActive(false);
		goEndurance.SetActive(false);
		goTurret.SetActive(false);
				
		if (_gm.LevelMode == eLevelMode.mission)
		{
			// In mission mode the turret header replaces the mission header when the level is a
			// turret level.
			goTurret.SetActive(_gm.IsTurretMode);
			goMission.SetActive(!_gm.IsTurretMode);
			
			currentInfoGUI = (GUI_Map_InfoPanel_Mission)Instantiate(p_guiMissionInfo);
		}
		else if (_gm.LevelMode == eLevelMode.challenge)
		{
			goChallenge.SetActive(true);
			
			currentInfoGUI = (GUI_Map_InfoPanel_Challenge)Instantiate(p_guiChallengeInfo);
			
			var cgm = (GMChallenge)_gm;
			// When there is no current task, both challenge texts keep whatever they showed
			// before.
			var task = cgm.GetActualTask();
			
			if (task != null)
			{
				txt_challenge_task.SetText(task.Description, eFont.Font1, true, true);
				txt_challenge_special.SetText(task.SpecialText, eFont.Font1, true, true);
			}
		}
		else if (_gm.LevelMode == eLevelMode.endurance)
		{
			goEndurance.SetActive(true);
			
			currentInfoGUI = (GUI_Map_InfoPanel_Endurance)Instantiate(p_guiEnduranceInfo);
			
			var emg = (GMEndurance)_gm;
			
			txt_endurance_task.SetText(emg.Task_Text, eFont.Font1, true, true);
			txt_endurance_gameover.SetText(emg.Task_GameOverText, eFont.Font1, true, true);
		}

		
		// The aligner is removed before the panel is reparented and given a fixed local position
		// at x 512 under go_panel_parent.
		if (currentInfoGUI.GetComponent<GUI_Aligner>() != null)
		{
			Destroy(currentInfoGUI.GetComponent<GUI_Aligner>());
		}

	    currentInfoGUI.transform.parent = go_panel_parent.transform;
		currentInfoGUI.transform.localPosition = new Vector3(512, 0, -10);
		currentInfoGUI.gameObject.SetActive(true);
		currentInfoGUI.Refresh(_gm);
		
		// The badge needs customization to be unlocked (the lock's condition must be false) and at
		// least one free placement on the current vehicle.
		btn_customization_lock.SetActive(User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] < GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID);
		btn_customization_badge.SetActive(User.GetAvailablePlacementCount(CGame.Instance.GetVehicle()) > 0 && !(User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] < GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID));
		
		btn_start = currentInfoGUI.btnStart;
		
		// Exactly one car icon stays visible, the one matching the selection; if the selection
		// matches none of these five, no icon is shown.
		car_musclecar.SetActive	(User.SelectedVehicle == eVehicle.musclecar);
		car_mustang.SetActive	(User.SelectedVehicle == eVehicle.mustang);
		car_hotrod.SetActive		(User.SelectedVehicle == eVehicle.hotrod);
		car_camaro.SetActive		(User.SelectedVehicle == eVehicle.camaro);
		car_pickup.SetActive		(User.SelectedVehicle == eVehicle.pickup);
		
		weapon_rifle_1.SetActive		(User.SelectedWeaponType == ePartType.weapon_rifle);
		weapon_rifle_2.SetActive		(User.SelectedWeaponType == ePartType.weapon_rifle_02);
		
		weapon_rifle_3.SetActive		(User.SelectedWeaponType == ePartType.weapon_rifle_03);
		
		weapon_shotgun_1.SetActive	(User.SelectedWeaponType == ePartType.weapon_shotgun);
		weapon_shotgun_2.SetActive	(User.SelectedWeaponType == ePartType.weapon_shotgun_02);
		weapon_shotgun_3.SetActive	(User.SelectedWeaponType == ePartType.weapon_shotgun_03);
		
		weapon_minigun_1.SetActive	(User.SelectedWeaponType == ePartType.weapon_minigun);
		weapon_minigun_2.SetActive	(User.SelectedWeaponType == ePartType.weapon_minigun_02);
		weapon_minigun_3.SetActive	(User.SelectedWeaponType == ePartType.weapon_minigun_03);
		
		// Both widgets start inactive at the parent's origin; Refresh decides which one, if
		// either, becomes visible.
		vehicleRecommendationComponent = Instantiate(pRecommendationComponent) as GUI_Recommendation_Component;
		vehicleRecommendationComponent.transform.parent = upgradeParent;
		vehicleRecommendationComponent.transform.localPosition = Vector3.zero;
		vehicleRecommendationComponent.gameObject.SetActive(false);
		
		weaponRecommendationComponent = Instantiate(pRecommendationComponent) as GUI_Recommendation_Component;
		weaponRecommendationComponent.transform.parent = upgradeParent;
		weaponRecommendationComponent.transform.localPosition = Vector3.zero;
		weaponRecommendationComponent.gameObject.SetActive(false);
		
		upgrFuel		= GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.car_fuel,		upgradeParent);
		upgrArmor		= GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.car_armor,		upgradeParent);
	
		upgrReload		= GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.weapon_reload,	upgradeParent);
		upgrDamage		= GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.weapon_damage,	upgradeParent);
		upgrAmmo		= GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.ammo,			upgradeParent);
		
		// Every upgrade widget reports back to the same handler, so any upgrade re-runs the full
		// layout and the vehicle refresh.
		upgrFuel.OnUpgraded = RefreshAfterUpgrade;
		upgrArmor.OnUpgraded = RefreshAfterUpgrade;
		upgrReload.OnUpgraded = RefreshAfterUpgrade;
		upgrDamage.OnUpgraded = RefreshAfterUpgrade;
		upgrAmmo.OnUpgraded = RefreshAfterUpgrade;
		
		// Each upgrade widget adds three highlight buttons (two general, one speed-up), fifteen in
		// all. The panel's own buttons are appended below when it has any.
		highlight_buttons.Add(upgrFuel.generalDatas.gui_button_highlight);
		highlight_buttons.Add(upgrFuel.general2Datas.gui_button_highlight);
		highlight_buttons.Add(upgrFuel.timerDatas.gui_btn_highlight_speedup);
		
		highlight_buttons.Add(upgrArmor.generalDatas.gui_button_highlight);
		highlight_buttons.Add(upgrArmor.general2Datas.gui_button_highlight);
		highlight_buttons.Add(upgrArmor.timerDatas.gui_btn_highlight_speedup);
		
		highlight_buttons.Add(upgrReload.generalDatas.gui_button_highlight);
		highlight_buttons.Add(upgrReload.general2Datas.gui_button_highlight);
		highlight_buttons.Add(upgrReload.timerDatas.gui_btn_highlight_speedup);
		
		highlight_buttons.Add(upgrDamage.generalDatas.gui_button_highlight);
		highlight_buttons.Add(upgrDamage.general2Datas.gui_button_highlight);
		highlight_buttons.Add(upgrDamage.timerDatas.gui_btn_highlight_speedup);
		
		highlight_buttons.Add(upgrAmmo.generalDatas.gui_button_highlight);
		highlight_buttons.Add(upgrAmmo.general2Datas.gui_button_highlight);
		highlight_buttons.Add(upgrAmmo.timerDatas.gui_btn_highlight_speedup);
		
		
		if (currentInfoGUI.highlight_buttons != null && currentInfoGUI.highlight_buttons.Count > 0)
		{
			highlight_buttons.AddRange(currentInfoGUI.highlight_buttons);
		}
		
		// DisplayOn runs on GUI_2D's runner and is not awaited, so the panel's display continues
		// alongside the rest of Show.
		GUI_2D.Instance.StartCoroutine(currentInfoGUI.DisplayOn(true));
		currentInfoGUI.SetStartGame(tr_missions_parent);

		SetLeftPanelVisible(true);
		
		yield return GUI_2D.Instance.StartCoroutine(base.Show(values));
		
		// Input is switched off again after the base Show, so taps stay ignored until the ad check
		// below has finished.
		inputEnabled = false;
		
		PluginManager.social.LoadLeaderboards();
		
		RefreshRanking();
				
		currentInfoGUI.Refresh(_gm);
		
		if (!SpecialOfferManager.Instance.CheckOffer())
		{
			// The ad interval goes from the level-1 cooldown at PlayCount 0 to the level-30
			// cooldown at PlayCount 150 and above; at 75 it is the rounded midpoint. The ad plays
			// when PlayCount plus 2 divides evenly, e.g. interval 5 and PlayCount 8 gives 10 % 5
			// == 0. This check is skipped when CheckOffer returns true.
			int iv = Mathf.RoundToInt(Mathf.Lerp(GameDatas.ADS_SESSION_COOLDOWN_LVL_1, GameDatas.ADS_SESSION_COOLDOWN_LVL_30, Mathf.Clamp01(User.PlayCount / 150f)));
			
			if ((User.PlayCount + 2) % iv == 0)
			{
				PluginManager.ads.ShowVideoInterstitial();
			}
		}
		
		inputEnabled = true;
	}

	/// <summary>
	/// Coming back to this screen redoes the widget selection and layout.
	/// </summary>
	public override void OnReactivate ()
	{
		base.OnReactivate();
		
		Refresh();
	}

	/// <summary>
	/// Stored in PlayerPrefs as 0 or 1; a missing key reads as false.
	/// </summary>
	public static bool IsTutCarShowed
	{
		get { return PlayerPrefs.GetInt("IsTut1S", 0) == 1; }
		set { PlayerPrefs.SetInt("IsTut1S", value ? 1 : 0); }
	}
	
	public static bool IsTutWeaponShowed
	{
		get { return PlayerPrefs.GetInt("IsTut2S", 0) == 1; }
		set { PlayerPrefs.SetInt("IsTut2S", value ? 1 : 0); }
	}
	
	/// <summary>
	/// refreshedVals collects the widgets to show and position; highlightedVals collects the
	/// widgets to deactivate. The upgrade block below is skipped while upgrFuel is null, that is,
	/// before Show has created the widgets.
	/// </summary>
	public void Refresh()
	{
		currentInfoGUI.Refresh();

		var refreshedVals = new List<GameObject>();
		var highlightedVals = new List<GameObject>();
				
		
		if (upgrFuel != null) {
			
		
		// Uses the first vehicle requirement. If the player's vehicle differs from it, the vehicle
		// recommendation takes the place of the fuel and armor upgrades; otherwise those two are
		// refreshed and shown.
		var vRecommendation =
			GUI_Map_InfoPanel_Base.CompRecommendations.reqs.Find(r => r.rType == RequirementType.vehicle);
		
		if (vRecommendation != null && User.SelectedVehicle != (eVehicle)vRecommendation.param)
		{
			vehicleRecommendationComponent.Init(VehicleDatas.GetVehicleDatas((eVehicle)vRecommendation.param), null);
			refreshedVals.Add(vehicleRecommendationComponent.gameObject);
			
			highlightedVals.Add(upgrFuel.gameObject);
			highlightedVals.Add(upgrArmor.gameObject);
		}
		else
		{
			upgrFuel.Refresh();
			upgrArmor.Refresh();
			
			highlightedVals.Add(vehicleRecommendationComponent.gameObject);
			
			refreshedVals.Add(upgrFuel.gameObject);
			refreshedVals.Add(upgrArmor.gameObject);
		}


		
		var wRecommendation =
			GUI_Map_InfoPanel_Base.CompRecommendations.reqs.Find(r => r.rType == RequirementType.weapon);
		
		// With no weapon type above zero, all three weapon upgrades are hidden, and the weapon
		// recommendation is added to neither list, so its active state stays as it was.
		if (User.SelectedWeaponType > 0) {
			if (wRecommendation != null && User.SelectedWeaponType != (ePartType)wRecommendation.param) {
				weaponRecommendationComponent.Init(null, WeaponDatas.GetDatas((ePartType)wRecommendation.param));
				
				refreshedVals.Add(weaponRecommendationComponent.gameObject);
				
				highlightedVals.Add(upgrDamage.gameObject);
				highlightedVals.Add(upgrReload.gameObject);
				highlightedVals.Add(upgrAmmo.gameObject);
			}
			else {
				upgrDamage.Refresh();
				upgrReload.Refresh();
				upgrAmmo.Refresh();
				
				highlightedVals.Add(weaponRecommendationComponent.gameObject);
				
				refreshedVals.Add(upgrDamage.gameObject);
				refreshedVals.Add(upgrReload.gameObject);
				refreshedVals.Add(upgrAmmo.gameObject);
			}
		}
		else {
			highlightedVals.Add(upgrDamage.gameObject);
			highlightedVals.Add(upgrReload.gameObject);
			highlightedVals.Add(upgrAmmo.gameObject);
		}
		
		
		
			// && binds tighter than ||, so this is true when either recommendation mismatches the
			// player's choice or any upgrade widget reports its own recommendation.
			lbl_recommendation_warning.gameObject.SetActive(
				vRecommendation != null && User.SelectedVehicle != (eVehicle)vRecommendation.param ||
				wRecommendation != null && User.SelectedWeaponType != (ePartType)wRecommendation.param ||
				upgrFuel.HasRecommendation() ||
				upgrArmor.HasRecommendation() ||
				upgrDamage.HasRecommendation() ||
				upgrReload.HasRecommendation() ||
				upgrAmmo.HasRecommendation());
		}
		
		if (_gm != null)
		{
			// Challenge, endurance and turret levels never show the warning, whatever the checks
			// above decided.
			if (_gm.LevelMode == eLevelMode.challenge || _gm.LevelMode == eLevelMode.endurance || _gm.IsTurretMode)
			{
				lbl_recommendation_warning.gameObject.SetActive(false);
			}
		}
		
		// Positions are centred on the parent: x = ((1 - n) * 100 + i * 200) * aspectScale. For n
		// = 3 that gives -200, 0 and 200, and for n = 5 it gives -400 to 400, before scaling.
		float aspectScale = CGame.GetWidthAspectScale();
		
		float dist = 200;
		float last = refreshedVals.Count;
		
		for (int i=0; i<refreshedVals.Count; i++)
		{
			refreshedVals[i].SetActive(true);
			
			refreshedVals[i].transform.parent = upgradeParent;
			refreshedVals[i].transform.localPosition = new Vector3(
				((-last + 1) * (dist / 2) + (i * dist)) * aspectScale,
				0,
				-0.5f);
		}
		
		for (int i=0; i<highlightedVals.Count; i++)
		{
			highlightedVals[i].SetActive(false);
		}
		
		
		// A pending level-up closes this screen and loads the garage in the same order as OnBack,
		// but without waiting, and the lines below still run.
		if (MissionSystem.needToHandleLevelUp)
		{
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_StartGame>());
			CGame.Instance.DestroyGamelogic();
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
			CGame.SetLevel(eLevel.Garage);
		}
		
		SetLeftPanelVisible(true);
		
		currentInfoGUI.OnReactivate();
		
		// The badge is recomputed with the same condition as in Show, because an upgrade or
		// placement may have changed the count.
		btn_customization_badge.SetActive(User.GetAvailablePlacementCount(CGame.Instance.GetVehicle()) > 0 && !(User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] < GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID));
	}
	
	/// <summary>
	/// Clears the highlight on each upgrade widget that exists.
	/// </summary>
	public void ResetHighlights()
	{
		if (upgrFuel != null)
		{
			upgrFuel.UpdateHighight(false);
		}

		if (upgrArmor != null)
		{
			upgrArmor.UpdateHighight(false);
		}

		if (upgrDamage != null)
		{
			upgrDamage.UpdateHighight(false);
		}
		
		if (upgrReload != null)
		{
			upgrReload.UpdateHighight(false);
		}
		
		if (upgrAmmo != null)
		{
			upgrAmmo.UpdateHighight(false);
		}
	}

	/// <summary>
	/// Does nothing unless game logic, its game mode and that mode's requirements exist. Cooldown
	/// maps to the reload widget, and other requirement types are ignored.
	/// </summary>
	public void RefreshHighLight(RequirementType type)
	{
		if (GameLogic.Instance == null || GameLogic.Instance.gameMode == null || GameLogic.Instance.gameMode.requirements == null)
		{
			return;
		}

		switch (type)
		{
		case RequirementType.fuel:
			upgrFuel.UpdateHighight(true);
			break;
		case RequirementType.armor:
			upgrArmor.UpdateHighight(true);
			break;
		case RequirementType.damage:
			upgrDamage.UpdateHighight(true);
			break;
		case RequirementType.cooldown:
			upgrReload.UpdateHighight(true);
			break;
		case RequirementType.ammo:
			upgrAmmo.UpdateHighight(true);
			break;
		}
	}

	/// <summary>
	/// The screen is laid out first, then the vehicle, weapon data and HUD weapon progress are
	/// refreshed so the upgrade shows up in the scene. Turret levels also reload the turret arena
	/// data.
	/// </summary>
	public void RefreshAfterUpgrade()
	{
		Refresh();

		GameLogic.Instance.RefreshVehicle();
		GameLogic.Instance.vehicle.RefreshWeaponDatas();
		GameLogic.Instance.hud.ResetWeaponProgress();
		if (GameLogic.Instance.gameMode.IsTurretMode)
		{
			TurretArena.instance.SetTurretModeData(GameLogic.Instance.gameMode.turretModeData);
			TurretArena.instance.Init();
		}

		go_upgrade_help.SetActive(false);
	}
	
	
	/// <summary>
	/// Taps are routed only while inputEnabled; customization also needs the unlock level, using
	/// the inverse of the lock condition set in Show.
	/// </summary>
	protected override void Update ()
	{
		base.Update ();
		
		if (GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if (GUI_2D.Instance.tappedObject == btn_start)
			{
				GUI_2D.Instance.StartCoroutine(OnStart());
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			}
			else if (GUI_2D.Instance.tappedObject == btn_back)
			{
				GUI_2D.Instance.StartCoroutine(OnBack());
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			}
			else if (GUI_2D.Instance.tappedObject == btn_customization && User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] >= GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID)
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnCustomize());
			}
		}
	}
	
	/// <summary>
	/// The callbacks are detached before the base Hide, so an upgrade that completes later no
	/// longer calls RefreshAfterUpgrade on this screen.
	/// </summary>
	public override IEnumerator Hide ()
	{
		if (upgrFuel != null)
		{
			upgrFuel.OnUpgraded = null;
		}

		if (upgrArmor != null)
		{
			upgrArmor.OnUpgraded = null;
		}

		if (upgrReload != null)
		{
			upgrReload.OnUpgraded = null;
		}

		if (upgrDamage != null)
		{
			upgrDamage.OnUpgraded = null;
		}
		
		if (upgrAmmo != null)
		{
			upgrAmmo.OnUpgraded = null;
		}

		yield return GUI_2D.Instance.StartCoroutine(base.Hide());
	}
	
	public void SetLeftPanelVisible(bool v)
	{
		goPanelLeft.SetActive(v);
	}

	public void RefreshRanking()
	{
		if (currentInfoGUI != null)
		{
			currentInfoGUI.RefreshRanking();
		}
	}
	
	/// <summary>
	/// Stops without feedback while any upgrade timer is still counting, and waits for the
	/// connection check when one is needed.
	/// </summary>
	public IEnumerator OnStart()
	{
		if (inputEnabled)
		{
			if (User.completeTimerCount != 0)
			{
				yield break;
			}
			
			if (GUI_2D.Instance.NeedToCheckConnection())
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
			}
			
			//analytics
			GameMode gm = GameLogic.Instance.gameMode;
			
			// challenge logic
			if (gm.LevelMode == eLevelMode.challenge)
			{
				// Each challenge start spends one ticket and saves at once. Without a ticket, the
				// not-enough popup is awaited, the panel is refreshed, and the start is aborted.
				if (User.Params[RewardType.challengeTicket] > 0)
				{
					var challengeParams = new Dictionary<string, object>();
					challengeParams.Add("Vehicle", User.SelectedVehicle.ToString());
					challengeParams.Add("Level", User.ActualChallengeLevel);
					challengeParams.Add("Tier", ((int)User.LastSelectedTier).ToString());
					challengeParams.Add("UserLevel", User.LastSelectedLevelId.ToString());
					
					// Stays -1 when the current mode is not a GMChallenge.
					int challengeLevel = -1;
					if (GameLogic.Instance.gameMode is GMChallenge)
					{
						var challengeMode = (GMChallenge)GameLogic.Instance.gameMode;
						challengeLevel = challengeMode.ActualLevel;
					}
					challengeParams.Add("ChallengeLevel", challengeLevel);
					
					PluginManager.analytics.TrackEvent(eEvent.PlayChallenge, challengeParams, false);
					
					AchievementSystem.IncreaseValue(eAchievement.Challenge_Level1, 1f);
					AchievementSystem.IncreaseValue(eAchievement.Challenge_Level2, 1f);
					AchievementSystem.IncreaseValue(eAchievement.Challenge_Level3, 1f);
					
					User.Params[RewardType.challengeTicket]--;
					User.OnParamChanged();
					User.SaveData();
				}
				else
				{
					yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.challengeTicket, 1));
					
					currentInfoGUI.Refresh();
					
					yield break;
				}
			}
			else if (gm.LevelMode == eLevelMode.endurance)
			{
				if (User.Params[RewardType.enduranceTicket] > 0)
				{
					var enduranceParams = new Dictionary<string, object>();
					enduranceParams.Add("Vehicle", User.SelectedVehicle.ToString());
					enduranceParams.Add("Level", User.ActualEnduranceLevel);
					enduranceParams.Add("Tier", ((int)User.LastSelectedTier).ToString());
					enduranceParams.Add("UserLevel", User.LastSelectedLevelId.ToString());
					
					PluginManager.analytics.TrackEvent(eEvent.PlayEndurance, enduranceParams, false);
					
					AchievementSystem.IncreaseValue(eAchievement.Endurance_Level1, 1f);
					AchievementSystem.IncreaseValue(eAchievement.Endurance_Level2, 1f);
					AchievementSystem.IncreaseValue(eAchievement.Endurance_Level3, 1f);
					
					User.Params[RewardType.enduranceTicket]--;
					User.OnParamChanged();
					User.SaveData();
					
					// Stores the player's zero-based rank before the match (rank 1 becomes 0), or
					// -1 when there are no ranks or the player is not among them.
					GUI_Results_Endurance.myRankIdxBeforeMatch = -1;
					List<RankData> ranks = EnduranceManager.Instance.GetRanks(gm.levelID);
					if (ranks != null)
					{
						for (int i = 0; i < ranks.Count; i++)
						{
							if (ranks[i].isMe)
							{
								GUI_Results_Endurance.myRankIdxBeforeMatch = ranks[i].rank - 1;
								break;
							}
						}
					}
				}
				else
				{
					yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.enduranceTicket, 1));

					currentInfoGUI.Refresh();

					yield break;
				}
			}
			
			// The top bar is hidden before the mission starts, and the backgrounds are hidden only
			// after StartMission has finished.
			GUI_2D.Instance.HideTopBar();
			yield return GUI_2D.Instance.StartCoroutine(GameLogic.Instance.StartMission());
			
			GUI_2D.Instance.HideBackgrounds();
			
			// Outside turret mode, the controls tutorial is marked as current and shown three
			// seconds after the mission starts.
			if (!GameLogic.Instance.gameMode.IsTurretMode)
			{
				Util.CallWithDelay(3f, () =>
				                   {
						User.ActualTutorialId = MenuTutorial.eID.controls;
						MenuTutorial.Show(MenuTutorial.eID.controls);
				});
			}
		}		
	}
	
	/// <summary>
	/// The match is cancelled first, then the screen is closed and game logic destroyed before the
	/// loading screen appears and the garage level is set.
	/// </summary>
	public IEnumerator OnBack()
	{
		if (inputEnabled)
		{
			MissionSystem.OnMatchCanceled();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_StartGame>());
			CGame.Instance.DestroyGamelogic();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
			CGame.SetLevel(eLevel.Garage);
		}
	}
}
