using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hub of levels and mission progress. It builds every story level from the level balance
/// table and the challenge, endurance and explore modes defined below, once per program run, and
/// keeps the state of the running match. Progress lives in the GameMode objects themselves.
/// </summary>
public static class MissionSystem
{
	public class IngameParams
	{
		public float distance;
		public bool inBeastMode;
	}

	public static List<GameMode> MissionLevels;
	static Dictionary<int, GameMode> levels;

	public static IngameParams ingameParams = new IngameParams();
	public static bool needToHandleLevelUp = false;
	public static int levelBeforeMatch;
	// The level of the running match, until it is finished or canceled.
	static GameMode matchLevel;

	/// <summary>
	/// The modes are built first, so that each story level finds the mode it unlocks
	/// (GameMode.RefreshNewFeature calls GetRequiredLevel while the list is still being built).
	/// </summary>
	static MissionSystem()
	{
		MissionLevels = new List<GameMode>();
		levels = new Dictionary<int, GameMode>();

		Add(Challenge(10001, 6, Mission.eType.NoEvent, 0, 1500f, 2500f, 4000f));
		Add(Challenge(10002, 12, Mission.eType.DontLoseArmor, 1, 1000f, 2000f, 3000f));
		Add(Challenge(10003, 18, Mission.eType.DontUseWeapon, 1, 1500f, 3000f, 4500f));
		Add(Challenge(10004, 24, Mission.eType.KillZombies, 50, 2000f, 3000f, 4000f));
		Add(Challenge(10005, 30, Mission.eType.DontHitZombie, 1, 1000f, 2000f, 3000f));
		Add(Challenge(10006, 36, Mission.eType.KillAllZombies, 1, 1000f, 1500f, 2000f));

		Add(Endurance(20001, 10, Mission.eType.Distance, Mission.eType.Die_OutOfFuel, "KM"));
		Add(Endurance(20002, 20, Mission.eType.KillZombies, Mission.eType.Die_OutOfFuel, "KILLS"));
		Add(Endurance(20003, 28, Mission.eType.Distance, Mission.eType.LoseArmor, "KM"));
		Add(Endurance(20004, 34, Mission.eType.KillZombies, Mission.eType.LoseArmor, "KILLS"));

		Add(new GMExplore(eTier.gm_explore, 30001, eTier.tier1, 8, "EXPLORE_30001_name", "EXPLORE_30001_desc", 1, 3600f, 70f, new Vector2(0f, 0f)));
		Add(new GMExplore(eTier.gm_explore, 30002, eTier.tier1, 16, "EXPLORE_30002_name", "EXPLORE_30002_desc", 2, 4f * 3600f, 60f, new Vector2(0.5f, 0f)));
		Add(new GMExplore(eTier.gm_explore, 30003, eTier.tier2, 8, "EXPLORE_30003_name", "EXPLORE_30003_desc", 3, 8f * 3600f, 50f, new Vector2(0f, 0.5f)));

		// The n-th row of a tier in the balance table is level n of that tier.
		foreach (string[] row in Level.balanceStrings)
		{
			eTier tier = row.Length == 38 ? (eTier)Util.Int_TryParse(row[0]) : eTier.none;
			if (tier == eTier.none || tier >= eTier.gm_endurance || !Level.levelIDs.ContainsKey(tier))
				continue;
			Level level = new Level(tier, ++Level.levelIDs[tier]);
			if (level.IsTurretMode)
				level.turretModeData = TurretModeData.GetDataForLevel(level.levelID);
			Add(level);
		}
	}

	static void Add(GameMode gm)
	{
		MissionLevels.Add(gm);
		levels[(int)gm.tier * 100000 + gm.levelID] = gm;
	}

	/// <summary>
	/// A challenge of one task per distance: reach the distance in one run, keeping to the rule
	/// mission on the way (NoEvent for none). A rule to keep (don't..., kill all) holds for the
	/// whole run, as a window ending at the distance fails it on the frame the distance is reached;
	/// a count to reach (kill 50) must be done by the distance.
	/// </summary>
	static GMChallenge Challenge(int id, int reqLevel, Mission.eType rule, float ruleParam, params float[] distances)
	{
		List<GMChallenge.Task> tasks = new List<GMChallenge.Task>();
		for (int i = 0; i < distances.Length; i++)
		{
			List<Mission> missions = new List<Mission> { new Mission(Mission.eType.Distance, distances[i], 0, 0, true) };
			if (rule != Mission.eType.NoEvent)
				missions.Add(new Mission(rule, ruleParam, 0, rule == Mission.eType.KillZombies ? distances[i] : 0, true));
			LevelUpReward reward = new LevelUpReward { { RewardType.coin, 1000 * (i + 1) }, { RewardType.gold, 5 * (i + 1) } };
			tasks.Add(new GMChallenge.Task(missions.ToArray(), distances[i], "CHALLENGE_" + id + "_task", Util.FormatFloat(distances[i] / 1000f), "CHALLENGE_" + id + "_special", reward));
		}
		return new GMChallenge(eTier.gm_challenge, id, eTier.tier1, reqLevel, "CHALLENGE_" + id + "_name", "CHALLENGE_" + id + "_desc", 0, ePartType.none, tasks, 0.1f * (id - 10000));
	}

