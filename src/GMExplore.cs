/*
 * Describes an explore mode in which a timed expedition may yield a mystery box reward, with VIP
 * bonuses changing the success chance and the duration. GetDiary builds a log of timestamped diary
 * lines for one expedition. It seeds Unity's random generator from the timer's type and id, so the
 * draws depend only on the expedition and its elapsed fraction. It then places outbound entries
 * over the first 75% of the time, a loot or no-loot entry at 75%, return entries over the last
 * 25%, and a closing entry at the end. The number of entries grows as the elapsed fraction rises.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GMExplore : GameMode
{
	public int RewardMysteryID;
	public float ExploreTime;
	public float Chance;
	public Vector2 TextureOffset;

	public GMExplore(eTier tier, int levelId, eTier requiredTier, int requiredLevel, string name, string description, int rewardMysteryID, float exploreTime, float chance, Vector2 textureOffset) :
		base(tier, levelId, 0, null, null)
	{
		RequiredTier = requiredTier;
		RequiredLevel = requiredLevel;
		this.name = name;
		RewardMysteryID = rewardMysteryID;
		ExploreTime = exploreTime;
		Chance = chance;
		TextureOffset = textureOffset;
		LevelMode = eLevelMode.explore;
	}

	public int GetChance()
	{
		// The VIP multiplier becomes percentage points added to the base. Chance 40 with
		// ExplorerSuccessChance 1.2 gives 40 + 20 = 60, clamped to 0..100.
		return Mathf.Clamp(Mathf.RoundToInt(Chance + (VIPSystem.Instance.ExplorerSuccessChance - 1) * 100), 0, 100);
	}

	public int GetBaseChance()
	{
		return Mathf.RoundToInt(Chance);
	}

	public int GetVIPChance()
	{
		return Mathf.RoundToInt((VIPSystem.Instance.ExplorerSuccessChance - 1) * 100);
	}

	public float GetExploreTime()
	{
		// A larger bonus shortens the time: bonus 1.25 gives ExploreTime * 0.75, and bonus 1
		// leaves it unchanged.
		return ExploreTime * (2 - VIPSystem.Instance.ExplorerMissionTimeBonus);
	}

	public override LevelUpReward GetReward()
	{
		// Builds a fresh reward from the mystery box data, or returns null when there is no data
		// for that id.
		var data = GameDatas.GetMysteryBoxData(RewardMysteryID);
		if (data != null)
		{
			var reward = new LevelUpReward();
			reward.Convert(data.Convert());
			return reward;
		}
		return null;
	}

	public static string GetDiary(TimerSaveData timerSaveData, int levelID)
	{
		UnityEngine.Random.seed = (int)timerSaveData.type * 1000 + timerSaveData.id;
		float totalTime = timerSaveData.maxTime;
		float countdown = (float)timerSaveData.GetRechargeCountdown();
		// ratio is the elapsed fraction: 0 at the start and 1 when the countdown reaches 0.
		float ratio = 1f - countdown / totalTime;

		//phase 1
		Dictionary<int, GameDatas.ExploreDiaryEntry> phase1 = new Dictionary<int, GameDatas.ExploreDiaryEntry>();
		phase1.Add(0, GameDatas.DiaryTexts_start[UnityEngine.Random.Range(0, GameDatas.DiaryTexts_start.Count)]);
		float phaseTime = totalTime * Mathf.Min(ratio, 0.75f);
		float delayBetweenMessages = 30 * 60; //30 minutes
		// There are at least 5 slots. For a 36000 s expedition at ratio 0.5, phaseTime is 18000,
		// which gives 18000 / 1800 = 10 slots, and phase1Size is round(10 * 0.5) = 5.
		int logSize = Mathf.Max(Mathf.RoundToInt(phaseTime / delayBetweenMessages), 5);
		int phase1Size = Mathf.RoundToInt(logSize * Mathf.Min(ratio, 0.75f));
		List<GameDatas.ExploreDiaryEntry> exploring = new List<GameDatas.ExploreDiaryEntry>();
		GameDatas.DiaryTexts_exploring.ForEach((e) => { if (e.LevelIDs.Contains(levelID)) exploring.Add(e); });
		phase1Size = Mathf.Min(phase1Size, exploring.Count);
		for (int i = 0; i < phase1Size; i++)
		{
			int index = UnityEngine.Random.Range(0, exploring.Count);
			// Entry i gets a random time inside the i-th equal slice of phaseTime, which keeps
			// entries in order. A used entry is removed so it can't repeat, and a timestamp
			// already taken skips that entry.
			int time = (int)(UnityEngine.Random.Range((float)i/ (float)phase1Size, (float)(i+1)/ (float)phase1Size) * phaseTime);
			if (!phase1.ContainsKey(time))
			{
				phase1.Add(time, exploring[index]);
				exploring.RemoveAt(index);
			}
		}
		if (ratio > 0.75f)
		{
			if (timerSaveData.isSuccessful)
			{
				phase1.Add(Mathf.RoundToInt(totalTime * 0.75f), GameDatas.DiaryTexts_foundLoot[UnityEngine.Random.Range(0, GameDatas.DiaryTexts_foundLoot.Count)]);
			}
			else
			{
				phase1.Add(Mathf.RoundToInt(totalTime * 0.75f), GameDatas.DiaryTexts_noLoot[UnityEngine.Random.Range(0, GameDatas.DiaryTexts_noLoot.Count)]);
			}
		}
		//phase2
		float phase2Time = totalTime * Mathf.Min(ratio, 0.25f);
		float delayBetweenMessages2 = 45 * 60; //45 minutes
		int phase2LogSize = Mathf.RoundToInt(phase2Time / delayBetweenMessages2);
		// Below ratio 0.75 this is zero or negative, so no return entries are added. Past 0.85 at
		// least one is added if any are available.
		int phase2Size = Mathf.RoundToInt(phase2LogSize * ((ratio - 0.75f) / 0.25f));
		List<GameDatas.ExploreDiaryEntry> back = new List<GameDatas.ExploreDiaryEntry>();
		GameDatas.DiaryTexts_return.ForEach((e) => { if (e.LevelIDs.Contains(levelID)) back.Add(e); });
		if (ratio > 0.85f)
		{
			phase2Size = Mathf.Max(phase2Size, 1);
		}
		phase2Size = Mathf.Min(phase2Size, back.Count);
		for (int i = 0; i < phase2Size; i++)
		{
			int index = UnityEngine.Random.Range(0, back.Count);
			int time = (int)(totalTime * 0.75f + UnityEngine.Random.Range((float)i / (float)phase2Size, (float)(i+1) / (float)phase2Size) * totalTime * 0.25f);
			if (!phase1.ContainsKey(time))
			{
				phase1.Add(time, back[index]);
				back.RemoveAt(index);
			}
		}
		if (ratio >= 1f && !phase1.ContainsKey((int)totalTime))
		{
			phase1.Add((int)totalTime, GameDatas.DiaryTexts_back[UnityEngine.Random.Range(0, GameDatas.DiaryTexts_back.Count)]);
		}
		// Reseeds from the clock so later random use is not tied to the expedition seed.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
		string returnVal = string.Empty;
		// Each text's own Time offset is added to its entry's timestamp.
		foreach (var entry in phase1)
		{
			foreach (var text in entry.Value.Texts)
			{
				returnVal += Util.Colorize(Util.GetFormattedTime3(entry.Key + text.Time) + ":", 3) + "  " + text.GetText() + "\n";
			}
		}
		return returnVal;
	}
}
