/*
 * Represents a campaign level whose missions, requirements and reward come from a shared balance
 * table. The static constructor loads the table once and splits it into rows on ';' and fields on
 * '#'. Each Level then scans the rows, counting those whose first field equals its tier, and loads
 * the row whose count equals its levelID. GetReward adds to the table reward any weapon, vehicle,
 * game mode or tier this level unlocks. OnEndGame adjusts the supply crate distance.
 */
using UnityEngine;
using System.Collections.Generic;


public class Level : GameMode
{
    public static string balanceString;
    public static List<string[]> balanceStrings;
	public float startPoint = 0;
	public static Dictionary<eTier, int> levelIDs;

	static Level()
	{
		balanceString = CGame.GetBalanceString(CGame.eBalanceType.level);
		balanceStrings = new List<string[]>();
		levelIDs = new Dictionary<eTier, int>();
		foreach (eTier item in User.tierTypes)
		{
			levelIDs.Add(item, 0);
		}
        RerfeshBalanceStrings();
	}

	public Level(eTier tier, int levelID)
		: base(tier, levelID, 0, new LevelUpReward(), new List<Mission>())
	{
		LevelMode = eLevelMode.level;
		LoadLevelBalance();
	}

    public static void RerfeshBalanceStrings()
    {
        balanceStrings.Clear();
        // Percent signs are stripped before splitting.
        string[] lines = balanceString.Replace("%", string.Empty).Trim().Split(';');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] items = lines[i].Trim().Split('#');
            // An empty row becomes a one-field array, which LoadLevelBalance skips through its
            // Length > 1 test.
            if (items != null)
                balanceStrings.Add(items);
        }
    }

	public override bool LoadLevelBalance()
	{
		if (balanceStrings != null)
		{
			// The counters are rebuilt on each call, so rows are numbered from 1 within each tier.
			var levelIDTemp = new Dictionary<eTier, int>();
			foreach (eTier item in User.tierTypes)
			{
				levelIDTemp.Add(item, 0);
			}

			for (int i = 0; i < balanceStrings.Count; i++)
			{
				string[] items = balanceStrings[i];

					
				if (items != null && items.Length > 1)
				{
					// Only rows of exactly 38 fields are read: the id, 4 level fields, 3 missions
					// of 7 fields each, 7 requirement values and 5 reward fields. Any other row
					// with several fields ends the scan with false, even after this level's row
					// was loaded.
					if (items.Length == 38)
					{
						int j = 0;
						string s_id = items[j++];
						int id = Util.Int_TryParse(s_id);

						if (id == (int)tier)
						{
							// Level numbers start at 1: the first row of a tier is levelID 1.
							levelIDTemp[tier]++;
							if (levelIDTemp[tier] == levelID)
							{
								scoreMultiplier = Util.Int_TryParse(items[j++]);

								skipPrice = Util.Int_TryParse(items[j++]);

								// The table stores zombie HP as a percentage, so 50 becomes 0.5.
								zombieHP = Util.Float_TryParse(items[j++]) / 100f;
                                IsTurretMode = Util.Int_TryParse(items[j++]) == 1;

								if (missions == null)
								{
									missions = new List<Mission>();
								}
								missions.Clear();

								for (int k = 0; k < 3; k++)
								{
									// Skips the mission number column.
									j++;// no
									Mission.eType type = (Mission.eType)Util.Int_TryParse(items[j++]);
									float paramReach = Util.Float_TryParse(items[j++]);
									bool fromStart = Util.Int_TryParse(items[j++]) == 1;

									int bonusCoin = Util.Int_TryParse(items[j++]);
									int bonusGold = Util.Int_TryParse(items[j++]);
									bool isOneMatch = (Util.Int_TryParse(items[j++]) == 1);
									// NoMoreMissions slots use up their columns but are not added,
									// so missions can hold fewer than three entries.
									if (type != Mission.eType.NoMoreMissions)
									{
										Mission mis = new Mission(type, paramReach, fromStart, bonusCoin, bonusGold, isOneMatch);
										missions.Add(mis);
									}
								}

                                if (requirements == null)
                                {
                                    requirements = new List<MissionRequirement>();
                                }
                                requirements.Clear();
								// Indices of shooting missions, passed to the weapon-related
								// requirements.
								List<int> weaponIdxList = new List<int>();
								for (int m = 0; m < missions.Count; m++)
								{
									if(missions[m].IsShootingMission())
										weaponIdxList.Add(m);
								}
								
								// The columns come in the order fuel, armor, ammo, damage,
								// cooldown, vehicle, weapon, and each requirement is added only
								// when its value is positive.
								float reqVal = 0;
								reqVal = Util.Int_TryParse(items[j++]);
								if ( reqVal > 0 )
								{
									requirements.Add(new MissionRequirement(RequirementType.fuel, reqVal, null));
								}
								reqVal = Util.Int_TryParse(items[j++]);
								if ( reqVal > 0 )
								{
									requirements.Add(new MissionRequirement(RequirementType.armor, reqVal, null));
								}
								reqVal = Util.Int_TryParse(items[j++]);
								if( reqVal > 0 )
								{
									requirements.Add(new MissionRequirement(RequirementType.ammo, reqVal, weaponIdxList));
								}
								reqVal = Util.Int_TryParse(items[j++]);
								if( reqVal > 0 )
								{
									requirements.Add(new MissionRequirement(RequirementType.damage, reqVal, weaponIdxList));
								}
								reqVal = Util.Int_TryParse(items[j++]);
								if( reqVal > 0 )
								{
									requirements.Add(new MissionRequirement(RequirementType.cooldown, reqVal, weaponIdxList));
								}
								reqVal = Util.Int_TryParse(items[j++]);
								if (reqVal > 0)
								{
									requirements.Add(new MissionRequirement(RequirementType.vehicle, reqVal, null));
								}
								reqVal = Util.Int_TryParse(items[j++]);
								if( reqVal > 0 )
								{
									requirements.Add(new MissionRequirement(RequirementType.weapon, reqVal, weaponIdxList));
								}
								// Reorders by GetRequimentSortValue: vehicle, armor, fuel, weapon,
								// ammo, damage, cooldown.
								requirements.Sort((a,b) => GetRequimentSortValue(a.rType).CompareTo(GetRequimentSortValue(b.rType)));


                                // The reward is cleared and refilled in place: coin, gold, then
                                // one item type with its count.
                                if (_reward == null)
                                {
                                    _reward = new LevelUpReward();
                                }
                                _reward.Clear();

								_reward.Add(RewardType.coin, Util.Int_TryParse(items[j++]));
								_reward.Add(RewardType.gold, Util.Int_TryParse(items[j++]));
								// Skips the item id column; the item type and count follow.
								j++;//item id
								RewardType item = (RewardType)Util.Int_TryParse(items[j++]);
								int itemCount = Util.Int_TryParse(items[j++]);

								_reward.Add(item, itemCount);
							}
						}

					}
					else
					{
						return false;
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Unlisted types share rank 0 with vehicle.
	/// </summary>
	int GetRequimentSortValue( RequirementType rT )
	{
		switch( rT )
		{
		case RequirementType.vehicle:
			return 0;
		case RequirementType.armor:
			return 1;
		case RequirementType.fuel:
			return 2;
		case RequirementType.weapon:
			return 3;
		case RequirementType.ammo:
			return 4;
		case RequirementType.damage:
			return 5;
		case RequirementType.cooldown:
			return 6;
		default:
			return 0;
		}
	}

	public override LevelUpReward GetReward()
	{
		// Works on a copy, so the extras added here never change the stored _reward.
		int lastLevelId = levelID;
		LevelUpReward lastReward = new LevelUpReward();
		foreach (var item in _reward)
		{
			lastReward.Add(item.Key, item.Value);
		}

		if (tier == eTier.tier1 && levelID == GameDatas.FORGE_TUTORIAL_LEVEL && !lastReward.ContainsKey(RewardType.forge))
		{
			lastReward.Add(RewardType.forge, 0);
		}

		foreach (var item in WeaponDatas.datas)
		{
			// Adds a weapon this level unlocks if it is visible and not yet owned; the ContainsKey
			// test lists at most one weapon.
			if (item.requiredLevelId == lastLevelId && item.requiredTier == tier && !User.HasWeapon(item.partType) && item.visible && !lastReward.ContainsKey(RewardType.weapon))
			{
				lastReward.Add(RewardType.weapon, (int)item.partType);
			}
		}

		foreach (var item in VehicleDatas.datas)
		{
			if (item.requiredLevelId == lastLevelId && item.tier == tier && !User.HasVehicle(item.vType) && !lastReward.ContainsKey(RewardType.vehicle))
			{
				lastReward.Add(RewardType.vehicle, (int)item.vType);
			}
		}

		foreach (var item in MissionSystem.MissionLevels)
		{
			if (item != null)
			{
				if (item.LevelMode == eLevelMode.challenge)
				{
					// Game modes whose RequiredLevel is the next level in this tier are granted
					// now, at most one of each kind.
					if (item.RequiredLevel == (lastLevelId + 1) && item.RequiredTier == tier && !lastReward.ContainsKey(RewardType.gameMode_challenge))
					{
						lastReward.Add(RewardType.gameMode_challenge, item.levelID);
					}
				}
				else if (item.LevelMode == eLevelMode.endurance)
				{
					if (item.RequiredLevel == (lastLevelId + 1) && item.RequiredTier == tier && !lastReward.ContainsKey(RewardType.gameMode_endurance))
					{
						lastReward.Add(RewardType.gameMode_endurance, item.levelID);
					}
				}
				else if (item.LevelMode == eLevelMode.explore)
				{
					if (item.RequiredLevel == (lastLevelId + 1) && item.RequiredTier == tier && !lastReward.ContainsKey(RewardType.gameMode_explore))
					{
						lastReward.Add(RewardType.gameMode_explore, item.levelID);
					}
				}
			}
		}

		eTier t = User.GetUnlockedTier(tier, levelID);
		// Adds the tier that finishing this level unlocks, when GetUnlockedTier returns a nonzero
		// value.
		if (t != 0 && !lastReward.ContainsKey(RewardType.tier))
		{
			lastReward.Add(RewardType.tier, (int)t);
		}
		return lastReward;
	}

	public override bool IsCompletedBefore()
	{
		return levelID < User.ActualMissionLevel[tier];
	}


	public override bool IsVehicleAvailable(eVehicle vhcId)
	{
		VehicleDatas vData = VehicleDatas.GetVehicleDatas(vhcId);
		// Tiers below gm_challenge allow only vehicles from their own tier.
		if (tier < eTier.gm_challenge && tier != vData.tier)
			return false;
		return true;
	}

	public override void OnEndGame()
	{
		base.OnEndGame();

		//Supply CraTE
		if (GameLogic.Instance.HasSupplyCrate())
		{
			// With a crate present, a run without revives that goes beyond the current crate
			// distance raises it to this run's distance clamped to 700..3000; a run of 3500 sets
			// 3000.
			if (User.CrateGenerateMaxDistance < GameLogic.Instance.Distance && GameLogic.Instance._reviveCount <= 0)
			{
				User.CrateGenerateMaxDistance = Mathf.Clamp(GameLogic.Instance.Distance, 700, 3000);
			}
		}
		else
		{
			// Without a crate the distance drops by 500 at each game end, with no lower bound
			// here.
			User.CrateGenerateMaxDistance -= 500f;
		}
	}

}
