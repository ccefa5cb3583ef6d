/*
 * Runs an endurance mode where a run lasts until FailedEvent fires, showing progress on the HUD
 * and keeping a best score. The type of the first mission decides whether distance or kills are
 * shown. At game end the first mission parameter becomes the score, can raise the locally stored
 * best score for this level, and that best is sent to EnduranceManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GMEndurance : GameMode
{
	protected string task_Text;
	public string Task_Text
	{
		get
		{
			return Localization.Localize(task_Text);
		}
	}
	protected string task_GameOverText;
	public string Task_GameOverText
	{
		get
		{
			return Localization.Localize(task_GameOverText);
		}
	}


	public Mission.eType FailedEvent;
	public string Metric = "KM";
	public Dictionary<int, List<int>> coinRewards;
	public Dictionary<int, List<int>> goldRewards;
	public bool isRecordMarkerEnabled = false;

	public GMEndurance(eTier tier, int levelID, eTier reqTier, int reqLevel, string name, string taskText, string taskGameOverText, string failedText,
	List<Mission> missions, Mission.eType failedEvent, float zombieHP_AddPercent, List<Road.eID> fixRoadList = null, MissionVehicle vehicle = null, bool isNight = false)
		: base(tier, levelID, 0, null, missions, fixRoadList, vehicle, null, false, isNight)
	{
		this.name = name;
		task_Text = taskText;
		task_GameOverText = taskGameOverText;
		this.failedText = failedText;
		RequiredTier = reqTier;
		RequiredLevel = reqLevel;
		FailedEvent = failedEvent;
		zombieHP = zombieHP_AddPercent;
		LevelMode = eLevelMode.endurance;
	}

	public bool IsAvailable()
	{
		return true;
	}

	public override float GetCashMultiplier()
	{
		// Endurance pays a fifth of the cash a base mode pays at its multiplier of 1.
		return 0.2f;
	}

	public override void OnStart()
	{
		base.OnStart();
	}

	DateTime nextPlayTime;

	public override void OnEvent(Mission.eType eventType, float param, bool isAddition)
	{
		if (eventType == FailedEvent)
		{
			// The fail event ends the run only while the vehicle still has armor.
			if (!GameLogic.Instance.vehicle.vehiclePhysics.isOutOfArmor)
			{
				GameLogic.Instance.ChangeState(GameLogic.eState.enduranceEnded);
			}

		}
	}

	public override void OnDistanceTaken(float distance)
	{
		base.OnDistanceTaken(distance);
		if (missions != null && missions.Count > 0 && missions[0].type == Mission.eType.Distance)
		{
			// Negative distances are shown as zero.
			GameLogic.Instance.hud.SetEnduranceParameterDistance((distance < 0 ? 0 : distance));
		}
	}

	public override void OnZombieKilled(int count)
	{
		base.OnZombieKilled(count);
		if (missions != null && missions.Count > 0 && missions[0].type == Mission.eType.KillZombies)
		{
			GameLogic.Instance.hud.SetEnduranceParameterKills(count);
		}
	}

	public override void OnEndGame()
	{
		// The guard makes score saving and sending happen once per run.
		if (!isEnded)
		{
			base.OnEndGame();
			// missionParams[0] is taken as the run's score. BestScore only rises, and the best
			// rather than the last score is sent.
			float lastScore = missionParams[0];
			if (lastScore > BestScore)
			{
				BestScore = lastScore;
			}
			Debug.Log("send = " + BestScore);
			EnduranceManager.Instance.SendGroupScore(levelID, BestScore);
			isEnded = true;
		}
	}
}