	/// <summary>
	/// An endurance run scores its first mission, which never completes, and ends on failedEvent.
	/// League rewards go by position: first, second, third.
	/// </summary>
	static GMEndurance Endurance(int id, int reqLevel, Mission.eType score, Mission.eType failedEvent, string metric)
	{
		GMEndurance gm = new GMEndurance(eTier.gm_endurance, id, eTier.tier1, reqLevel, "ENDURANCE_" + id + "_name", "ENDURANCE_" + id + "_task", "ENDURANCE_" + id + "_gameover", "ENDURANCE_" + id + "_failed",
			new List<Mission> { new Mission(score, float.MaxValue, 0, 0, true) }, failedEvent, 0.1f * (id - 20000));
		gm.Metric = metric;
		gm.isRecordMarkerEnabled = true;
		gm.coinRewards = new Dictionary<int, List<int>>();
		gm.goldRewards = new Dictionary<int, List<int>>();
		for (int league = (int)eLeagueID.bronze; league <= (int)eLeagueID.diamond; league++)
		{
			gm.coinRewards.Add(league, new List<int> { 3000 * league, 2000 * league, 1000 * league });
			gm.goldRewards.Add(league, new List<int> { 15 * league, 10 * league, 5 * league });
		}
		return gm;
	}

	/// <summary>
	/// Null when there is no such level. Story levels go by tier and their number in the tier, the
	/// modes by their own tier and id.
	/// </summary>
	public static GameMode GetLevel(eTier tier, int levelID)
	{
		GameMode gm;
		levels.TryGetValue((int)tier * 100000 + levelID, out gm);
		return gm;
	}

	/// <summary>
	/// The mode unlocked by finishing level levelID of tier, or null.
	/// </summary>
	public static GameMode GetRequiredLevel(eTier tier, int levelID)
	{
		foreach (GameMode gm in MissionLevels)
		{
			if (gm.LevelMode != eLevelMode.level && gm.RequiredTier == tier && gm.RequiredLevel == levelID)
				return gm;
		}
		return null;
	}

	/// <summary>
	/// The mode of that kind that unlocks first, unlocked or not.
	/// </summary>
	public static GameMode GetFirstUnlockedGameMode(eLevelMode mode)
	{
		GameMode first = null;
		foreach (GameMode gm in MissionLevels)
		{
			if (gm.LevelMode == mode && (first == null || gm.RequiredTier < first.RequiredTier || (gm.RequiredTier == first.RequiredTier && gm.RequiredLevel < first.RequiredLevel)))
				first = gm;
		}
		return first;
	}

	/// <summary>
	/// The explore level whose mystery box can give rt, or 0.
	/// </summary>
	public static int GetExploreLevelByReward(RewardType rt)
	{
		foreach (GameMode gm in MissionLevels)
		{
			GMExplore explore = gm as GMExplore;
			GameDatas.MysteryBox_Data data = explore != null ? GameDatas.GetMysteryBoxData(explore.RewardMysteryID) : null;
			if (data == null)
				continue;
			foreach (var chance in data.ChanceToWin)
			{
				if (chance.reward == rt)
					return explore.levelID;
			}
		}
		return 0;
	}

	/// <summary>
	/// The endurance modes whose league went up since the player last saw it.
	/// </summary>
	public static List<GMEndurance> GetEnduranceLevelUpGameModes()
	{
		List<GMEndurance> list = new List<GMEndurance>();
		foreach (GameMode gm in MissionLevels)
		{
			GMEndurance endurance = gm as GMEndurance;
			if (endurance != null && EnduranceManager.Instance.GetLeagueID(endurance.levelID) > User.GetLastLeagueID(endurance.levelID))
				list.Add(endurance);
		}
		return list;
	}

	/// <summary>
	/// The level being played, or the selected one outside a match.
	/// </summary>
	static GameMode CurrentLevel()
	{
		if (GameLogic.Instance != null && GameLogic.Instance.gameMode != null)
			return GameLogic.Instance.gameMode;
		return GetLevel(User.LastSelectedTier, User.LastSelectedLevelId);
	}

	/// <summary>
	/// Whether the current level has a mission of type t whose window meets the distances from..to
	/// (-1 for no bound).
	/// </summary>
	public static bool HasMissionType(Mission.eType t, float from = -1f, float to = -1f)
	{
		GameMode gm = CurrentLevel();
		if (gm == null || gm.missions == null)
			return false;
		foreach (Mission m in gm.missions)
		{
			if (m.type == t && (from < 0 || m.maxDistance <= 0 || from <= m.maxDistance) && (to < 0 || to >= m.minDistance))
				return true;
		}
		return false;
	}

