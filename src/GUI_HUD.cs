/*
 * Runs the in-game heads-up display. Start reads the game mode, the equipped weapon and the user's
 * tutorial progress. From these it picks which panels, control layouts and one-time tutorials
 * apply, then pushes starting values through the same setters that game code calls during play.
 * Several setters throttle by Time.time and cache the last shown value, so labels are rewritten
 * only when the visible number changes. Update polls the pause tap, raycasts every touch against
 * the turret and weapon buttons, blinks the low fuel and armor warnings and animates the combo
 * label. Missions refresh every half second, and mission banners and extra-score popups are queued
 * through coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_HUD : MonoBehaviour
{
	[Header("Scores")]
	public GameObject go_score;
	public TextMesh lbl_score;
	public TextMesh lbl_distance;
	public GameObject go_combo;
	public TextMesh lbl_combo;
	public GameObject go_combo_reward;
	public TextMesh lbl_combo_reward;
	public Progressbar pb_combo_time;

	[Header("Avatar")]
	public GameObject go_avatar;
	public GUI_Avatar p_avatar_pic;
	GUI_Avatar avatar_pic;

	[Header("Fuel")]
	public GameObject go_fuel;
	public TextMesh lbl_fuel;
	public TextMesh lbl_low_fuel;
	public GameObject anim_fuel_pickup;
	public TextMesh lbl_fuel_pickup_value;

	[Header("Armor")]
	public GameObject go_armor;
	public TextMesh lbl_armor;
	public TextMesh lbl_low_armor;
	public GameObject anim_armor_pickup;
	public TextMesh lbl_armor_pickup_value;

	[Header("Pause")]
	public GameObject go_pause;
	public Transform btn_pause;
	
	[Header("Beast mode")]
	public GameObject go_beastmode;
	public GameObject go_beastmode_lock;
	public GameObject go_beastmode_active;
	public GameObject go_beastmode_passive;
	public MeshRenderer mesh_beastmode;
	public ParticleSystem ps_beastmode_active;
	public ParticleSystem ps_beastmode_collect;
	public GUI_RewardEffect pGUIRewardEffect;
	public GameObject go_beastModeActivated;
	public Animation anim_beastModeActivated;
	public ParticleSystem ps_beastmode_bigfill;
	
	[Header("Weapon")]
	public GameObject go_weapon;
	public Transform btn_weapon;
	public GameObject go_weapon_active;
	public GameObject go_weapon_passive;
	public MeshRenderer mesh_weapon;
	public ParticleSystem ps_weapon_push;
	public ParticleSystem ps_weapon_active;
	public TextMesh lbl_magazines;
	public GameObject[] ammos;

	[Header("Mission completed")]
	public GameObject go_mission_completed;
	public Animation anim_mission_completed;
	
	[Header("Extra score")]
	public GameObject go_extrascore;
	public TextMesh lbl_extrascore_title;
	public TextMesh lbl_extrascore_value;
	public TextMesh lbl_extrascore_score;
	public Animation anim_extrascore;
	
	[Header("Missions")]
	public GameObject go_missions;
	public GameObject[] goMissionParams;
	public TextMesh[] txt_missionTitles;
	public TextMesh[] txt_missionValues;
	public GameObject[] goMissionCompleted;
	public GameObject[] goMissionFailed;
	public Progressbar[] progressBars;
	bool _isHidedControlComponents = false;

	[Header("Control")]
	public GameObject go_controls;
	public GameObject go_control_touch_1;
	public GameObject go_control_touch_2;
	public GameObject go_control_touch_2_left;
	public GameObject go_control_touch_2_right;

	[Header("General")]
	public GameObject go_general;
	public GameObject go_end_of_fuel;
	public GameObject go_end_of_armor;
	public GameObject go_hide_during_gameover_general;
	
	[Header("Turret")]
	public GameObject go_turret;
	public MeshRenderer mesh_turret;
	public Transform btn_turret_fire;
	public Transform btn_turret_reload;
	public Animation anim_turret_reload;
	public TextMesh txt_turret_ammo;
	public GameObject go_killcount;
	public TextMesh lbl_killcount;
	public GameObject go_end_of_turret_completed;
	public GameObject go_end_of_turret_failed;
	
	[Header("Level")]
	public GameObject go_level;
	public GameObject go_hide_during_gameover_level;

	[Header("Challenge")]
	public GameObject go_challenge;
	public TextMesh lbl_challenge_parameter;
	public GameObject go_end_of_challenge_completed;
	public GameObject go_hide_during_gameover_challenge;

	[Header("Endurance")]
	public GameObject go_endurance;
	public TextMesh lbl_endurance_parameter;
	public GameObject go_end_of_endurance;
	public TextMesh lbl_end_of_endurance_title;
	public GameObject go_hide_during_gameover_endurance;
	
	public ZZSprite spr_enduranceScore;

	/// <summary>
	/// Each tutorial flag is set once in Start and cleared when its tutorial is shown or completed.
	/// This means each tutorial is requested at most once per Start.
	/// </summary>
	bool needWeaponTutorial = false;
	bool needBeastModeTutorial = false;
	bool needBeastModeTutorial2 = false;
	bool needComboTutorial = false;
	bool needTurretTutorial = false;

	GameMode _gm;
	int c = 0;
	/// <summary>
	/// -1 differs from any non-negative integer, so the first call that gets past the throttle
	/// always writes the label.
	/// </summary>
	int _lastScore = -1;
	/// <summary>
	/// Time.time of the last accepted SetScore call. Calls within 0.12 s of it are dropped, not
	/// deferred.
	/// </summary>
	float lastScoreTime = 0f;
	
	int _lastDistance = -1;
	float lastDistanceTime = 0f;

	int _lastChallengeParameter = -1;
	/// <summary>
	/// Despite its name, this holds a Time.time stamp. It is the throttle partner of
	/// _lastChallengeParameter.
	/// </summary>
	float lastChallengeParameter = 0f;

	/// <summary>
	/// Both endurance setters share this cached value and the timestamp below, so a call to either
	/// one throttles the other.
	/// </summary>
	int _lastEnduranceParameter = -1;
	float lastEnduranceParameter = 0f;

	float _lastFuel = -1f;
	float lastFuelTime = 0f;

	float _lastArmor = -1f;

	float _lastWeaponProgress = -1f;
	float lastWeaponTime = 0f;

	int _lastCombo = -1;
	float lastComboLoseTime = 0f;
	/// <summary>
	/// Combo reward held back while the reward label is shown. HideComboLose adds it to the score,
	/// or the next SetComboLose with addScore does.
	/// </summary>
	int scoreToAddAfterCombo = 0;

	/// <summary>
	/// These only store the wish; Update reads them every frame to blink or hide the warning
	/// labels.
	/// </summary>
	bool lowFuelVisible = false;
	bool lowArmorVisible = false;

	float _lastBeastmodeProgress = -1f;
	float lastBeastModeTime = 0f;

	/// <summary>
	/// Number of extra-score popups currently playing. ShowExtraScore waits while it is above zero,
	/// so popups appear one after another.
	/// </summary>
	int extrascore_stack = 0;

	float actualMissionCompletedTime = 0.0f;

	/// <summary>
	/// -1 means idle. Values 0 to 1 are the grow phase of the combo pop and 1 to 2 the shrink
	/// phase.
	/// </summary>
	float comboAnimT = -1f;

	/// <summary>
	/// Localized format string, filled by RefreshMissions with the kilometres left before a
	/// distance mission's window starts.
	/// </summary>
	string strInKM = string.Empty;

	/// <summary>
	/// Index in Input.touches of the touch that began on the fire button. Update stops firing when
	/// that index no longer lies over any collider.
	/// </summary>
	int fireFingerID = -1;
	// Use this for initialization
	public void Start ()
	{
		gameObject.SetActive (true);
		_isHidedControlComponents = false;
		
		Weapon wpn = GameLogic.Instance.vehicle.GetEquipedWeapon();
		// The weapon tutorial applies only in non-turret level mode, with an equipped weapon that
		// has magazines, and while its tutorial is not completed.
		needWeaponTutorial = !GameLogic.Instance.gameMode.IsTurretMode && GameLogic.Instance.gameMode.LevelMode == eLevelMode.level && wpn != null && wpn.magazines > 0 && !User.IsCompletedTutorial(MenuTutorial.eID.weaponHelp);
		// Both beast mode tutorials are suppressed while the weapon tutorial is pending, so the
		// two are never queued in the same run.
		needBeastModeTutorial = !needWeaponTutorial && !GameLogic.Instance.gameMode.IsTurretMode && GameLogic.Instance.gameMode.LevelMode == eLevelMode.level && GameLogic.Instance.vehicle.vehiclePhysics.IsBeastModeEnabled && !User.IsCompletedTutorial(MenuTutorial.eID.beastmodeHelp);
		needBeastModeTutorial2 = !needWeaponTutorial && !GameLogic.Instance.gameMode.IsTurretMode && GameLogic.Instance.gameMode.LevelMode == eLevelMode.level && GameLogic.Instance.vehicle.vehiclePhysics.IsBeastModeEnabled && !User.IsCompletedTutorial(MenuTutorial.eID.beastmodeHelp2);
		// The combo tutorial also needs the user's mission progress in the combo tutorial's tier
		// to have reached that tutorial's level.
		needComboTutorial = User.ActualMissionLevel[GameDatas.COMBO_TUTORIAL_LEVEL.tier] >= GameDatas.COMBO_TUTORIAL_LEVEL.levelID && !GameLogic.Instance.gameMode.IsTurretMode && GameLogic.Instance.gameMode.LevelMode == eLevelMode.level && !User.IsCompletedTutorial(MenuTutorial.eID.combo);
		needTurretTutorial = GameLogic.Instance.gameMode.IsTurretMode && GameLogic.Instance.gameMode.LevelMode == eLevelMode.level && !User.IsCompletedTutorial(MenuTutorial.eID.turretMode);

		// While the weapon tutorial is pending, SetWeaponVisible keeps the button hidden even when
		// asked to show it.
		if (needWeaponTutorial)
			SetWeaponVisible(false);
		// Only the ammo icon whose index equals the collection enum value stays active. For
		// example, a collection cast to 2 shows ammos[2] and hides the rest.
		eWeaponCollection col = (wpn != null && wpn.Datas != null) ? wpn.Datas.collection : eWeaponCollection.none;
		for(int i = 0; i < ammos.Length; i++)
		{
			if(ammos[i] != null)
			{
				ammos[i].SetActive(i == (int)col);
			}
		}
		
		// Exactly one of the level, challenge and endurance panels is active, chosen by LevelMode.
		go_level.SetActive(GameLogic.Instance.gameMode.LevelMode == eLevelMode.level);
		go_challenge.SetActive(GameLogic.Instance.gameMode.LevelMode == eLevelMode.challenge);
		go_endurance.SetActive(GameLogic.Instance.gameMode.LevelMode == eLevelMode.endurance);
		
		// The Distance mission is checked first, so frame 0 wins when both mission types exist.
		// With neither type, the sprite keeps its current frame.
		if(GameLogic.Instance.gameMode.GetMission(Mission.eType.Distance) != null)
		{
			spr_enduranceScore.SetFrame(0);
		}
		else if(GameLogic.Instance.gameMode.GetMission(Mission.eType.KillZombies) != null)
		{
			spr_enduranceScore.SetFrame(1);
		}
		
		InitControls();
		
		SetScore(0f);
		
		SetDistance(0f);
		
		SetChallengeParameter(0f);
		
		SetEnduranceParameterDistance(0f);
		
		// SetFuel and SetArmor are coroutines and do nothing unless started. Armor starts at 0 out
		// of 1.
		StartCoroutine(SetFuel(1f, 1f));
		anim_fuel_pickup.SetActive(false);
		StartCoroutine(SetArmor(0f, 1f));
		anim_armor_pickup.SetActive(false);
				
		SetCombo(0);
		
		// Forced so the throttle cannot drop it. Progress 1 with a weapon shows the ready state.
		SetWeaponProgress(wpn != null ? 1 : 0, false, wpn != null ? wpn.magazines : 0, true);
		
		SetBeastModeProgress(0f, false);
		
		// force stores the flag even if it already equals the passed value.
		SetLowFuelVisible(false, true);
		SetLowArmorVisible(false, true);
		
		go_mission_completed.gameObject.SetActive(false);
		go_extrascore.SetActive(false);
		
		go_end_of_fuel.SetActive(false);
		go_end_of_armor.SetActive(false);
		go_end_of_endurance.SetActive(false);
		go_end_of_challenge_completed.SetActive(false);
		go_end_of_turret_completed.SetActive(false);
		go_end_of_turret_failed.SetActive(false);
		// The missions panel shows only in level mode and only when no NoMoreMissions mission
		// exists. HideEndOfGameComponents repeats this test.
		go_missions.SetActive(GameLogic.Instance.gameMode.LevelMode == eLevelMode.level && !MissionSystem.HasMissionType(Mission.eType.NoMoreMissions, -1f, -1f));
		lbl_end_of_endurance_title.SetText(""+GameLogic.Instance.gameMode.FailedText, eFont.Font1, true, true);
		
		go_fuel.SetActive(GameLogic.Instance.gameMode.FuelEnabled);
		
		// The avatar is built from the prefab, placed under go_avatar slightly in front (z -0.2)
		// and scaled to 95 percent.
		avatar_pic = (GUI_Avatar)Instantiate(p_avatar_pic);
		avatar_pic.transform.parent = go_avatar.transform;
		avatar_pic.transform.localPosition = new Vector3(0.0f, 0.0f,-0.2f);
		avatar_pic.transform.localScale = new Vector3(0.95f, 0.95f, 1.0f);
		avatar_pic.Init(User.SelectedAvatar);
		
		// All three mission slots are hidden, then one is enabled per mission of the last selected
		// level. Mission indices address these arrays directly.
		goMissionParams[0].SetActive(false);
		goMissionParams[1].SetActive(false);
		goMissionParams[2].SetActive(false);
		GameMode gm = MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId);
		if(gm != null && gm.missions != null)
		{
			for(int i = 0; i < gm.missions.Count; i++)
			{
				goMissionParams[i].gameObject.SetActive(true);
				txt_missionTitles[i].SetText(gm.missions[i].ToStringShortName(), eFont.Font1, true, true);
			}
		}
		
		SetAvatarPosition();
		strInKM = Localization.Localize("HUD_distance_start");
		RefreshMissions();
		// First refresh now, then every 0.5 s starting after one second.
		InvokeRepeating("RefreshMissions", 1.0f, 0.5f);
	}
	
	private void RefreshMissions()
	{
		// Invoked repeatedly, so it may run when no GameLogic instance exists.
		if(GameLogic.Instance == null)
			return;
		GameMode gm = GameLogic.Instance.gameMode;
		if(gm.missions != null)
		{
			for(int i = 0; i < gm.missions.Count; i++)
			{
				bool failed = gm.IsMissionFailed(i);
				// Once the level was completed before, no mission shows as failed and every slot
				// shows the completed mark.
				if(gm.IsCompletedBefore())
					failed = false;
				
				// Finished, failed or previously completed missions show only their marker. Their
				// title, value and bar are hidden.
				if(gm.IsMissionFinished(i) || failed || gm.IsCompletedBefore())
				{
					goMissionCompleted[i].SetActive(!failed);
					goMissionFailed[i].SetActive(failed);
					txt_missionTitles[i].gameObject.SetActive(false);
					txt_missionValues[i].gameObject.SetActive(false);
					progressBars[i].gameObject.SetActive(false);
				}
				else
				{
					goMissionCompleted[i].SetActive(false);
					goMissionFailed[i].SetActive(false);
					txt_missionTitles[i].gameObject.SetActive(true);
					txt_missionValues[i].gameObject.SetActive(true);
					
					// A distance-window mission not yet started shows the kilometres remaining.
					// For example, minDistance 3000 and distance 1200 pass 1.8 to the format.
					if(gm.missions[i].maxDistance > 0.0f && gm.missions[i].minDistance > MissionSystem.ingameParams.distance)
					{
						txt_missionValues[i].SetText(string.Format(strInKM, Util.FormatFloat((gm.missions[i].minDistance - MissionSystem.ingameParams.distance) / 1000.0f)), eFont.Font1, true, true);
					}
					else
					{
						txt_missionValues[i].SetText(MissionSystem.ToStringParamProgress(i), eFont.Font1, true, true);
					}
					// The bar appears only after the distance passes minDistance; missions without
					// a window never show it.
					if(gm.missions[i].maxDistance > 0.0f)
						progressBars[i].gameObject.SetActive(MissionSystem.ingameParams.distance > gm.missions[i].minDistance);
					
					if(gm.missions[i].maxDistance <= 0.0f)
					{
						progressBars[i].gameObject.SetActive(false);
						continue;
					}
					// The bar drains from 1 to 0 across the window. For example, min 1000, max
					// 3000 and distance 1500 give 1 - 0.25 = 0.75.
					progressBars[i].SetProgress(1.0f - Mathf.Clamp01((MissionSystem.ingameParams.distance - gm.missions[i].minDistance) / (gm.missions[i].maxDistance - gm.missions[i].minDistance)));
				}
			}
		}
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		if(GUI_2D.Instance.tappedDownObject == btn_pause)
		{
			OnPause();
		}
		
		for(int i = 0; i < Input.touchCount; i++)
		{
			// Each touch is converted to a GUI camera world point and cast with a zero direction,
			// which returns the 2D collider under that point, if any.
			RaycastHit2D ray = Physics2D.Raycast(GUI_2D.Instance.GUICamera.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);
			if(ray.transform == null)
			{
				// A firing touch that slides off every collider stops the weapons, just as lifting
				// it over the button does.
				if(i == fireFingerID)
					GUI_2D.Instance.StartCoroutine(OnTurretRelease());
			}
			// Reload and fire react only on TouchPhase.Began, so a held finger does not retrigger
			// them each frame.
			if(ray.transform == btn_turret_reload && Input.touches[i].phase == TouchPhase.Began)
			{
				GUI_2D.Instance.StartCoroutine(OnReloadTurret());
			}
			if(ray.transform == btn_turret_fire && Input.touches[i].phase == TouchPhase.Began)
			{
				// Input coroutines run on GUI_2D.Instance, so deactivating this HUD does not stop
				// them.
				GUI_2D.Instance.StartCoroutine(OnTurretFire());
				fireFingerID = i;
			}
			if(ray.transform == btn_turret_fire)
			{
				if(Input.touches[i].phase == TouchPhase.Canceled
					|| Input.touches[i].phase == TouchPhase.Ended)
				{
					GUI_2D.Instance.StartCoroutine(OnTurretRelease());
				}
			}
			if(ray.transform == btn_weapon && Input.touches[i].phase == TouchPhase.Began)
			{
				GUI_2D.Instance.StartCoroutine(OnWeapon());
			}
			
		}
		
		if(lowFuelVisible)
		{
			// sin(15t) is positive for half of each 2π/15 ≈ 0.42 s cycle, which makes the label
			// blink.
			lbl_low_fuel.gameObject.SetActive(Mathf.Sin(Time.time * 15f) > 0f);
		}
		else
		{
			lbl_low_fuel.gameObject.SetActive(false);
		}
		if(lowArmorVisible)
		{
			lbl_low_armor.gameObject.SetActive(Mathf.Sin(Time.time * 15f) > 0f);
		}
		else
		{
			lbl_low_armor.gameObject.SetActive(false);
		}
		
		if(comboAnimT >= 0.0f)
		{
			if(comboAnimT < 1.0f)
			{
				// Grow phase: t rises at 5 per second for 0.2 s, and scale goes from 1 to 1 +
				// asin(1) * 0.3 ≈ 1.47.
				comboAnimT += Time.deltaTime * 5.0f;
				float offset = 1.0f + Mathf.Asin(Mathf.Clamp(comboAnimT, -1.0f, 1.0f)) * 0.3f;
				lbl_combo.transform.localScale = new Vector3(offset, offset, offset);
			}
			else if(comboAnimT < 2.0f)
			{
				// Shrink phase: t rises at 10 per second for 0.1 s, and acos of (t - 1) brings the
				// scale from ≈1.47 back toward 1.
				comboAnimT += Time.deltaTime * 10.0f;
				float offset = 1.0f + Mathf.Acos(Mathf.Clamp(comboAnimT - 1.0f, -1.0f, 1.0f)) * 0.3f;
				lbl_combo.transform.localScale = new Vector3(offset, offset, offset);
			}
			else
			{
				comboAnimT = -1.0f;
			}
		}
		
		if(Input.GetKeyUp(KeyCode.C))
		{
			SetBeastModeProgress(1.0f, false, true);
		}

		// The turret tutorial waits until 0.5 s of play have passed and no other tutorial is
		// active.
		if(GameLogic.Instance.ElapsedTime() >= 0.5f && needTurretTutorial && User.ActualTutorialId == MenuTutorial.eID.none)
		{
			User.ActualTutorialId = MenuTutorial.eID.turretMode;
			MenuTutorial.Show(MenuTutorial.eID.turretMode);
			needTurretTutorial = false;
		}
	}
	
	public void InitLevel(GameMode gm)
	{
		_gm = gm;
	}
	
	public void InitControls()
	{
		// Both touch layouts are hidden first, then the chosen one is enabled. Tilt enables
		// neither.
		go_control_touch_1.SetActive(false);
		go_control_touch_2.SetActive(false);
		
		Debug.Log("User.Control = " + User.Control);
		Vector3 p = Vector3.zero;
		switch(User.Control)
		{
		case eControl.tilt:
			p = go_weapon.transform.localPosition;
			p.x = CGame.GetScreenWidth() / 4f;
			go_weapon.transform.localPosition = p;
			break;
		case eControl.touch:
			go_control_touch_1.SetActive(true);
			p = go_weapon.transform.localPosition;
			p.x = CGame.GetScreenWidth() / 4f;
			go_weapon.transform.localPosition = p;
			break;
		case eControl.touch2:
			go_control_touch_2.SetActive(true);
			// The two touch2 pads sit at viewport points (0.07, 0.1) and (0.25, 0.1) with z
			// zeroed, so both are near the bottom left.
			p = GUI_2D.Instance.GUICamera.ViewportToWorldPoint(new Vector3(0.07f, 0.1f, 1.0f));
			p.z = 0.0f;
			go_control_touch_2_left.transform.localPosition = p;
			p = GUI_2D.Instance.GUICamera.ViewportToWorldPoint(new Vector3(0.25f, 0.1f, 1.0f));
			p.z = 0.0f;
			go_control_touch_2_right.transform.localPosition = p;
			
			go_weapon.transform.localPosition = new Vector3(CGame.GetScreenWidth() / 3f, -260.0f, -1.0f);
			break;
		}
	}
	
	public void SetControlsVisible(bool visible)
	{
		go_controls.SetActive(visible);
	}
	
	public void SetScore(float score)
	{
		// Dropped calls are not replayed, so the label can lag until the next call after the 0.12
		// s window.
		if(Time.time - lastScoreTime < 0.12f)
			return;
		lastScoreTime = Time.time;
		
		// Compared after truncation, so 10.9 and 10.2 both show 10 and do not cause a rewrite.
		if(_lastScore != (int)score)
		{
			_lastScore = (int)score;
			lbl_score.SetText(""+Util.FormatCash(_lastScore), eFont.Font1, true, true);
		}
	}
	
	public void SetDistance(float distance)
	{
		if(Time.time - lastDistanceTime < 0.15f)
			return;
		lastDistanceTime = Time.time;
		
		if(_lastDistance != (int)distance)
		{
			_lastDistance = (int)distance;
			lbl_distance.SetText(Util.FormatDistance(_lastDistance), eFont.Font1, true, true);
			
			// Tutorials are checked only when the whole distance changes, from 20 on. The weapon
			// tutorial takes precedence over the beast mode tutorial, and both need no active
			// tutorial and the game in progress.
			if(_lastDistance >= 20)
			{
				if(needWeaponTutorial && User.ActualTutorialId == MenuTutorial.eID.none && GameLogic.Instance.State == GameLogic.eState.inprogress)
				{
					User.ActualTutorialId = MenuTutorial.eID.weaponHelp;
					MenuTutorial.Show(MenuTutorial.eID.weaponHelp);
					needWeaponTutorial = false;
				}
				else if(needBeastModeTutorial && User.ActualTutorialId == MenuTutorial.eID.none && GameLogic.Instance.State == GameLogic.eState.inprogress)
				{
					User.ActualTutorialId = MenuTutorial.eID.beastmodeHelp;
					MenuTutorial.Show(MenuTutorial.eID.beastmodeHelp);
					needBeastModeTutorial = false;
				}
			}
		}
	}
	
	public void SetChallengeParameter(float actual)
	{
		if(Time.time - lastChallengeParameter < 0.15f)
			return;
		lastChallengeParameter = Time.time;
		
		if(_lastChallengeParameter != (int)actual)
		{
			_lastChallengeParameter = (int)actual;
			lbl_challenge_parameter.SetText(Util.FormatDistance(_lastChallengeParameter) + " km", eFont.Font1, true, true);
		}
	}
	
	public void SetEnduranceParameterDistance(float actual)
	{
		if(Time.time - lastEnduranceParameter < 0.15f)
			return;
		lastEnduranceParameter = Time.time;
		
		if(_lastEnduranceParameter != (int)actual)
		{
			_lastEnduranceParameter = (int)actual;
			lbl_endurance_parameter.SetText(Util.FormatDistance(_lastEnduranceParameter) + " km", eFont.Font1, true, true);
		}
	}
	
	public void SetEnduranceParameterKills(float actual)
	{
		if(Time.time - lastEnduranceParameter < 0.15f)
			return;
		lastEnduranceParameter = Time.time;
		
		if(_lastEnduranceParameter != (int)actual)
		{
			_lastEnduranceParameter = (int)actual;
			// Unlike the distance variant, this shows the raw float, not the truncated value.
			lbl_endurance_parameter.SetText(actual+"", eFont.Font1, true, true);
		}
	}
	public void SetKillcount(int count)
	{
		lbl_killcount.SetText(count+"", eFont.Font1, true, true);
	}

	public IEnumerator SetFuel(float fuel, float maxFuel)
	{
		if(Time.time - lastFuelTime < 0.1f)
			yield break;
		lastFuelTime = Time.time;
		
		if(_lastFuel != fuel)
		{
			// Gains after the first 5 s play the pickup animation, and the label waits until it
			// finishes. The rounded gain is shown, so 3.2 to 8.0 shows "+5".
			if(_lastFuel < fuel && GameLogic.Instance.ElapsedTime() > 5f)
			{
				int add = Mathf.RoundToInt(fuel - _lastFuel);
				// Cached before yielding, so calls made during the animation see no change and do
				// not start a second one.
				_lastFuel = fuel;
				yield return StartCoroutine(PlayFuelPickupAnim(add));
			}
			_lastFuel = fuel;
			
			// The fuel label shows one decimal place.
			lbl_fuel.SetText(fuel.ToString("F1"), eFont.Font1, true, true);
		}
	}

	public IEnumerator SetArmor(float armor, float maxArmor)
	{
		// No throttle here, unlike SetFuel.
		if(_lastArmor != armor)
		{
			if(_lastArmor < armor && GameLogic.Instance.ElapsedTime() > 5f)
			{
				// The gain is truncated, so 2.5 to 3.4 gives 0 and no animation plays.
				int add = (int)(armor - _lastArmor);
				_lastArmor = armor;
				if(add != 0)
					yield return StartCoroutine(PlayArmorPickupAnim(add));
			}
			
			_lastArmor = armor;
			lbl_armor.SetText(Util.FormatFloat(_lastArmor), eFont.Font1, true, true);
			// The damage level is the armor fraction. At zero armor the avatar keeps its last
			// damage level.
			if(avatar_pic != null && armor > 0.0f)
			{
				avatar_pic.SetDamageLevel(armor / maxArmor);
			}
		}
	}
	
	IEnumerator PlayArmorPickupAnim(int armor)
	{
		// The pickup object stays active for exactly its clip's length.
		anim_armor_pickup.SetActive(true);
		lbl_armor_pickup_value.SetText("+" + armor, eFont.Font1, true, true);
		anim_armor_pickup.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(anim_armor_pickup.GetComponent<Animation>().clip.length);
		anim_armor_pickup.SetActive(false);
	}
	
	IEnumerator PlayFuelPickupAnim(int fuel)
	{
		anim_fuel_pickup.SetActive(true);
		lbl_fuel_pickup_value.SetText("+" + fuel, eFont.Font1, true, true);
		anim_fuel_pickup.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(anim_fuel_pickup.GetComponent<Animation>().clip.length);
		anim_fuel_pickup.SetActive(false);
	}
	
	public void ResetWeaponProgress()
	{
		// -1 matches no real progress, so the next SetWeaponProgress rewrites the mesh, buttons
		// and magazine label.
		_lastWeaponProgress = -1f;
	}
	
	public void SetWeaponProgress(float weaponProgress, bool isShooting, int magazines, bool force = false)
	{
		// The throttle never drops a forced call or one with full progress, so the ready state
		// always reaches the HUD.
		if(Time.time - lastWeaponTime < 0.07f && !force && weaponProgress < 1f)
			return;
		lastWeaponTime = Time.time;
		
		if(weaponProgress < 1f || magazines <= 0)
		{
			ps_weapon_push.Stop(true);
		}
		// The push particles play only at full progress with magazines, and only when
		// User.LastSelectedLevelId is 4.
		if(weaponProgress == 1f && magazines > 0 && User.LastSelectedLevelId == 4)
		{
			ps_weapon_push.Play(true);
		}
		if(!isShooting)
		{
			ps_weapon_active.Stop(true);
		}
		if(isShooting)
		{
			ps_weapon_active.Play(true);
		}
		
		if(_lastWeaponProgress != weaponProgress)
		{
			// The shader alpha is 1 minus progress, so 0.3 progress gives 0.7. The magazine label
			// is updated only inside this branch.
			mesh_weapon.material.SetFloat("_Alpha", 1f-weaponProgress);
			go_weapon_active.gameObject.SetActive(weaponProgress == 1f && magazines > 0);
			go_weapon_passive.gameObject.SetActive(weaponProgress < 1f || !(magazines > 0));
			_lastWeaponProgress = weaponProgress;
			
			lbl_magazines.SetText(""+magazines, eFont.Font1, true, true);
		}
	}

	public void SetTurretProgress(float progress)
	{
		mesh_turret.material.SetFloat("_Alpha", 1f-progress);
	}
	
	public void SetTurretAmmo(int numAmmo)
	{
		txt_turret_ammo.SetText(numAmmo+"", eFont.Font1, true, true);
	}
	
	public void SetTurretVisible(bool visible)
	{
		go_turret.SetActive(visible);
	}
	
	public void SetWeaponVisible(bool visible)
	{
		// Stays hidden while the weapon tutorial is pending, whatever is passed.
		go_weapon.gameObject.SetActive(visible && !needWeaponTutorial);
	}
	
	public void SetCombo(int combo)
	{
		if(_lastCombo != combo)
		{
			_lastCombo = combo;
			lbl_combo.SetText("x"+combo, eFont.Font1, true, true);
			// Font size grows from 50 at combo 0 to 65 at combo 100 and above, because Lerp
			// clamps. For example, combo 40 gives 56.
			lbl_combo.fontSize = (int)Mathf.Lerp(50f, 65f, combo / 100f);
			
			// Visibility is left alone for 2 s after a combo loss, so the reward label is not
			// overlapped. A lastComboLoseTime of 0 means no loss yet.
			if(lastComboLoseTime == 0f || Time.time - lastComboLoseTime > 2f)
				go_combo.SetActive(combo > 0);
			// Restarts the pop animation that Update runs.
			comboAnimT = 0.0f;
			
			if(combo >= 2 && needComboTutorial && User.ActualTutorialId == MenuTutorial.eID.none && GameLogic.Instance.State == GameLogic.eState.inprogress)
			{
				User.ActualTutorialId = MenuTutorial.eID.combo;
				MenuTutorial.Show(MenuTutorial.eID.combo);
				needComboTutorial = false;
			}
		}
	}
	
	public void SetComboProgress(float pr)
	{
		pb_combo_time.SetProgress(Mathf.Clamp01(pr));
	}
	
	public void SetComboLose(int combo, int score, bool addScore)
	{
		// A zero reward is ignored entirely: nothing is hidden, held or scheduled.
		if(score == 0)
			return;
		go_combo.SetActive(false);
		go_combo_reward.SetActive(true);
		lbl_combo_reward.SetText("+"+Util.FormatCash(score), eFont.Font1, true, true);
		
		lastComboLoseTime = Time.time;
		
		if(addScore)
		{
			// With addScore, a reward still pending from an earlier loss is added at once, and the
			// new one is held until HideComboLose.
			if(scoreToAddAfterCombo > 0)
			{
				GameLogic.Instance.AddScore(scoreToAddAfterCombo);
			}
			scoreToAddAfterCombo = score;
		}
		else
		{
			scoreToAddAfterCombo = 0;
			// Without addScore, nothing is held, and the score label shows the reward value
			// directly.
			lbl_score.SetText(Util.FormatCash(score), eFont.Font1, true, true);
		}
		
		// Each call schedules its own HideComboLose, two seconds later.
		Invoke("HideComboLose", 2f);
	}
	
	void HideComboLose()
	{
		go_combo_reward.SetActive(false);
		int combo = _lastCombo;
		// Zeroing the cache makes SetCombo see a change, so it rewrites the label and visibility
		// for the current combo.
		_lastCombo = 0;
		SetCombo(combo);
		
		// Adds the held reward, which may be zero if a later call cleared it.
		GameLogic.Instance.AddScore(scoreToAddAfterCombo);
		scoreToAddAfterCombo = 0;
	}
	
	public void SetLowFuelVisible(bool visible, bool force = false)
	{
		if(visible != lowFuelVisible || force)
		{
			lowFuelVisible = visible;
		}
	}
	
	public void SetLowArmorVisible(bool visible, bool force = false)
	{
		if(visible != lowArmorVisible || force)
		{
			lowArmorVisible = visible;
		}
	}
	
	public void PlayBeastModeAddEffect(float beastModeProgress, Vector3 pos)
	{
	}
	
	public void SetBeastModeProgress(float beastModeProgress, bool isInBeastmode, bool force = false)
	{
		if(Time.time - lastBeastModeTime < 0.07f && !force && beastModeProgress < 1f)
			return;
		lastBeastModeTime = Time.time;
		
		if(!isInBeastmode)
		{
			ps_beastmode_active.Stop(true);
		}
		if(isInBeastmode)
		{
			ps_beastmode_active.Play(true);
		}
			
		if(_lastBeastmodeProgress != beastModeProgress)
		{
			// Beast progress runs from 0 to 100. The alpha is 1 - p/100, so 25 gives 0.75, and the
			// active object shows only at exactly 100.
			mesh_beastmode.material.SetFloat("_Alpha", 1f-beastModeProgress/100f);
			go_beastmode_active.gameObject.SetActive(beastModeProgress == 100f);
			go_beastmode_passive.gameObject.SetActive(beastModeProgress < 100f);
			// Any increase plays the fill particles, including the first call from the -1 starting
			// value.
			if(beastModeProgress - _lastBeastmodeProgress > 0f)
			{
				ps_beastmode_bigfill.Play(true);
			}
			_lastBeastmodeProgress = beastModeProgress;
			
			
			// The second beast mode tutorial fires the first time progress reaches 100 during
			// play, without checking for another active tutorial.
			if(_lastBeastmodeProgress >= 100f && needBeastModeTutorial2 && GameLogic.Instance.State == GameLogic.eState.inprogress)
			{
				needBeastModeTutorial2 = false;
				User.ActualTutorialId = MenuTutorial.eID.beastmodeHelp2;
				MenuTutorial.Show(MenuTutorial.eID.beastmodeHelp2);
			}
		}
	}
	
	public void SetBeastModeVisible(bool visible)
	{
		go_beastmode.SetActive (visible);
	}
	
	public void EnableBeastMode(bool enable)
	{
		// The lock overlay is shown when beast mode is disabled.
		go_beastmode_lock.SetActive (!enable);
	}
	
	public IEnumerator ShowBeastModeActivated()
	{
		go_beastModeActivated.SetActive(true);
		anim_beastModeActivated.Play();
		yield return new WaitForSeconds(anim_beastModeActivated.clip.length);
		go_beastModeActivated.SetActive(false);
	}
	
	public void HideControlComponents()
	{
		if(!_isHidedControlComponents)
		{
			_isHidedControlComponents = true;
		}
	}
	
	public void SetPauseButtonVisible(bool visible)
	{
		btn_pause.gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// Queue of completed mission texts. Its head is the banner currently playing.
	/// </summary>
	List<string> completedMissions = new List<string>();
	
	public void AddCompletedMission(string desc)
	{
		completedMissions.Add(desc);
		// Only the first entry starts the banner. Later entries wait until ShowMissionCompleted
		// chains to them.
		if(completedMissions.Count == 1)
		{
			GUI_2D.Instance.StartCoroutine(ShowMissionCompleted(desc));
		}
	}
	
	public IEnumerator ShowExtraScore(string title, int value, int score)
	{
		while(extrascore_stack > 0)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		extrascore_stack++;
		go_extrascore.SetActive(true);
		lbl_extrascore_title.transform.localScale = Vector3.one;
		lbl_extrascore_title.SetText(title, eFont.Font1, true, true);
		// The multiplier text appears only for positive values.
		lbl_extrascore_value.SetText((value > 0) ? "x"+value : string.Empty, eFont.Font1, false, true);
		lbl_extrascore_score.SetText(Util.FormatCash(score), eFont.Font1, false, true);
		
		anim_extrascore.Play();
		yield return new WaitForSeconds(anim_extrascore.clip.length);
		
		go_extrascore.SetActive(false);
		extrascore_stack--;
	}
	
	IEnumerator ShowMissionCompleted(string desc)
	{
		actualMissionCompletedTime = 0.0f;
		go_mission_completed.gameObject.SetActive(true);
		anim_mission_completed.Play();
		float length = anim_mission_completed.clip.length;
		
		yield return new WaitForSeconds(length);
		
		go_mission_completed.gameObject.SetActive(false);
		// Remove takes the first matching entry, so a text added twice shows twice.
		if(completedMissions.Contains(desc))
		{
			completedMissions.Remove(desc);
		}
		
		// A destroyed HUD compares equal to null in Unity, which ends the chain. The banners run
		// on GUI_2D.Instance, which outlives this object.
		if(completedMissions.Count > 0 && this != null)
		{
			GUI_2D.Instance.StartCoroutine(ShowMissionCompleted(completedMissions[0]));
		}
	}

	public void HideEndOfGameComponents(bool b, int x=-1)
	{
		// b hides the groups shown during play. x selects one end panel: 0 fuel, 1 armor, 2
		// endurance, 3 challenge, 5 turret failed. The default of -1 hides them all.
		go_hide_during_gameover_general.SetActive(!b);
		go_hide_during_gameover_level.SetActive(!b);
		go_hide_during_gameover_endurance.SetActive(!b);
		go_hide_during_gameover_challenge.SetActive(!b);
		go_missions.SetActive(!b && GameLogic.Instance.gameMode.LevelMode == eLevelMode.level && !MissionSystem.HasMissionType(Mission.eType.NoMoreMissions, -1f, -1f));

		go_end_of_fuel.SetActive(x==0);
		go_end_of_armor.SetActive(x==1);
		go_end_of_endurance.SetActive(x==2);
		go_end_of_challenge_completed.SetActive(x==3);
		go_end_of_turret_failed.SetActive(x==5);
	}
	
	bool avatarPositionShifted = false;
	void SetAvatarPosition()
	{
		// The shift is relative, so it is applied only once; later calls, including each Resume,
		// leave the avatar and pause button where they are.
		if(!avatarPositionShifted && GameLogic.Instance.gameMode.LevelMode != eLevelMode.level)
		{
			avatarPositionShifted = true;
			Vector3 p = go_avatar.transform.position;
			// Avatar and pause button move up by 100 world units in challenge and endurance modes.
			p.y += 100.0f;
			go_avatar.transform.position = p;
			
			p = go_pause.transform.position;
			p.y += 100.0f;
			go_pause.transform.position = p;
		}
	}
	public void Resume()
	{
		gameObject.SetActive(true);
		SetAvatarPosition();
	}
	
	public void OnPause()
	{
		// Pausing is ignored while an in-game tutorial is open.
		if(GUI_2D.Instance.Get<GUI_TutorialIngame>() != null)
			return;
		GameLogic.Instance.ChangeState(GameLogic.eState.paused);
	}

	public IEnumerator OnBeastMode(bool forceMode = false)
	{
		// && binds tighter than ||, so beast mode is allowed when no tutorial is open, or when the
		// open tutorial is beastmodeHelp2.
		bool enableMode = GUI_2D.Instance.Get<GUI_TutorialIngame>() != null && User.ActualTutorialId == MenuTutorial.eID.beastmodeHelp2 || GUI_2D.Instance.Get<GUI_TutorialIngame>() == null;

		if (enableMode)
		{
			// It starts only at full progress unless forced. Starting it also marks the second
			// beast mode tutorial completed.
			if(_lastBeastmodeProgress >= 100f || forceMode)
			{
				GameLogic.Instance.vehicle.vehiclePhysics.StartBeastMode(true);
				
				needBeastModeTutorial2 = false;
				MenuTutorial.Complete(MenuTutorial.eID.beastmodeHelp2);
				GameLogic.Instance.vehicle.vehiclePhysics.SetBestmodeTutorial(false);
			}
		}
		yield break;
	}
	
	public IEnumerator OnWeapon()
	{
		// Nothing is reported or fired unless the vehicle reports it can shoot.
		if(!GameLogic.Instance.vehicle.IsWeaponEnabledToShoot())
		{
			yield break;
		}
		
		// Shooting is allowed when no tutorial is open, or when the open tutorial is the weapon
		// tutorial.
		bool enableShooting = GUI_2D.Instance.Get<GUI_TutorialIngame>() != null && User.ActualTutorialId == MenuTutorial.eID.weaponHelp || GUI_2D.Instance.Get<GUI_TutorialIngame>() == null;
		
		if (enableShooting)
		{
			// The weapon use is reported to the mission system before firing.
			MissionSystem.OnEvent(Mission.eType.DontUseWeapon, -1f, true, false);
			
			if(GUI_2D.Instance.Get<GUI_TutorialIngame>() != null && User.ActualTutorialId == MenuTutorial.eID.weaponHelp)
			{
				// During the weapon tutorial, firing waits until the tutorial's OnOk coroutine has
				// finished.
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.Get<GUI_TutorialIngame>().OnOk());
			}
			
			GameLogic.Instance.vehicle.FireWeapons();
			GameLogic.Instance.usedWeaponThisRound = true;
			
			needWeaponTutorial = false;
			MenuTutorial.Complete(MenuTutorial.eID.weaponHelp);
		}
	}
	
	private IEnumerator OnTurretFire()
	{
		// Unlike OnWeapon, turret fire checks neither tutorials nor whether the weapon can shoot.
		MissionSystem.OnEvent(Mission.eType.DontUseWeapon, -1f, true, false);
		GameLogic.Instance.vehicle.FireWeapons();
		GameLogic.Instance.usedWeaponThisRound = true;
		
		yield break;
	}

	private IEnumerator OnTurretRelease()
	{
		GameLogic.Instance.vehicle.StopWeapons();
		yield break;
	}
	
	private IEnumerator OnReloadTurret()
	{
		GameLogic.Instance.vehicle.ReloadWeapons();
		yield break;
	}
	
	public void StartReloadingAnim()
	{
		anim_turret_reload.Play();
	}
	
	public void StopReloadingAnim()
	{
		anim_turret_reload.Stop();
		// Stopping also hides the reload animation's first child, which Play does not show again.
		anim_turret_reload.transform.GetChild(0).gameObject.SetActive(false);
	}
}
