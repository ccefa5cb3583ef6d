using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map of the garage scene (Resources "GUI_Map", made by GUI_2D.ReloadGUIMap and shown by
/// GUI_2D.ShowMap under the GUI_Map2 menu layer). It lays out one node per level of the shown
/// mode: every story level, or the challenge, endurance or explore levels. Tapping a node selects
/// the level and slides in its info panel, whose start button starts it. Back from a match, the
/// map plays what the match brought: the level-up and unlock popups, a completed challenge, and
/// the endurance league rewards and promotions.
/// </summary>
public class GUI_Map : MonoBehaviour
{
	/// <summary>
	/// True while the map plays the level-up and its unlocks; the top bar and the offers wait.
	/// </summary>
	public static bool isGMChangeInProgress = false;
	/// <summary>
	/// Unlocks the player asked to see (GUI_Unlock_New_Content), in two parallel lists. The map
	/// moves to the game modes and tiers among them after the level-up.
	/// </summary>
	public static List<RewardType> newFeatureTypes = new List<RewardType>();
	public static List<int> newFeatureValues = new List<int>();

	[Header("Game modes")]
	public Transform btn_missions;
	public Transform btn_endurances;
	public Transform btn_challenges;
	public Transform btn_explores;
	public GameObject go_explores_badge;

	[Header("Levels")]
	public Transform tr_levels;
	public float levelDistance = 160f;

	[Header("Info panels")]
	public GUI_Map_InfoPanel_Mission guiMissionInfo;
	public GUI_Map_InfoPanel_Challenge guiChallengeInfo;
	public GUI_Map_InfoPanel_Endurance guiEnduranceInfo;
	public GUI_Map_InfoPanel_Explore guiExploreInfo;
	[System.NonSerialized]
	public GUI_Map_InfoPanel_Base currentInfoGUI;

	[Header("Daily reward box")]
	public Transform btn_daily_reward_box;
	public TextMesh lbl_daily_reward_box_time;

	/// <summary>
	/// True while a press drags the map sideways (and in the frame of its release).
	/// </summary>
	[System.NonSerialized]
	public bool IsScrollLingMap = false;

	// The unlocks the level-up popup is followed by, one popup each, in this order.
	static readonly RewardType[] unlockTypes = { RewardType.vehicle, RewardType.weapon, RewardType.gameMode_challenge, RewardType.gameMode_endurance, RewardType.gameMode_explore, RewardType.tier, RewardType.forge };

	List<GUI_MapButton> mapButtons = new List<GUI_MapButton>();
	eLevelMode shownMode = eLevelMode.level;
	Vector3 lastDragPos;
	float dragDistance;
	// The tutorials are checked once each time the map opens.
	bool tutorialsChecked;

	void Awake()
	{
		// A level-up cut short by a scene change starts again on the new map.
		isGMChangeInProgress = false;
		// No level is selected yet, so no panel shows.
		guiMissionInfo.gameObject.SetActive(false);
		guiChallengeInfo.gameObject.SetActive(false);
		guiEnduranceInfo.gameObject.SetActive(false);
		guiExploreInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Selects the player's last selected level again, keeping the panel shown or hidden. Besides
	/// the engine's first call, a login and the popups that send the player to a level call it.
	/// </summary>
	public void Start()
	{
		ReInit(currentInfoGUI != null && currentInfoGUI.IsDisplayed());
	}

	/// <summary>
	/// Called each time the map is shown: fullMap when it is the screen, otherwise it is only the
	/// background of another menu and shows no panel.
	/// </summary>
	public void ReInit(bool fullMap)
	{
		tutorialsChecked = false;
		if (mapButtons.Count == 0)
			InitMissions();
		GameMode gm = GetLastSelectedLevel();
		SetSelectedMission(gm.tier, gm.levelID, fullMap);
		if (!fullMap && currentInfoGUI != null)
			GUI_2D.Instance.StartCoroutine(currentInfoGUI.DisplayOn(false));
		Refresh();
		if (fullMap)
			MenuTutorial.CheckMapShowedTutorials();
	}

	/// <summary>
	/// Makes one node per level of MissionSystem.MissionLevels, again after a login or new level
	/// data.
	/// </summary>
	public void InitMissions()
	{
		foreach (GUI_MapButton mb in mapButtons)
			Destroy(mb.gameObject);
		mapButtons.Clear();

		GUI_MapButton prefab = Resources.Load<GUI_MapButton>("GUI_MapButton");
		foreach (GameMode gm in MissionSystem.MissionLevels)
		{
			GUI_MapButton mb = Instantiate(prefab);
			mb.transform.parent = tr_levels;
			mb.Set(gm);
			mapButtons.Add(mb);
		}
		RefreshBadges();
	}

	public void Refresh()
	{
		RefreshGameModeButtons();
		RefreshBadges();
		RefreshDailyRewardBox();
		if (currentInfoGUI != null && currentInfoGUI.GameMode != null)
			currentInfoGUI.Refresh();
	}

	/// <summary>
	/// A mode's button shows once its first level is unlocked.
	/// </summary>
	public void RefreshGameModeButtons()
	{
		btn_challenges.gameObject.SetActive(IsModeUnlocked(eLevelMode.challenge));
		btn_endurances.gameObject.SetActive(IsModeUnlocked(eLevelMode.endurance));
		btn_explores.gameObject.SetActive(IsModeUnlocked(eLevelMode.explore));
	}

	/// <summary>
	/// Lays out the shown mode's nodes in a row and refreshes their state and badges.
	/// </summary>
	public void RefreshBadges()
	{
		go_explores_badge.SetActive(User.GetCompletedExplores() > 0);

		int idx = 0;
		foreach (GUI_MapButton mb in mapButtons)
		{
			bool isShown = mb.gameMode.LevelMode == shownMode;
			mb.gameObject.SetActive(isShown);
			if (!isShown)
				continue;
			mb.transform.localPosition = new Vector3(idx++ * levelDistance, 0, 0);
			mb.Refresh(mb.gameMode.tier == User.LastSelectedTier && mb.gameMode.levelID == User.LastSelectedLevelId);
		}
	}

	public void RefreshDailyRewardBox()
	{
		TimerSaveData tsd = User.GetTimerSaveData(eTimerType.daily_reward_box);
		btn_daily_reward_box.gameObject.SetActive(tsd != null);
		if (tsd != null)
			lbl_daily_reward_box_time.SetText(Util.GetFormattedTime3((int)Mathf.Max(0, (float)tsd.GetRechargeCountdown())));
	}

	public void RefreshRanking()
	{
		if (currentInfoGUI != null)
			currentInfoGUI.RefreshRanking();
	}

	/// <summary>
	/// Selects a level: the player's last selected level and that of its mode. The map shows its
	/// mode with the node in the middle and, with showInfo, slides in its panel.
	/// </summary>
	public void SetSelectedMission(eTier tier, int levelID, bool showInfo)
	{
		GameMode gm = MissionSystem.GetLevel(tier, levelID);
		if (gm == null)
			return;

		User.LastSelectedTier = tier;
		User.LastSelectedLevelId = levelID;
		switch (gm.LevelMode)
		{
		case eLevelMode.level:
			User.LastSelectedMissionTier = tier;
			break;
		case eLevelMode.challenge:
			User.ActualChallengeLevel = levelID;
			break;
		case eLevelMode.endurance:
			User.ActualEnduranceLevel = levelID;
			break;
		case eLevelMode.explore:
			User.ActualExploreLevel = levelID;
			break;
		}
		CGame.needToSaveUserData = true;

		shownMode = gm.LevelMode;
		RefreshBadges();
		GUI_MapButton selected = GetMapMissionGUI(tier, levelID);
		if (selected != null)
			tr_levels.localPosition = new Vector3(-selected.transform.localPosition.x, tr_levels.localPosition.y, tr_levels.localPosition.z);

		GUI_Map_InfoPanel_Base info = guiMissionInfo;
		if (gm.LevelMode == eLevelMode.challenge)
			info = guiChallengeInfo;
		else if (gm.LevelMode == eLevelMode.endurance)
			info = guiEnduranceInfo;
		else if (gm.LevelMode == eLevelMode.explore)
			info = guiExploreInfo;

		if (currentInfoGUI != null && currentInfoGUI != info)
			GUI_2D.Instance.StartCoroutine(currentInfoGUI.DisplayOn(false));
		currentInfoGUI = info;
		currentInfoGUI.Refresh(gm);
		if (showInfo)
			GUI_2D.Instance.StartCoroutine(currentInfoGUI.DisplayOn(true));
	}

	public GUI_MapButton GetMapMissionGUI(eTier tier, int levelID)
	{
		foreach (GUI_MapButton mb in mapButtons)
		{
			if (mb.gameMode.tier == tier && mb.gameMode.levelID == levelID)
				return mb;
		}
		return null;
	}

	public Transform GetActualStartButton()
	{
		return currentInfoGUI != null ? currentInfoGUI.btnStart : guiMissionInfo.btnStart;
	}

	/// <summary>
	/// A story level is open up to the player's current level of its tier, once the tier is open;
	/// a mode level once it is unlocked.
	/// </summary>
	public static bool IsSelectable(GameMode gm)
	{
		return gm.IsUnlocked() && (gm.LevelMode != eLevelMode.level || gm.levelID <= User.ActualMissionLevel[gm.tier]);
	}

	static bool IsModeUnlocked(eLevelMode mode)
	{
		GameMode gm = MissionSystem.GetFirstUnlockedGameMode(mode);
		return gm != null && gm.IsUnlocked();
	}

	/// <summary>
	/// The player's last selected level. The popups that send the player to an explore trip set
	/// only User.LastSelectedLevelId; mode level ids differ across the modes, so the id alone
	/// finds it. Otherwise it is the current level of the last story tier.
	/// </summary>
	GameMode GetLastSelectedLevel()
	{
		GameMode gm = MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId);
		if (gm == null)
		{
			foreach (GameMode m in MissionSystem.MissionLevels)
			{
				if (m.LevelMode != eLevelMode.level && m.levelID == User.LastSelectedLevelId)
					gm = m;
			}
		}
		if (gm == null || !IsSelectable(gm))
			gm = MissionSystem.GetLevel(User.LastSelectedMissionTier, User.ActualMissionLevel[User.LastSelectedMissionTier]);
		return gm;
	}

	void Update()
	{
		if (GUI_2D.Instance.Get<GUI_Map2>() == null)
			return;

		// What the last match brought, once the map is the screen with no popup or tutorial highlight over it.
		if (!isGMChangeInProgress && !GUI_2D.Instance.HasPopup() && GUI_2D.Instance.Get<GUI_MenuHighlight>() == null)
		{
			if (MissionSystem.needToHandleLevelUp)
				GUI_2D.Instance.StartCoroutine(OnLevelUp());
			else if (!tutorialsChecked)
			{
				// A new player's welcome, and the tutorials due now, as after a level-up.
				tutorialsChecked = true;
				MenuTutorial.CheckTutorialsAfterLevelUp();
			}
			else if (!DailyBonus.isActualBonusClaimed)
				GUI_2D.Instance.Show<GUI_DailyBonus>();
			else
				CheckChallengeCompleted();
		}

		// The back key on the map, the screen under all the others, offers to quit.
		if (Input.GetKeyDown(KeyCode.Escape) && !GUI_2D.Instance.HasPopup() && (int)User.ActualTutorialId == 0)
			GUI_2D.Instance.Show<GUI_QuitPopup>();

		RefreshDailyRewardBox();
		UpdateScroll();

		Transform tapped = GUI_2D.Instance.tappedObject;
		if (tapped == null || IsScrollLingMap || isGMChangeInProgress || MissionSystem.needToHandleLevelUp)
			return;

		if (tapped == btn_missions)
		{
			OnModeButton(eLevelMode.level, User.LastSelectedMissionTier, User.ActualMissionLevel[User.LastSelectedMissionTier]);
			MenuTutorial.Complete(MenuTutorial.eID.showGameModeExplore);
		}
		else if (tapped == btn_challenges)
		{
			OnModeButton(eLevelMode.challenge, eTier.gm_challenge, User.ActualChallengeLevel);
			MenuTutorial.Complete(MenuTutorial.eID.showGameModeChallenge);
		}
		else if (tapped == btn_endurances)
		{
			OnModeButton(eLevelMode.endurance, eTier.gm_endurance, User.ActualEnduranceLevel);
			MenuTutorial.Complete(MenuTutorial.eID.showGameModeEndurance);
		}
		else if (tapped == btn_explores)
		{
			OnModeButton(eLevelMode.explore, eTier.gm_explore, User.ActualExploreLevel);
			MenuTutorial.Show(MenuTutorial.eID.showGameModeExplore, 1);
		}
		else if (tapped == btn_daily_reward_box)
		{
			OnDailyRewardBox();
		}
		else
		{
			foreach (GUI_MapButton mb in mapButtons)
			{
				// The second hit counts too, so a tap on a node's child selects the node.
				if ((tapped == mb.transform || GUI_2D.Instance.tappedObject2 == mb.transform) && mb.gameObject.activeSelf && IsSelectable(mb.gameMode))
				{
					SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
					SetSelectedMission(mb.gameMode.tier, mb.gameMode.levelID, true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// A press that moves more than 10 pixels drags the nodes sideways, within the row.
	/// </summary>
	void UpdateScroll()
	{
		if (Input.GetMouseButtonDown(0))
		{
			lastDragPos = Input.mousePosition;
			dragDistance = 0;
		}
		if (Input.GetMouseButton(0))
		{
			float dx = Input.mousePosition.x - lastDragPos.x;
			lastDragPos = Input.mousePosition;
			dragDistance += Mathf.Abs(dx);
			IsScrollLingMap = dragDistance > 10;
			if (IsScrollLingMap)
			{
				int count = mapButtons.FindAll(mb => mb.gameObject.activeSelf).Count;
				Vector3 pos = tr_levels.localPosition;
				// Pixels to GUI units: the GUI is 768 units high.
				pos.x = Mathf.Clamp(pos.x + dx * CGame.GetScreenHeight() / Screen.height, -(count - 1) * levelDistance, 0);
				tr_levels.localPosition = pos;
			}
		}
		else if (!Input.GetMouseButtonUp(0))
		{
			IsScrollLingMap = false;
		}
	}

	/// <summary>
	/// Shows a mode at its last chosen level: the current level of the last story tier, or the
	/// last chosen (else the first) level of the mode.
	/// </summary>
	void OnModeButton(eLevelMode mode, eTier tier, int lastLevelID)
	{
		GameMode gm = MissionSystem.GetLevel(tier, lastLevelID);
		if (gm == null)
			gm = MissionSystem.GetFirstUnlockedGameMode(mode);
		if (gm == null || !IsSelectable(gm))
			return;

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		SetSelectedMission(gm.tier, gm.levelID, true);
	}

	void OnDailyRewardBox()
	{
		TimerSaveData tsd = User.GetTimerSaveData(eTimerType.daily_reward_box);
		if (tsd == null || User.completeTimerCount != 0)
			return;

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (tsd.GetRechargeCountdown() <= 0)
			GUI_2D.Instance.StartCoroutine(User.CompleteTimer(tsd));
		else
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(tsd, true));
	}

	/// <summary>
	/// The level-up popup with the finished level's reward, one popup per thing it unlocks, then
	/// the map moves to the new level and to the unlocked modes and tiers the player asked to see.
	/// </summary>
	IEnumerator OnLevelUp()
	{
		isGMChangeInProgress = true;

		eTier tier = User.LastSelectedTier;
		int level = User.ActualMissionLevel[tier];
		LevelUpReward reward = MissionSystem.GetLevel(tier, level - 1).GetReward();
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_LevelUp>(reward));
		foreach (RewardType rt in unlockTypes)
		{
			if (reward.ContainsKey(rt))
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Unlock_New_Content>(rt, reward[rt]));
		}

		MissionSystem.needToHandleLevelUp = false;
		SetSelectedMission(tier, level, true);
		while (newFeatureTypes.Count > 0)
		{
			RewardType type = newFeatureTypes[0];
			int value = newFeatureValues[0];
			newFeatureTypes.RemoveAt(0);
			newFeatureValues.RemoveAt(0);
			// Vehicles, weapons and the forge have their own screens; the map shows modes and tiers.
			if (type == RewardType.gameMode_challenge)
				SetSelectedMission(eTier.gm_challenge, value, true);
			else if (type == RewardType.gameMode_endurance)
				SetSelectedMission(eTier.gm_endurance, value, true);
			else if (type == RewardType.gameMode_explore)
				SetSelectedMission(eTier.gm_explore, value, true);
			else if (type == RewardType.tier)
				SetSelectedMission((eTier)value, User.ActualMissionLevel[(eTier)value], true);
		}

		isGMChangeInProgress = false;
		Refresh();
		MenuTutorial.CheckTutorialsAfterLevelUp();
	}

	/// <summary>
	/// A challenge level finished in the last match is announced once, back on the map, and the
	/// completed task's reward is paid and shown.
	/// </summary>
	void CheckChallengeCompleted()
	{
		GMChallenge challenge = MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId) as GMChallenge;
		if (challenge != null && challenge.IsJustCompleted)
		{
			challenge.IsJustCompleted = false;
			LevelUpReward reward = challenge.GetRewardAtLevel(challenge.ActualLevel - 1);
			User.AddReward(reward, true);
			GUI_2D.Instance.StartCoroutine(ShowChallengeCompleted(challenge, reward));
		}
	}

	IEnumerator ShowChallengeCompleted(GMChallenge challenge, LevelUpReward reward)
	{
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_ChallengeCompleted>(challenge));
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(reward));
	}

	/// <summary>
	/// Once the map is the screen with nothing else to play: the league rewards the server sent at
	/// login (granted here, one popup per reward), then a promotion popup for each endurance level
	/// whose league went up since the player last saw it.
	/// </summary>
	public IEnumerator CheckEnduranceLevelUp(List<GMEndurance> gameModes)
	{
		while (GUI_2D.Instance.Get<GUI_Map2>() == null || GUI_2D.Instance.HasPopup() || isGMChangeInProgress || MissionSystem.needToHandleLevelUp)
			yield return 0;

		while (User.EnduranceRewards.Count > 0)
		{
			EnduranceReward er = User.EnduranceRewards[0];
			User.EnduranceRewards.RemoveAt(0);
			if (er.rewards == null)
				continue;
			User.AddReward(er.rewards, true);
			CGame.needToSaveUserData = true;
			foreach (KeyValuePair<RewardType, int> kvp in er.rewards)
			{
				if (kvp.Value > 0)
					yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_GetReward_Endurance>(er, kvp.Key, kvp.Value));
			}
		}

		foreach (GMEndurance gm in gameModes)
		{
			eLeagueID league = EnduranceManager.Instance.GetLeagueID(gm.levelID);
			// Checked again: each ranking answer starts this, and an earlier run may have shown it.
			if (league <= User.GetLastLeagueID(gm.levelID))
				continue;
			User.SetLastLeagueID(gm.levelID, league);
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Endurance_LevelUp>(gm.levelID, league));
		}
		RefreshRanking();
	}
}