	/// <summary>
	/// The HUD's progress text of mission idx, e.g. "3/10".
	/// </summary>
	public static string ToStringParamProgress(int idx)
	{
		GameMode gm = CurrentLevel();
		return (int)Mathf.Min(gm.missionParams[idx], gm.missions[idx].paramReach) + "/" + Util.FormatFloat(gm.missions[idx].paramReach);
	}

	public static void SetIngameParams(IngameParams p)
	{
		ingameParams = p;
	}

	/// <summary>
	/// One-match missions start again from 0, and the progress is kept for a cancel.
	/// </summary>
	public static void StartMatch()
	{
		matchLevel = GetLevel(User.LastSelectedTier, User.LastSelectedLevelId);
		if (matchLevel != null && matchLevel.missions != null)
		{
			for (int i = 0; i < matchLevel.missions.Count; i++)
			{
				if (matchLevel.missions[i].isOneMatch && !matchLevel.IsMissionFinished(i))
					matchLevel.missionParams[i] = 0;
			}
		}
		OnResetLastMatchData();
	}

	public static void OnResetLastMatchData()
	{
		ingameParams = new IngameParams();
		levelBeforeMatch = User.ActualMissionLevel[User.LastSelectedTier];
		GameMode gm = GetLevel(User.LastSelectedTier, User.LastSelectedLevelId);
		if (gm != null)
		{
			for (int i = 0; i < gm.missionParams.Length; i++)
			{
				gm.missionParamsBeforeMatch[i] = gm.missionParams[i];
				gm.checkedNegativeMissions[i] = false;
			}
		}
	}

	/// <summary>
	/// Leaving a match before its end drops the progress made in it.
	/// </summary>
	public static void OnMatchCanceled()
	{
		if (matchLevel != null)
		{
			for (int i = 0; i < matchLevel.missionParams.Length; i++)
			{
				matchLevel.missionParams[i] = matchLevel.missionParamsBeforeMatch[i];
			}
			matchLevel = null;
		}
	}

	/// <summary>
	/// When every mission of the player's current story level is done, the player moves on to the
	/// next level. It is called after matches, after a skip and on every scene load, so it does
	/// nothing more once the level is done.
	/// </summary>
	public static void OnMatchFinished()
	{
		matchLevel = null;
		eTier tier = User.LastSelectedTier;
		GameMode gm = GetLevel(tier, User.ActualMissionLevel[tier]);
		if (gm == null || gm.LevelMode != eLevelMode.level || gm.missions == null || gm.missions.Count == 0)
			return;
		for (int i = 0; i < gm.missions.Count; i++)
		{
			if (!gm.IsMissionFinished(i))
				return;
		}
		User.ActualMissionLevel[tier]++;
		needToHandleLevelUp = true;
		CGame.needToSaveUserData = true;
	}

	/// <summary>
	/// Completes mission idx of the player's current level for its skip price in gold; false when
	/// the gold is short.
	/// </summary>
	public static bool SkipMission(int idx)
	{
		GameMode gm = GetLevel(User.LastSelectedTier, User.ActualMissionLevel[User.LastSelectedTier]);
		if (gm == null || !User.SkipMission(gm.skipPrice))
			return false;
		gm.missionParams[idx] = gm.missions[idx].paramReach;
		return true;
	}

	/// <summary>
	/// Updates each unfinished mission of this type on the current level. Progress counts inside
	/// the mission's window; with checkDistanceReach ("don't ... until" missions) only once the
	/// window is over. A negative param inside the window marks the mission as failed.
	/// </summary>
	public static void OnEvent(Mission.eType type, float param = 1f, bool isAddition = true, bool checkDistanceReach = false)
	{
		GameMode gm = CurrentLevel();
		if (gm == null)
			return;
		if (gm.missions != null && !gm.IsCompletedBefore())
		{
			for (int i = 0; i < gm.missions.Count; i++)
			{
				Mission m = gm.missions[i];
				if (m.type != type || gm.IsMissionFinished(i) || gm.checkedNegativeMissions[i] || !m.IsStarted())
					continue;
				bool isOver = m.maxDistance > 0 && ingameParams.distance > m.maxDistance;
				if (param < 0)
				{
					if (!isOver)
						gm.checkedNegativeMissions[i] = true;
					continue;
				}
				if (checkDistanceReach ? !m.IsEnded() : isOver)
					continue;
				gm.missionParams[i] = isAddition ? gm.missionParams[i] + param : param;
				if (gm.IsMissionFinished(i) && GameLogic.Instance != null && GameLogic.Instance.hud != null)
					GameLogic.Instance.hud.AddCompletedMission(m.ToString());
			}
		}
		gm.OnEvent(type, param, isAddition);
	}
}
