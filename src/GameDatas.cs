using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's tuning and catalogue: unlock gates, economy constants, IAP packs, mystery boxes,
/// bundles, parts, timer tickets, explore diary lines and the default balance strings. The general,
/// parts, bundle and mystery strings load in the static constructor the way VehicleDatas loads its
/// own: the stored string first, the default when that fails.
/// </summary>
public static class GameDatas
{
    #region Unlock levels

    // Each gate opens once ActualMissionLevel[tier] passes levelID, i.e. when that level is done.
    // The tier gates sit on the last story level of the tier before (37, 26 and 44 levels).
    public static sUnlockTier TIER_2_UNLOCK_LEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 37 };
    public static sUnlockTier TIER_3_UNLOCK_LEVEL = new sUnlockTier() { tier = eTier.tier2, levelID = 26 };
    public static sUnlockTier TIER_4_UNLOCK_LEVEL = new sUnlockTier() { tier = eTier.tier3, levelID = 44 };
    // No tier 5 levels ship, so its gate lies one past tier 4's last level (62) and never opens.
    public static sUnlockTier TIER_5_UNLOCK_LEVEL = new sUnlockTier() { tier = eTier.tier4, levelID = 63 };

    public static sUnlockTier CUSTOMIZATION_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 3 };
    public static sUnlockTier BEASTMODE_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 5 };
    public static sUnlockTier REVIVE_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 3 };
    public static sUnlockTier COMBO_TUTORIAL_LEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 2 };
    public static sUnlockTier JUMPER_ZOMBIE_1_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 7 };
    public static sUnlockTier FAT_ZOMBIE_1_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 11 };
    public static sUnlockTier STRIKER_ZOMBIE_1_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 15 };
    public static sUnlockTier ROAD_TUNNEL_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 2 };
    public static sUnlockTier ROAD_CITY_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 13 };
    public static sUnlockTier ROAD_FOREST_UNLOCKLEVEL = new sUnlockTier() { tier = eTier.tier1, levelID = 17 };

    // A tier 1 level number.
    public static int FORGE_TUTORIAL_LEVEL = 7;

    #endregion

    #region Economy and tuning

    public static int USER_STARTER_COIN = 1000;
    public static int USER_STARTER_GOLD = 20;

    // Seconds.
    public static int DAILY_REWARD_BOX_TIMER = 86400;
    public static int DAILY_REWARD_BOX_TIMER_FIRST = 600;

    // The first revive costs REVIVE_GOLD_1, the second REVIVE_GOLD_2. _1 fuel and armour come with
    // the video revive, _2 with the gold one.
    public static int REVIVE_GOLD_1 = 10;
    public static int REVIVE_GOLD_2 = 20;
    public static int REVIVE_FUEL_1 = 10;
    public static int REVIVE_FUEL_2 = 20;
    public static int REVIVE_ARMOR_1 = 2;
    public static int REVIVE_ARMOR_2 = 4;

    // Token counts, coin prices and seconds of one forge conversion.
    public static int FORGE_TOKEN_BRONZE_TO_SILVER = 10;
    public static int FORGE_TOKEN_SILVER_TO_GOLD = 10;
    public static int FORGE_TOKEN_BRONZE_TO_SILVER_PRICE = 1000;
    public static int FORGE_TOKEN_SILVER_TO_GOLD_PRICE = 5000;
    public static int FORGE_TOKEN_BRONZE_TO_SILVER_TIMER = 3600;
    public static int FORGE_TOKEN_SILVER_TO_GOLD_TIMER = 14400;

    public static int BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_PRICE = 10;
    public static int BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_PRICE = 25;
    public static int BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_PRICE = 10;
    public static int BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_PRICE = 25;
    public static Dictionary<RewardType, int> BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_REWARD = new Dictionary<RewardType, int>() { { RewardType.enduranceTicket, 3 } };
    public static Dictionary<RewardType, int> BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_REWARD = new Dictionary<RewardType, int>() { { RewardType.enduranceTicket, 10 } };
    public static Dictionary<RewardType, int> BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_REWARD = new Dictionary<RewardType, int>() { { RewardType.challengeTicket, 3 } };
    public static Dictionary<RewardType, int> BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_REWARD = new Dictionary<RewardType, int>() { { RewardType.challengeTicket, 10 } };

    // Plays between interstitials, from the first play down to the value reached at play 150.
    public static int ADS_SESSION_COOLDOWN_LVL_1 = 4;
    public static int ADS_SESSION_COOLDOWN_LVL_30 = 2;

    public static bool USE_CASH_FOR_VEHICLE_BUY = true;
    public static bool USE_CASH_FOR_VEHICLE_UPGRADE = true;
    public static bool USE_TIMER_FOR_VEHICLE_BUY = true;
    public static bool USE_TIMER_FOR_VEHICLE_UPGRADE = true;
    public static bool USE_TIMER_FOR_VEHICLE_PARTS = true;
    public static bool USE_TIMER_FOR_WEAPON_BUY = true;
    public static bool USE_FIXREWARDS = false;

    // Armour change per event; hits are negative. Stock armour runs from 2 to 11.
    public static float GL_ADDARMOR_HIT_NORMAL_ZOMBIE = -0.1f;
    public static float GL_ADDARMOR_HIT_FAT_ZOMBIE = -0.5f;
    public static float GL_ADDARMOR_HIT_STRIKER = -1f;
    public static float GL_ADDARMOR_HIT_BIG_CAR = -2f;
    public static float GL_ADDARMOR_HIT_CAR = -1f;
    public static float GL_ADDARMOR_HIT_EXPLODING_CAR = -2f;
    public static float GL_ADDARMOR_HIT_EXPLODABLE_CAR = -1f;
    public static float GL_ADDARMOR_HIT_BRICK = -0.5f;
    public static float GL_ADDARMOR_HIT_BIG_ROCK = -1.5f;
    public static float GL_ADDARMOR_HIT_BARREL = -1f;
    public static float GL_ADDARMOR_HIT_LANDMINE = -1.5f;
    public static float GL_ADDARMOR_POWERUP = 1f;

    // Beast mode bar progress per event; the bar runs from 0 to 100.
    public static float GL_ADDBEASTMODE_HIT_ZOMBI_NORMAL = 2f;
    public static float GL_ADDBEASTMODE_HIT_ZOMBI_FAT = 5f;
    public static float GL_ADDBEASTMODE_HIT_ZOMBI_JUMPER = 3f;
    public static float GL_ADDBEASTMODE_HIT_ZOMBI_STRIKER = 5f;
    public static float GL_ADDBEASTMODE_SHOT_ZOMBI_NORMAL = 2f;
    public static float GL_ADDBEASTMODE_SHOT_ZOMBI_STRIKER = 4f;
    public static float GL_ADDBEASTMODE_EXPLODED_ZOMBIE_NORMAL = 2f;
    public static float GL_ADDBEASTMODE_POWERUP = 25f;
    public static float GL_ADDBEASTMODE_COMBO = 1f;
    public static float GL_ADDBEASTMODE_AFTERJUMP = 5f;

    // Magazines.
    public static int GL_ADDAMMO_POWERUP = 1;

    #endregion

    #region Roads, crates, tickets, diary

    // Every level without a road list of its own drives this loop: desert, tunnel, city, tunnel,
    // forest, tunnel.
    public static List<Road.eID> FixRoadList = new List<Road.eID>()
    {
        Road.eID.desert1, Road.eID.desert1, Road.eID.desertToTunnel, Road.eID.tunnel1, Road.eID.tunnelToUrban,
        Road.eID.urban1, Road.eID.urban2, Road.eID.urbanToTunnel, Road.eID.tunnel1, Road.eID.tunnelToForest,
        Road.eID.forest1, Road.eID.forest2, Road.eID.forestToTunnel, Road.eID.tunnel1, Road.eID.tunnelToDesert,
    };

    // Scripted results crates, by User.RoadMysteryBoxCount; none ship, so the crates are drawn.
    public static List<Dictionary<RewardType, int>> ResultsFixRewards = new List<Dictionary<RewardType, int>>();

    public static Dictionary<RewardType, TimerTicket_Data> TimerTicket_Datas = new Dictionary<RewardType, TimerTicket_Data>()
    {
        { RewardType.timerTicket0, new TimerTicket_Data(300) },
        { RewardType.timerTicket1, new TimerTicket_Data(900) },
        { RewardType.timerTicket2, new TimerTicket_Data(3600) },
        { RewardType.timerTicket3, new TimerTicket_Data(10800) },
    };

    // The explore trips are 30001-30003; only the exploring and return lines are filtered by them.
    public static List<ExploreDiaryEntry> DiaryTexts_start = new List<ExploreDiaryEntry>() { new ExploreDiaryEntry("DIARY_start_1") };
    public static List<ExploreDiaryEntry> DiaryTexts_exploring = new List<ExploreDiaryEntry>() { new ExploreDiaryEntry("DIARY_exploring_1", 30001, 30002, 30003) };
    public static List<ExploreDiaryEntry> DiaryTexts_foundLoot = new List<ExploreDiaryEntry>() { new ExploreDiaryEntry("DIARY_foundloot_1") };
    public static List<ExploreDiaryEntry> DiaryTexts_noLoot = new List<ExploreDiaryEntry>() { new ExploreDiaryEntry("DIARY_noloot_1") };
    public static List<ExploreDiaryEntry> DiaryTexts_return = new List<ExploreDiaryEntry>() { new ExploreDiaryEntry("DIARY_return_1", 30001, 30002, 30003) };
    public static List<ExploreDiaryEntry> DiaryTexts_back = new List<ExploreDiaryEntry>() { new ExploreDiaryEntry("DIARY_back_1") };

    #endregion

    #region Default balance

    // Empty: the catalogue tables in VehicleDatas and WeaponDatas stand as they are.
    public const string DEFAULT_VEHICLE_BALANCE = "";
    public const string DEFAULT_WEAPON_BALANCE = "";
    // Empty: the compiled values above stand; no parts, bundles or offers ship.
    public const string DEFAULT_GENERAL_BALANCE = "";
    public const string DEFAULT_PARTS_BALANCE = "";
    public const string DEFAULT_BUNDLE_BALANCE = "";
    public const string DEFAULT_OFFERS_BALANCE = "";

    // Boxes 1-3 are the explore rewards and the store boxes, 4 is the road crate.
    // id#type#goldPrice#showCase1#showCase2#titleKey, then reward#count#chance per possible reward.
    public const string DEFAULT_MYSTERY_BALANCE =
        "1#2#30#0#241#MYSTERYBOX_1_title#0#2500#50#241#3#20#201#3#15#8#1#15;" +
        "2#3#80#0#242#MYSTERYBOX_2_title#0#7500#50#241#10#20#242#1#15#9#1#15;" +
        "3#4#200#0#242#MYSTERYBOX_3_title#0#20000#50#242#5#20#243#1#15#10#1#15;" +
        "4#1#0#0#-1#MYSTERYBOX_4_title#0#300#60#1#2#10#241#1#15#8#1#15;";

    // One level of no bonus; the points are VIPSystem's own: per gold, tier 1, tier 100, video.
    public const string DEFAULT_VIPSYSTEM_BALANCE = "0#0#0#0#1#1#1#1#1#1#1#1|10#300#500000#30";

    // Points in eMetascore order: tier level-ups 1-5, achievement levels 1-3, challenge levels 1-3,
    // endurance places 1-3, scavenge, part bought.
    public const string DEFAULT_METASCORE_BALANCE = "10;20;30;40;50;5;10;20;5;10;20;30;20;10;5;1";

    // One row per story level, tier by tier: tier 1 has 37 levels, tier 2 26, tier 3 44, tier 4 62.
    // tier#scoreMul%#skipGold#zombieHP%#isTurret, three missions of
    // no#Mission.eType#paramReach#fromStart#bonusCoin#bonusGold#isOneMatch, the requirements
    // fuel#armor#ammo#damage#cooldown#vehicle#weapon, the reward coin#gold#itemId#itemType#itemCount.
    // Mission.eType numbers: 7 Combo, 20 Distance, 41 Jump, 50 KillZombies, 56 NoMoreMissions,
    // 59 PickupCoinsXTimes, 78 ShootXZombies. The turret levels are the ones TurretModeData
    // describes (9, 23, 29, 40, 48), each in the first tier that has it.
    public const string DEFAULT_LEVEL_BALANCE = @"
        1#0#5#0#0#1#20#800#1#0#0#1#2#50#8#1#0#0#0#3#56#0#0#0#0#0#0#0#0#0#0#0#0#300#0#0#-1#0;
        1#0#5#0#0#1#20#850#1#0#0#1#2#50#11#1#0#0#0#3#56#0#0#0#0#0#0#0#0#0#0#0#0#350#0#0#-1#0;
        1#0#5#0#0#1#20#900#1#0#0#1#2#50#14#1#0#0#0#3#41#3#1#0#0#1#0#0#0#0#0#0#0#400#0#0#-1#0;
        1#0#5#0#0#1#20#950#1#0#0#1#2#50#17#1#0#0#0#3#41#3#1#0#0#1#0#0#0#0#0#0#0#450#0#0#-1#0;
        1#0#5#0#0#1#20#1000#1#0#0#1#2#50#20#1#0#0#0#3#7#11#1#0#0#1#0#0#0#0#0#0#0#500#5#0#-1#0;
        1#0#5#0#0#1#20#1050#1#0#0#1#2#50#23#1#0#0#0#3#59#26#1#0#0#1#0#0#0#0#0#0#0#550#0#0#-1#0;
        1#0#5#0#0#1#20#1100#1#0#0#1#2#50#26#1#0#0#0#3#78#13#1#0#0#0#0#0#0#0#0#0#0#600#0#0#-1#0;
        1#0#5#0#0#1#20#1150#1#0#0#1#2#50#29#1#0#0#0#3#41#3#1#0#0#1#0#0#0#0#0#0#0#650#0#0#-1#0;
        1#0#5#0#1#1#50#29#1#0#0#1#2#56#0#0#0#0#0#3#56#0#0#0#0#0#0#0#0#0#0#0#0#700#0#0#-1#0;
        1#0#5#0#0#1#20#1250#1#0#0#1#2#50#35#1#0#0#0#3#59#30#1#0#0#1#0#0#0#0#0#0#0#750#5#0#-1#0;
        1#0#5#0#0#1#20#1300#1#0#0#1#2#50#38#1#0#0#0#3#78#15#1#0#0#0#0#0#0#0#0#0#0#800#0#0#-1#0;
        1#0#5#0#0#1#20#1350#1#0#0#1#2#50#41#1#0#0#0#3#41#4#1#0#0#1#0#0#0#0#0#0#0#850#0#0#-1#0;
        1#0#5#0#0#1#20#1400#1#0#0#1#2#50#44#1#0#0#0#3#7#13#1#0#0#1#0#0#0#0#0#0#0#900#0#0#-1#0;
        1#0#5#0#0#1#20#1450#1#0#0#1#2#50#47#1#0#0#0#3#59#34#1#0#0#1#0#0#0#0#0#0#0#950#0#0#-1#0;
        1#0#5#0#0#1#20#1500#1#0#0#1#2#50#50#1#0#0#0#3#78#17#1#0#0#0#0#0#0#0#0#0#0#1000#5#0#-1#0;
        1#0#5#0#0#1#20#1550#1#0#0#1#2#50#53#1#0#0#0#3#41#4#1#0#0#1#0#0#0#0#0#0#0#1050#0#0#-1#0;
        1#0#5#0#0#1#20#1600#1#0#0#1#2#50#56#1#0#0#0#3#7#14#1#0#0#1#0#0#0#0#0#0#0#1100#0#0#-1#0;
        1#0#5#0#0#1#20#1650#1#0#0#1#2#50#59#1#0#0#0#3#59#38#1#0#0#1#0#0#0#0#0#0#0#1150#0#0#-1#0;
        1#0#5#0#0#1#20#1700#1#0#0#1#2#50#62#1#0#0#0#3#78#19#1#0#0#0#0#0#0#0#0#0#0#1200#0#0#-1#0;
        1#0#5#0#0#1#20#1750#1#0#0#1#2#50#65#1#0#0#0#3#41#5#1#0#0#1#0#0#0#0#0#0#0#1250#5#0#-1#0;
        1#0#5#0#0#1#20#1800#1#0#0#1#2#50#68#1#0#0#0#3#7#15#1#0#0#1#0#0#0#0#0#0#0#1300#0#0#-1#0;
        1#0#5#0#0#1#20#1850#1#0#0#1#2#50#71#1#0#0#0#3#59#42#1#0#0#1#0#0#0#0#0#0#0#1350#0#0#-1#0;
        1#0#5#0#1#1#50#43#1#0#0#1#2#56#0#0#0#0#0#3#56#0#0#0#0#0#0#0#0#0#0#0#0#1400#0#0#-1#0;
        1#0#5#0#0#1#20#1950#1#0#0#1#2#50#77#1#0#0#0#3#41#5#1#0#0#1#0#0#0#0#0#0#0#1450#0#0#-1#0;
        1#0#5#0#0#1#20#2000#1#0#0#1#2#50#80#1#0#0#0#3#7#16#1#0#0#1#0#0#0#0#0#0#0#1500#5#0#-1#0;
        1#0#5#0#0#1#20#2050#1#0#0#1#2#50#83#1#0#0#0#3#59#46#1#0#0#1#0#0#0#0#0#0#0#1550#0#0#-1#0;
        1#0#5#0#0#1#20#2100#1#0#0#1#2#50#86#1#0#0#0#3#78#23#1#0#0#0#0#0#0#0#0#0#0#1600#0#0#-1#0;
        1#0#5#0#0#1#20#2150#1#0#0#1#2#50#89#1#0#0#0#3#41#5#1#0#0#1#0#0#0#0#0#0#0#1650#0#0#-1#0;
        1#0#5#0#1#1#50#49#1#0#0#1#2#56#0#0#0#0#0#3#56#0#0#0#0#0#0#0#0#0#0#0#0#1700#0#0#-1#0;
        1#0#5#0#0#1#20#2250#1#0#0#1#2#50#95#1#0#0#0#3#59#50#1#0#0#1#0#0#0#0#0#0#0#1750#5#0#-1#0;
        1#0#5#0#0#1#20#2300#1#0#0#1#2#50#98#1#0#0#0#3#78#25#1#0#0#0#0#0#0#0#0#0#0#1800#0#0#-1#0;
        1#0#5#0#0#1#20#2350#1#0#0#1#2#50#101#1#0#0#0#3#41#6#1#0#0#1#0#0#0#0#0#0#0#1850#0#0#-1#0;
        1#0#5#0#0#1#20#2400#1#0#0#1#2#50#104#1#0#0#0#3#7#18#1#0#0#1#0#0#0#0#0#0#0#1900#0#0#-1#0;
        1#0#5#0#0#1#20#2450#1#0#0#1#2#50#107#1#0#0#0#3#59#54#1#0#0#1#0#0#0#0#0#0#0#1950#0#0#-1#0;
        1#0#5#0#0#1#20#2500#1#0#0#1#2#50#110#1#0#0#0#3#78#27#1#0#0#0#0#0#0#0#0#0#0#2000#5#0#-1#0;
        1#0#5#0#0#1#20#2550#1#0#0#1#2#50#113#1#0#0#0#3#41#6#1#0#0#1#0#0#0#0#0#0#0#2050#0#0#-1#0;
        1#0#5#0#0#1#20#2600#1#0#0#1#2#50#116#1#0#0#0#3#7#19#1#0#0#1#0#0#0#0#0#0#0#2100#0#0#-1#0;
        2#10#10#20#0#1#20#1050#1#0#0#1#2#50#13#1#0#0#0#3#7#20#1#0#0#1#0#0#0#0#0#0#0#550#0#0#-1#0;
        2#10#10#20#0#1#20#1100#1#0#0#1#2#50#16#1#0#0#0#3#59#42#1#0#0#1#0#0#0#0#0#0#0#600#0#0#-1#0;
        2#10#10#20#0#1#20#1150#1#0#0#1#2#50#19#1#0#0#0#3#78#21#1#0#0#0#0#0#0#0#0#0#0#650#0#0#-1#0;
        2#10#10#20#0#1#20#1200#1#0#0#1#2#50#22#1#0#0#0#3#41#6#1#0#0#1#0#0#0#0#0#0#0#700#0#0#-1#0;
        2#10#10#20#0#1#20#1250#1#0#0#1#2#50#25#1#0#0#0#3#7#21#1#0#0#1#0#0#0#0#0#0#0#750#5#0#-1#0;
        2#10#10#20#0#1#20#1300#1#0#0#1#2#50#28#1#0#0#0#3#59#46#1#0#0#1#0#0#0#0#0#0#0#800#0#0#-1#0;
        2#10#10#20#0#1#20#1350#1#0#0#1#2#50#31#1#0#0#0#3#78#23#1#0#0#0#0#0#0#0#0#0#0#850#0#0#-1#0;
        2#10#10#20#0#1#20#1400#1#0#0#1#2#50#34#1#0#0#0#3#41#6#1#0#0#1#0#0#0#0#0#0#0#900#0#0#-1#0;
        2#10#10#20#0#1#20#1450#1#0#0#1#2#50#37#1#0#0#0#3#7#22#1#0#0#1#0#0#0#0#0#0#0#950#0#0#-1#0;
        2#10#10#20#0#1#20#1500#1#0#0#1#2#50#40#1#0#0#0#3#59#50#1#0#0#1#0#0#0#0#0#0#0#1000#5#0#-1#0;
        2#10#10#20#0#1#20#1550#1#0#0#1#2#50#43#1#0#0#0#3#78#25#1#0#0#0#0#0#0#0#0#0#0#1050#0#0#-1#0;
        2#10#10#20#0#1#20#1600#1#0#0#1#2#50#46#1#0#0#0#3#41#7#1#0#0#1#0#0#0#0#0#0#0#1100#0#0#-1#0;
        2#10#10#20#0#1#20#1650#1#0#0#1#2#50#49#1#0#0#0#3#7#23#1#0#0#1#0#0#0#0#0#0#0#1150#0#0#-1#0;
        2#10#10#20#0#1#20#1700#1#0#0#1#2#50#52#1#0#0#0#3#59#54#1#0#0#1#0#0#0#0#0#0#0#1200#0#0#-1#0;
        2#10#10#20#0#1#20#1750#1#0#0#1#2#50#55#1#0#0#0#3#78#27#1#0#0#0#0#0#0#0#0#0#0#1250#5#0#-1#0;
        2#10#10#20#0#1#20#1800#1#0#0#1#2#50#58#1#0#0#0#3#41#7#1#0#0#1#0#0#0#0#0#0#0#1300#0#0#-1#0;
        2#10#10#20#0#1#20#1850#1#0#0#1#2#50#61#1#0#0#0#3#7#24#1#0#0#1#0#0#0#0#0#0#0#1350#0#0#-1#0;
        2#10#10#20#0#1#20#1900#1#0#0#1#2#50#64#1#0#0#0#3#59#58#1#0#0#1#0#0#0#0#0#0#0#1400#0#0#-1#0;
        2#10#10#20#0#1#20#1950#1#0#0#1#2#50#67#1#0#0#0#3#78#29#1#0#0#0#0#0#0#0#0#0#0#1450#0#0#-1#0;
        2#10#10#20#0#1#20#2000#1#0#0#1#2#50#70#1#0#0#0#3#41#8#1#0#0#1#0#0#0#0#0#0#0#1500#5#0#-1#0;
        2#10#10#20#0#1#20#2050#1#0#0#1#2#50#73#1#0#0#0#3#7#25#1#0#0#1#0#0#0#0#0#0#0#1550#0#0#-1#0;
        2#10#10#20#0#1#20#2100#1#0#0#1#2#50#76#1#0#0#0#3#59#62#1#0#0#1#0#0#0#0#0#0#0#1600#0#0#-1#0;
        2#10#10#20#0#1#20#2150#1#0#0#1#2#50#79#1#0#0#0#3#78#31#1#0#0#0#0#0#0#0#0#0#0#1650#0#0#-1#0;
        2#10#10#20#0#1#20#2200#1#0#0#1#2#50#82#1#0#0#0#3#41#8#1#0#0#1#0#0#0#0#0#0#0#1700#0#0#-1#0;
        2#10#10#20#0#1#20#2250#1#0#0#1#2#50#85#1#0#0#0#3#7#26#1#0#0#1#0#0#0#0#0#0#0#1750#5#0#-1#0;
        2#10#10#20#0#1#20#2300#1#0#0#1#2#50#88#1#0#0#0#3#59#66#1#0#0#1#0#0#0#0#0#0#0#1800#0#0#-1#0;
        3#20#15#40#0#1#20#1300#1#0#0#1#2#50#18#1#0#0#0#3#7#30#1#0#0#1#0#0#0#0#0#0#0#800#0#0#-1#0;
        3#20#15#40#0#1#20#1350#1#0#0#1#2#50#21#1#0#0#0#3#59#62#1#0#0#1#0#0#0#0#0#0#0#850#0#0#-1#0;
        3#20#15#40#0#1#20#1400#1#0#0#1#2#50#24#1#0#0#0#3#78#31#1#0#0#0#0#0#0#0#0#0#0#900#0#0#-1#0;
        3#20#15#40#0#1#20#1450#1#0#0#1#2#50#27#1#0#0#0#3#41#9#1#0#0#1#0#0#0#0#0#0#0#950#0#0#-1#0;
        3#20#15#40#0#1#20#1500#1#0#0#1#2#50#30#1#0#0#0#3#7#31#1#0#0#1#0#0#0#0#0#0#0#1000#5#0#-1#0;
        3#20#15#40#0#1#20#1550#1#0#0#1#2#50#33#1#0#0#0#3#59#66#1#0#0#1#0#0#0#0#0#0#0#1050#0#0#-1#0;
        3#20#15#40#0#1#20#1600#1#0#0#1#2#50#36#1#0#0#0#3#78#33#1#0#0#0#0#0#0#0#0#0#0#1100#0#0#-1#0;
        3#20#15#40#0#1#20#1650#1#0#0#1#2#50#39#1#0#0#0#3#41#9#1#0#0#1#0#0#0#0#0#0#0#1150#0#0#-1#0;
        3#20#15#40#0#1#20#1700#1#0#0#1#2#50#42#1#0#0#0#3#7#32#1#0#0#1#0#0#0#0#0#0#0#1200#0#0#-1#0;
        3#20#15#40#0#1#20#1750#1#0#0#1#2#50#45#1#0#0#0#3#59#70#1#0#0#1#0#0#0#0#0#0#0#1250#5#0#-1#0;
        3#20#15#40#0#1#20#1800#1#0#0#1#2#50#48#1#0#0#0#3#78#35#1#0#0#0#0#0#0#0#0#0#0#1300#0#0#-1#0;
        3#20#15#40#0#1#20#1850#1#0#0#1#2#50#51#1#0#0#0#3#41#10#1#0#0#1#0#0#0#0#0#0#0#1350#0#0#-1#0;
        3#20#15#40#0#1#20#1900#1#0#0#1#2#50#54#1#0#0#0#3#7#33#1#0#0#1#0#0#0#0#0#0#0#1400#0#0#-1#0;
        3#20#15#40#0#1#20#1950#1#0#0#1#2#50#57#1#0#0#0#3#59#74#1#0#0#1#0#0#0#0#0#0#0#1450#0#0#-1#0;
        3#20#15#40#0#1#20#2000#1#0#0#1#2#50#60#1#0#0#0#3#78#37#1#0#0#0#0#0#0#0#0#0#0#1500#5#0#-1#0;
        3#20#15#40#0#1#20#2050#1#0#0#1#2#50#63#1#0#0#0#3#41#10#1#0#0#1#0#0#0#0#0#0#0#1550#0#0#-1#0;
        3#20#15#40#0#1#20#2100#1#0#0#1#2#50#66#1#0#0#0#3#7#34#1#0#0#1#0#0#0#0#0#0#0#1600#0#0#-1#0;
        3#20#15#40#0#1#20#2150#1#0#0#1#2#50#69#1#0#0#0#3#59#78#1#0#0#1#0#0#0#0#0#0#0#1650#0#0#-1#0;
        3#20#15#40#0#1#20#2200#1#0#0#1#2#50#72#1#0#0#0#3#78#39#1#0#0#0#0#0#0#0#0#0#0#1700#0#0#-1#0;
        3#20#15#40#0#1#20#2250#1#0#0#1#2#50#75#1#0#0#0#3#41#11#1#0#0#1#0#0#0#0#0#0#0#1750#5#0#-1#0;
        3#20#15#40#0#1#20#2300#1#0#0#1#2#50#78#1#0#0#0#3#7#35#1#0#0#1#0#0#0#0#0#0#0#1800#0#0#-1#0;
        3#20#15#40#0#1#20#2350#1#0#0#1#2#50#81#1#0#0#0#3#59#82#1#0#0#1#0#0#0#0#0#0#0#1850#0#0#-1#0;
        3#20#15#40#0#1#20#2400#1#0#0#1#2#50#84#1#0#0#0#3#78#41#1#0#0#0#0#0#0#0#0#0#0#1900#0#0#-1#0;
        3#20#15#40#0#1#20#2450#1#0#0#1#2#50#87#1#0#0#0#3#41#11#1#0#0#1#0#0#0#0#0#0#0#1950#0#0#-1#0;
        3#20#15#40#0#1#20#2500#1#0#0#1#2#50#90#1#0#0#0#3#7#36#1#0#0#1#0#0#0#0#0#0#0#2000#5#0#-1#0;
        3#20#15#40#0#1#20#2550#1#0#0#1#2#50#93#1#0#0#0#3#59#86#1#0#0#1#0#0#0#0#0#0#0#2050#0#0#-1#0;
        3#20#15#40#0#1#20#2600#1#0#0#1#2#50#96#1#0#0#0#3#78#43#1#0#0#0#0#0#0#0#0#0#0#2100#0#0#-1#0;
        3#20#15#40#0#1#20#2650#1#0#0#1#2#50#99#1#0#0#0#3#41#11#1#0#0#1#0#0#0#0#0#0#0#2150#0#0#-1#0;
        3#20#15#40#0#1#20#2700#1#0#0#1#2#50#102#1#0#0#0#3#7#37#1#0#0#1#0#0#0#0#0#0#0#2200#0#0#-1#0;
        3#20#15#40#0#1#20#2750#1#0#0#1#2#50#105#1#0#0#0#3#59#90#1#0#0#1#0#0#0#0#0#0#0#2250#5#0#-1#0;
        3#20#15#40#0#1#20#2800#1#0#0#1#2#50#108#1#0#0#0#3#78#45#1#0#0#0#0#0#0#0#0#0#0#2300#0#0#-1#0;
        3#20#15#40#0#1#20#2850#1#0#0#1#2#50#111#1#0#0#0#3#41#12#1#0#0#1#0#0#0#0#0#0#0#2350#0#0#-1#0;
        3#20#15#40#0#1#20#2900#1#0#0#1#2#50#114#1#0#0#0#3#7#38#1#0#0#1#0#0#0#0#0#0#0#2400#0#0#-1#0;
        3#20#15#40#0#1#20#2950#1#0#0#1#2#50#117#1#0#0#0#3#59#94#1#0#0#1#0#0#0#0#0#0#0#2450#0#0#-1#0;
        3#20#15#40#0#1#20#3000#1#0#0#1#2#50#120#1#0#0#0#3#78#47#1#0#0#0#0#0#0#0#0#0#0#2500#5#0#-1#0;
        3#20#15#40#0#1#20#3050#1#0#0#1#2#50#123#1#0#0#0#3#41#12#1#0#0#1#0#0#0#0#0#0#0#2550#0#0#-1#0;
        3#20#15#40#0#1#20#3100#1#0#0#1#2#50#126#1#0#0#0#3#7#39#1#0#0#1#0#0#0#0#0#0#0#2600#0#0#-1#0;
        3#20#15#40#0#1#20#3150#1#0#0#1#2#50#129#1#0#0#0#3#59#98#1#0#0#1#0#0#0#0#0#0#0#2650#0#0#-1#0;
        3#20#15#40#0#1#20#3200#1#0#0#1#2#50#132#1#0#0#0#3#78#49#1#0#0#0#0#0#0#0#0#0#0#2700#0#0#-1#0;
        3#20#15#40#1#1#50#60#1#0#0#1#2#56#0#0#0#0#0#3#56#0#0#0#0#0#0#0#0#0#0#0#0#2750#5#0#-1#0;
        3#20#15#40#0#1#20#3300#1#0#0#1#2#50#138#1#0#0#0#3#7#40#1#0#0#1#0#0#0#0#0#0#0#2800#0#0#-1#0;
        3#20#15#40#0#1#20#3350#1#0#0#1#2#50#141#1#0#0#0#3#59#102#1#0#0#1#0#0#0#0#0#0#0#2850#0#0#-1#0;
        3#20#15#40#0#1#20#3400#1#0#0#1#2#50#144#1#0#0#0#3#78#51#1#0#0#0#0#0#0#0#0#0#0#2900#0#0#-1#0;
        3#20#15#40#0#1#20#3450#1#0#0#1#2#50#147#1#0#0#0#3#41#13#1#0#0#1#0#0#0#0#0#0#0#2950#0#0#-1#0;
        4#30#20#60#0#1#20#1550#1#0#0#1#2#50#23#1#0#0#0#3#7#40#1#0#0#1#0#0#0#0#0#0#0#1050#0#0#-1#0;
        4#30#20#60#0#1#20#1600#1#0#0#1#2#50#26#1#0#0#0#3#59#82#1#0#0#1#0#0#0#0#0#0#0#1100#0#0#-1#0;
        4#30#20#60#0#1#20#1650#1#0#0#1#2#50#29#1#0#0#0#3#78#41#1#0#0#0#0#0#0#0#0#0#0#1150#0#0#-1#0;
        4#30#20#60#0#1#20#1700#1#0#0#1#2#50#32#1#0#0#0#3#41#12#1#0#0#1#0#0#0#0#0#0#0#1200#0#0#-1#0;
        4#30#20#60#0#1#20#1750#1#0#0#1#2#50#35#1#0#0#0#3#7#41#1#0#0#1#0#0#0#0#0#0#0#1250#5#0#-1#0;
        4#30#20#60#0#1#20#1800#1#0#0#1#2#50#38#1#0#0#0#3#59#86#1#0#0#1#0#0#0#0#0#0#0#1300#0#0#-1#0;
        4#30#20#60#0#1#20#1850#1#0#0#1#2#50#41#1#0#0#0#3#78#43#1#0#0#0#0#0#0#0#0#0#0#1350#0#0#-1#0;
        4#30#20#60#0#1#20#1900#1#0#0#1#2#50#44#1#0#0#0#3#41#12#1#0#0#1#0#0#0#0#0#0#0#1400#0#0#-1#0;
        4#30#20#60#0#1#20#1950#1#0#0#1#2#50#47#1#0#0#0#3#7#42#1#0#0#1#0#0#0#0#0#0#0#1450#0#0#-1#0;
        4#30#20#60#0#1#20#2000#1#0#0#1#2#50#50#1#0#0#0#3#59#90#1#0#0#1#0#0#0#0#0#0#0#1500#5#0#-1#0;
        4#30#20#60#0#1#20#2050#1#0#0#1#2#50#53#1#0#0#0#3#78#45#1#0#0#0#0#0#0#0#0#0#0#1550#0#0#-1#0;
        4#30#20#60#0#1#20#2100#1#0#0#1#2#50#56#1#0#0#0#3#41#13#1#0#0#1#0#0#0#0#0#0#0#1600#0#0#-1#0;
        4#30#20#60#0#1#20#2150#1#0#0#1#2#50#59#1#0#0#0#3#7#43#1#0#0#1#0#0#0#0#0#0#0#1650#0#0#-1#0;
        4#30#20#60#0#1#20#2200#1#0#0#1#2#50#62#1#0#0#0#3#59#94#1#0#0#1#0#0#0#0#0#0#0#1700#0#0#-1#0;
        4#30#20#60#0#1#20#2250#1#0#0#1#2#50#65#1#0#0#0#3#78#47#1#0#0#0#0#0#0#0#0#0#0#1750#5#0#-1#0;
        4#30#20#60#0#1#20#2300#1#0#0#1#2#50#68#1#0#0#0#3#41#13#1#0#0#1#0#0#0#0#0#0#0#1800#0#0#-1#0;
        4#30#20#60#0#1#20#2350#1#0#0#1#2#50#71#1#0#0#0#3#7#44#1#0#0#1#0#0#0#0#0#0#0#1850#0#0#-1#0;
        4#30#20#60#0#1#20#2400#1#0#0#1#2#50#74#1#0#0#0#3#59#98#1#0#0#1#0#0#0#0#0#0#0#1900#0#0#-1#0;
        4#30#20#60#0#1#20#2450#1#0#0#1#2#50#77#1#0#0#0#3#78#49#1#0#0#0#0#0#0#0#0#0#0#1950#0#0#-1#0;
        4#30#20#60#0#1#20#2500#1#0#0#1#2#50#80#1#0#0#0#3#41#14#1#0#0#1#0#0#0#0#0#0#0#2000#5#0#-1#0;
        4#30#20#60#0#1#20#2550#1#0#0#1#2#50#83#1#0#0#0#3#7#45#1#0#0#1#0#0#0#0#0#0#0#2050#0#0#-1#0;
        4#30#20#60#0#1#20#2600#1#0#0#1#2#50#86#1#0#0#0#3#59#102#1#0#0#1#0#0#0#0#0#0#0#2100#0#0#-1#0;
        4#30#20#60#0#1#20#2650#1#0#0#1#2#50#89#1#0#0#0#3#78#51#1#0#0#0#0#0#0#0#0#0#0#2150#0#0#-1#0;
        4#30#20#60#0#1#20#2700#1#0#0#1#2#50#92#1#0#0#0#3#41#14#1#0#0#1#0#0#0#0#0#0#0#2200#0#0#-1#0;
        4#30#20#60#0#1#20#2750#1#0#0#1#2#50#95#1#0#0#0#3#7#46#1#0#0#1#0#0#0#0#0#0#0#2250#5#0#-1#0;
        4#30#20#60#0#1#20#2800#1#0#0#1#2#50#98#1#0#0#0#3#59#106#1#0#0#1#0#0#0#0#0#0#0#2300#0#0#-1#0;
        4#30#20#60#0#1#20#2850#1#0#0#1#2#50#101#1#0#0#0#3#78#53#1#0#0#0#0#0#0#0#0#0#0#2350#0#0#-1#0;
        4#30#20#60#0#1#20#2900#1#0#0#1#2#50#104#1#0#0#0#3#41#14#1#0#0#1#0#0#0#0#0#0#0#2400#0#0#-1#0;
        4#30#20#60#0#1#20#2950#1#0#0#1#2#50#107#1#0#0#0#3#7#47#1#0#0#1#0#0#0#0#0#0#0#2450#0#0#-1#0;
        4#30#20#60#0#1#20#3000#1#0#0#1#2#50#110#1#0#0#0#3#59#110#1#0#0#1#0#0#0#0#0#0#0#2500#5#0#-1#0;
        4#30#20#60#0#1#20#3050#1#0#0#1#2#50#113#1#0#0#0#3#78#55#1#0#0#0#0#0#0#0#0#0#0#2550#0#0#-1#0;
        4#30#20#60#0#1#20#3100#1#0#0#1#2#50#116#1#0#0#0#3#41#15#1#0#0#1#0#0#0#0#0#0#0#2600#0#0#-1#0;
        4#30#20#60#0#1#20#3150#1#0#0#1#2#50#119#1#0#0#0#3#7#48#1#0#0#1#0#0#0#0#0#0#0#2650#0#0#-1#0;
        4#30#20#60#0#1#20#3200#1#0#0#1#2#50#122#1#0#0#0#3#59#114#1#0#0#1#0#0#0#0#0#0#0#2700#0#0#-1#0;
        4#30#20#60#0#1#20#3250#1#0#0#1#2#50#125#1#0#0#0#3#78#57#1#0#0#0#0#0#0#0#0#0#0#2750#5#0#-1#0;
        4#30#20#60#0#1#20#3300#1#0#0#1#2#50#128#1#0#0#0#3#41#15#1#0#0#1#0#0#0#0#0#0#0#2800#0#0#-1#0;
        4#30#20#60#0#1#20#3350#1#0#0#1#2#50#131#1#0#0#0#3#7#49#1#0#0#1#0#0#0#0#0#0#0#2850#0#0#-1#0;
        4#30#20#60#0#1#20#3400#1#0#0#1#2#50#134#1#0#0#0#3#59#118#1#0#0#1#0#0#0#0#0#0#0#2900#0#0#-1#0;
        4#30#20#60#0#1#20#3450#1#0#0#1#2#50#137#1#0#0#0#3#78#59#1#0#0#0#0#0#0#0#0#0#0#2950#0#0#-1#0;
        4#30#20#60#0#1#20#3500#1#0#0#1#2#50#140#1#0#0#0#3#41#16#1#0#0#1#0#0#0#0#0#0#0#3000#5#0#-1#0;
        4#30#20#60#0#1#20#3550#1#0#0#1#2#50#143#1#0#0#0#3#7#50#1#0#0#1#0#0#0#0#0#0#0#3050#0#0#-1#0;
        4#30#20#60#0#1#20#3600#1#0#0#1#2#50#146#1#0#0#0#3#59#122#1#0#0#1#0#0#0#0#0#0#0#3100#0#0#-1#0;
        4#30#20#60#0#1#20#3650#1#0#0#1#2#50#149#1#0#0#0#3#78#61#1#0#0#0#0#0#0#0#0#0#0#3150#0#0#-1#0;
        4#30#20#60#0#1#20#3700#1#0#0#1#2#50#152#1#0#0#0#3#41#16#1#0#0#1#0#0#0#0#0#0#0#3200#0#0#-1#0;
        4#30#20#60#0#1#20#3750#1#0#0#1#2#50#155#1#0#0#0#3#7#51#1#0#0#1#0#0#0#0#0#0#0#3250#5#0#-1#0;
        4#30#20#60#0#1#20#3800#1#0#0#1#2#50#158#1#0#0#0#3#59#126#1#0#0#1#0#0#0#0#0#0#0#3300#0#0#-1#0;
        4#30#20#60#0#1#20#3850#1#0#0#1#2#50#161#1#0#0#0#3#78#63#1#0#0#0#0#0#0#0#0#0#0#3350#0#0#-1#0;
        4#30#20#60#1#1#50#68#1#0#0#1#2#56#0#0#0#0#0#3#56#0#0#0#0#0#0#0#0#0#0#0#0#3400#0#0#-1#0;
        4#30#20#60#0#1#20#3950#1#0#0#1#2#50#167#1#0#0#0#3#7#52#1#0#0#1#0#0#0#0#0#0#0#3450#0#0#-1#0;
        4#30#20#60#0#1#20#4000#1#0#0#1#2#50#170#1#0#0#0#3#59#130#1#0#0#1#0#0#0#0#0#0#0#3500#5#0#-1#0;
        4#30#20#60#0#1#20#4050#1#0#0#1#2#50#173#1#0#0#0#3#78#65#1#0#0#0#0#0#0#0#0#0#0#3550#0#0#-1#0;
        4#30#20#60#0#1#20#4100#1#0#0#1#2#50#176#1#0#0#0#3#41#17#1#0#0#1#0#0#0#0#0#0#0#3600#0#0#-1#0;
        4#30#20#60#0#1#20#4150#1#0#0#1#2#50#179#1#0#0#0#3#7#53#1#0#0#1#0#0#0#0#0#0#0#3650#0#0#-1#0;
        4#30#20#60#0#1#20#4200#1#0#0#1#2#50#182#1#0#0#0#3#59#134#1#0#0#1#0#0#0#0#0#0#0#3700#0#0#-1#0;
        4#30#20#60#0#1#20#4250#1#0#0#1#2#50#185#1#0#0#0#3#78#67#1#0#0#0#0#0#0#0#0#0#0#3750#5#0#-1#0;
        4#30#20#60#0#1#20#4300#1#0#0#1#2#50#188#1#0#0#0#3#41#17#1#0#0#1#0#0#0#0#0#0#0#3800#0#0#-1#0;
        4#30#20#60#0#1#20#4350#1#0#0#1#2#50#191#1#0#0#0#3#7#54#1#0#0#1#0#0#0#0#0#0#0#3850#0#0#-1#0;
        4#30#20#60#0#1#20#4400#1#0#0#1#2#50#194#1#0#0#0#3#59#138#1#0#0#1#0#0#0#0#0#0#0#3900#0#0#-1#0;
        4#30#20#60#0#1#20#4450#1#0#0#1#2#50#197#1#0#0#0#3#78#69#1#0#0#0#0#0#0#0#0#0#0#3950#0#0#-1#0;
        4#30#20#60#0#1#20#4500#1#0#0#1#2#50#200#1#0#0#0#3#41#18#1#0#0#1#0#0#0#0#0#0#0#4000#5#0#-1#0;
        4#30#20#60#0#1#20#4550#1#0#0#1#2#50#203#1#0#0#0#3#7#55#1#0#0#1#0#0#0#0#0#0#0#4050#0#0#-1#0;
        4#30#20#60#0#1#20#4600#1#0#0#1#2#50#206#1#0#0#0#3#59#142#1#0#0#1#0#0#0#0#0#0#0#4100#0#0#-1#0;
        ";

    #endregion

    #region Balance loading

    public static string generalBalanceString;
    public static string partsBalanceString;
    public static string bundleString;
    public static string mysteryString;

    static List<IAP_Data> iapDatas;
    static List<IAP_Data> bundleDatas = new List<IAP_Data>();
    static List<MysteryBox_Data> mysteryBoxDatas = new List<MysteryBox_Data>();
    static List<PartDatas> partDatas = new List<PartDatas>();

    static GameDatas()
    {
        iapDatas = new List<IAP_Data>()
        {
            new IAP_Data(eIAP.gold_pack_1, 1, new Dictionary<RewardType, int>() { { RewardType.gold, 50 } }),
            new IAP_Data(eIAP.gold_pack_2, 5, new Dictionary<RewardType, int>() { { RewardType.gold, 300 } }) { bonus = 20 },
            new IAP_Data(eIAP.gold_pack_3, 10, new Dictionary<RewardType, int>() { { RewardType.gold, 700 } }) { bonus = 40 },
            new IAP_Data(eIAP.gold_pack_4, 20, new Dictionary<RewardType, int>() { { RewardType.gold, 1600 } }) { bonus = 60 },
            new IAP_Data(eIAP.coin_pack_1, 1, new Dictionary<RewardType, int>() { { RewardType.coin, 5000 } }),
            new IAP_Data(eIAP.coin_pack_2, 5, new Dictionary<RewardType, int>() { { RewardType.coin, 30000 } }) { bonus = 20 },
            new IAP_Data(eIAP.coin_pack_3, 10, new Dictionary<RewardType, int>() { { RewardType.coin, 70000 } }) { bonus = 40 },
            new IAP_Data(eIAP.coin_pack_4, 20, new Dictionary<RewardType, int>() { { RewardType.coin, 160000 } }) { bonus = 60 },
            new IAP_Data(eIAP.noAds, 3, new Dictionary<RewardType, int>() { { RewardType.noAds, 1 } }),
            new IAP_Data(eIAP.offer_noads, 3, new Dictionary<RewardType, int>() { { RewardType.noAds, 1 }, { RewardType.coin, 5000 } }),
            // Hours of double coins.
            new IAP_Data(eIAP.doubleCash_timer_1, 2, new Dictionary<RewardType, int>() { { RewardType.doubleCoinTime, 4 } }),
            new IAP_Data(eIAP.doubleCash_timer_2, 5, new Dictionary<RewardType, int>() { { RewardType.doubleCoinTime, 24 } }),
            new IAP_Data(eIAP.permanent_pack, 10, new Dictionary<RewardType, int>() { { RewardType.doubleCoin, 1 }, { RewardType.noAds, 1 } }),
            new IAP_Data(eIAP.watch_video_coin, 0, new Dictionary<RewardType, int>() { { RewardType.coin, 500 } }),
            new IAP_Data(eIAP.watch_video_gold, 0, new Dictionary<RewardType, int>() { { RewardType.gold, 3 } }),
            new IAP_Data(eIAP.watch_video_endurance_ticket, 0, new Dictionary<RewardType, int>() { { RewardType.enduranceTicket, 1 } }),
            new IAP_Data(eIAP.watch_video_challenge_ticket, 0, new Dictionary<RewardType, int>() { { RewardType.challengeTicket, 1 } }),
        };

        // A conversion is named after the tokens it takes: X_bronze makes one X_silver, X_silver one
        // X_gold. Nothing converts gold tokens.
        RewardType[] bronzeTokens = { RewardType.token_vehicle_bronze, RewardType.token_vehicle_upgrade_bronze, RewardType.token_vehicle_parts_bronze, RewardType.token_weapon_bronze, RewardType.token_weapon_upgrade_bronze };
        for (int i = 0; i < bronzeTokens.Length; i++)
        {
            for (int type = 0; type < 2; type++)
            {
                IAP_Data data = new IAP_Data(eIAP.convert_token_vehicle_bronze + 3 * i + type, 0, new Dictionary<RewardType, int>());
                data.TokenConvert = new cTokenConvert() { rtFrom = bronzeTokens[i] + type, rtTo = bronzeTokens[i] + type + 1, type = type };
                iapDatas.Add(data);
            }
        }

        Load(CGame.eBalanceType.general, ref generalBalanceString, LoadGeneralDatas);
        Load(CGame.eBalanceType.parts, ref partsBalanceString, LoadPartDatas);
        Load(CGame.eBalanceType.bundles, ref bundleString, LoadBundleDatas);
        Load(CGame.eBalanceType.mysteryboxes, ref mysteryString, LoadMysteryBoxDatas);
    }

    /// <summary>
    /// The stored string is loaded; when its loader fails the default replaces it, is saved and
    /// loaded again.
    /// </summary>
    static void Load(CGame.eBalanceType type, ref string balanceString, Func<bool> loader)
    {
        balanceString = CGame.GetBalanceString(type);
        if (!loader())
        {
            balanceString = CGame.GetBalanceDefaultValue(type);
            CGame.SaveBalanceString(type, balanceString);
            loader();
        }
    }

    /// <summary>
    /// Records are "NAME#value", or "NAME#tier#levelID" for an unlock gate, NAME being one of the
    /// fields above; bools are 0 or 1. False on an unknown name or a value of the wrong shape.
    /// </summary>
    public static bool LoadGeneralDatas()
    {
        foreach (string record in generalBalanceString.Trim().Split(';'))
        {
            string[] f = record.Trim().Split('#');
            if (f.Length < 2)
                continue;

            FieldInfo fi = typeof(GameDatas).GetField(f[0], BindingFlags.Public | BindingFlags.Static);
            if (fi == null || fi.IsLiteral)
                return false;

            if (fi.FieldType == typeof(sUnlockTier) && f.Length == 3)
                fi.SetValue(null, new sUnlockTier() { tier = (eTier)Util.Int_TryParse(f[1]), levelID = Util.Int_TryParse(f[2]) });
            else if (fi.FieldType == typeof(int) && f.Length == 2)
                fi.SetValue(null, Util.Int_TryParse(f[1]));
            else if (fi.FieldType == typeof(float) && f.Length == 2)
                fi.SetValue(null, Util.Float_TryParse(f[1]));
            else if (fi.FieldType == typeof(bool) && f.Length == 2)
                fi.SetValue(null, Util.Int_TryParse(f[1]) == 1);
            else
                return false;
        }

        return true;
    }

    /// <summary>
    /// Records are vehicle#part#coin#gold#tokenBronze#tokenSilver#tokenGold#timer#ability#abilityValue#available,
    /// with parts tokens. False on a record of another length.
    /// </summary>
    public static bool LoadPartDatas()
    {
        List<PartDatas> list = new List<PartDatas>();
        foreach (string record in partsBalanceString.Trim().Split(';'))
        {
            string[] f = record.Trim().Split('#');
            if (f.Length < 2)
                continue;
            if (f.Length != 11)
                return false;

            PartDatas pd = new PartDatas();
            pd.vehicleID = (eVehicle)Util.Int_TryParse(f[0]);
            pd.partType = (ePartType)Util.Int_TryParse(f[1]);
            pd.Requirement = ItemRequirement.Init(Util.Int_TryParse(f[2]), Util.Int_TryParse(f[3]));
            pd.Requirement.Set(RewardType.token_vehicle_parts_bronze, Util.Int_TryParse(f[4]));
            pd.Requirement.Set(RewardType.token_vehicle_parts_silver, Util.Int_TryParse(f[5]));
            pd.Requirement.Set(RewardType.token_vehicle_parts_gold, Util.Int_TryParse(f[6]));
            pd.timer = Util.Int_TryParse(f[7]);
            pd.ability = (eVehicleAbilities)Util.Int_TryParse(f[8]);
            pd.abilityValue = Util.Float_TryParse(f[9]);
            pd.isAvailable = Util.Int_TryParse(f[10]) == 1;
            list.Add(pd);
        }

        partDatas = list;
        return true;
    }

    /// <summary>
    /// Records are bundleID#iap#tier#priceDrop%#durationHour#titleKey, then the contents: reward#count
    /// pairs, where a mysteryBox takes #boxId#count and a vehicle #vehicleId. A duration of 0 means
    /// permanent. False on a record too short or with a content left unfinished.
    /// </summary>
    public static bool LoadBundleDatas()
    {
        List<IAP_Data> list = new List<IAP_Data>();
        foreach (string record in bundleString.Trim().Split(';'))
        {
            string[] f = record.Trim().Split('#');
            if (f.Length < 2)
                continue;
            if (f.Length < 6)
                return false;

            IAP_Data data = new IAP_Data((eIAP)Util.Int_TryParse(f[1]), Util.Int_TryParse(f[2]), new Dictionary<RewardType, int>());
            data.bundleID = Util.Int_TryParse(f[0]);
            data.priceDrop = Util.Int_TryParse(f[3]);
            data.SetDuration(Util.Float_TryParse(f[4]));
            data.titleKey = f[5];
            for (int i = 6; i < f.Length; i += 2)
            {
                RewardType rt = (RewardType)Util.Int_TryParse(f[i]);
                if (i + 1 >= f.Length || (rt == RewardType.mysteryBox && i + 2 >= f.Length))
                    return false;

                if (rt == RewardType.vehicle)
                {
                    if (data.vehicles == null)
                        data.vehicles = new List<MissionVehicle>();
                    data.vehicles.Add(new MissionVehicle((eVehicle)Util.Int_TryParse(f[i + 1]), VehicleSaveData.Stock));
                }
                else if (rt == RewardType.mysteryBox)
                {
                    if (data.mysteryBoxes == null)
                        data.mysteryBoxes = new Dictionary<int, int>();
                    data.mysteryBoxes[Util.Int_TryParse(f[i + 1])] = Util.Int_TryParse(f[i + 2]);
                    i++;
                }
                else
                {
                    data.Rewards[rt] = Util.Int_TryParse(f[i + 1]);
                }
            }
            list.Add(data);
        }

        bundleDatas = list;
        return true;
    }

    /// <summary>
    /// Records are id#type#goldPrice#showCase1#showCase2#titleKey, then reward#count#chance for each
    /// possible reward. A gold price above 0 puts the box in the store. False on a record of the
    /// wrong length.
    /// </summary>
    public static bool LoadMysteryBoxDatas()
    {
        List<MysteryBox_Data> list = new List<MysteryBox_Data>();
        foreach (string record in mysteryString.Trim().Split(';'))
        {
            string[] f = record.Trim().Split('#');
            if (f.Length < 2)
                continue;
            if (f.Length < 9 || (f.Length - 6) % 3 != 0)
                return false;

            MysteryBox_Data data = new MysteryBox_Data(Util.Int_TryParse(f[0]), (MysteryBox_Data.eType)Util.Int_TryParse(f[1]));
            data.GoldPrice = Util.Int_TryParse(f[2]);
            data.showCase1 = (RewardType)Util.Int_TryParse(f[3]);
            data.showCase2 = (RewardType)Util.Int_TryParse(f[4]);
            data.titleKey = f[5];
            for (int i = 6; i < f.Length; i += 3)
            {
                data.ChanceToWin.Add(new MysteryBox_Data.sRewardChance() { reward = (RewardType)Util.Int_TryParse(f[i]), count = Util.Int_TryParse(f[i + 1]), chance = Util.Float_TryParse(f[i + 2]) });
            }
            list.Add(data);
        }

        mysteryBoxDatas = list;
        return true;
    }

    #endregion

    #region Lookups

    /// <summary>
    /// The packs, video rewards and forge conversions; null for any other id (bundles included).
    /// </summary>
    public static IAP_Data GetIAPData(eIAP id)
    {
        foreach (IAP_Data data in iapDatas)
        {
            if (data.id == id)
            {
                return data;
            }
        }

        return null;
    }

    public static IAP_Data GetBundleData(int bundleID)
    {
        foreach (IAP_Data data in bundleDatas)
        {
            if (data.bundleID == bundleID)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// A new list of the bundles that give rt; none gives every bundle.
    /// </summary>
    public static List<IAP_Data> GetBundleDatasByReward(RewardType rt)
    {
        List<IAP_Data> list = new List<IAP_Data>();
        foreach (IAP_Data data in bundleDatas)
        {
            if (rt == RewardType.none || data.Rewards.ContainsKey(rt))
            {
                list.Add(data);
            }
        }

        return list;
    }

    /// <summary>
    /// A new list of the store boxes (gold price above 0) that can give rt; none gives every one.
    /// </summary>
    public static List<IAP_Data> GetMysteryBoxDatasByReward(RewardType rt)
    {
        List<IAP_Data> list = new List<IAP_Data>();
        foreach (MysteryBox_Data data in mysteryBoxDatas)
        {
            if (data.GoldPrice > 0 && (rt == RewardType.none || data.ChanceToWin.Exists(c => c.reward == rt)))
            {
                list.Add(data);
            }
        }

        return list;
    }

    public static MysteryBox_Data GetMysteryBoxData(int mysteryID)
    {
        foreach (MysteryBox_Data data in mysteryBoxDatas)
        {
            if (data.mysteryID == mysteryID)
            {
                return data;
            }
        }

        return null;
    }

    public static MysteryBox_Data GetRandomRoadMysteryBoxData()
    {
        return GetRandomMysteryBoxData(true);
    }

    public static MysteryBox_Data GetRandomDailyRewardMysteryBoxData()
    {
        return GetRandomMysteryBoxData(false);
    }

    /// <summary>
    /// One of the road crates, or one of the other boxes; null when there is none.
    /// </summary>
    static MysteryBox_Data GetRandomMysteryBoxData(bool road)
    {
        List<MysteryBox_Data> list = mysteryBoxDatas.FindAll(d => (d.type == MysteryBox_Data.eType.road) == road);
        return list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : null;
    }

    /// <summary>
    /// The smallest box, 1, given once when the first server balance arrives.
    /// </summary>
    public static IAP_Data GetStarterBoxData()
    {
        return GetMysteryBoxData(1);
    }

    /// <summary>
    /// Null when no balance entry names the part; the part then keeps its prefab values.
    /// </summary>
    public static PartDatas GetPartData(eVehicle vehicleID, ePartType partType)
    {
        foreach (PartDatas pd in partDatas)
        {
            if (pd.vehicleID == vehicleID && pd.partType == partType)
            {
                return pd;
            }
        }

        return null;
    }

    /// <summary>
    /// Scales the gold price of finishing a timer early; every timer pays the plain price.
    /// </summary>
    public static float GetSpeedUpMultiplier(eTimerType type)
    {
        return 1f;
    }

    /// <summary>
    /// Seconds a rewarded video takes off a timer.
    /// </summary>
    public static float GetVideoSpeedUpTime(eTimerType type)
    {
        return 900f;
    }

    /// <summary>
    /// Gold to open forge slot 1 or 2; slot 0 is open from the start.
    /// </summary>
    public static int GetForgeUnlockGoldPrice(int slotIdx)
    {
        return slotIdx * 50;
    }

    /// <summary>
    /// The score's share of a three-star result, 30000 points, from 0 to 1.
    /// </summary>
    public static float GetStarProgress(int score)
    {
        return Mathf.Clamp01(score / 30000f);
    }

    #endregion

    #region Nested types

    /// <summary>
    /// Analytics events named on the data side; each is a value of the global eEvent.
    /// </summary>
    public static class eEvent
    {
        public const global::eEvent Video_Impression = global::eEvent.Video_Impression;
    }

    /// <summary>
    /// A store pack, video reward, forge conversion or bundle. tier is the price tier (1 to 100) the
    /// VIP points of a purchase follow.
    /// </summary>
    public class IAP_Data
    {
        public eIAP id;
        public int bundleID = -1;
        public int tier;
        public Dictionary<RewardType, int> Rewards;
        public Dictionary<int, int> mysteryBoxes = null;
        public List<MissionVehicle> vehicles = null;
        public cTokenConvert TokenConvert = null;
        // Above 0 the item is bought with this much gold instead of money.
        public int GoldPrice = 0;
        // Percent: priceDrop is the extra value of a bundle, bonus the extra amount of a pack.
        public int priceDrop = 0;
        public int bonus = 0;
        // 0 means permanent.
        public float durationHour = 0;
        public RewardType showCase1 = RewardType.none;
        public RewardType showCase2 = RewardType.none;
        public string titleKey;
        DateTime endTime;

        public IAP_Data(eIAP id, int tier, Dictionary<RewardType, int> rewards)
        {
            this.id = id;
            this.tier = tier;
            Rewards = rewards;
            titleKey = "IAP_" + id;
        }

        /// <summary>
        /// The offer runs for hours from now (this session).
        /// </summary>
        public void SetDuration(float hours)
        {
            durationHour = hours;
            endTime = DateTime.Now.AddHours(hours);
        }

        /// <summary>
        /// A copy of the rewards.
        /// </summary>
        public virtual Dictionary<RewardType, int> Convert()
        {
            return new Dictionary<RewardType, int>(Rewards);
        }

        public int GetCash()
        {
            return Rewards.ContainsKey(RewardType.coin) ? Rewards[RewardType.coin] : 0;
        }

        public int GetGold()
        {
            return Rewards.ContainsKey(RewardType.gold) ? Rewards[RewardType.gold] : 0;
        }

        public string GetTitle()
        {
            return Localization.Localize(titleKey);
        }

        public string GetBonus()
        {
            return bonus > 0 ? string.Format("+{0}%", bonus) : string.Empty;
        }

        public string GetPriceDropString()
        {
            return priceDrop > 0 ? string.Format("+{0}%", priceDrop) : string.Empty;
        }

        /// <summary>
        /// Packs by price tier, boxes by gold price.
        /// </summary>
        public int GetSortValue()
        {
            return tier * 1000 + GoldPrice;
        }

        public bool IsPermanent()
        {
            return durationHour == 0;
        }

        public bool IsAvailable()
        {
            return IsPermanent() || GetRechargeCountdown() > 0;
        }

        /// <summary>
        /// Seconds left of a timed offer, 0 once over or for a permanent one.
        /// </summary>
        public double GetRechargeCountdown()
        {
            return IsPermanent() ? 0 : Math.Max(0, (endTime - DateTime.Now).TotalSeconds);
        }
    }

    /// <summary>
    /// A crate: opening it draws one reward from ChanceToWin, by weight. type picks the crate model
    /// (1 to 5).
    /// </summary>
    public class MysteryBox_Data : IAP_Data
    {
        public enum eType
        {
            road = 1,
            small,
            medium,
            large,
            huge,
        }

        public struct sRewardChance
        {
            public RewardType reward;
            public int count;
            public float chance;
        }

        public int mysteryID;
        public eType type;
        public List<sRewardChance> ChanceToWin = new List<sRewardChance>();

        public MysteryBox_Data(int mysteryID, eType type)
            : base(eIAP.none, 0, new Dictionary<RewardType, int>())
        {
            this.mysteryID = mysteryID;
            this.type = type;
        }

        public override Dictionary<RewardType, int> Convert()
        {
            Dictionary<RewardType, int> reward = new Dictionary<RewardType, int>();
            float total = 0;
            foreach (sRewardChance c in ChanceToWin)
            {
                total += c.chance;
            }

            // The last entry catches a draw that rounding leaves past the end.
            float r = UnityEngine.Random.Range(0f, total);
            sRewardChance pick = ChanceToWin[ChanceToWin.Count - 1];
            foreach (sRewardChance c in ChanceToWin)
            {
                if (r < c.chance)
                {
                    pick = c;
                    break;
                }
                r -= c.chance;
            }

            reward.Add(pick.reward, pick.count);
            return reward;
        }

        public ZZSpriteData.eZZSprite GetSpriteData()
        {
            switch (type)
            {
                case eType.small: return ZZSpriteData.eZZSprite.mysterybox_m;
                case eType.medium: return ZZSpriteData.eZZSprite.mysterybox_l;
                case eType.large: return ZZSpriteData.eZZSprite.mysterybox_xl;
                case eType.huge: return ZZSpriteData.eZZSprite.mysterybox_xxl;
            }

            return ZZSpriteData.eZZSprite.mysterybox_s;
        }
    }

    /// <summary>
    /// A timer ticket takes speedup_sec seconds off a running timer.
    /// </summary>
    public class TimerTicket_Data
    {
        public int speedup_sec;

        public TimerTicket_Data(int speedup_sec)
        {
            this.speedup_sec = speedup_sec;
        }

        public string GetTitle()
        {
            return "-" + Util.GetFormattedTime3(speedup_sec);
        }
    }

    /// <summary>
    /// One explore diary entry: its lines, each Time seconds after the entry's own time. LevelIDs
    /// are the explore levels it may appear in.
    /// </summary>
    public class ExploreDiaryEntry
    {
        public class Line
        {
            public int Time;
            string textKey;

            public Line(int time, string textKey)
            {
                Time = time;
                this.textKey = textKey;
            }

            public string GetText()
            {
                return Localization.Localize(textKey);
            }
        }

        public List<int> LevelIDs;
        public List<Line> Texts;

        public ExploreDiaryEntry(string textKey, params int[] levelIDs)
        {
            LevelIDs = new List<int>(levelIDs);
            Texts = new List<Line>() { new Line(0, textKey) };
        }
    }

    #endregion
}
