/*
 * Exposes debug switches set on a scene object through static properties, which fall back to
 * defaults (false, -1, none or an empty list) when no instance has registered itself in Awake. The
 * getters read the fields whenever an instance exists, even if its object is inactive; only
 * IsDebugEnabled checks the active state. Two checks log errors when vehicle or weapon upgrade
 * lists have mismatched lengths. SetActualLevel rewrites user mission progress to jump to a tier
 * and level, then flags user data for saving.
 */
using UnityEngine;
using System.Collections.Generic;

public class DEBUG_Game : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake wins; nothing in this class clears it again.
	/// </summary>
	static DEBUG_Game Instance;

	public eTier actualTier;
	public int actualLevelId = -1;
	public int challengeLevel = -1;
	public List<Road.eID> testRoads = new List<Road.eID>();

	public bool forceShowMissionDialogs;
	public bool forceShowAllMission;
	public bool disableRoadObjects;
	public bool alwaysShowRevive;
	public bool skipStoryCinematicAndTexts;
	public bool forceMorePowerups;
	
	public int dtutorialIdx=-1;
	
	public bool infiniteArmor;
	public bool infiniteFuel;
	public bool infiniteAmmo;
	
	void Awake()
	{
		Instance = this;
	}
	
	public static bool IsDebugEnabled()
	{
		if (Instance == null)
			return false;
		return Instance.gameObject.activeInHierarchy;
	}
	
	public static eTier ActualTier
	{
		get { return Instance != null ? Instance.actualTier : eTier.none; }
	}
	
	public static int ActualLevelId
	{
		get { return Instance != null ? Instance.actualLevelId : -1; }
	}
	
	public static int ChallengeLevel
	{
		get { return Instance != null ? Instance.challengeLevel : -1; }
	}
	
	public static List<Road.eID> TestRoads
	{
		// With no instance a new empty list comes back, so anything added to it is lost; otherwise
		// the field's own list is returned, and edits change the debug settings.
		get { return Instance != null ? Instance.testRoads : new List<Road.eID>(); }
	}
	
	public static bool ForceShowMissionDialogs
	{
		get { return Instance != null ? Instance.forceShowMissionDialogs : false; }
	}
	
	public static bool ForceShowAllMission
	{
		get { return Instance != null ? Instance.forceShowAllMission : false; }
	}
	
	public static bool DisableRoadObjects
	{
		get { return Instance != null ? Instance.disableRoadObjects : false; }
	}
	
	public static bool AlwaysShowRevive
	{
		get { return Instance != null ? Instance.alwaysShowRevive : false; }
	}
	
	public static bool SkipStoryCinematicAndTexts
	{
		get { return Instance != null ? Instance.skipStoryCinematicAndTexts : false; }
	}
	
	public static bool ForceMorePowerups
	{
		get { return Instance != null ? Instance.forceMorePowerups : false; }
	}
	
	public static int DTutorialIdx
	{
		get { return Instance != null ? Instance.dtutorialIdx : -1; }
		// Writes are silently dropped when no instance exists.
		set {
			if(Instance != null) {
				Instance.dtutorialIdx=value;
			}
		}
	}
	
	public static bool InfiniteArmor
	{
		get { return Instance != null ? Instance.infiniteArmor : false; }
	}
	
	public static bool InfiniteFuel
	{
		get { return Instance != null ? Instance.infiniteFuel : false; }
	}
	
	public static bool InfiniteAmmo
	{
		get { return Instance != null ? Instance.infiniteAmmo : false; }
	}
	
	public static void TestVehicleDatas()
	{
		foreach (var item in VehicleDatas.datas) {
			// Vehicles need one more upgrade value than requirements or timers: 4 armor values
			// need exactly 3 requirements and 3 times.
			if (item.armorUpgradeValues.Count != item.armorUpgradeRequirement.Count + 1)
				Debug.LogError(item.vType + " - ARMOR requirement not set correctly" + item.armorUpgradeValues.Count + " - " + item.armorUpgradeRequirement.Count);
			if (item.armorUpgradeValues.Count != item.armorUpgradeTimes.Count + 1)
				Debug.LogError(item.vType + " - ARMOR timer not set correctly" + item.armorUpgradeValues.Count + " - " + item.armorUpgradeTimes.Count);
			if (item.fuelUpgradeValues.Count != item.fuelUpgradeRequirement.Count + 1)
				Debug.LogError(item.vType + " - FUEL requirement not set correctly" + item.fuelUpgradeValues.Count + " - " + item.fuelUpgradeRequirement.Count);
			if (item.fuelUpgradeValues.Count != item.fuelUpgradeTimes.Count + 1)
				Debug.LogError(item.vType + " - FUEL timer not set correctly" + item.fuelUpgradeValues.Count + " - " + item.fuelUpgradeTimes.Count);
		}
	}
	
	public static void TestWeaponDatas()
	{
		foreach (var item in WeaponDatas.datas) {
			// Weapons, unlike vehicles, need equal counts of values, requirements and timers.
			if (item.damageUpgradeValues.Count != item.damageUpgradeRequirement.Count)
				Debug.LogError(item.partType + " - DAMAGE requirement not set correctly");
			if (item.damageUpgradeValues.Count != item.damageUpgradeTimes.Count)
				Debug.LogError(item.partType + " - DAMAGE timer not set correctly");
			if (item.cooldownUpgradeValues.Count != item.cooldownUpgradeRequirement.Count)
				Debug.LogError(item.partType + " - COOLDOWN requirement not set correctly - " + item.cooldownUpgradeValues.Count + " - " + item.cooldownUpgradeRequirement.Count);
			if (item.cooldownUpgradeValues.Count != item.cooldownUpgradeTimes.Count)
				Debug.LogError(item.partType + " - COOLDOWN timer not set correctly - " + item.cooldownUpgradeValues.Count + " - " + item.cooldownUpgradeTimes.Count);
		}
	}
	
	public static bool SetActualLevel(eTier tier, int levelId)
	{
		// Relies on the enum order: only values from tier1 up to, but not including, none are
		// accepted.
		if (tier < eTier.tier1 || tier >= eTier.none)
			return false;
		
		var actualLevel = MissionSystem.GetLevel(tier, levelId);
		if (actualLevel != null) {
			// For each tier up to and including the target, raise progress on the tier named by
			// its unlock entry to at least levelID + 1; an unlock levelID of 5 makes that tier at
			// least 6.
			for (eTier t=eTier.tier1; t<=tier; ++t) {
				var up = User.GetUnlockTier(t);
				if (User.ActualMissionLevel[up.tier] < up.levelID+1)
					User.ActualMissionLevel[up.tier] = up.levelID+1;
			}
			// This overwrites the target tier after the loop, even if the loop raised it higher.
			User.ActualMissionLevel[tier] = levelId;
			User.LastSelectedTier = tier;
			User.LastSelectedMissionTier = tier;
			User.LastSelectedLevelId = levelId;
			// Tiers after the target are reset to level 1.
			for (eTier t=tier+1; t<eTier.none; ++t)
				User.ActualMissionLevel[t] = 1;
			
			// Clears the level's first three mission parameters.
			actualLevel.missionParams[0] = 0;
			actualLevel.missionParams[1] = 0;
			actualLevel.missionParams[2] = 0;
			CGame.needToSaveUserData = true;
			return true;
		}
		// GetLevel returned null, so no user data was changed.
		return false;
	}
}
