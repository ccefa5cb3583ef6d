/*
 * Runs a challenge mode as a ladder of tasks. The player's saved level indexes Tasks, and that
 * task's missions and reward are copied into the base mode's missions list and _reward. OnStart
 * records the level a run began on. OnEvent then adds up Distance events; once the task's distance
 * is reached it records a completion, switches the game to the completed state and advances
 * ActualLevel, whose setter saves progress and reloads missions. OnDistanceTaken feeds the
 * remaining distance to the HUD and checks for failure. When the level reaches Tasks.Count the
 * mode is maxed and has no missions.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMChallenge : GameMode
{
	/// <summary>
	/// One rung of the challenge: the missions, reward and distance a run must cover. Description
	/// passes descParam as argument {0} to string.Format on the localized description.
	/// </summary>
	public class Task
	{
		public Mission[] missions;
		public LevelUpReward reward;
		public float distance;


		protected string descParam;
		protected string description;
		protected string specialText;
		public string Description
		{
			get
			{
				return string.Format(Localization.Localize(description), descParam);
			}
		}

		public string SpecialText
		{
			get
			{
				return Localization.Localize(specialText);
			}
		}

		public Task(Mission[] m, float d, string desc, string descParam, string spec, LevelUpReward r)
		{
			missions = m;
			distance = d;
			reward = r;
			description = desc;
			this.descParam = descParam;
			specialText = spec;
		}
	}

	public float TimeLimit;

	public ePartType AddedPart;

	public List<Task> Tasks;

	float actualDistance = 0;
	public float DistanceLimit
	{
		get
		{
			// Valid only while the challenge is not maxed, since it indexes Tasks by the current
			// level.
			return Tasks[actualLevel].distance;
		}
	}
	int actualLevel = 0;

	int starterLevel = 0;
	public override void RefreshActualLevel()
	{
		// Reloads the level from saved user data, with the debug level winning when it is not -1.
		// It rebuilds missions from that task without saving; when maxed, missions stays empty.
		actualLevel = User.GetChallengeActualLevel(levelID);
        if (DEBUG_Game.ChallengeLevel != -1)
        {
            actualLevel = DEBUG_Game.ChallengeLevel;
		}
		missions.Clear();
		if (!IsMaxed())
		{
			_reward = Tasks[actualLevel].reward;
			for (int i = 0; i < Tasks[actualLevel].missions.Length; i++)
			{
				missions.Add(Tasks[actualLevel].missions[i]);
			}
		}
	}

	public Task GetActualTask()
	{
		// Returns null instead of indexing out of range, for example once the challenge is maxed.
		if (Tasks.Count > ActualLevel && ActualLevel >= 0)
		{
			return Tasks[ActualLevel];
		}
		return null;
	}

	public LevelUpReward GetRewardAtLevel(int level)
	{
		if (Tasks.Count > level && level >= 0)
		{
			return Tasks[level].reward;
		}
		return null;
	}

	public int ActualLevel
	{
		get
		{
			return actualLevel;
		}
		set
		{
			// Persists the new level at once and rebuilds missions and _reward. Past the last
			// task, missions is left empty and _reward null, matching IsMaxed.
			actualLevel = value;
			User.SetChallengeActualLevel(levelID, value);
			User.SaveData();

			missions.Clear();
			_reward = null;
			if (!IsMaxed())
			{
				_reward = Tasks[actualLevel].reward;
				for (int i = 0; i < Tasks[actualLevel].missions.Length; i++)
				{
					missions.Add(Tasks[actualLevel].missions[i]);
				}
			}
		}
	}

	public bool IsMaxed()
	{
		return actualLevel >= Tasks.Count;
	}

	public bool IsAvailable()
	{
		return !IsMaxed();
	}

    public GMChallenge(eTier tier, int levelID, eTier reqTier, int reqLevel, string name, string description, float timeLimit, ePartType addedPart, 
    List<Task> tasks, float zombieHP_AddPercent, List<Road.eID> fixRoadList = null, MissionVehicle vehicle = null, List<MissionRequirement> requirements=null,bool isTurretMode=false, bool isInverseControl=false, bool isNight=false)
        : base(tier, levelID, 0, null, new List<Mission>(), fixRoadList, vehicle, requirements, isTurretMode, isNight)
    {
        this.name = name;
        this.description = description;
        RequiredTier = reqTier;
        RequiredLevel = reqLevel;

        TimeLimit = timeLimit;
        AddedPart = addedPart;
        Tasks = tasks;
        zombieHP = zombieHP_AddPercent;
        LevelMode = eLevelMode.challenge;
		IsInverseControl = isInverseControl;
		RefreshActualLevel();
		IsBeastModeEnabled = false;
    }

	public override void OnStart()
	{
		base.OnStart();

		actualDistance = 0;
		// Remembers the starting level so OnEvent counts distance only until the first completion
		// in this run; after ActualLevel++ the two no longer match.
		starterLevel = ActualLevel;
	}

	public override void OnEvent(Mission.eType eventType, float param, bool isAddition)
	{
		if (eventType == Mission.eType.Distance && ActualLevel == starterLevel && DistanceLimit > 0)
		{
			// param is added as an increment. With a limit of 500 and events of 200, 200 and 150,
			// the task completes on the third event at 550.
			actualDistance += param;
			if (actualDistance >= DistanceLimit)
			{
				// Finds or creates the completion record and bumps its count before the level
				// advances, so the record belongs to the task just finished.
				ChallengeComplete complete = ChallengeManager.Instance.GetChallengeComplete(levelID, ActualLevel);
				if (complete == null)
				{
					complete = new ChallengeComplete(levelID, ActualLevel, 0);
					User.ChallengeCompletes.Add(complete);
				}
				complete.SetCount(complete.Count + 1);
				ChallengeManager.Instance.AddChallengeCompleted(levelID, ActualLevel);
				Metascore.Instance.AddPoints((eMetascore)(8 + ActualLevel), 1);
				GameLogic.Instance.ChangeState(GameLogic.eState.challengeCompleted);
				ActualLevel++;
				isJustCompleted = true;
			}
		}
	}

	public override void OnDistanceTaken(float distance)
	{
		base.OnDistanceTaken(distance);
		Task actualMission = GetActualTask();
		if (actualMission != null && actualMission.missions != null)
		{
			for (int i = 0; i < actualMission.missions.Length; i++)
			{
				if (actualMission.missions[i].type == Mission.eType.Distance)
				{
					// Shows the remaining distance clamped at zero: paramReach 1000 at distance
					// 1200 shows 0.
					GameLogic.Instance.hud.SetChallengeParameter(actualMission.missions[i].paramReach - distance < 0 ? 0 : actualMission.missions[i].paramReach - distance);
				}
				// Any failed mission switches the game to the failed state; this check runs on
				// every distance update.
				if (IsMissionFailed(i))
				{
					GameLogic.Instance.ChangeState(GameLogic.eState.challengeFailed);
				}
			}
		}
	}

	public override void OnEndGame()
	{
		// Runs the base end handling once per run; OnStart clears isEnded.
		if (!isEnded)
		{
			base.OnEndGame();
			isEnded = true;
		}
	}
}
