/*
 * Base for every level mode. It holds the level's identity, tier and unlock requirement, its
 * missions with progress arrays, the reward, and flags such as turret, night and inverse control.
 * Subclasses fill missions and reward in their constructors and override the virtual hooks
 * (OnStart, OnEvent, OnDistanceTaken, OnZombieKilled, OnEndGame) called during a run. Mission
 * progress lives in missionParams, indexed in step with missions, and checkedNegativeMissions
 * feeds the failure test. RefreshNewFeature works out which feature a level introduces, and
 * BestScore keeps a per-level score in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMode
{
	public int levelID;

	public eTier tier = eTier.tier1;
	public float zombieHP;
	public int scoreMultiplier;

	public eTier RequiredTier;
    public int RequiredLevel;
	public int skipPrice = 1;
	protected string name = string.Empty;
	public List<Mission> missions;
	protected string description = string.Empty;
	protected string failedText = string.Empty;

	public List<Road.eID> FixRoadList;
	public bool FuelEnabled = true;
	public MissionVehicle MissionVehicle;
	protected LevelUpReward _reward;
    public List<MissionRequirement> requirements;
	public bool IsLayZombieEnabled = true;
	public bool IsBeastModeEnabled = true;
	public eNewFeatureOnLevel newFeature;
	public bool IsInverseControl = false;
    /// <summary>
    /// The three progress arrays are sized for three missions and share the missions index.
    /// </summary>
    public float[] missionParamsBeforeMatch = new float[3];
	public float[] missionParams = new float[3];
	public bool[] checkedNegativeMissions = new bool[3];
	public eLevelMode LevelMode;
    public bool IsTurretMode;
	public bool IsNight;
	public TurretModeData turretModeData;


	public GameMode(eTier tier, int levelID, int scoreMul, LevelUpReward reward, List<Mission> missions, List<Road.eID> fixRoadList = null, MissionVehicle vehicle = null, List<MissionRequirement> requirements = null, bool isTurretMode=false, bool isNight=false)
	{
		this.tier = tier;
		this.missions = missions;
		scoreMultiplier = scoreMul;
		_reward = reward;
		// Falls back to the shared road list when none is given.
		FixRoadList = fixRoadList != null ? fixRoadList : GameDatas.FixRoadList;
		MissionVehicle = vehicle;
		this.levelID = levelID;
        if (requirements != null)
        {
            // Copies the list, so later changes by the caller don't reach this mode.
            this.requirements = new List<MissionRequirement>(requirements);
        }
        else
            this.requirements =null;
		name = string.Empty;
		description = string.Empty;
		failedText = string.Empty;
		FuelEnabled = true;

        IsTurretMode = isTurretMode;
		IsNight = isNight;
		// Called last because it reads the tier and levelID set above.
		RefreshNewFeature();
	}


	public string Name
	{
		get
		{
			return Localization.Localize(name);
		}
	}
	public string Description
	{
		get
		{
			return Localization.Localize(description);
		}
	}

	public string FailedText
	{
		get
		{
			return Localization.Localize(failedText);
		}
	}

	public bool IsMissionFinished(int idx)
	{
		// Finished means positive progress that has reached paramReach; with paramReach 10,
		// progress of 10 or more counts. missionParams is read before the Count check, so idx must
		// stay below 3.
		return missionParams[idx] > 0 && missions.Count > idx && missions[idx].paramReach <= missionParams[idx];
	}

	public bool IsMissionFailed(int idx)
	{
		bool isFailed = false;
		// A flagged, unfinished mission fails unless it is a DontLoseArmor mission with paramReach
		// above 1 whose maxDistance has already been passed.
		if (!IsMissionFinished(idx) && checkedNegativeMissions[idx])
		{
			if (missions[idx].type == Mission.eType.DontLoseArmor && missions[idx].paramReach > 1.0f
				&& MissionSystem.ingameParams.distance > missions[idx].maxDistance)
			{
				isFailed = false;
			}
			else
			{
				isFailed = true;
			}
		}

		// One-match missions with a distance cap also fail once the run passes maxDistance
		// unfinished.
		if (!IsMissionFinished(idx) && missions[idx].maxDistance > 0 && MissionSystem.ingameParams.distance > missions[idx].maxDistance && missions[idx].isOneMatch)
			isFailed = true;

		return isFailed;
	}

	public bool IsMissionFinishedBeforeMatch(int level, int idx)
	{
		// Same test as IsMissionFinished, but applied to the progress recorded before the match.
		return missionParamsBeforeMatch[idx] > 0 && missions.Count > idx && missions[idx].paramReach <= missionParamsBeforeMatch[idx];
	}

	public bool IsLastLevel()
	{
		return (missions[0].type == Mission.eType.NoMoreMissions);
	}

	public bool IsSkippableMission(int idx)
	{
		return (missions[idx].type != Mission.eType.NoMoreMissions);
	}

	public float GetMissionProgress(int idx)
	{
		if (missionParams[idx] > 0 && missions.Count > idx)
		{
			// Returns the fraction of the goal: 5 of paramReach 20 gives 0.25. The result isn't
			// capped at 1.
			return missionParams[idx] / missions[idx].paramReach;
		}
		return 0;
	}

	public Mission GetMission(Mission.eType type)
	{
		// Returns the first mission of that type, or null.
		foreach (var item in missions)
		{
			if (item.type == type)
				return item;
		}
		return null;
	}

	public void RefreshNewFeature()
	{
		// Later checks overwrite earlier ones, so road and zombie unlocks beat game-mode unlocks,
		// which beat beast mode and weapon features. Among weapons, the first match wins.
		newFeature = eNewFeatureOnLevel.none;
		if (WeaponDatas.datas != null)
		{
			foreach (var wData in WeaponDatas.datas)
			{
				// A weapon that requires level N is announced on level N+1 of the same tier.
				if (wData.requiredLevelId + 1 == levelID && newFeature == eNewFeatureOnLevel.none && wData.requiredTier == tier)
				{
					newFeature = wData.newFeature;
				}
			}
		}

		if (tier == GameDatas.BEASTMODE_UNLOCKLEVEL.tier && levelID == GameDatas.BEASTMODE_UNLOCKLEVEL.levelID)
		{
			newFeature = eNewFeatureOnLevel.beast_mode;
		}

		GameMode gm = MissionSystem.GetRequiredLevel(tier, levelID);
		if (gm != null)
		{
			if (gm.tier == eTier.gm_endurance)
			{
				newFeature = eNewFeatureOnLevel.gamemode_endurance;
			}

			if (gm.tier == eTier.gm_challenge)
			{
				newFeature = eNewFeatureOnLevel.gamemode_challenge;
			}

			if (gm.tier == eTier.gm_explore)
			{
				newFeature = eNewFeatureOnLevel.gamemode_explore;
			}
		}

		if (tier == GameDatas.ROAD_TUNNEL_UNLOCKLEVEL.tier && levelID == GameDatas.ROAD_TUNNEL_UNLOCKLEVEL.levelID)
		{
			newFeature = eNewFeatureOnLevel.road_tunnel;
		}

		if (tier == GameDatas.ROAD_CITY_UNLOCKLEVEL.tier && levelID == GameDatas.ROAD_CITY_UNLOCKLEVEL.levelID)
		{
			newFeature = eNewFeatureOnLevel.road_city;
		}

		if (tier == GameDatas.ROAD_FOREST_UNLOCKLEVEL.tier && levelID == GameDatas.ROAD_FOREST_UNLOCKLEVEL.levelID)
		{
			newFeature = eNewFeatureOnLevel.road_forest;
		}

		if (tier == GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.tier && levelID == GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.levelID)
		{
			newFeature = eNewFeatureOnLevel.zombie_jumper;
		}

		if (tier == GameDatas.STRIKER_ZOMBIE_1_UNLOCKLEVEL.tier && levelID == GameDatas.STRIKER_ZOMBIE_1_UNLOCKLEVEL.levelID)
		{
			newFeature = eNewFeatureOnLevel.zombie_striker;
		}

		if (tier == GameDatas.FAT_ZOMBIE_1_UNLOCKLEVEL.tier && levelID == GameDatas.FAT_ZOMBIE_1_UNLOCKLEVEL.levelID)
		{
			newFeature = eNewFeatureOnLevel.zombie_fat;
		}
	}

	public virtual float GetCashMultiplier()
	{
		return 1f;
	}

	public virtual LevelUpReward GetReward()
	{
		return _reward;
	}

	protected bool isEnded = false;
	protected bool isJustCompleted = false;
	public bool IsJustCompleted
	{
		get
		{ return isJustCompleted; }
		set
		{ isJustCompleted = value; }
	}

	public virtual void OnStart()
	{
		isEnded = false;
		isJustCompleted = false;
	}

	public virtual void OnEndGame()
	{

	}

	public virtual void OnEvent(Mission.eType eventType, float param, bool isAddition)
	{

	}

	public virtual void OnDistanceTaken(float distance)
	{

	}

	public virtual bool LoadLevelBalance()
	{
		return true;
	}

	public virtual void RefreshActualLevel()
	{

	}

	public virtual bool IsCompletedBefore()
	{
		return false;
	}

	public virtual bool IsVehicleAvailable(eVehicle vhcId)
	{
		return true;
	}

	public virtual void OnZombieKilled(int count)
	{

	}

	public bool IsUnlocked()
	{
		// Unlocked when the tier is available and the user's progress in RequiredTier has reached
		// RequiredLevel.
		return User.IsTierAvalilable(tier) && RequiredLevel <= User.ActualMissionLevel[RequiredTier];
	}
    public float BestScore
    {
        get
        {
            // The key is built from levelID only, with a default of 0; the setter saves at once.
            return PlayerPrefs.GetFloat("gm_bs_" + levelID, 0);
        }
        set
        {
            PlayerPrefs.SetFloat("gm_bs_" + levelID, value);
            PlayerPrefs.Save();
        }
    }
}
