/*
 * Holds the player's whole profile as static state: currencies and tokens, owned vehicles, weapons
 * and parts, ammo, mystery boxes, mission progress per tier, tutorials and running timers. It also
 * keeps the open GUI screens in step with that state. The static constructor fills the reward-type
 * list and then loads the profile from PlayerPrefs, where it is kept as one encrypted JSON string
 * written by SaveData and read by LoadData; several settings sit in their own PlayerPrefs keys
 * instead. Most mutating methods set CGame.needToSaveUserData and call OnParamChanged rather than
 * saving at once, and finished timers go through CheckTimers into the CompleteTimer coroutine. The
 * server methods log in, upload the save string, merge a server copy back through LoadData and
 * swap in balance data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class User : MonoBehaviour
{
    /// <summary>
    /// LastVersion is stamped with this value. LoadData treats a stored LastVersion of 1 as the
    /// older layout that kept one overall mission level, and migrates it.
    /// </summary>
    public static int VERSION = 2;

    /// <summary>
    /// Amount held of each reward type. ResetData and LoadData create a zero entry for every
    /// non-negative RewardType, so code that indexes it with += depends on that key existing.
    /// </summary>
    private static Dictionary<RewardType, int> _params = new Dictionary<RewardType, int>();
    /// <summary>
    /// -1 is what ResetData writes and what LoadData uses when "AE" is missing.
    /// </summary>
    private static int _age = -1;
    private static eVehicle _selectedVehicle = eVehicle.musclecar;
    /// <summary>
    /// Owned vehicles only; key presence is what HasVehicle tests. Every reset and load adds the
    /// musclecar if it is missing.
    /// </summary>
    private static Dictionary<eVehicle, VehicleSaveData> _vehicles = new Dictionary<eVehicle, VehicleSaveData>();
    /// <summary>
    /// Owned weapons keyed by part type; HasWeapon is key presence.
    /// </summary>
    private static Dictionary<ePartType, WeaponSaveData> _weapons = new Dictionary<ePartType, WeaponSaveData>();
    /// <summary>
    /// Ammo is pooled per weapon collection rather than per weapon, so weapons in one collection
    /// share a count. Entries are created lazily, seeded with the collection's starter magazine.
    /// </summary>
    private static Dictionary<eWeaponCollection, int> _ammos = new Dictionary<eWeaponCollection, int>();
    /// <summary>
    /// Mystery box counts by id; only counts above zero are written out, and only those are read
    /// back.
    /// </summary>
    private static Dictionary<int, int> _mysteryBoxes = new Dictionary<int, int>();
    public static List<int> OwnedAvatars = new List<int>();
    public static int SelectedAvatar = 0;
    public static bool _isAvatarSet = false;
    /// <summary>
    /// Stored actual level per challenge level id; ids that are missing read as 0 through
    /// GetChallengeActualLevel.
    /// </summary>
    public static Dictionary<int, int> _challengeActualLevels = new Dictionary<int, int>();
    /// <summary>
    /// The last selected weapon type that was owned at the time; CheckWeapon falls back to it.
    /// </summary>
    public static ePartType _lastValideWeaponType = ePartType.none;
    public static ePartType _selectedWeaponType = ePartType.none;
    /// <summary>
    /// Running timers, kept sorted by numeric timer type. AddTimer admits one timer per type.
    /// </summary>
    public static List<TimerSaveData> TimerSaveDatas = new List<TimerSaveData>();
    private static float _tiltSensitivity = 0.5f;

    /// <summary>
    /// Kept in its own PlayerPrefs key outside the profile blob, so ResetData and server merges
    /// leave it, while Reset (DeleteAll) clears it.
    /// </summary>
    public static bool IsCheater
    {
        get { return PlayerPrefs.GetInt("GCZ_CH", 0) == 0 ? false : true; }
        set { PlayerPrefs.SetInt("GCZ_CH", value ? 1 : 0); }
    }

    public static eControl Control = eControl.touch;
    public static int BestCash = 0;
    public static int BestScore = 0;
    public static float BestDistance = 0;
    public static float CrateGenerateMaxDistance = 0;
    public static int BestKills = 0;
    public static int BestCombo = 0;
    public static int TotalKills = 0;
    public static float TotalDistance = 0;
    public static float PlayTime = 0;
    public static float IngameTime = 0;

    public static bool HasIAP_DoubleCoins = false;
    public static bool HasIAP_NoAds = false;
    public static bool HasIAP_HalfPriceCars = false;
    public static int PlayCount = 0;
    public static int RoadMysteryBoxCount = 0;
    public static bool IsRated = false;
    /// <summary>
    /// Next level to play per tier. ResetData and LoadData create an entry for each eTier, and a
    /// server merge clamps the values to at least 1.
    /// </summary>
    public static Dictionary<eTier, int> ActualMissionLevel = new Dictionary<eTier, int>();
    public static int ActualChallengeLevel = 0;
    public static int ActualEnduranceLevel = 0;
    public static int ActualExploreLevel = 0;
    public static eTier LastSelectedTier = eTier.tier1;
    public static eTier LastSelectedMissionTier = eTier.tier1;
    public static int LastSelectedLevelId = 0;
    public static int LastVersion = 0;
    public static float VIPPoints = 0;
    public static float MetascorePoints = 0;
    public static string Name = string.Empty;
    /// <summary>
    /// One flag per forge slot. Only the first is enabled here, in ResetData and as LoadData's
    /// default.
    /// </summary>
    public static bool[] IsForgeEnabled = { true, false, false };

    public static List<MenuTutorial.eID> CompletedTutorials = new List<MenuTutorial.eID>();
    public static List<EnduranceReward> EnduranceRewards = new List<EnduranceReward>();
    public static List<ChallengeComplete> ChallengeCompletes = new List<ChallengeComplete>();
    /// <summary>
    /// Every eTier value, including non-mission ones such as gm_endurance and gm_explore, which is
    /// why ActualMissionLevel also has entries for those.
    /// </summary>
    public static Array tierTypes = Enum.GetValues(typeof(eTier));
    /// <summary>
    /// Filled once by the static constructor with the non-negative RewardType values;
    /// rewardTypesCount holds its length.
    /// </summary>
    public static List<RewardType> rewardTypes = new List<RewardType>();
    public static int rewardTypesCount = 0;
    /// <summary>
    /// Set by LoadData only when it grants the one-time gold bonus during the version 1 migration;
    /// it stays null otherwise.
    /// </summary>
    public static Dictionary<RewardType, int> filippinoReward = null;
    /// <summary>
    /// The last selected vehicle that was owned at selection time, or the most recently bought one.
    /// </summary>
    public static eVehicle LastValidSelectedVehicle = eVehicle.musclecar;

    /// <summary>
    /// Static field initializers run before this body, and rewardTypes must be filled before
    /// LoadData because ResetData and LoadData both build _params from it.
    /// </summary>
    static User()
    {
        Array tempRewardTypes = Enum.GetValues(typeof(RewardType));
        foreach (RewardType rt in tempRewardTypes)
        {
            // Negative enum values are skipped, so they never get a _params entry and are never
            // saved.
            if (rt < 0) continue;
            rewardTypes.Add(rt);
        }
        rewardTypesCount = rewardTypes.Count;

        LoadData();
    }

    /// <summary>
    /// The setter runs only when the whole dictionary is replaced. In-place edits such as Params[x]
    /// += n go through the dictionary indexer, so those callers call OnParamChanged themselves.
    /// </summary>
    public static Dictionary<RewardType, int> Params
    {
        get { return _params; }
        set { _params = value; OnParamChanged(); }
    }

    /// <summary>
    /// Pushes current profile values to each GUI screen GUI_2D holds. Get returns null for a screen
    /// that isn't present, so only present screens refresh. It doesn't flag the profile for saving.
    /// </summary>
    public static void OnParamChanged()
    {
        if (GUI_2D.Instance.guiTopBar != null)
        {
            GUI_2D.Instance.guiTopBar.RefreshParams();
            GUI_2D.Instance.guiTopBar.RefreshBadges();
        }
        if (GUI_2D.Instance.Get<GUI_Store>() != null)
            GUI_2D.Instance.Get<GUI_Store>().Refresh();
        if (GUI_2D.Instance.Get<GUI_Inventory>() != null)
            GUI_2D.Instance.Get<GUI_Inventory>().Refresh();
        if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
            GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
        if (GUI_2D.Instance.Get<GUI_Garage>() != null)
        {
            GUI_2D.Instance.Get<GUI_Garage>().RefreshVehicleInfos();
            GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.Refresh();
        }
        if (GUI_2D.Instance.Get<GUI_Weapons>() != null)
        {
            GUI_2D.Instance.Get<GUI_Weapons>().RefreshWeapon();
        }
    }

    /// <summary>
    /// Accepts vehicles the player doesn't own; only owned ones update LastValidSelectedVehicle.
    /// </summary>
    public static eVehicle SelectedVehicle
    {
        get { return _selectedVehicle; }
        set
        {
            _selectedVehicle = value;

            if (HasVehicle(value))
            {
                LastValidSelectedVehicle = value;
            }

            // Set proper camera distance (farther distance)
            CGame.needToSaveUserData = true;
            // The garage camera is looked up on the main camera's parent, and the distance step is
            // skipped when no GarageCamera is there.
            if (CGame.Instance.MainCamera != null && CGame.Instance.MainCamera.transform.parent != null)
            {
                GarageCamera gc = CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>();
                if (gc != null)
                {
                    // The distance comes from the storage entry for the newly selected vehicle.
                    gc.target_CamDistance = CGame.Instance.storage.GetVehicle(_selectedVehicle).cameraDistanceInGarage;
                }
            }
            OnParamChanged();
        }
    }

    public static int Age
    {
        get { return _age; }
        set { _age = value; }
    }

    public static bool IsAvatarSet
    {
        get { return _isAvatarSet; }
        set { _isAvatarSet = value; }
    }

    /// <summary>
    /// Accepts unowned weapons, but only owned ones are recorded in _lastValideWeaponType, which
    /// CheckWeapon uses to recover.
    /// </summary>
    public static ePartType SelectedWeaponType
    {
        get { return _selectedWeaponType; }
        set
        {
            _selectedWeaponType = value;
            if(HasWeapon(value))
            {
                _lastValideWeaponType = value;
            }
        }
    }

    public static eQuality Quality
    {
        get { return (eQuality)PlayerPrefs.GetInt("Qual", 0); }
        set { PlayerPrefs.SetInt("Qual", (int)value); }
    }

    public static bool IsSocialNameSet
    {
        get { return PlayerPrefs.GetInt("ISSns", 0) == 1; }
        set { PlayerPrefs.SetInt("ISSns", value ? 1 : 0); }
    }

    /// <summary>
    /// Stored as the DateTime tick count in a string. The default "0" gives DateTime.MinValue, so a
    /// player who never got the reward reads as due, and long.Parse throws on a non-numeric stored
    /// string.
    /// </summary>
    public static DateTime LastShotRewardTime
    {
        get
        {
            long t = long.Parse(PlayerPrefs.GetString("LSRT", "0"));
            return new DateTime(t);
        }
        set
        {
            PlayerPrefs.SetString("LSRT", value.Ticks.ToString());
        }
    }

    public static float TiltSensitivity
    {
        get { return _tiltSensitivity; }
        set { _tiltSensitivity = value; }
    }

    /// <summary>
    /// Compares calendar days only. A reward taken late yesterday makes this true right after local
    /// midnight, and one taken earlier today makes it false.
    /// </summary>
    public static bool NeedBestmomentsShareReward()
    {
        return LastShotRewardTime.Date < DateTime.Now.Date;
    }

    #region Rewards

    /// <summary>
    /// The two timed double-cash offers are told apart by the running double_cash timer's id, 0 for
    /// the first and 1 for the second. The permanent double coins purchase counts as having either,
    /// permanent_pack needs both permanent flags, and any other id returns false.
    /// </summary>
    public static bool HasIAP(eIAP iapID)
    {
        bool result = false;
        switch (iapID)
        {
            case eIAP.doubleCash_timer_1:
                result = (GetTimerSaveData(eTimerType.double_cash) != null) && (GetTimerSaveData(eTimerType.double_cash).id == 0);
                result = result || HasIAP_DoubleCoins;
                break;
            case eIAP.doubleCash_timer_2:
                result = (GetTimerSaveData(eTimerType.double_cash) != null) && (GetTimerSaveData(eTimerType.double_cash).id == 1);
                result = result || HasIAP_DoubleCoins;
                break;
            case eIAP.permanent_pack:
                result = HasIAP_DoubleCoins && HasIAP_NoAds;
                break;
            case eIAP.noAds:
                result = HasIAP_NoAds;
                break;
        }

        return result;
    }

    /// <summary>
    /// -1 means no server account id has been stored; SERVER_CheckConnection logs in instead of
    /// checking when it reads -1.
    /// </summary>
    public static int ID
    {
        get { return PlayerPrefs.GetInt("zz_uid", -1); }
        set { PlayerPrefs.SetInt("zz_uid", value); }
    }

    public static int LastBalanceVersion
    {
        get { return PlayerPrefs.GetInt("zz_lb_v", 0); }
        set { PlayerPrefs.SetInt("zz_lb_v", value); }
    }

    /// <summary>
    /// Counter sent with each upload as "sdv"; OnUserSaveDataUpdated moves it past the server's
    /// value. It defaults to 1.
    /// </summary>
    public static int LastSaveDataVersion
    {
        get { return PlayerPrefs.GetInt("zz_sd_v", 1); }
        set { PlayerPrefs.SetInt("zz_sd_v", value); }
    }

    /// <summary>
    /// These settings live in separate PlayerPrefs keys and default to on, and ResetData turns them
    /// on again. They aren't part of the profile blob, so a server merge leaves them as they are.
    /// </summary>
    public static bool IsSoundEnabled
    {
        get { return PlayerPrefs.GetInt("ISEn", 1) == 1; }
        set { PlayerPrefs.SetInt("ISEn", value ? 1 : 0); }
    }

    public static bool IsMusicEnabled
    {
        get { return PlayerPrefs.GetInt("IMEn", 1) == 1; }
        set { PlayerPrefs.SetInt("IMEn", value ? 1 : 0); }
    }

    public static bool IsNotificationEnabled
    {
        get { return PlayerPrefs.GetInt("INEn", 1) == 1; }
        set { PlayerPrefs.SetInt("INEn", value ? 1 : 0); }
    }

    public static bool IsGoreModeEnabled
    {
        get { return PlayerPrefs.GetInt("IGEn", 1) == 1; }
        set { PlayerPrefs.SetInt("IGEn", value ? 1 : 0); }
    }

    /// <summary>
    /// One-time flags in their own keys. They survive ResetData and server merges but not Reset.
    /// </summary>
    public static bool IsBeastmodeWatched
    {
        get { return PlayerPrefs.GetInt("IBmw", 0) == 1; }
        set { PlayerPrefs.SetInt("IBmw", value ? 1 : 0); }
    }

    public static bool IsStarterRewardAdded
    {
        get { return PlayerPrefs.GetInt("Isra", 0) == 1; }
        set { PlayerPrefs.SetInt("Isra", value ? 1 : 0); }
    }

    public static bool IsFilippinoRewardAdded
    {
        get { return PlayerPrefs.GetInt("Ifra", 0) == 1; }
        set { PlayerPrefs.SetInt("Ifra", value ? 1 : 0); }
    }

    /// <summary>
    /// 0 means no daily box has been started yet, which CheckDailyRewardBox reads as the first box.
    /// </summary>
    public static int DailyRewardBoxCount
    {
        get { return PlayerPrefs.GetInt("Drbc", 0); }
        set { PlayerPrefs.SetInt("Drbc", value); }
    }

    /// <summary>
    /// The league for each level is kept in its own key, "lli_" plus the level id, outside the
    /// profile blob; it defaults to bronze.
    /// </summary>
    public static eLeagueID GetLastLeagueID(int levelID)
    {
        return (eLeagueID)PlayerPrefs.GetInt("lli_" + levelID, (int)eLeagueID.bronze);
    }

    public static void SetLastLeagueID(int levelID, eLeagueID leagueID)
    {
        PlayerPrefs.SetInt("lli_" + levelID, (int)leagueID);
    }

    /// <summary>
    /// Null rewards are ignored, and with addParams false nothing is granted, though the profile is
    /// still flagged for saving. Ammo types go to the matching collection's pool, and every other
    /// type is added to Params, which throws for a type with no entry. Example: {coin: 50,
    /// ammo_rifle: 20} adds 50 coins and 20 rounds to the rifle collection.
    /// </summary>
    public static void AddReward(Dictionary<RewardType, int> reward, bool addParams)
    {
        if (reward == null) return;

        if (addParams)
        {
            foreach (RewardType rewardType in reward.Keys)
            {
                if (rewardType == RewardType.none) continue;

                switch (rewardType)
                {
                    case RewardType.ammo_minigun: AddAmmo(eWeaponCollection.minigun, reward[rewardType]); break;
                    case RewardType.ammo_rifle: AddAmmo(eWeaponCollection.rifle, reward[rewardType]); break;
                    case RewardType.ammo_rocket: AddAmmo(eWeaponCollection.rocket, reward[rewardType]); break;
                    case RewardType.ammo_shotgun: AddAmmo(eWeaponCollection.shotgun, reward[rewardType]); break;
                    default:
                        Params[rewardType] += reward[rewardType];
                        break;
                }
            }

            OnParamChanged();
        }

        CGame.needToSaveUserData = true;
    }

    #region Token convert

    /// <summary>
    /// Pays the coin price and the source tokens up front; the converted item is granted later by
    /// CompleteConvertToken when the forge timer ends. Both checks must pass or nothing changes.
    /// Example: price 100, convertCount 3, 250 coins and 4 tokens leaves 150 coins and 1 token and
    /// returns true.
    /// </summary>
    public static bool StartConvertToken(eIAP iapId, int price)
    {
        cTokenConvert tf = GameDatas.GetIAPData(iapId).TokenConvert;
        if (tf != null)
        {
            if (price <= Params[RewardType.coin] && HasEnoughTokenToConvert(tf.rtFrom, tf.convertCount))
            {

                Params[tf.rtFrom] -= tf.convertCount;
                Params[RewardType.coin] -= price;

                CGame.needToSaveUserData = true;
                OnParamChanged();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same flow as StartConvertToken, but the price is taken from gold instead of coins.
    /// </summary>
    public static bool StartConvertTokenGold(eIAP iapId, int gold)
    {
        cTokenConvert tf = GameDatas.GetIAPData(iapId).TokenConvert;
        if (tf != null)
        {
            if (gold <= Params[RewardType.gold] && HasEnoughTokenToConvert(tf.rtFrom, tf.convertCount))
            {

                Params[tf.rtFrom] -= tf.convertCount;
                Params[RewardType.gold] -= gold;

                CGame.needToSaveUserData = true;
                OnParamChanged();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Grants exactly one of the target type, however many source tokens were paid.
    /// </summary>
    public static void CompleteConvertToken(eIAP iapId)
    {
        cTokenConvert tf = GameDatas.GetIAPData(iapId).TokenConvert;
        if (tf != null)
        {
            Params[tf.rtTo] += 1;

            CGame.needToSaveUserData = true;
            OnParamChanged();
        }
    }

    public static bool HasEnoughTokenToConvert(RewardType rtFrom, int convertCount)
    {
        return Params[rtFrom] >= convertCount;
    }

    #endregion

    #endregion

    #region Tiers

    /// <summary>
    /// A tier is open once the player's next level in its prerequisite tier is past the unlock
    /// level, that is, once the unlock level counts as completed. Tiers without a rule get tier1
    /// level 0, so they are open whenever tier1's level is above 0.
    /// </summary>
    public static bool IsTierAvalilable(eTier tier)
    {
        sUnlockTier ut = GetUnlockTier(tier);
        return User.ActualMissionLevel[ut.tier] > ut.levelID;
    }

    /// <summary>
    /// Returns the prerequisite tier, and the level in it that unlocks the given tier. tier1 and
    /// any tier without a rule get tier1 level 0.
    /// </summary>
    public static sUnlockTier GetUnlockTier(eTier tier)
    {
        switch (tier)
        {
            case eTier.tier2: return GameDatas.TIER_2_UNLOCK_LEVEL;
            case eTier.tier3: return GameDatas.TIER_3_UNLOCK_LEVEL;
            case eTier.tier4: return GameDatas.TIER_4_UNLOCK_LEVEL;
            case eTier.tier5: return GameDatas.TIER_5_UNLOCK_LEVEL;
        }

        return new sUnlockTier() { tier = eTier.tier1, levelID = 0 };
    }

    /// <summary>
    /// Reverse lookup: given a level that was just finished, returns the tier it unlocks, or none
    /// when it unlocks nothing.
    /// </summary>
    public static eTier GetUnlockedTier(eTier tier, int level)
    {
        if (tier == GameDatas.TIER_2_UNLOCK_LEVEL.tier && level == GameDatas.TIER_2_UNLOCK_LEVEL.levelID)
            return eTier.tier2;
        if (tier == GameDatas.TIER_3_UNLOCK_LEVEL.tier && level == GameDatas.TIER_3_UNLOCK_LEVEL.levelID)
            return eTier.tier3;
        if (tier == GameDatas.TIER_4_UNLOCK_LEVEL.tier && level == GameDatas.TIER_4_UNLOCK_LEVEL.levelID)
            return eTier.tier4;
        if (tier == GameDatas.TIER_5_UNLOCK_LEVEL.tier && level == GameDatas.TIER_5_UNLOCK_LEVEL.levelID)
            return eTier.tier5;

        return eTier.none;
    }

    /// <summary>
    /// Spreads one overall level count across tiers by summing unlock levels in order. With every
    /// unlock level at 10 and level 15, the first pass sums to 10, below 15, so that rule's tier
    /// gets 11. The second sums to 20, so its tier gets 15 - 10 = 5 and becomes the selection, and
    /// later passes write 1. The loop ends before tier5, and tiers still without an entry get 1
    /// afterwards.
    /// </summary>
    public static void SetTiersByLevel(int level)
    {
        int temp = 0;
        int tempMinus = 0;
        bool isChanged = false;
        for (eTier te = eTier.tier2; te < eTier.tier5; te++)
        {
            if (te == eTier.tier1) continue;

            sUnlockTier ut = GetUnlockTier(te);
            tempMinus = temp;
            temp += ut.levelID;

            // The prerequisite tier is fully cleared, so its next level is one past the unlock
            // level.
            if (temp < level)
            {
                User.ActualMissionLevel[ut.tier] = ut.levelID + 1;
                LastSelectedTier = ut.tier;
                LastSelectedMissionTier = ut.tier;
                LastSelectedLevelId = ut.levelID + 1;
            }
            else
            {
                // The first tier that the running sum reaches gets the remainder of the level
                // count, and the selection points at it.
                if (!isChanged)
                {
                    User.ActualMissionLevel[ut.tier] = level - tempMinus;
                    LastSelectedTier = ut.tier;
                    LastSelectedMissionTier = ut.tier;
                    LastSelectedLevelId = level - tempMinus;
                }
                else
                {
                    User.ActualMissionLevel[ut.tier] = 1;
                }
                isChanged = true;
            }
        }

        foreach (eTier te in tierTypes)
        {
            if (!User.ActualMissionLevel.ContainsKey(te))
                User.ActualMissionLevel[te] = 1;
        }
    }

    /// <summary>
    /// Scans downward from the tier just below tier5 to tier2 and returns the first open tier with
    /// a positive level. When none qualifies, it returns tier1 with its current level.
    /// </summary>
    public static sUnlockTier GetMaxLevel()
    {
        sUnlockTier mostHighest = new sUnlockTier(), mostLowest = new sUnlockTier();

        mostLowest.tier = eTier.tier1; mostLowest.levelID = ActualMissionLevel[eTier.tier1];
        for (int i = (int)eTier.tier5 - 1; i > (int)eTier.tier1; i--)
        {
            eTier tier = (eTier)i;
            if (IsTierAvalilable(tier) && ActualMissionLevel[tier] > 0)
            {
                mostHighest.tier = tier; mostHighest.levelID = ActualMissionLevel[tier];
                return mostHighest;
            }
        }
        return mostLowest;
    }

    /// <summary>
    /// Counts completed levels after the given point, over open tiers that come before gm_endurance
    /// in the enum. Levels done in a tier are its next level minus 1. Example: ut is tier2 level 3,
    /// tier2's next level is 8 and tier3's is 4, giving 7 - 3 + 3 = 7. Tiers before ut.tier add
    /// nothing.
    /// </summary>
    public static int GetCompletedLevelCount(sUnlockTier ut)
    {
        int count = 0;
        foreach (eTier tier in tierTypes)
        {
            if (IsTierAvalilable(tier) && (int)tier < (int)eTier.gm_endurance)
            {
                if (tier > ut.tier)
                {
                    count += Mathf.Max(0, ActualMissionLevel[tier] - 1);
                }
                else if (tier == ut.tier)
                {
                    count += Mathf.Max(0, ActualMissionLevel[tier] - 1) - ut.levelID;
                }
            }
        }

        return count;
    }

    #endregion

    #region MysteryBox

    /// <summary>
    /// Returns the live dictionary, so a caller's edits change the profile directly.
    /// </summary>
    public static Dictionary<int, int> GetMysteryBoxes()
    {
        return User._mysteryBoxes;
    }

    public static int GetMysteryBox(int id)
    {
        if (_mysteryBoxes.ContainsKey(id))
        {
            return _mysteryBoxes[id];
        }

        return 0;
    }

    /// <summary>
    /// Overwrites the count, while AddMysteryBox accumulates. Neither flags saving, and a count of
    /// zero or below stays in memory but is dropped when saved.
    /// </summary>
    public static void SetMysteryBox(int id, int mysteryCount)
    {
        if (_mysteryBoxes.ContainsKey(id))
        {
            _mysteryBoxes[id] = mysteryCount;
        }
        else
        {
            _mysteryBoxes.Add(id, mysteryCount);
        }
    }

    public static void AddMysteryBox(int id, int mysteryCount)
    {
        if (_mysteryBoxes.ContainsKey(id))
        {
            _mysteryBoxes[id] += mysteryCount;
        }
        else
        {
            _mysteryBoxes.Add(id, mysteryCount);
        }
    }

    #endregion

    #region Ammo

    /// <summary>
    /// A collection with no entry yet is created with its starter magazine, so the first read both
    /// stores and returns that amount. Collections without ammo data return 0 and store nothing.
    /// </summary>
    public static int GetAmmo(eWeaponCollection collection)
    {
        if (_ammos.ContainsKey(collection))
        {
            return _ammos[collection];
        }
        else
        {
            AmmoDatas ad = AmmoDatas.GetDatas(collection);
            if (ad != null)
            {
                _ammos.Add(collection, ad.starterMagazine);
                return ad.starterMagazine;
            }
        }

        return 0;
    }

    /// <summary>
    /// Resolves the weapon's collection, so every weapon in one collection reports the same pool;
    /// unknown part types give 0.
    /// </summary>
    public static int GetAmmo(ePartType partType)
    {
        WeaponDatas wd = WeaponDatas.GetDatas(partType);
        if (wd != null)
        {
            return GetAmmo(wd.collection);
        }

        return 0;
    }

    /// <summary>
    /// Overwrites the pool of the weapon's collection without seeding the starter magazine; unknown
    /// part types are ignored.
    /// </summary>
    public static void SetAmmo(ePartType partType, int ammo)
    {
        WeaponDatas wd = WeaponDatas.GetDatas(partType);
        if (wd != null)
        {
            if (_ammos.ContainsKey(wd.collection))
            {
                _ammos[wd.collection] = ammo;
            }
            else
            {
                _ammos.Add(wd.collection, ammo);
            }
        }
    }

    public static void AddAmmo(ePartType partType, int ammo)
    {
        WeaponDatas wd = WeaponDatas.GetDatas(partType);
        if (wd != null)
        {
            AddAmmo(wd.collection, ammo);
        }
    }

    /// <summary>
    /// Seeds a missing collection with its starter magazine before adding, so with a starter of 30
    /// the first AddAmmo of 10 leaves 40. A collection without ammo data starts from 0.
    /// </summary>
    public static void AddAmmo(eWeaponCollection collection, int ammo)
    {
        if (!_ammos.ContainsKey(collection))
        {
            int starterMagazine = 0;
            AmmoDatas ad = AmmoDatas.GetDatas(collection);
            if (ad != null)
            {
                starterMagazine = ad.starterMagazine;
            }
            _ammos.Add(collection, starterMagazine);
        }

        _ammos[collection] += ammo;
    }

    #endregion

    #region Weapons

    /// <summary>
    /// An unowned weapon gets stock data for its type rather than null, so a non-null result
    /// doesn't mean the weapon is owned.
    /// </summary>
    public static WeaponSaveData GetWeaponSaveData(ePartType pType)
    {
        if (_weapons.ContainsKey(pType))
        {
            return _weapons[pType];
        }

        return WeaponSaveData.GetStock(pType);
    }


    /// <summary>
    /// Only replaces an owned weapon's data; data for unowned weapons is dropped.
    /// </summary>
    public static void SetWeaponSaveData(WeaponSaveData wsd)
    {
        if (_weapons.ContainsKey(wsd.partType))
        {
            _weapons[wsd.partType] = wsd;
        }
    }

    /// <summary>
    /// Returns the first owned weapon of the collection in the dictionary's enumeration order, or
    /// null when none is owned.
    /// </summary>
    public static WeaponSaveData GetWeaponSaveDataByCollection(eWeaponCollection collection)
    {
        foreach (ePartType pType in _weapons.Keys)
        {
            WeaponDatas wd = WeaponDatas.GetDatas(pType);
            if (wd != null)
            {
                if (wd.collection == collection)
                {
                    return GetWeaponSaveData(pType);
                }
            }
        }

        return null;
    }

    public static bool HasWeapon(ePartType partType)
    {
        return _weapons.ContainsKey(partType);
    }

    /// <summary>
    /// Called when a weapon timer finishes. Unlike AddWeapon it refreshes the GUI and flags saving,
    /// and it returns false without changes when the weapon is already owned.
    /// </summary>
    private static bool BuyWeapon(ePartType partType, WeaponSaveData wsd)
    {
        if (HasWeapon(partType))
            return false;

        _weapons.Add(partType, wsd);
        OnParamChanged();
        if (GUI_2D.Instance.guiTopBar != null)
        {
            GUI_2D.Instance.guiTopBar.RefreshBadges();
        }
        CGame.needToSaveUserData = true;
        if (GUI_2D.Instance.Get<GUI_Weapons>() != null)
        {
            GUI_2D.Instance.Get<GUI_Weapons>().RefreshScrollList();
        }

        return true;
    }

    public static void AddWeapon(ePartType partType)
    {
        AddWeapon(partType, WeaponSaveData.GetStock(partType));
    }

    /// <summary>
    /// Adds silently, with no GUI refresh and no save flag; a weapon already owned keeps its data.
    /// </summary>
    public static void AddWeapon(ePartType partType, WeaponSaveData wsd)
    {
        if (!_weapons.ContainsKey(partType))
        {
            _weapons.Add(partType, wsd);
        }
    }

    public static void RemoveWeapon(ePartType partType)
    {
        if (_weapons.ContainsKey(partType))
        {
            _weapons.Remove(partType);
        }
    }

    /// <summary>
    /// Repairs the selection when it is unowned or lies outside the range from weapon_minigun up
    /// to, but not including, weapon_shotgun. It falls back to the last valid weapon, then to the
    /// rifle if owned, else to none.
    /// </summary>
    public static void CheckWeapon()
    {
        if (!HasWeapon(SelectedWeaponType) || SelectedWeaponType < ePartType.weapon_minigun || SelectedWeaponType >= ePartType.weapon_shotgun)
        {
            if(HasWeapon(_lastValideWeaponType))
            {
                SelectedWeaponType = _lastValideWeaponType;
            }
            else if (HasWeapon(ePartType.weapon_rifle))
            {
                SelectedWeaponType = ePartType.weapon_rifle;
            }
            else
            {
                SelectedWeaponType = ePartType.none;
            }
        }
    }

    #endregion

    #region Vehicles

    /// <summary>
    /// Unowned vehicles get VehicleSaveData.Stock rather than null.
    /// </summary>
    public static VehicleSaveData GetVehicleSaveData(eVehicle vType)
    {
        if (_vehicles.ContainsKey(vType))
        {
            return _vehicles[vType];
        }

        return VehicleSaveData.Stock;
    }

    /// <summary>
    /// Only replaces an owned vehicle's data.
    /// </summary>
    public static void SetVehicleSaveData(eVehicle vType, VehicleSaveData vsd)
    {
        if (_vehicles.ContainsKey(vType))
        {
            _vehicles[vType] = vsd;
        }
    }

    public static bool HasVehicle(eVehicle vehicleId)
    {
        return _vehicles.ContainsKey(vehicleId);
    }

    /// <summary>
    /// Refuses vehicles already owned. A new purchase becomes LastValidSelectedVehicle, refreshes
    /// the GUI, flags saving and notifies the special offer manager.
    /// </summary>
    public static bool BuyVehicle(eVehicle vehicleId, VehicleSaveData vsd)
    {
        if (User.HasVehicle(vehicleId))
            return false;

        _vehicles.Add(vehicleId, vsd);
        LastValidSelectedVehicle = vehicleId;

        OnParamChanged();
        CGame.needToSaveUserData = true;

        SpecialOfferManager.Instance.OnVehicleBought(vehicleId);

        return true;
    }

    public static void AddVehicle(eVehicle vehicleId)
    {
        AddVehicle(vehicleId, VehicleSaveData.Stock);
    }

    /// <summary>
    /// Adds silently like AddWeapon; a vehicle already owned keeps its data.
    /// </summary>
    public static void AddVehicle(eVehicle vehicleId, VehicleSaveData vsd)
    {
        if (!_vehicles.ContainsKey(vehicleId))
        {
            _vehicles.Add(vehicleId, vsd);
        }
    }

    public static void RemoveVehicle(eVehicle vehicleId)
    {
        if (_vehicles.ContainsKey(vehicleId))
        {
            _vehicles.Remove(vehicleId);
        }
    }

    #endregion

    #region Parts

    public static bool HasPart(eVehicle vehicleId, Part part, bool checkHasVehicle = true)
    {
        // A null part counts as not owned.
        if (part == null) return false;
        return HasPart(vehicleId, part.partType, checkHasVehicle);
    }

    /// <summary>
    /// Static scratch fields shared by every HasPart call and overwritten on each one.
    /// </summary>
    static VehicleSaveData haspart_vsd;
    static int haspart_vsd_count;
    /// <summary>
    /// With checkHasVehicle false, the caller must already know the vehicle is owned. _vehicles is
    /// indexed directly, and a missing key throws KeyNotFoundException.
    /// </summary>
    public static bool HasPart(eVehicle vehicleId, ePartType partType, bool checkHasVehicle = true)
    {
        if (checkHasVehicle && !HasVehicle(vehicleId))
        {
            return false;
        }

        haspart_vsd = _vehicles[vehicleId];
        haspart_vsd_count = haspart_vsd.ownedPartList.Count;

        for (int i = 0; i < haspart_vsd_count; i++)
        {
            if (haspart_vsd.ownedPartList[i] == partType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rejects unowned vehicles, none, and parts already owned, so metascore points go out at most
    /// once per part per vehicle. It neither flags saving nor refreshes the GUI.
    /// </summary>
    public static bool AddPart(eVehicle vehicleId, ePartType partType)
    {
        if (!HasVehicle(vehicleId))
            return false;

        if (partType == ePartType.none)
            return false;

        if (HasPart(vehicleId, partType))
            return false;

        _vehicles[vehicleId].ownedPartList.Add(partType);

        Metascore.Instance.AddPoints(eMetascore.Buy_part, 1);

        return true;
    }

    #endregion

    #region Missions

    /// <summary>
    /// ActualMissionLevel holds the next level to play, so a value of 4 means levels 1 to 3 count
    /// as completed.
    /// </summary>
    public static bool IsLevelCompleted(eTier tier, int levelId)
    {
        return levelId < ActualMissionLevel[tier];
    }

    /// <summary>
    /// Charges gold only, and returns false without changes when the player holds less than the
    /// price.
    /// </summary>
    public static bool SkipMission(int price)
    {
        if (User.Params[RewardType.gold] < price)
            return false;

        User.Params[RewardType.gold] -= price;
        OnParamChanged();

        CGame.needToSaveUserData = true;

        return true;
    }

    #endregion

    #region Vehicle upgrade notification
    /// <summary>
    /// Counts parts the player could get that beat what is fitted: available, with progress met,
    /// not owned, not a stock part, not a weapon, and with a sort value above the best part at the
    /// same placement. Several candidates at one placement each add 1.
    /// </summary>
    public static int GetAvailablePartCount(Vehicle v)
    {
        int result = 0;
        if (CGame.Instance != null && CGame.Instance.storage != null && HasVehicle(v.vType))
        {
            List<Part> parts = v.GetAllPart();
            Part part = null;
            if (parts != null)
            {
                foreach (Part p in parts)
                {
                    if (p.IsAvailable && p.IsProgressCompleted() && !User.HasPart(v.vType, p.partType, false) && !v.vehicleModel.IsStockPart(p.partType) && !p.IsWeapon())
                    {
                        part = v.vehicleModel.GetBestPartAtPlacement(p.partPlacement);
                        if (part != null)
                        {
                            // A negative CompareTo means the current best part sorts below this
                            // candidate, so the candidate is an improvement.
                            if (part.GetSortValue().CompareTo(p.GetSortValue()) < 0)
                            {
                                ++result;
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same filter as GetAvailablePartCount but counts distinct placements. Two better
    /// wheels and one better engine give 2.
    /// </summary>
    public static int GetAvailablePlacementCount(Vehicle v)
    {
        List<ePartPlacement> placementList = new List<ePartPlacement>();
        if (CGame.Instance != null && CGame.Instance.storage != null && v != null && HasVehicle(v.vType))
        {
            List<Part> parts = v.GetAllPart();
            Part part = null;
            if (parts != null)
            {
                foreach (Part p in parts)
                {
                    if (p.IsAvailable && !User.HasPart(v.vType, p.partType, false) && !v.vehicleModel.IsStockPart(p.partType) && p.IsProgressCompleted() && !p.IsWeapon())
                    {
                        part = v.vehicleModel.GetBestPartAtPlacement(p.partPlacement);
                        if (part != null)
                        {
                            if (part.GetSortValue().CompareTo(p.GetSortValue()) < 0)
                            {
                                if (!placementList.Contains(p.partPlacement))
                                {
                                    placementList.Add(p.partPlacement);
                                }
                            }
                        }
                    }
                }
            }
        }

        return placementList.Count;
    }

    /// <summary>
    /// Per-placement count. Unlike the other two counts, it doesn't exclude stock parts or weapons,
    /// and it compares against the best part at the given placement.
    /// </summary>
    public static int GetAvailablePartCountByPlacement(Vehicle v, ePartPlacement placement)
    {
        int result = 0;
        if (CGame.Instance != null && CGame.Instance.storage != null && v != null && HasVehicle(v.vType))
        {
            List<Part> parts = v.GetPartsByPlacement(placement);
            Part part = null;
            if (parts != null)
            {
                foreach (Part p in parts)
                {
                    if (p.IsAvailable && !User.HasPart(v.vType, p.partType, false) && p.IsProgressCompleted())
                    {
                        part = v.vehicleModel.GetBestPartAtPlacement(placement);
                        if (part != null)
                        {
                            if (part.GetSortValue().CompareTo(p.GetSortValue()) < 0)
                            {
                                ++result;
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns 0 or 1 for the vehicle shown in the garage. It is 1 when a next armor or fuel level
    /// exists and its requirement is met, and 0 while a timer of that kind runs. A next level needs
    /// a requirement at the current level and a value after it: with 5 values, level 3 qualifies (4
    /// &gt; 3) and level 4 does not.
    /// </summary>
    public static int GetUpgradeNotificationCount(eVehicleParameters param)
    {
        if (GarageLogic.Instance == null) return 0;

        Vehicle v = GarageLogic.Instance.GetVehicle();
        if (v == null) return 0;

        VehicleSaveData vsd = GetVehicleSaveData(v.vType);

        int result = 0;

        if (HasVehicle(v.vType))
        {
            if (param == eVehicleParameters.armor)
            {
                if (
                    v.Datas.armorUpgradeRequirement.Count > vsd.armorLevel &&
                    v.Datas.armorUpgradeValues.Count - 1 > vsd.armorLevel &&
                    v.Datas.armorUpgradeRequirement[vsd.armorLevel].IsProgressCompleted()
                )
                {
                    result += 1;
                }

                if (GetTimerSaveData(eTimerType.car_armor) != null && result > 0)
                {
                    result -= 1;
                }
            }
            if (param == eVehicleParameters.fuel)
            {
                if (
                    v.Datas.fuelUpgradeRequirement.Count > vsd.fuelLevel &&
                    v.Datas.fuelUpgradeValues.Count - 1 > vsd.fuelLevel &&
                    v.Datas.fuelUpgradeRequirement[vsd.fuelLevel].IsProgressCompleted()
                )
                {
                    result += 1;
                }

                if (GetTimerSaveData(eTimerType.car_fuel) != null && result > 0)
                {
                    result -= 1;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// type 0 counts cooldown and damage, 1 only cooldown, 2 only damage, and other values give 0.
    /// Each kind adds 1 when the weapon is owned and the requirement at its current level is met,
    /// so the result ranges from 0 to 2.
    /// </summary>
    public static int GetWeaponNotificationCount(ePartType partType, int type = 0)
    {
        if (partType == ePartType.none)
            return 0;

        WeaponDatas w = WeaponDatas.GetDatas(partType);
        WeaponSaveData wsd = GetWeaponSaveData(partType);

        int result = 0;
        if (type == 0 || type == 1)
        {
            if (
                w != null &&
                wsd != null &&
                HasWeapon(partType) &&
                w.cooldownUpgradeRequirement.Count > wsd.cooldownLevel &&
                w.cooldownUpgradeRequirement[wsd.cooldownLevel].IsProgressCompleted()
            )
            {
                result += 1;
            }
        }
        if (type == 0 || type == 2)
        {
            if (
                w != null &&
                wsd != null &&
                HasWeapon(partType) &&
                w.damageUpgradeRequirement.Count > wsd.damageLevel &&
                w.damageUpgradeRequirement[wsd.damageLevel].IsProgressCompleted()
            )
            {
                result += 1;
            }
        }

        return result;
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// -1 marks the value as not yet read; the getter loads "ACTT" from PlayerPrefs on first use.
    /// </summary>
    private static MenuTutorial.eID actualTutorialId = (MenuTutorial.eID)(-1);
    public static MenuTutorial.eID ActualTutorialId
    {
        get
        {
            if (actualTutorialId == (MenuTutorial.eID)(-1))
            {
                actualTutorialId = (MenuTutorial.eID)PlayerPrefs.GetInt("ACTT", (int)MenuTutorial.eID.none);
            }

            return actualTutorialId;
        }
        set
        {
            // Setting a tutorial that is already completed is ignored, so the stored current id
            // stays as it was.
            if (IsCompletedTutorial(value)) return;

            PlayerPrefs.SetInt("ACTT", (int)value);
            actualTutorialId = value;
        }
    }

    /// <summary>
    /// Completes only the current tutorial and returns false for any other id. On success it clears
    /// the current id and resets MenuTutorial's step index.
    /// </summary>
    public static bool CompleteTutorial(MenuTutorial.eID id)
    {
        if (IsCompletedTutorial(id) || ActualTutorialId != id)
            return false;

        CompletedTutorials.Add(id);
        // Goes through the setter, which writes none to PlayerPrefs unless none itself is in the
        // completed list.
        ActualTutorialId = MenuTutorial.eID.none;
        MenuTutorial.ActualTutorialIdx = 0;

        CGame.needToSaveUserData = true;

        return true;
    }

    /// <summary>
    /// Marks a tutorial completed whichever one is current, and leaves the current id untouched.
    /// </summary>
    public static void ForceCompleteTutorial(MenuTutorial.eID id)
    {
        if (IsCompletedTutorial(id))
            return;

        CompletedTutorials.Add(id);

        CGame.needToSaveUserData = true;
    }

    public static bool IsCompletedTutorial(MenuTutorial.eID id)
    {
        for (int i = 0; i < CompletedTutorials.Count; i++)
        {
            if (CompletedTutorials[i] == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Changes memory only; it doesn't flag saving.
    /// </summary>
    public static void RemoveTutorial(MenuTutorial.eID id)
    {
        if (CompletedTutorials.Contains(id))
        {
            CompletedTutorials.Remove(id);
        }
    }

    #endregion

    #region Challenges

    /// <summary>
    /// Adding and then assigning leaves the entry equal to actualLevel whether or not it existed
    /// before.
    /// </summary>
    public static void SetChallengeActualLevel(int levelId, int actualLevel)
    {
        if (!_challengeActualLevels.ContainsKey(levelId))
        {
            _challengeActualLevels.Add(levelId, 0);
        }

        _challengeActualLevels[levelId] = actualLevel;
    }

    public static int GetChallengeActualLevel(int levelId)
    {
        if (_challengeActualLevels.ContainsKey(levelId))
        {
            return _challengeActualLevels[levelId];
        }

        return 0;
    }

    #endregion

    #region Timers

    /// <summary>
    /// A second timer of a type already present is ignored. The start sound plays 0.2 seconds
    /// later, and only when maxTime is above 0 and needSound is set. The list is re-sorted by
    /// numeric timer type after each add.
    /// </summary>
    public static void AddTimer(TimerSaveData tsd, bool needSound = true)
    {
        if (GetTimerSaveData(tsd.type) != null)
            return;

        if (tsd.maxTime > 0f && needSound)
        {
            Util.CallWithDelay(0.2f, () =>
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Timer_Start_01);
            });
        }

        TimerSaveDatas.Add(tsd);
        TimerSaveDatas.Sort((TimerSaveData t1, TimerSaveData t2) => { return ((int)t1.type).CompareTo((int)t2.type); });

        CGame.needToSaveUserData = true;
    }

    /// <summary>
    /// Groups timer types that share one slot: fuel and armor upgrades share one, and so do weapon
    /// damage and reload. Types not listed, such as explore and daily_reward_box, are not keys, so
    /// looking them up throws.
    /// </summary>
    private static Dictionary<eTimerType, List<eTimerType>> timerCategories = new Dictionary<eTimerType, List<eTimerType>>(){
        {eTimerType.car, new List<eTimerType>(){eTimerType.car}},
        {eTimerType.weapon, new List<eTimerType>(){eTimerType.weapon}},
        {eTimerType.car_fuel, new List<eTimerType>(){eTimerType.car_fuel, eTimerType.car_armor}},
        {eTimerType.car_armor, new List<eTimerType>(){eTimerType.car_fuel, eTimerType.car_armor}},
        {eTimerType.weapon_damage, new List<eTimerType>(){eTimerType.weapon_damage, eTimerType.weapon_reload}},
        {eTimerType.weapon_reload, new List<eTimerType>(){eTimerType.weapon_damage, eTimerType.weapon_reload}},
        {eTimerType.car_part, new List<eTimerType>(){eTimerType.car_part}},
        {eTimerType.special_offer, new List<eTimerType>(){eTimerType.special_offer}},
        {eTimerType.double_cash, new List<eTimerType>(){eTimerType.double_cash}},
        {eTimerType.forge, new List<eTimerType>(){eTimerType.forge}},
        {eTimerType.forge2, new List<eTimerType>(){eTimerType.forge2}},
        {eTimerType.forge3, new List<eTimerType>(){eTimerType.forge3}},
        {eTimerType.vipLevelUp, new List<eTimerType>(){eTimerType.vipLevelUp}}
    };
    /// <summary>
    /// Returns the first running timer of the category in list order. For car_armor that is a
    /// running car_fuel timer if there is one, else a car_armor one, else null.
    /// </summary>
    public static TimerSaveData GetTimerSaveDataByCategory(eTimerType type)
    {
        TimerSaveData result = null;
        foreach(eTimerType t in timerCategories[type])
        {
            if (result == null)
            {
                result = User.GetTimerSaveData(t);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first timer of the type, or null. The id isn't compared, so with several timers
    /// of one type the earliest in the sorted list is returned.
    /// </summary>
    public static TimerSaveData GetTimerSaveData(eTimerType type)
    {
        foreach (TimerSaveData tsd in TimerSaveDatas)
        {
            if (tsd != null && tsd.type == type)
            {
                return tsd;
            }
        }

        return null;
    }

    public static TimerSaveData GetTimerSaveData(eTimerType type, int id)
    {
        foreach (TimerSaveData tsd in TimerSaveDatas)
        {
            if (tsd != null && tsd.type == type && tsd.id == id)
            {
                return tsd;
            }
        }

        return null;
    }

    /// <summary>
    /// Counts running timers other than explore and daily reward box ones.
    /// </summary>
    public static int GetUpgradeTimerSaveDataCount()
    {
        int result = 0;

        if (TimerSaveDatas != null)
        {
            foreach (TimerSaveData tsd in TimerSaveDatas)
            {
                if (tsd.type == eTimerType.explore || tsd.type == eTimerType.daily_reward_box) continue;
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// Counts explore timers whose countdown has reached zero or below.
    /// </summary>
    public static int GetCompletedExplores()
    {
        int result = 0;

        foreach (TimerSaveData tsd in TimerSaveDatas)
        {
            if (tsd.type == eTimerType.explore && tsd.GetRechargeCountdown() <= 0)
            {
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// Finds the timer matching type and id, moves its end earlier by sec seconds and keeps the
    /// endTime ticks equal to EndDate. It returns whether the timer is now due: a timer ending 300
    /// seconds from now, sped up by 120, has 180 seconds left and returns false. No match returns
    /// false.
    /// </summary>
    public static bool SpeedUpTimer(TimerSaveData tsd, int sec)
    {
        if (TimerSaveDatas != null)
        {
            for (int i = 0; i < TimerSaveDatas.Count; i++)
            {
                TimerSaveData t = TimerSaveDatas[i];

                if (t != null)
                {
                    if (t.type == tsd.type && t.id == tsd.id)
                    {
                        Debug.Log("FOUND TIMER - " + t.type + " " + t.EndDate);

                        t.EndDate = t.EndDate.AddSeconds(-sec);
                        t.endTime = t.EndDate.Ticks;

                        TimerSaveDatas[i] = t;

                        Debug.Log("SPEED UP TIMER - " + t.type + " " + t.EndDate);

                        CGame.needToSaveUserData = true;
                        // Due means ending at or before local time now, the same clock CheckTimers
                        // compares against.
                        return t.EndDate <= DateTime.Now;
                    }
                }
            }
        }

        return false;

    }

    #region Daily Reward Box

    /// <summary>
    /// Starts the next daily box timer unless one is already running. The first box uses the
    /// first-time duration and starts silently; later boxes use the regular duration and play the
    /// sound. DailyRewardBoxCount counts the boxes started.
    /// </summary>
    public static void CheckDailyRewardBox()
    {
        TimerSaveData tsd = GetTimerSaveData(eTimerType.daily_reward_box);
        if (tsd != null)
        {
            return;
        }

        int timer = GameDatas.DAILY_REWARD_BOX_TIMER;
        if (DailyRewardBoxCount == 0)
        {
            timer = GameDatas.DAILY_REWARD_BOX_TIMER_FIRST;
        }

        // The end time is timer seconds from now, passed as ticks.
        TimerSaveData t = 
            new TimerSaveData(eTimerType.daily_reward_box, 0, 0, timer, DateTime.Now.AddSeconds(timer).Ticks, true, 0);
        AddTimer(t, DailyRewardBoxCount != 0);

        if (GUI_2D.Instance.guiMap != null)
        {
            GUI_2D.Instance.guiMap.RefreshDailyRewardBox();
        }

        DailyRewardBoxCount++;
    }

    #endregion

    #region Complete timer

    /// <summary>
    /// Coroutine run once per finished timer. Before its first yield it applies the timer's effect
    /// and removes the timer. It then refreshes screens, waits while popups, level-up handling or
    /// certain tutorials are pending (unless force is set), shows the result popup and updates
    /// tutorials. completeTimerCount stays raised for the whole run, and ForceForbidUpdateTimers is
    /// cleared at the end.
    /// </summary>
    public static IEnumerator CompleteTimer(TimerSaveData tsd, bool force = false)
    {
        ++completeTimerCount;

        int newLevel = 0;

        switch (tsd.type)
        {
            case eTimerType.car_fuel:
                {
                    // The timer id holds the vehicle. The new level sticks only for an owned
                    // vehicle, because SetVehicleSaveData ignores unowned ones.
                    VehicleSaveData vsd = GetVehicleSaveData((eVehicle)tsd.id);
                    vsd.fuelLevel += 1;
                    SetVehicleSaveData((eVehicle)tsd.id, vsd);
                    newLevel = vsd.fuelLevel;
                }
                break;
            case eTimerType.car_armor:
                {
                    VehicleSaveData vsd = GetVehicleSaveData((eVehicle)tsd.id);
                    vsd.armorLevel += 1;
                    SetVehicleSaveData((eVehicle)tsd.id, vsd);
                    newLevel = vsd.armorLevel;
                }
                break;
            case eTimerType.weapon_damage:
                {
                    // The timer id holds the weapon part type, and SetWeaponSaveData keeps the new
                    // level only for an owned weapon.
                    WeaponSaveData wsd = GetWeaponSaveData((ePartType)tsd.id);
                    wsd.damageLevel += 1;
                    SetWeaponSaveData(wsd);
                    newLevel = wsd.damageLevel;
                }
                break;
            case eTimerType.weapon_reload:
                {
                    WeaponSaveData wsd = GetWeaponSaveData((ePartType)tsd.id);
                    wsd.cooldownLevel += 1;
                    SetWeaponSaveData(wsd);
                    newLevel = wsd.cooldownLevel;
                }
                break;
            // id holds the vehicle and id2 the part type.
            case eTimerType.car_part:
                {
                    GUI_CarCustomization.needToPlayBuyFX = true;
                    eVehicle vType = (eVehicle)tsd.id;
                    ePartType pType = (ePartType)tsd.id2;
                    AddPart(vType, pType);
                }
                break;
            case eTimerType.weapon:
                {
                    ePartType pType = (ePartType)tsd.id;
                    WeaponSaveData wsd = WeaponSaveData.GetStock(pType);
                    BuyWeapon(pType, wsd);
                }
                break;
            case eTimerType.car:
                {
                    eVehicle vType = (eVehicle)tsd.id;
                    VehicleSaveData vsd = VehicleSaveData.Stock;
                    BuyVehicle(vType, vsd);
                }
                break;
            case eTimerType.special_offer:
                {
                    SpecialOfferManager.Instance.RemoveOffer();
                }
                break;
            case eTimerType.forge:
            case eTimerType.forge2:
            case eTimerType.forge3:
                {
                    // For forge timers, the id holds the IAP whose conversion StartConvertToken
                    // already paid for.
                    CompleteConvertToken((eIAP)tsd.id);
                }
                break;
            case eTimerType.daily_reward_box:
                break;
            case eTimerType.vipLevelUp:
                break;
        }

        // Removal happens before the first yield, so when CheckTimers starts this coroutine the
        // entry is already gone by the time StartCoroutine returns.
        TimerSaveDatas.Remove(tsd);

        CGame.needToSaveUserData = true;

        // Screens refresh right after the state change and before any waiting, so open views show
        // the new levels at once.
        GUI_Garage gui_Garage = GUI_2D.Instance.Get<GUI_Garage>();
        if (gui_Garage != null)
        {
            gui_Garage.RefreshDefaultParameters();
            gui_Garage.RefreshVehicleInfos();
            GUI_2D.Instance.StartCoroutine(gui_Garage.RefreshCustomization());

            if (gui_Garage.guiCarCustomization != null)
            {
                gui_Garage.guiCarCustomization.Refresh();
                gui_Garage.guiCarCustomization.ShowUnlockFX();
            }
        }
        if (GUI_2D.Instance.Get<GUI_Weapons>() != null)
        {
            GUI_2D.Instance.Get<GUI_Weapons>().RefreshWeapon();
        }
        if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
        {
            GUI_2D.Instance.Get<GUI_StartGame>().RefreshAfterUpgrade();
        }
        if (GUI_2D.Instance.guiMap != null)
        {
            GUI_2D.Instance.guiMap.RefreshBadges();
            GUI_2D.Instance.guiMap.RefreshGameModeButtons();
        }
        if (GUI_2D.Instance.Get<GUI_Inventory>() != null)
        {
            GUI_2D.Instance.Get<GUI_Inventory>().Refresh();
        }

        if (GUI_2D.Instance.Get<GUI_TimerInProgress>() != null)
        {
            // An open timer progress popup is closed, and the coroutine waits for it to close
            // before going on.
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_TimerInProgress>());
        }

        // The short pause happens only for timers that had a duration.
        if (tsd.maxTime > 0)
        {
            yield return new WaitForSeconds(0.2f);
        }

        // Holds the result popup back in three cases: a weapon-buying tutorial is current and this
        // isn't a weapon or forge timer; any popup is open; or a level-up is pending or the
        // endurance, challenge or mystery box tutorial is current. It polls every 0.2 seconds, and
        // force leaves the loop at once.
        while (
            (
                (
                    User.ActualTutorialId == MenuTutorial.eID.buyMagazine ||
                    User.ActualTutorialId == MenuTutorial.eID.buyWeapon ||
                    User.ActualTutorialId == MenuTutorial.eID.playAfterBuyWeapon
                ) &&
                (
                    tsd.type != eTimerType.weapon &&
                    tsd.type != eTimerType.forge &&
                    tsd.type != eTimerType.forge2 &&
                    tsd.type != eTimerType.forge3
                )
            )
            ||
            (
                GUI_2D.Instance.HasPopup() ||
                (
                    GUI_2D.Instance.HasPopup() &&
                    User.ActualTutorialId != MenuTutorial.eID.none
                ) ||
                (
                    MissionSystem.needToHandleLevelUp ||
                    User.ActualTutorialId == MenuTutorial.eID.showGameModeEndurance ||
                    User.ActualTutorialId == MenuTutorial.eID.showGameModeChallenge ||
                    User.ActualTutorialId == MenuTutorial.eID.mysterybox
                )
            )
        )
        {
            if (!force)
                yield return new WaitForSeconds(0.2f);
            else
                break;
        }

        switch (tsd.type)
        {
            case eTimerType.car_fuel:
                // Each upgrade popup is passed one more than the stored level.
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Upgrade_Completed>(GUI_Upgrade_Component.eUpgradeType.car_fuel, newLevel + 1));
                break;
            case eTimerType.car_armor:
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Upgrade_Completed>(GUI_Upgrade_Component.eUpgradeType.car_armor, newLevel + 1));
                break;
            case eTimerType.weapon_damage:
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Upgrade_Completed>(GUI_Upgrade_Component.eUpgradeType.weapon_damage, newLevel + 1));
                break;
            case eTimerType.weapon_reload:
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Upgrade_Completed>(GUI_Upgrade_Component.eUpgradeType.weapon_reload, newLevel + 1));
                break;
            case eTimerType.car:
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Buy_Car>((eVehicle)tsd.id));
                // Once the car popup closes, the forge tutorial is completed.
                MenuTutorial.Complete(MenuTutorial.eID.forge);
                break;
            case eTimerType.weapon:
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Buy_Weapon>((ePartType)tsd.id));
                // Once the weapon popup closes, the buy-weapon tutorial completes and the magazine
                // tutorial is shown.
                MenuTutorial.Complete(MenuTutorial.eID.buyWeapon);
                MenuTutorial.Show(MenuTutorial.eID.buyMagazine);
                break;
            case eTimerType.car_part:
                // The part popup appears only outside tutorials or during the customization one,
                // when parts use timers, and when the customization panel isn't already active.
                if (User.ActualTutorialId == MenuTutorial.eID.none ||
                    User.ActualTutorialId == MenuTutorial.eID.customization)
                {
                    if (GameDatas.USE_TIMER_FOR_VEHICLE_PARTS == true)
                    {
                        if (GUI_2D.Instance.Get<GUI_Garage>() == null ||
                            !GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.gameObject.activeSelf
                            )
                        {
                            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Buy_Parts>((eVehicle)tsd.id, (ePartType)tsd.id2));
                        }
                    }
                }
                break;
            case eTimerType.explore:

                GUI_2D.Instance.RefreshMap();
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());

                // The explore level is looked up in tier gm_explore under the timer's id.
                GameMode gm = MissionSystem.GetLevel(eTier.gm_explore, tsd.id);
                if (gm != null && gm.LevelMode == eLevelMode.explore)
                {
                    GMExplore gmExplore = (GMExplore)gm;
                    if (tsd.isSuccessful)
                    {
                        // A successful explore pays its reward through AddReward, and the finished
                        // popup appears only for a non-null reward. A failed explore shows its own
                        // popup instead.
                        LevelUpReward lur = gmExplore.GetReward();
                        User.AddReward(lur, true);
                        if (lur != null)
                        {
                            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_ExploreFinished>(gmExplore, lur, tsd.extraParam));
                        }
                    }
                    else
                    {
                        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_ExploreFailed>(gmExplore, tsd.extraParam));
                    }
                }
                break;
            case eTimerType.double_cash:
                GUI_2D.Instance.RefreshMap();
                break;
            case eTimerType.forge:
            case eTimerType.forge2:
            case eTimerType.forge3:
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_ForgeFinished>((eIAP)tsd.id));
                break;
            case eTimerType.daily_reward_box:
                GameDatas.MysteryBox_Data data = GameDatas.GetRandomDailyRewardMysteryBoxData();
                if (data != null)
                {
                    Dictionary<RewardType, int> rewards = data.Convert();
                    User.AddReward(rewards, true);
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(rewards));
                }

                // Finishing one daily box starts the timer for the next one.
                CheckDailyRewardBox();
                break;
            case eTimerType.vipLevelUp:
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_VIPLevelUp>(tsd.id));
                break;
        }

        // These tutorial steps run after every kind of timer; whether each one applies is left to
        // MenuTutorial.
        MenuTutorial.Complete(MenuTutorial.eID.customization);
        MenuTutorial.Show(MenuTutorial.eID.playAfterCustomization);

        MenuTutorial.Complete(MenuTutorial.eID.upgradeArmor);
        MenuTutorial.Complete(MenuTutorial.eID.upgradeFuel);
        // The armor tutorial is shown again only when another armor upgrade is ready.
        if (GetUpgradeNotificationCount(eVehicleParameters.armor) > 0)
        {
            MenuTutorial.Show(MenuTutorial.eID.upgradeArmor);
        }
        MenuTutorial.Show(MenuTutorial.eID.playAfterUpgrade);

        // CheckTimers may complete timers again after this.
        ForceForbidUpdateTimers = false;

        MenuTutorial.CheckTutorialsAfterLevelUp();
        --completeTimerCount;
    }

    static List<IEnumerator> enumeratorList = new List<IEnumerator>();
    /// <summary>
    /// Number of CompleteTimer coroutines still running.
    /// </summary>
    public static int completeTimerCount = 0;
    public static bool ForceForbidUpdateTimers = false;

    #endregion

    /// <summary>
    /// Runs only outside active play: either no GameLogic exists, or its state is at or before
    /// waitToStart and no intro is playing. It also needs CGame started, timers not forbidden, and
    /// a screen that accepts timer GUI. Expired timers complete, except explore and daily box ones,
    /// which are flagged and announced once and then wait to be collected.
    /// </summary>
    public static void CheckTimers()
    {
        if (GameLogic.Instance == null || (GameLogic.Instance.State <= GameLogic.eState.waitToStart && !GameLogic.Instance.IsPlayingIntro))
        {
            if (
                CGame.Instance._started &&
                !ForceForbidUpdateTimers &&
                GUI_2D.Instance.HasValideTimerGUI() &&
                TimerSaveDatas != null
                )
            {
                for (int i = 0; i < TimerSaveDatas.Count; i++)
                {
                    if (TimerSaveDatas[i].EndDate < DateTime.Now)
                    {
                        if (TimerSaveDatas[i].type != eTimerType.explore && TimerSaveDatas[i].type != eTimerType.daily_reward_box)
                        {
                            Debug.Log("CompleteTimer....");
                            GUI_2D.Instance.StartCoroutine(CompleteTimer(TimerSaveDatas[i]));
                            // CompleteTimer removes the entry synchronously, so the index steps
                            // back to visit the element that moved into this slot.
                            --i;
                        } 
                        else if(!TimerSaveDatas[i].isJustCompleted)
                        {
                            TimerSaveDatas[i].isJustCompleted = true;
                            GUI_2D.Instance.RefreshMap();
                            GUI_2D.Instance.guiNotification.AddNotification(TimerSaveDatas[i]);
                            // Notifications show at once only on the results and map screens;
                            // elsewhere they stay queued.
                            if (GUI_2D.Instance.Get<GUI_Results>() != null ||
                                GUI_2D.Instance.Get<GUI_Results_Challenge>() != null ||
                                GUI_2D.Instance.Get<GUI_Results_Endurance>() != null ||
                                GUI_2D.Instance.Get<GUI_Map2>() != null)
                            {
                                GUI_2D.Instance.guiNotification.ShowNotifications();
                            }
                            GUI_TimerInProgress guiUpgradeTimerPopup = GUI_2D.Instance.Get<GUI_TimerInProgress>();
                            // Closes the progress popup only if it is showing this very timer.
                            if (guiUpgradeTimerPopup != null &&
                                guiUpgradeTimerPopup.GetTimerSaverData() == TimerSaveDatas[i])
                            {
                                GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_TimerInProgress>());
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the first timer of the type only, without flagging saving.
    /// </summary>
    public static void RemoveTimer(eTimerType timerType)
    {
        TimerSaveData tsd = GetTimerSaveData(timerType);
        if (tsd != null)
        {
            if (TimerSaveDatas.Contains(tsd))
            {
                TimerSaveDatas.Remove(tsd);
            }
        }
    }

    #endregion

    #region Load&Save

    /// <summary>
    /// Deletes every PlayerPrefs key, both the profile blob and the separate settings. The static
    /// fields keep their values until the next load.
    /// </summary>
    public static void Reset()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Builds a new-player profile and writes it out at once: zeroed currencies with the starter
    /// coin and gold, mission level 1 in every tier, default settings and the musclecar.
    /// </summary>
    private static void ResetData()
    {
        Logger.Log("Set default player data");

        _params = new Dictionary<RewardType, int>();
        foreach (RewardType rt in rewardTypes)
        {
            _params.Add(rt, 0);
        }
        _params[RewardType.coin] = GameDatas.USER_STARTER_COIN;
        _params[RewardType.gold] = GameDatas.USER_STARTER_GOLD;

        _age = -1;
        _selectedVehicle = eVehicle.musclecar;
        _vehicles.Clear();
        _weapons.Clear();
        _ammos.Clear();
        _mysteryBoxes.Clear();
        _challengeActualLevels.Clear();
        _isAvatarSet = false;
        // Goes through the setter. With weapons cleared, none isn't owned, so
        // _lastValideWeaponType keeps its previous value.
        SelectedWeaponType = ePartType.none;

        BestCash = 0;
        BestScore = 0;
        BestDistance = 0;
        CrateGenerateMaxDistance = 0;
        BestKills = 0;
        BestCombo = 0;
        TotalDistance = 0;
        TotalKills = 0;
        PlayTime = 0;
        IngameTime = 0;

        HasIAP_DoubleCoins = false;
        HasIAP_NoAds = false;
        HasIAP_HalfPriceCars = false;

        IsSoundEnabled = true;
        IsMusicEnabled = true;
        IsNotificationEnabled = true;
        IsGoreModeEnabled = true;

        PlayCount = 0;
        RoadMysteryBoxCount = 0;

        ActualMissionLevel = new Dictionary<eTier, int>();
        foreach (eTier t in tierTypes)
        {
            ActualMissionLevel.Add(t, 1);
        }

        ActualChallengeLevel = 0;
        ActualEnduranceLevel = 0;
        ActualExploreLevel = 0;
        LastSelectedLevelId = 0;
        LastSelectedTier = eTier.tier1;
        LastSelectedMissionTier = eTier.tier1;

        Name = "Player";
        CompletedTutorials = new List<MenuTutorial.eID>();
        OwnedAvatars = new List<int>();
        SelectedAvatar = 0;
        _tiltSensitivity = 0.5f;
        TimerSaveDatas = new List<TimerSaveData>();
        LastVersion = VERSION;
        VIPPoints = 0;
        MetascorePoints = 0;
        IsForgeEnabled = new bool[] { true, false, false };

        Control = eControl.touch;

        if (!_vehicles.ContainsKey(eVehicle.musclecar))
            AddVehicle(eVehicle.musclecar);

        SaveData();
    }

    /// <summary>
    /// Decrypts and parses first. If that doesn't yield a JSON object, it parses the input as plain
    /// JSON, so both the encrypted local blob and an unencrypted string are accepted. It returns
    /// null when neither parses to an object.
    /// </summary>
    public static Hashtable ToHashTable(string serverData)
    {
        Hashtable hashtable = null;
        System.Object jsonObject;

        string decryptedData = RC4.Decrypt("RC4_KEY_PLACEHOLDER", serverData);
        jsonObject = MiniJSON.JsonDecode(decryptedData);
        if (!(jsonObject is Hashtable))
        {
            jsonObject = MiniJSON.JsonDecode(serverData);
        }

        hashtable = jsonObject as Hashtable;

        return hashtable;
    }

    /// <summary>
    /// An empty blob means a new player, so the method falls to ResetData. Otherwise each field
    /// reads its short key and takes a default when the key is absent, so saves lacking newer keys
    /// still load. Collections are cleared before reading. Weapons must load before the selected
    /// weapon is assigned, and vehicles before the selected vehicle is checked.
    /// </summary>
    private static void LoadData()
    {
        string data = PlayerPrefs.GetString("PlayerData", string.Empty);
        if (data == string.Empty)
        {
            ResetData();
            return;
        }

        Logger.Log("Player data loaded! (Data : " + data + ")");

        Hashtable hashtable = ToHashTable(data);

        // Rebuilt with every reward type at 0, so types without a saved key still exist for Params
        // indexing.
        _params.Clear();
        foreach (RewardType rt in rewardTypes)
        {
            _params.Add(rt, 0);
        }
        _params[RewardType.coin] = hashtable["C"] != null ? int.Parse(hashtable["C"].ToString()) : GameDatas.USER_STARTER_COIN;
        _params[RewardType.gold] = hashtable["G"] != null ? int.Parse(hashtable["G"].ToString()) : GameDatas.USER_STARTER_GOLD;
        _params[RewardType.challengeTicket] = hashtable["T"] != null ? int.Parse(hashtable["T"].ToString()) : 0;
        _params[RewardType.enduranceTicket] = hashtable["EnT"] != null ? int.Parse(hashtable["EnT"].ToString()) : 0;
        _params[RewardType.timerTicket0] = hashtable["tt0"] != null ? int.Parse(hashtable["tt0"].ToString()) : 0;
        _params[RewardType.timerTicket1] = hashtable["tt1"] != null ? int.Parse(hashtable["tt1"].ToString()) : 0;
        _params[RewardType.timerTicket2] = hashtable["tt2"] != null ? int.Parse(hashtable["tt2"].ToString()) : 0;
        _params[RewardType.timerTicket3] = hashtable["tt3"] != null ? int.Parse(hashtable["tt3"].ToString()) : 0;
        _params[RewardType.token_vehicle_bronze] = hashtable["tv0"] != null ? int.Parse(hashtable["tv0"].ToString()) : 0;
        _params[RewardType.token_vehicle_silver] = hashtable["tv1"] != null ? int.Parse(hashtable["tv1"].ToString()) : 0;
        _params[RewardType.token_vehicle_gold] = hashtable["tv2"] != null ? int.Parse(hashtable["tv2"].ToString()) : 0;
        _params[RewardType.token_vehicle_upgrade_bronze] = hashtable["tvu0"] != null ? int.Parse(hashtable["tvu0"].ToString()) : 0;
        _params[RewardType.token_vehicle_upgrade_silver] = hashtable["tvu1"] != null ? int.Parse(hashtable["tvu1"].ToString()) : 0;
        _params[RewardType.token_vehicle_upgrade_gold] = hashtable["tvu2"] != null ? int.Parse(hashtable["tvu2"].ToString()) : 0;
        _params[RewardType.token_vehicle_parts_bronze] = hashtable["tvp0"] != null ? int.Parse(hashtable["tvp0"].ToString()) : 0;
        _params[RewardType.token_vehicle_parts_silver] = hashtable["tvp1"] != null ? int.Parse(hashtable["tvp1"].ToString()) : 0;
        _params[RewardType.token_vehicle_parts_gold] = hashtable["tvp2"] != null ? int.Parse(hashtable["tvp2"].ToString()) : 0;
        _params[RewardType.token_weapon_bronze] = hashtable["tw0"] != null ? int.Parse(hashtable["tw0"].ToString()) : 0;
        _params[RewardType.token_weapon_silver] = hashtable["tw1"] != null ? int.Parse(hashtable["tw1"].ToString()) : 0;
        _params[RewardType.token_weapon_gold] = hashtable["tw2"] != null ? int.Parse(hashtable["tw2"].ToString()) : 0;
        _params[RewardType.token_weapon_upgrade_bronze] = hashtable["twu0"] != null ? int.Parse(hashtable["twu0"].ToString()) : 0;
        _params[RewardType.token_weapon_upgrade_silver] = hashtable["twu1"] != null ? int.Parse(hashtable["twu1"].ToString()) : 0;
        _params[RewardType.token_weapon_upgrade_gold] = hashtable["twu2"] != null ? int.Parse(hashtable["twu2"].ToString()) : 0;
        _age = hashtable["AE"] != null ? int.Parse(hashtable["AE"].ToString()) : -1;
        _selectedVehicle = (eVehicle)(hashtable["SV"] != null ? int.Parse(hashtable["SV"].ToString()) : (int)eVehicle.musclecar);
        _isAvatarSet = hashtable["iAS"] != null ? int.Parse(hashtable["iAS"].ToString()) == 1 : false;
        SelectedAvatar = hashtable["SAV"] != null ? int.Parse(hashtable["SAV"].ToString()) : 0;
        BestCash = hashtable["BCASH"] != null ? int.Parse(hashtable["BCASH"].ToString()) : 0;
        BestScore = hashtable["BS"] != null ? int.Parse(hashtable["BS"].ToString()) : 0;
        BestDistance = hashtable["BD"] != null ? float.Parse(hashtable["BD"].ToString()) : 0;
        CrateGenerateMaxDistance = hashtable["BDWR"] != null ? float.Parse(hashtable["BDWR"].ToString()) : 0;
        BestKills = hashtable["BK"] != null ? int.Parse(hashtable["BK"].ToString()) : 0;
        BestCombo = hashtable["BC"] != null ? int.Parse(hashtable["BC"].ToString()) : 0;
        TotalDistance = hashtable["TDI"] != null ? float.Parse(hashtable["TDI"].ToString()) : 0;
        TotalKills = hashtable["TKI"] != null ? int.Parse(hashtable["TKI"].ToString()) : 0;
        PlayTime = hashtable["PTI"] != null ? float.Parse(hashtable["PTI"].ToString()) : 0;
        IngameTime = hashtable["IPTI"] != null ? float.Parse(hashtable["IPTI"].ToString()) : 0;
        HasIAP_DoubleCoins = hashtable["HDC"] != null ? hashtable["HDC"].ToString() == "1" : false;
        HasIAP_NoAds = hashtable["HNA"] != null ? hashtable["HNA"].ToString() == "1" : false;
        if (HasIAP_NoAds)
        {
            // Only switches ads off. A save without the no-ads purchase leaves AdManager's setting
            // unchanged.
            AdManager.AdsEnabled = false;
        }
        HasIAP_HalfPriceCars = hashtable["HHPC"] != null ? hashtable["HHPC"].ToString() == "1" : false;
        PlayCount = hashtable["PC"] != null ? int.Parse(hashtable["PC"].ToString()) : 0;
        RoadMysteryBoxCount = hashtable["RMYC"] != null ? int.Parse(hashtable["RMYC"].ToString()) : 0;
        IsRated = hashtable["Rate"] != null ? int.Parse(hashtable["Rate"].ToString()) == 1 : false;
        // A missing key gives 1 here, while ResetData writes 0.
        LastSelectedLevelId = hashtable["LMI"] != null ? int.Parse(hashtable["LMI"].ToString()) : 1;
        LastSelectedTier = (eTier)(hashtable["LST"] != null ? int.Parse(hashtable["LST"].ToString()) : (int)eTier.tier1);
        LastSelectedMissionTier = (eTier)(hashtable["LSMT"] != null ? int.Parse(hashtable["LSMT"].ToString()) : (int)eTier.tier1);
        Name = hashtable["Name"] != null ? hashtable["Name"].ToString() : "Player";
        Control = (eControl)(hashtable["Ctr"] != null ? int.Parse(hashtable["Ctr"].ToString()) : (int)eControl.touch);
        TiltSensitivity = hashtable["tsnsy"] != null ? float.Parse(hashtable["tsnsy"].ToString()) : 0.5f;
        LastVersion = hashtable["LVer"] != null ? int.Parse(hashtable["LVer"].ToString()) : VERSION;
        VIPPoints = hashtable["VIPP"] != null ? float.Parse(hashtable["VIPP"].ToString()) : 0;
        MetascorePoints = hashtable["MSP"] != null ? float.Parse(hashtable["MSP"].ToString()) : 0;
        for (int i = 0; i < IsForgeEnabled.Length; i++)
        {
            // Missing forge flags default to enabled for slot 0 and disabled for the others.
            IsForgeEnabled[i] = (hashtable["IFE" + i] != null ? int.Parse(hashtable["IFE" + i].ToString()) == 1 : i == 0 ? true : false);
        }

        ArrayList achievements = hashtable["ach"] as ArrayList;
        if (achievements != null) 
        {
            AchievementSystem.Load(achievements);
        }
        _vehicles.Clear();
        if (hashtable["VSD"] != null)
        {
            ArrayList vsd = hashtable["VSD"] as ArrayList;
            if (vsd != null)
            {
                foreach (System.Object o in vsd)
                {
                    Hashtable vsdHT = o as Hashtable;
                    eVehicle vt = (eVehicle)(vsdHT["ID"] != null ? int.Parse(vsdHT["ID"].ToString()) : (int)eVehicle.musclecar);
                    VehicleSaveData vsdData = vsdHT["D"] != null ? new VehicleSaveData(vt, vsdHT["D"] as Hashtable) : new VehicleSaveData();

                    // Duplicate vehicle entries keep the first one, and entries without a data
                    // table are skipped.
                    if (!_vehicles.ContainsKey(vt))
                    {
                        if (vsdHT["D"] != null)
                        {
                            _vehicles.Add(vt, vsdData);
                        }
                    }
                }
            }
        }
        _weapons.Clear();
        if (hashtable["WSD"] != null)
        {
            ArrayList wsd = hashtable["WSD"] as ArrayList;
            if (wsd != null)
            {
                foreach (System.Object o in wsd)
                {
                    Hashtable wsdHT = o as Hashtable;
                    ePartType pt = (ePartType)(wsdHT["ID"] != null ? int.Parse(wsdHT["ID"].ToString()) : (int)ePartType.none);
                    WeaponSaveData wsdData = wsdHT["D"] != null ? new WeaponSaveData(pt, wsdHT["D"] as Hashtable) : new WeaponSaveData(pt);

                    // Entries without a valid part type or without data are skipped, and
                    // duplicates keep the first.
                    if (pt != ePartType.none)
                    {
                        if (!_weapons.ContainsKey(pt))
                        {
                            if (wsdHT["D"] != null)
                            {
                                _weapons.Add(pt, wsdData);
                            }
                        }
                    }
                }
            }
        }
        _ammos.Clear();
        if (hashtable["AMM"] != null)
        {
            ArrayList amm = hashtable["AMM"] as ArrayList;
            if (amm != null)
            {
                foreach (System.Object o in amm)
                {
                    Hashtable ammHT = o as Hashtable;
                    eWeaponCollection wt = (eWeaponCollection)(ammHT["C"] != null ? int.Parse(ammHT["C"].ToString()) : (int)eWeaponCollection.minigun);
                    // An entry without an amount loads as 1 round.
                    int ammount = ammHT["A"] != null ? int.Parse(ammHT["A"].ToString()) : 1;

                    _ammos.Add(wt, ammount);
                }
            }
        }
        _mysteryBoxes.Clear();
        if (hashtable["MBS"] != null)
        {
            ArrayList mbs = hashtable["MBS"] as ArrayList;
            if (mbs != null)
            {
                foreach (System.Object o in mbs)
                {
                    Hashtable mbsHT = o as Hashtable;
                    int id = mbsHT["I"] != null ? int.Parse(mbsHT["I"].ToString()) : 0;
                    int count = mbsHT["C"] != null ? int.Parse(mbsHT["C"].ToString()) : 0;

                    // Counts of zero or below are dropped, matching what ToHashtable writes.
                    if (count > 0)
                    {
                        _mysteryBoxes.Add(id, count);
                    }
                }
            }
        }
        _challengeActualLevels.Clear();
        if (hashtable["CHCP"] != null)
        {
            ArrayList chcp = hashtable["CHCP"] as ArrayList;
            if (chcp != null)
            {
                foreach (System.Object o in chcp)
                {
                    Hashtable chcpHT = o as Hashtable;
                    int id = chcpHT["ID"] != null ? int.Parse(chcpHT["ID"].ToString()) : 0;
                    int actualLevel = chcpHT["AL"] != null ? int.Parse(chcpHT["AL"].ToString()) : 0;

                    // Challenge id 0 is treated as empty and skipped.
                    if (id != 0)
                    {
                        SetChallengeActualLevel(id, actualLevel);
                    }
                }
            }
        }
        // Every loaded profile owns the musclecar.
        if (!_vehicles.ContainsKey(eVehicle.musclecar))
            AddVehicle(eVehicle.musclecar);

        OwnedAvatars.Clear();
        if (hashtable["AVA"] != null)
        {
            ArrayList ava = hashtable["AVA"] as ArrayList;
            if (ava != null)
            {
                foreach (System.Object o in ava)
                {
                    if (o != null)
                        OwnedAvatars.Add(int.Parse(o.ToString()));
                }
            }
        }
        TimerSaveDatas.Clear();
        if (hashtable["TSDS"] != null)
        {
            ArrayList tsds = hashtable["TSDS"] as ArrayList;
            if (tsds != null)
            {
                foreach (System.Object o in tsds)
                {
                    if (o != null)
                    {
                        // Each timer rebuilds itself from its own table.
                        TimerSaveData tsd = new TimerSaveData();
                        tsd.FromHashTable((Hashtable)o);
                        TimerSaveDatas.Add(tsd);
                    }
                }
            }
        }
        CompletedTutorials.Clear();
        if (hashtable["CMTT"] != null)
        {
            ArrayList cmtts = hashtable["CMTT"] as ArrayList;
            if (cmtts != null)
            {
                foreach (System.Object o in cmtts)
                {
                    if (o != null)
                        CompletedTutorials.Add((MenuTutorial.eID)int.Parse(o.ToString()));
                }
            }
        }

        ActualMissionLevel.Clear();
        // Version 1 saves kept one overall mission level. The migration infers the highest tier
        // from owned vehicles and marks the earlier tiers' unlock levels as done. It also grants a
        // 500 gold bonus once, recorded in filippinoReward.
        if (LastVersion == 1 && hashtable["missionLevel"] != null)
        {
            int tempML = int.Parse(hashtable["missionLevel"].ToString());
            eTier tempET = eTier.tier1;

            if (HasVehicle(eVehicle.pickup))
            {
                tempET = eTier.tier4;
            }
            else if (HasVehicle(eVehicle.camaro))
            {
                tempET = eTier.tier3;
            }
            else if (HasVehicle(eVehicle.hotrod))
            {
                tempET = eTier.tier2;
            }
            else
            {
                tempET = eTier.tier1;
            }

            foreach (eTier t in tierTypes)
            {
                ActualMissionLevel[t] = 1;
            }

            if (tempET == eTier.tier1)
            {
                // Capped at one past tier2's unlock level. With an unlock level of 10, an old
                // level of 14 becomes 11 and an old level of 6 stays 6.
                ActualMissionLevel[eTier.tier1] = Mathf.Min(tempML, GetUnlockTier(eTier.tier2).levelID + 1);
                LastSelectedTier = eTier.tier1;
                LastSelectedMissionTier = eTier.tier1;
                LastSelectedLevelId = ActualMissionLevel[eTier.tier1];
            }
            else
            {
                LastSelectedTier = tempET;
                LastSelectedMissionTier = tempET;
                LastSelectedLevelId = 1;

                // Each tier from the inferred one down to tier2 sets its prerequisite tier to one
                // past the unlock level, which leaves the inferred tier open.
                for (eTier t = tempET; t > eTier.tier1; t--)
                {
                    sUnlockTier ut = GetUnlockTier(t);
                    ActualMissionLevel[ut.tier] = ut.levelID + 1;
                }
            }
            if (!IsFilippinoRewardAdded)
            {
                if (_params.ContainsKey(RewardType.gold))
                {
                    _params[RewardType.gold] += 500;
                }
                else
                {
                    _params.Add(RewardType.gold, 500);
                }

                IsFilippinoRewardAdded = true;
                filippinoReward = new Dictionary<RewardType, int>() { { RewardType.gold, 500 } };
            }
        }
        else
        {
            // Current layout: tier1 keeps the "missionLevel" key, and other tiers use "ml" plus
            // the numeric tier value.
            foreach (eTier t in tierTypes)
            {
                if (t == eTier.tier1)
                {
                    ActualMissionLevel[t] = hashtable["missionLevel"] != null ? int.Parse(hashtable["missionLevel"].ToString()) : 1;
                }
                else
                {
                    ActualMissionLevel[t] = hashtable["ml" + ((int)t)] != null ? int.Parse(hashtable["ml" + ((int)t)].ToString()) : 1;
                }
            }
        }

        ActualChallengeLevel = hashtable["chL"] != null ? int.Parse(hashtable["chL"].ToString()) : 0;
        ActualEnduranceLevel = hashtable["enL"] != null ? int.Parse(hashtable["enL"].ToString()) : 0;
        ActualExploreLevel = hashtable["exL"] != null ? int.Parse(hashtable["exL"].ToString()) : 0;
        // Goes through the setter, so a saved weapon that is owned also becomes the last valid
        // one.
        SelectedWeaponType = (ePartType)(hashtable["SWT"] != null ? int.Parse(hashtable["SWT"].ToString()) : (int)ePartType.none);

        foreach (eTier t in tierTypes)
        {
            // Progress values belong to the GameMode at each tier's current level. Tier1 uses the
            // older key names and other tiers the numbered ones. The negative-mission checks are
            // cleared on every load.
            GameMode gm = MissionSystem.GetLevel(t, ActualMissionLevel[t]);
            if (gm != null)
            {
                if (gm.tier == eTier.tier1)
                {
                    gm.missionParams[0] = hashtable["missionParam0"] != null ? float.Parse(hashtable["missionParam0"].ToString()) : 0;
                    gm.missionParams[1] = hashtable["missionParam1"] != null ? float.Parse(hashtable["missionParam1"].ToString()) : 0;
                    gm.missionParams[2] = hashtable["missionParam2"] != null ? float.Parse(hashtable["missionParam2"].ToString()) : 0;
                }
                else
                {
                    gm.missionParams[0] = hashtable["mP0" + ((int)t)] != null ? float.Parse(hashtable["mP0" + ((int)t)].ToString()) : 0;
                    gm.missionParams[1] = hashtable["mP1" + ((int)t)] != null ? float.Parse(hashtable["mP1" + ((int)t)].ToString()) : 0;
                    gm.missionParams[2] = hashtable["mP2" + ((int)t)] != null ? float.Parse(hashtable["mP2" + ((int)t)].ToString()) : 0;
                }

                gm.checkedNegativeMissions[0] = false;
                gm.checkedNegativeMissions[1] = false;
                gm.checkedNegativeMissions[2] = false;
            }
        }

        // A saved selection the player doesn't own falls back to the musclecar, which the earlier
        // step guarantees is owned.
        if (!HasVehicle(_selectedVehicle))
        {
            _selectedVehicle = eVehicle.musclecar;
        }

        // Stamped after the migration, so the next save records the current format.
        LastVersion = VERSION;
    }

    /// <summary>
    /// Stores the server string encrypted as the local blob, then reloads it through LoadData,
    /// replacing the in-memory profile.
    /// </summary>
    private static void MergeData(string serverData)
    {
        PlayerPrefs.SetString("PlayerData", RC4.Encrypt("RC4_KEY_PLACEHOLDER", serverData));
        LoadData();

        if (GUI_2D.Instance.guiTopBar != null)
        {
            GUI_2D.Instance.guiTopBar.RefreshAvatar();
        }
    }

    /// <summary>
    /// Writes the profile immediately; other methods only set CGame.needToSaveUserData.
    /// </summary>
    public static void SaveData()
    {
        string data = GetSaveDataStr();

        PlayerPrefs.SetString("PlayerData", RC4.Encrypt("RC4_KEY_PLACEHOLDER", data));
    }

    /// <summary>
    /// Plain JSON without encryption, the form uploaded to the server.
    /// </summary>
    private static string GetSaveDataStr()
    {
        return MiniJSON.JsonEncode(ToHashtable());
    }

    /// <summary>
    /// Mirror of LoadData: same short keys, numbers written as strings, collections as lists of
    /// small tables. Renaming a key on one side only makes it reload as its default. Hashtable.Add
    /// throws on a repeated key.
    /// </summary>
    private static Hashtable ToHashtable()
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("C", _params[RewardType.coin].ToString());
        hashtable.Add("G", _params[RewardType.gold].ToString());
        hashtable.Add("T", _params[RewardType.challengeTicket].ToString());
        hashtable.Add("EnT", _params[RewardType.enduranceTicket].ToString());
        hashtable.Add("tt0", _params[RewardType.timerTicket0].ToString());
        hashtable.Add("tt1", _params[RewardType.timerTicket1].ToString());
        hashtable.Add("tt2", _params[RewardType.timerTicket2].ToString());
        hashtable.Add("tt3", _params[RewardType.timerTicket3].ToString());
        hashtable.Add("tv0", _params[RewardType.token_vehicle_bronze].ToString());
        hashtable.Add("tv1", _params[RewardType.token_vehicle_silver].ToString());
        hashtable.Add("tv2", _params[RewardType.token_vehicle_gold].ToString());
        hashtable.Add("tvu0", _params[RewardType.token_vehicle_upgrade_bronze].ToString());
        hashtable.Add("tvu1", _params[RewardType.token_vehicle_upgrade_silver].ToString());
        hashtable.Add("tvu2", _params[RewardType.token_vehicle_upgrade_gold].ToString());
        hashtable.Add("tvp0", _params[RewardType.token_vehicle_parts_bronze].ToString());
        hashtable.Add("tvp1", _params[RewardType.token_vehicle_parts_silver].ToString());
        hashtable.Add("tvp2", _params[RewardType.token_vehicle_parts_gold].ToString());
        hashtable.Add("tw0", _params[RewardType.token_weapon_bronze].ToString());
        hashtable.Add("tw1", _params[RewardType.token_weapon_silver].ToString());
        hashtable.Add("tw2", _params[RewardType.token_weapon_gold].ToString());
        hashtable.Add("twu0", _params[RewardType.token_weapon_upgrade_bronze].ToString());
        hashtable.Add("twu1", _params[RewardType.token_weapon_upgrade_silver].ToString());
        hashtable.Add("twu2", _params[RewardType.token_weapon_upgrade_gold].ToString());
        hashtable.Add("AE", _age.ToString());
        hashtable.Add("SV", ((int)_selectedVehicle).ToString());
        hashtable.Add("iAS", (_isAvatarSet == true ? "1" : "0"));
        hashtable.Add("SWT", ((int)SelectedWeaponType).ToString());
        hashtable.Add("SAV", SelectedAvatar.ToString());
        hashtable.Add("BCASH", BestCash.ToString());
        hashtable.Add("BS", BestScore.ToString());
        hashtable.Add("BD", BestDistance.ToString());
        hashtable.Add("BDWR", CrateGenerateMaxDistance.ToString());
        hashtable.Add("BK", BestKills.ToString());
        hashtable.Add("BC", BestCombo.ToString());
        hashtable.Add("TKI", TotalKills.ToString());
        hashtable.Add("TDI", TotalDistance.ToString());
        hashtable.Add("PTI", PlayTime.ToString());
        hashtable.Add("IPTI", IngameTime.ToString());

        ArrayList vsd = new ArrayList();

        if (_vehicles != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<eVehicle, VehicleSaveData> pair in _vehicles)
            {
                Hashtable vsdHT = new Hashtable();
                vsdHT["ID"] = ((int)pair.Key).ToString();
                vsdHT["D"] = pair.Value.ToHashtable();

                vsd.Add(vsdHT);
            }
        }


        hashtable.Add("VSD", vsd);

        ArrayList chcp = new ArrayList();
        if (_challengeActualLevels != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, int> pair in _challengeActualLevels)
            {
                Hashtable chcpHT = new Hashtable();
                chcpHT["ID"] = (pair.Key).ToString();
                chcpHT["AL"] = (pair.Value).ToString();

                chcp.Add(chcpHT);
            }
        }

        hashtable.Add("CHCP", chcp);

        ArrayList wsd = new ArrayList();

        if (_weapons != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<ePartType, WeaponSaveData> pair in _weapons)
            {
                Hashtable wsdHT = new Hashtable();
                wsdHT["ID"] = ((int)pair.Key).ToString();
                wsdHT["D"] = pair.Value.ToHashtable();

                wsd.Add(wsdHT);
            }
        }

        hashtable.Add("WSD", wsd);

        ArrayList amm = new ArrayList();

        if (_ammos != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<eWeaponCollection, int> pair in _ammos)
            {
                Hashtable ammoHT = new Hashtable();
                ammoHT["C"] = ((int)pair.Key).ToString();
                ammoHT["A"] = (pair.Value).ToString();

                amm.Add(ammoHT);
            }
        }

        hashtable.Add("AMM", amm);

        ArrayList mbs = new ArrayList();

        if (_mysteryBoxes != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, int> pair in _mysteryBoxes)
            {
                // Counts of zero or below are not written.
                if (pair.Value <= 0) continue;
                Hashtable mbsHT = new Hashtable();
                mbsHT["I"] = (pair.Key).ToString();
                mbsHT["C"] = (pair.Value).ToString();

                mbs.Add(mbsHT);
            }
        }

        hashtable.Add("MBS", mbs);

        hashtable.Add("HDC", (HasIAP_DoubleCoins ? "1" : "0"));
        hashtable.Add("HHPC", (HasIAP_HalfPriceCars ? "1" : "0"));
        hashtable.Add("HNA", (HasIAP_NoAds ? "1" : "0"));
        hashtable.Add("PC", PlayCount.ToString());
        hashtable.Add("RMYC", RoadMysteryBoxCount.ToString());
        hashtable.Add("Rate", (IsRated ? "1" : "0"));
        hashtable.Add("LMI", LastSelectedLevelId.ToString());
        hashtable.Add("LST", ((int)LastSelectedTier).ToString());
        hashtable.Add("LSMT", ((int)LastSelectedMissionTier).ToString());
        hashtable.Add("Name", Name);
        hashtable.Add("Ctr", ((int)Control).ToString());
        hashtable.Add("tsnsy", TiltSensitivity.ToString());
        hashtable.Add("LVer", LastVersion.ToString());
        hashtable.Add("VIPP", VIPPoints.ToString());
        hashtable.Add("MSP", MetascorePoints.ToString());
        for (int i = 0; i < IsForgeEnabled.Length; i++)
        {
            hashtable.Add("IFE" + i, IsForgeEnabled[i] ? "1" : "0");
        }

        ArrayList ava = new ArrayList();

        if (OwnedAvatars != null)
        {
            foreach (int i in OwnedAvatars)
            {
                ava.Add((i).ToString());
            }
        }

        hashtable["AVA"] = ava;

        ArrayList tsds = new ArrayList();

        if (TimerSaveDatas != null)
        {
            foreach (TimerSaveData tsd in TimerSaveDatas)
            {
                tsds.Add(tsd.ToHashTable());
            }
        }

        hashtable["TSDS"] = tsds;

        ArrayList cmtts = new ArrayList();

        if (CompletedTutorials != null)
        {
            foreach (MenuTutorial.eID t in CompletedTutorials)
            {
                cmtts.Add(((int)t).ToString());
            }
        }

        hashtable["CMTT"] = cmtts;

        // Achievement state is written under "ach"; LoadData hands it back to AchievementSystem
        // only when it is a list.
        hashtable["ach"] = AchievementSystem.Save();

        // tier1 writes "missionLevel" and other tiers "ml" plus the tier number, matching the
        // current-layout branch of LoadData.
        foreach (eTier t in tierTypes)
        {
            if (t == eTier.tier1)
            {
                hashtable.Add("missionLevel", ActualMissionLevel[t].ToString());
            }
            else
            {
                hashtable.Add("ml" + ((int)t), ActualMissionLevel[t].ToString());
            }
        }

        hashtable.Add("chL", ActualChallengeLevel.ToString());
        hashtable.Add("enL", ActualEnduranceLevel.ToString());
        hashtable.Add("exL", ActualExploreLevel.ToString());

        foreach (eTier t in tierTypes)
        {
            GameMode gm = MissionSystem.GetLevel(t, ActualMissionLevel[t]);
            if (gm != null)
            {
                if (gm.tier == eTier.tier1)
                {
                    hashtable.Add("missionParam0", gm.missionParams[0].ToString());
                    hashtable.Add("missionParam1", gm.missionParams[1].ToString());
                    hashtable.Add("missionParam2", gm.missionParams[2].ToString());
                }
                else
                {
                    hashtable.Add("mP0" + ((int)t), gm.missionParams[0].ToString());
                    hashtable.Add("mP1" + ((int)t), gm.missionParams[1].ToString());
                    hashtable.Add("mP2" + ((int)t), gm.missionParams[2].ToString());
                }
            }
        }

        return hashtable;
    }

    #endregion

    #region Server User

    /// <summary>
    /// A userID of -1 skips storing the id and reading profile data. Otherwise it stores the id,
    /// then reads the name, endurance rewards, challenge completions, endurance reset flag and
    /// balances, and enables gameplay. In both cases it then tries the social name, uploads the
    /// save, refreshes the map and tracks the event.
    /// </summary>
    public static void OnLoggedIn(ResponseMsg msg)
    {
        if (msg.userID != -1)
        {
            Debug.Log("OnLoggedIn...");
            ID = msg.userID;
            // The id is also handed to the analytics plugin as its user id.
            Prime31.FlurryAnalytics.setUserID(ID.ToString());

            if (msg.data != null)
            {
                Hashtable userData = (Hashtable)msg.data;
                if (userData != null)
                {
                    if (userData["n"] != null)
                    {
                        Name = userData["n"].ToString();
                        Debug.Log("" + Name);
                    }

                    if (userData["r"] != null)
                    {
                        ArrayList lvs = (ArrayList)userData["r"];//levelID:leagueID:position
                        User.EnduranceRewards.Clear();
                        foreach (System.Object o in lvs)
                        {
                            Hashtable lastLeaguesHT = (Hashtable)o;
                            if (lastLeaguesHT["levelID"] != null && lastLeaguesHT["leagueID"] != null && lastLeaguesHT["position"] != null)
                            {
                                int levelID = int.Parse(lastLeaguesHT["levelID"].ToString());
                                int leagueID = int.Parse(lastLeaguesHT["leagueID"].ToString());
                                int position = int.Parse(lastLeaguesHT["position"].ToString());

                                EnduranceReward er = new EnduranceReward(levelID, leagueID, position);
                                User.EnduranceRewards.Add(er);
                            }
                        }
                        // After the rewards are replaced, the endurance manager's group load times
                        // and ranks are reset.
                        EnduranceManager.Instance.ResetLoadGroupTimes();
                        EnduranceManager.Instance.ResetRanks();
                    }

                    if (userData["cc"] != null)
                    {
                        ArrayList ccs = (ArrayList)userData["cc"];
                        User.ChallengeCompletes.Clear();
                        foreach (System.Object o in ccs)
                        {
                            Hashtable r = (Hashtable)o;
                            if (r["i"] != null && r["sl"] != null)
                            {
                                int id = int.Parse(r["i"].ToString());
                                Hashtable sl = (Hashtable)r["sl"];
                                foreach (System.Object key in sl.Keys)
                                {
                                    // Stage keys arrive 1-based and are stored 0-based, so key "3"
                                    // becomes stage 2.
                                    int stageID = int.Parse(key.ToString()) - 1;
                                    int collectedCount = int.Parse(sl[key].ToString());
                                    ChallengeComplete cc = new ChallengeComplete(id, stageID, collectedCount);
                                    User.ChallengeCompletes.Add(cc);
                                }
                            }
                        }
                    }

                    if (userData["rs"] != null)
                    {
                        // "1" marks an endurance reset, which zeroes the best score of every
                        // endurance level.
                        bool isEnduranceResetTime = userData["rs"].ToString() == "1";
                        if (isEnduranceResetTime)
                        {
                            foreach (GameMode gm in MissionSystem.MissionLevels)
                            {
                                if (gm != null && gm.LevelMode == eLevelMode.endurance)
                                {
                                    gm.BestScore = 0;
                                }
                            }
                        }
                    }

                    LoadBalances(userData);
                }
            }

            // Missions on the map are initialised after a successful login, and OnLoggedInFailed
            // does the same.
            if (GUI_2D.Instance.guiMap != null)
                GUI_2D.Instance.guiMap.InitMissions();

            ServerCommunication.Instance.IsLoggedIn = true;
            ServerCommunication.Instance.IsGameplayEnabled = true;
            Vehicle v = CGame.Instance.GetVehicle();
            if (v != null)
                v.RefreshPartDatas();

            SaveDeviceTokenToDB();
        }

        SetSocialUserName();
        SERVER_UpdateUserSaveData();
        GUI_2D.Instance.RefreshMap();
        PluginManager.analytics.TrackEvent(eEvent.LoggedIn);
    }

    /// <summary>
    /// Even without a login, gameplay is enabled and a connection check coroutine is started.
    /// </summary>
    public static void OnLoggedInFailed(string error)
    {
        if (GUI_2D.Instance.guiMap != null)
            GUI_2D.Instance.guiMap.InitMissions();

        ServerCommunication.Instance.IsGameplayEnabled = true;
        GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
        PluginManager.analytics.TrackEvent(eEvent.LoggedInFailed, new Dictionary<string, object> { { "msg", error } });
    }

    /// <summary>
    /// Each balance section follows one pattern. It keeps the current string, applies the new one
    /// and reloads every dependent. If any reload fails, it restores the old string and reloads
    /// again; otherwise it persists the new string through CGame.SaveBalanceString. Missing or
    /// blank sections are skipped. Afterwards the balance id is stored and the starter reward is
    /// granted once.
    /// </summary>
    private static void LoadBalances(Hashtable ht)
    {
        if (ht["bal"] != null)
        {
            Hashtable bals = (Hashtable)ht["bal"];
            if (bals["vhcData"] != null && bals["vhcData"].ToString().Trim() != string.Empty)
            {
                string lastString = VehicleDatas.balanceString;
                string neString = bals["vhcData"].ToString();
                VehicleDatas.balanceString = neString;
                bool vehicleLoadResult = true;
                foreach (VehicleDatas vhcDat in VehicleDatas.datas)
                {
                    if (!vhcDat.LoadVehicleDatas())
                    {
                        vehicleLoadResult = false;
                    }
                }
                if (!vehicleLoadResult)
                {
                    VehicleDatas.balanceString = lastString;
                    foreach (VehicleDatas vhcDat in VehicleDatas.datas)
                    {
                        vhcDat.LoadVehicleDatas();
                    }
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.vehicle, neString);
                }
            }

            if (bals["wpData"] != null && bals["wpData"].ToString().Trim() != string.Empty)
            {
                string lastString = WeaponDatas.balanceString;
                string neString = bals["wpData"].ToString();
                WeaponDatas.balanceString = neString;
                bool weaponLoadResult = true;
                foreach (WeaponDatas wpData in WeaponDatas.datas)
                {
                    if (!wpData.LoadWeaponDatas())
                    {
                        weaponLoadResult = false;
                    }
                }
                if (!weaponLoadResult)
                {
                    WeaponDatas.balanceString = lastString;
                    foreach (WeaponDatas wpData in WeaponDatas.datas)
                    {
                        wpData.LoadWeaponDatas();
                    }
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.weapon, WeaponDatas.balanceString);
                }
            }

            if (bals["missionData"] != null && bals["missionData"].ToString().Trim() != string.Empty)
            {
                string lastString = Level.balanceString;
                string neString = bals["missionData"].ToString();
                Level.balanceString = neString;
                // Level strings are refreshed before mission levels reload, both for new data and
                // on rollback.
                Level.RerfeshBalanceStrings();
                bool missionLoadResult = true;
                foreach (GameMode gm in MissionSystem.MissionLevels)
                {
                    if (!gm.LoadLevelBalance())
                    {
                        missionLoadResult = false;
                    }
                }
                if (!missionLoadResult)
                {
                    Level.balanceString = lastString;
                    Level.RerfeshBalanceStrings();
                    foreach (GameMode gm in MissionSystem.MissionLevels)
                    {
                        gm.LoadLevelBalance();
                    }
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.level, neString);
                }
            }

            if (bals["generalData"] != null && bals["generalData"].ToString().Trim() != string.Empty)
            {
                string lastString = GameDatas.generalBalanceString;
                string neString = bals["generalData"].ToString();
                GameDatas.generalBalanceString = neString;
                bool generalDataLoadResult = true;
                if (!GameDatas.LoadGeneralDatas())
                {
                    generalDataLoadResult = false;
                }
                if (!generalDataLoadResult)
                {
                    GameDatas.generalBalanceString = lastString;
                    GameDatas.LoadGeneralDatas();
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.general, neString);
                }
            }

            if (bals["partData"] != null && bals["partData"].ToString().Trim() != string.Empty)
            {
                string lastString = GameDatas.partsBalanceString;
                string neString = bals["partData"].ToString();
                GameDatas.partsBalanceString = neString;
                bool partDataLoadResult = true;
                if (!GameDatas.LoadPartDatas())
                {
                    partDataLoadResult = false;
                }
                if (!partDataLoadResult)
                {
                    GameDatas.partsBalanceString = lastString;
                    GameDatas.LoadPartDatas();
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.parts, neString);
                }
            }

            if (bals["bData"] != null && bals["bData"].ToString().Trim() != string.Empty)
            {
                string lastString = GameDatas.bundleString;
                string neString = bals["bData"].ToString();
                GameDatas.bundleString = neString;
                bool bundleDataLoadResult = true;
                if (!GameDatas.LoadBundleDatas())
                {
                    bundleDataLoadResult = false;
                }
                if (!bundleDataLoadResult)
                {
                    GameDatas.bundleString = lastString;
                    GameDatas.LoadBundleDatas();
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.bundles, neString);
                }
            }

            if (bals["mysData"] != null && bals["mysData"].ToString().Trim() != string.Empty)
            {
                string lastString = GameDatas.mysteryString;
                string neString = bals["mysData"].ToString();
                GameDatas.mysteryString = neString;
                bool mysteryDataLoadResult = true;
                if (!GameDatas.LoadMysteryBoxDatas())
                {
                    mysteryDataLoadResult = false;
                }
                if (!mysteryDataLoadResult)
                {
                    GameDatas.mysteryString = lastString;
                    GameDatas.LoadMysteryBoxDatas();
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.mysteryboxes, neString);
                }
            }

            if (bals["vipData"] != null && bals["vipData"].ToString().Trim() != string.Empty)
            {
                string lastString = VIPSystem.balanceString;
                string neString = bals["vipData"].ToString();
                VIPSystem.balanceString = neString;
                bool vipSystemDataLoadResult = true;
                if (!VIPSystem.LoadVipSystemDatas())
                {
                    vipSystemDataLoadResult = false;
                }
                if (!vipSystemDataLoadResult)
                {
                    VIPSystem.balanceString = lastString;
                    VIPSystem.LoadVipSystemDatas();
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.vipSystem, neString);
                }
            }

            if (bals["metascoreData"] != null && bals["metascoreData"].ToString().Trim() != string.Empty)
            {
                string lastString = Metascore.balanceString;
                string neString = bals["metascoreData"].ToString();
                Metascore.balanceString = neString;
                bool metascoreDataLoadResult = true;
                if (!Metascore.LoadMetascoreDatas())
                {
                    metascoreDataLoadResult = false;
                }
                if (!metascoreDataLoadResult)
                {
                    Metascore.balanceString = lastString;
                    Metascore.LoadMetascoreDatas();
                }
                else
                {
                    CGame.SaveBalanceString(CGame.eBalanceType.metascore, neString);
                }
            }

            if (bals["id"] != null)
            {
                LastBalanceVersion = int.Parse(bals["id"].ToString());
            }

            // The starter reward is marked as added only when its data exists, so a missing box is
            // tried again on the next call.
            if (!IsStarterRewardAdded)
            {
                GameDatas.IAP_Data d = GameDatas.GetStarterBoxData();
                if(d != null)
                {
                    User.AddReward(d.Convert(), true);
                    IsStarterRewardAdded = true;
                }
            }
        }
    }

    #region DeviceToken

    /// <summary>
    /// Set once the token is sent, so at most one token request goes out while the game runs.
    /// </summary>
    static bool didSendDeviceToken = false;

    /// <summary>
    /// Null or empty tokens return early and keep the handler subscribed, so a later valid token
    /// can still be sent. A valid one unsubscribes first.
    /// </summary>
    private static void OnDeviceTokenArrived(string token)
    {
        if (token == null || token == string.Empty || didSendDeviceToken) return;

        PushNotificationHandler.OnTokenArrived -= OnDeviceTokenArrived;

        ServerCommunication.Instance.ClearParams();
        ServerCommunication.Instance.AddParams("cmd", ((int)eServerCommand.DeviceToken_Save).ToString());
        ServerCommunication.Instance.AddParams("userID", ID + "");
        ServerCommunication.Instance.AddParams("token", token);
        ServerCommunication.Instance.AddParams("platform", "android");
        ServerCommunication.Instance.StartGameRequest(null, null);

        didSendDeviceToken = true;
    }

    /// <summary>
    /// Subscribes before requesting, so a token delivered during the request reaches the handler.
    /// </summary>
    private static void SaveDeviceTokenToDB()
    {
        if (PushNotificationHandler.instance == null) return;

        PushNotificationHandler.OnTokenArrived += OnDeviceTokenArrived;
        PushNotificationHandler.instance.RetrieveDeviceToken();
    }

    #endregion DeviceToken

    /// <summary>
    /// IsSocialNameSet is set only in OnUserNameUpdated, so until the server answers, each call
    /// sends the name again.
    /// </summary>
    public static void SetSocialUserName()
    {
        if (!IsSocialNameSet && PluginManager.social != null && PluginManager.social.GetMe() != null)
        {
            Name = PluginManager.social.GetMe().name;

            CGame.needToSaveUserData = true;
            SERVER_UpdateUserName(Name, OnUserNameUpdated);
        }
    }

    private static void OnUserNameUpdated(ResponseMsg msg)
    {
        IsSocialNameSet = true;
    }

    public static void SERVER_GetFBUser(string fbID)
    {
        ServerCommunication.Instance.AddParams("cmd", ((int)eServerCommand.Game_GetFBUser).ToString());
        ServerCommunication.Instance.AddParams("fbID", fbID);
        ServerCommunication.Instance.StartGameRequest(OnGetFBUser, OnGetFBUserFailed);
    }

    /// <summary>
    /// Compares the server save with the local blob string. When they differ, the server profile is
    /// offered through GUI_FBLoggedIn. Otherwise the upload flag is turned on for a single upload
    /// and then off again.
    /// </summary>
    public static void OnGetFBUser(ResponseMsg msg)
    {
        if (msg.userID != -1)
        {
            if (msg.data != null)
            {
                Hashtable userData = (Hashtable)msg.data;
                if (userData != null)
                {
                    string currentData = PlayerPrefs.GetString("PlayerData", string.Empty);
                    if (userData["sd"] != null && userData["sd"].ToString() != currentData)
                    {
                        currentData = userData["sd"].ToString();

                        GUI_2D.Instance.Show<GUI_FBLoggedIn>(ToHashTable(currentData));
                    }
                    else
                    {
                        NeedToSaveUserEnabled = true;
                        SERVER_UpdateUserSaveData();
                        NeedToSaveUserEnabled = false;
                    }
                }
            }
        }
    }

    public static void OnGetFBUserFailed(string error)
    {

    }

    public static void SERVER_UpdateUserName(string newUserName, RequestFinished req = null)
    {
        SERVER_UpdateUser(newUserName, 0, req);
    }

    public static void SERVER_UpdateUserAvatarID(RequestFinished req = null)
    {
        SERVER_UpdateUser(null, SelectedAvatar, req);
    }

    /// <summary>
    /// A null name or an avatar id of 0 is left out of the request, so avatar 0 can't be sent this
    /// way.
    /// </summary>
    public static void SERVER_UpdateUser(string name, int avatarID, RequestFinished req)
    {
        ServerCommunication.Instance.AddParams("cmd", ((int)eServerCommand.Game_UpdateUser).ToString());

        if (name != null)
            ServerCommunication.Instance.AddParams("un", name + "");
        if (avatarID != 0)
            ServerCommunication.Instance.AddParams("ua", avatarID + "");

        ServerCommunication.Instance.StartGameRequest(req, null);
    }

    /// <summary>
    /// Without an account id it logs in instead, unless the client is already logged in.
    /// </summary>
    public static void SERVER_CheckConnection()
    {
        if (ID != -1)
        {
            ServerCommunication.Instance.AddParams("cmd", ((int)eServerCommand.CheckConnection).ToString());
            ServerCommunication.Instance.StartGameRequest(OnServerConnectionChecked, OnServerConnectionCheckedFailed);
        }
        else
        {
            if (!ServerCommunication.Instance.IsLoggedIn)
            {
                ServerCommunication.Instance.Login();
            }
        }
    }

    private static void OnServerConnectionChecked(ResponseMsg msg)
    {
        GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
    }

    private static void OnServerConnectionCheckedFailed(string msg)
    {

    }

    /// <summary>
    /// Upload switch kept in PlayerPrefs. While it is off, SERVER_UpdateUserSaveData only starts a
    /// connection check.
    /// </summary>
    public static bool NeedToSaveUserEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("ntsue", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ntsue", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Uploads the plain JSON save only when Facebook is logged in with an id, the server time is
    /// known and the upload flag is on. Otherwise it just starts a connection check. holdMyData is
    /// sent as "md", 1 or 0.
    /// </summary>
    public static void SERVER_UpdateUserSaveData(bool holdMyData = true)
    {
        if (PluginManager.social.IsLoggedIn(eSocialAdapter.Facebook) && PluginManager.social.GetID(eSocialAdapter.Facebook) != null && ServerCommunication.Instance.GetServerTime() != DateTime.MinValue && NeedToSaveUserEnabled)
        {
            ServerCommunication.Instance.AddParams("cmd", ((int)eServerCommand.Game_UpdateUserSaveData).ToString());
            ServerCommunication.Instance.AddParams("fbID", PluginManager.social.GetID(eSocialAdapter.Facebook));
            ServerCommunication.Instance.AddParams("md", holdMyData ? "1" : "0");
            ServerCommunication.Instance.AddParams("usd", GetSaveDataStr() + "");
            ServerCommunication.Instance.AddParams("aID", SelectedAvatar + "");
            ServerCommunication.Instance.AddParams("sdv", LastSaveDataVersion + "");
            ServerCommunication.Instance.StartGameRequest(OnUserSaveDataUpdated, OnUserSaveDataFailed);
        }
        else
        {
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
        }
    }

    /// <summary>
    /// When the server returns a save, the local version becomes the larger of the two plus one:
    /// local 4 and server 6 give 7, and local 6 and server 3 also give 7. The server save replaces
    /// the local profile and mission levels are clamped to at least 1. Levels and the map refresh,
    /// uploading is enabled, and the merged profile is sent back before balances load.
    /// </summary>
    private static void OnUserSaveDataUpdated(ResponseMsg msg)
    {
        Debug.Log("MESSAGE - UserSaveData updated");

        if (msg.userID != -1)
        {
            ID = msg.userID;
            if (msg.data != null)
            {
                Hashtable ht = (Hashtable)msg.data;
                if (ht != null && ht["sd"] != null)
                {
                    int newVersion = int.Parse(ht["sdv"].ToString());
                    if (newVersion > LastSaveDataVersion)
                    {
                        LastSaveDataVersion = newVersion;
                    }
                    LastSaveDataVersion += 1;

                    string data = ht["sd"].ToString();
                    MergeData(data);

                    foreach (eTier t in tierTypes)
                    {
                        if (!User.ActualMissionLevel.ContainsKey(t))
                            User.ActualMissionLevel.Add(t, 1);
                        if (User.ActualMissionLevel[t] < 1)
                            User.ActualMissionLevel[t] = 1;
                    }

                    CGame.needToSaveUserData = true;

                    if (MissionSystem.MissionLevels != null)
                    {
                        foreach (GameMode gm in MissionSystem.MissionLevels)
                        {
                            gm.RefreshActualLevel();
                        }
                    }

                    // The map's Start is called again only when the map is active in the
                    // hierarchy.
                    if (GUI_2D.Instance.guiMap.gameObject.activeInHierarchy)
                        GUI_2D.Instance.guiMap.Start();

                    NeedToSaveUserEnabled = true;

                    SERVER_UpdateUserSaveData();

                    // Balances from the same response load after the merge and the upload.
                    LoadBalances(ht);
                }
            }
        }

        GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
    }

    private static void OnUserSaveDataFailed(string error)
    {
        GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
    }

    public static void SERVER_GetUserRewards()
    {
        ServerCommunication.Instance.AddParams("cmd", ((int)eServerCommand.Game_GetUserRewards).ToString());
        ServerCommunication.Instance.StartGameRequest(OnUserGetReward, OnUserGetRewardFailed);
    }

    /// <summary>
    /// Unlike OnLoggedIn, it also stores the league for each level and recalculates ranks only when
    /// at least one reward arrived. It refreshes the map whenever response data is present.
    /// </summary>
    private static void OnUserGetReward(ResponseMsg msg)
    {
        if (msg.userID != -1)
        {
            Debug.Log("OnUserGetReward...");
            ID = msg.userID;

            if (msg.data != null)
            {
                Hashtable userData = (Hashtable)msg.data;
                if (userData != null)
                {
                    if (userData["r"] != null)
                    {
                        ArrayList lvs = (ArrayList)userData["r"];
                        User.EnduranceRewards.Clear();
                        if (lvs.Count > 0)
                        {
                            foreach (System.Object o in lvs)
                            {
                                Hashtable lastLeaguesHT = (Hashtable)o;
                                if (lastLeaguesHT["levelID"] != null && lastLeaguesHT["leagueID"] != null && lastLeaguesHT["position"] != null)
                                {
                                    int levelID = int.Parse(lastLeaguesHT["levelID"].ToString());
                                    int leagueID = int.Parse(lastLeaguesHT["leagueID"].ToString());
                                    int position = int.Parse(lastLeaguesHT["position"].ToString());

                                    EnduranceReward er = new EnduranceReward(levelID, leagueID, position);
                                    User.EnduranceRewards.Add(er);

                                    // The league from each reward is recorded in the endurance
                                    // manager for that level.
                                    EnduranceManager.Instance.SetLeagueID(levelID, (eLeagueID)leagueID);
                                }
                            }

                            EnduranceManager.Instance.ResetRanks();
                        }

                        // Group load times are reset whenever a reward list is present, even an
                        // empty one.
                        EnduranceManager.Instance.ResetLoadGroupTimes();
                    }

                    if (userData["rs"] != null)
                    {
                        bool isEnduranceResetTime = userData["rs"].ToString() == "1";
                        if (isEnduranceResetTime)
                        {
                            foreach (GameMode gm in MissionSystem.MissionLevels)
                            {
                                if (gm != null && gm.LevelMode == eLevelMode.endurance)
                                {
                                    gm.BestScore = 0;
                                }
                            }
                        }
                    }
                }

                GUI_2D.Instance.RefreshMap();
            }
        }
    }

    private static void OnUserGetRewardFailed(string error)
    {

    }

    #endregion
}
