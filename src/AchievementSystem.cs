/*
 * Holds a fixed static table of tiered achievements keyed by eAchievement and runs their whole
 * lifecycle. Gameplay code pushes progress through IncreaseValue or SetMaxValue, which report to
 * PluginManager.social and raise a GUI notification when progess reaches 1. The player then claims
 * the reward through the ClaimReward coroutine. A level only takes progress once its prerequisite
 * level's reward is claimed, and GetAvailableAchievements applies the same chain to decide what to
 * list. Save and Load move the changing state (current value and claimed flag) to and from an
 * ArrayList of Hashtables. All state lives in one static dictionary built by the static
 * constructor, so every method works on the same instances.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementSystem
{
    /// <summary>
    /// Single shared table. Every public method indexes it with the enum directly, so a type not
    /// added in the static constructor throws KeyNotFoundException. Load is the exception, since it
    /// checks ContainsKey first.
    /// </summary>
    static private Dictionary<eAchievement,GameAchievement> achievements;

    static AchievementSystem()
    {
        // Builds the table in a local: 25 groups of three levels, 75 entries in all. Within a
        // group the first argument runs 0, 1, 2, the title and description keys repeat, and the
        // float grows (350, 3000, 15000 for the first group). The last argument names the previous
        // level, or None for level 1. Dictionary.Add throws on a repeated key, so each type may
        // appear only once.
        Dictionary<eAchievement,GameAchievement> ach = new Dictionary<eAchievement,GameAchievement>();
        ach.Add(eAchievement.Kill_Zombie_Level1,	new GameAchievement(0, eAchievement.Kill_Zombie_Level1,		"ACHI_carnage_title",		"ACHI_carnage_desc",		350f,       0, eAchievement.None));
        ach.Add(eAchievement.Kill_Zombie_Level2,	new GameAchievement(1, eAchievement.Kill_Zombie_Level2,		"ACHI_carnage_title",		"ACHI_carnage_desc",		3000f,      1, eAchievement.Kill_Zombie_Level1));
        ach.Add(eAchievement.Kill_Zombie_Level3,	new GameAchievement(2, eAchievement.Kill_Zombie_Level3,		"ACHI_carnage_title",		"ACHI_carnage_desc",		15000f,     2, eAchievement.Kill_Zombie_Level2));

        ach.Add(eAchievement.Shoot_Zombie_Level1,	new GameAchievement(0, eAchievement.Shoot_Zombie_Level1,	"ACHI_sharpshooter_title",	"ACHI_sharpshooter_desc",	200f,		0, eAchievement.None));
        ach.Add(eAchievement.Shoot_Zombie_Level2,	new GameAchievement(1, eAchievement.Shoot_Zombie_Level2,	"ACHI_sharpshooter_title",	"ACHI_sharpshooter_desc",	700f,		1, eAchievement.Shoot_Zombie_Level1));
        ach.Add(eAchievement.Shoot_Zombie_Level3,	new GameAchievement(2, eAchievement.Shoot_Zombie_Level3,	"ACHI_sharpshooter_title",	"ACHI_sharpshooter_desc",	4000f,		2, eAchievement.Shoot_Zombie_Level2));

        ach.Add(eAchievement.UseTimerCards_Level1,	new GameAchievement(0, eAchievement.UseTimerCards_Level1,	"ACHI_instancy_title",		"ACHI_instancy_desc",		10f,		0, eAchievement.None));
        ach.Add(eAchievement.UseTimerCards_Level2,	new GameAchievement(1, eAchievement.UseTimerCards_Level2,	"ACHI_instancy_title",		"ACHI_instancy_desc",		50f,		1, eAchievement.UseTimerCards_Level1));
        ach.Add(eAchievement.UseTimerCards_Level3,	new GameAchievement(2, eAchievement.UseTimerCards_Level3,	"ACHI_instancy_title",		"ACHI_instancy_desc",		300f,		2, eAchievement.UseTimerCards_Level2));

        ach.Add(eAchievement.Reach_Combo_Level1,	new GameAchievement(0, eAchievement.Reach_Combo_Level1,		"ACHI_serialkiller_title",	"ACHI_serialkiller_desc",	30f,		0, eAchievement.None));
        ach.Add(eAchievement.Reach_Combo_Level2,	new GameAchievement(1, eAchievement.Reach_Combo_Level2,		"ACHI_serialkiller_title",	"ACHI_serialkiller_desc",	50f,		1, eAchievement.Reach_Combo_Level1));
        ach.Add(eAchievement.Reach_Combo_Level3,	new GameAchievement(2, eAchievement.Reach_Combo_Level3,		"ACHI_serialkiller_title",	"ACHI_serialkiller_desc",	100f,		2, eAchievement.Reach_Combo_Level2));

        ach.Add(eAchievement.Revive_Level1,			new GameAchievement(0, eAchievement.Revive_Level1,			"ACHI_immortal_title",		"ACHI_immortal_desc",		15f,		0, eAchievement.None));
        ach.Add(eAchievement.Revive_Level2,			new GameAchievement(1, eAchievement.Revive_Level2,			"ACHI_immortal_title",		"ACHI_immortal_desc",		50f,		1, eAchievement.Revive_Level1));
        ach.Add(eAchievement.Revive_Level3,			new GameAchievement(2, eAchievement.Revive_Level3,			"ACHI_immortal_title",		"ACHI_immortal_desc",		300f,		2, eAchievement.Revive_Level2));

        ach.Add(eAchievement.ScrapeOffGrabber_Level1,new GameAchievement(0, eAchievement.ScrapeOffGrabber_Level1,   "ACHI_shake_title",		    "ACHI_shake_desc",	        30f,		0, eAchievement.None));
        ach.Add(eAchievement.ScrapeOffGrabber_Level2,new GameAchievement(1, eAchievement.ScrapeOffGrabber_Level2,   "ACHI_shake_title",		    "ACHI_shake_desc",	        200f,		1, eAchievement.ScrapeOffGrabber_Level1));
        ach.Add(eAchievement.ScrapeOffGrabber_Level3,new GameAchievement(2, eAchievement.ScrapeOffGrabber_Level3,   "ACHI_shake_title",		    "ACHI_shake_desc",	        500f,		2, eAchievement.ScrapeOffGrabber_Level2));

        ach.Add(eAchievement.Saw_Zombie_Level1,		new GameAchievement(0, eAchievement.Saw_Zombie_Level1,		"ACHI_slaughterer_title",	"ACHI_slaughterer_desc",	100f,		0, eAchievement.None));
        ach.Add(eAchievement.Saw_Zombie_Level2,		new GameAchievement(1, eAchievement.Saw_Zombie_Level2,		"ACHI_slaughterer_title",	"ACHI_slaughterer_desc",	400f,		1, eAchievement.Saw_Zombie_Level1));
        ach.Add(eAchievement.Saw_Zombie_Level3,		new GameAchievement(2, eAchievement.Saw_Zombie_Level3,		"ACHI_slaughterer_title",	"ACHI_slaughterer_desc",	2000f,		2, eAchievement.Saw_Zombie_Level2));

        ach.Add(eAchievement.Jump_Level1,			new GameAchievement(0, eAchievement.Jump_Level1,			"ACHI_boost_title",		    "ACHI_boost_desc",	        50f,		0, eAchievement.None));
        ach.Add(eAchievement.Jump_Level2,			new GameAchievement(1, eAchievement.Jump_Level2,			"ACHI_boost_title",		    "ACHI_boost_desc",	        300f,		1, eAchievement.Jump_Level1));
        ach.Add(eAchievement.Jump_Level3,			new GameAchievement(2, eAchievement.Jump_Level3,			"ACHI_boost_title",		    "ACHI_boost_desc",	        700f,		2, eAchievement.Jump_Level2));

        ach.Add(eAchievement.Overburst_Level1,			new GameAchievement(0, eAchievement.Overburst_Level1,	"ACHI_overbust_title",		    "ACHI_overbust_desc",	        5f,		0, eAchievement.None));
        ach.Add(eAchievement.Overburst_Level2,			new GameAchievement(1, eAchievement.Overburst_Level2,	"ACHI_overbust_title",		    "ACHI_overbust_desc",	        30f,	1, eAchievement.Overburst_Level1));
        ach.Add(eAchievement.Overburst_Level3,			new GameAchievement(2, eAchievement.Overburst_Level3,	"ACHI_overbust_title",		    "ACHI_overbust_desc",	        100f,	2, eAchievement.Overburst_Level2));

        ach.Add(eAchievement.ShootBarrels_Level1,			new GameAchievement(0, eAchievement.ShootBarrels_Level1,	"ACHI_demolition_title",		    "ACHI_demolition_desc",     50f,		0, eAchievement.None));
        ach.Add(eAchievement.ShootBarrels_Level2,			new GameAchievement(1, eAchievement.ShootBarrels_Level2,	"ACHI_demolition_title",		    "ACHI_demolition_desc",	    200f,		1, eAchievement.ShootBarrels_Level1));
        ach.Add(eAchievement.ShootBarrels_Level3,			new GameAchievement(2, eAchievement.ShootBarrels_Level3,	"ACHI_demolition_title",		    "ACHI_demolition_desc",	    500f,		2, eAchievement.ShootBarrels_Level2));

        ach.Add(eAchievement.KillCrusher_Level1,			new GameAchievement(0, eAchievement.KillCrusher_Level1,	"ACHI_goliath_title",		    "ACHI_goliath_desc",	        50f,		0, eAchievement.None));
        ach.Add(eAchievement.KillCrusher_Level2,			new GameAchievement(1, eAchievement.KillCrusher_Level2,	"ACHI_goliath_title",		    "ACHI_goliath_desc",	        300f,		1, eAchievement.KillCrusher_Level1));
        ach.Add(eAchievement.KillCrusher_Level3,			new GameAchievement(2, eAchievement.KillCrusher_Level3,	"ACHI_goliath_title",		    "ACHI_goliath_desc",	        600f,		2, eAchievement.KillCrusher_Level2));

        ach.Add(eAchievement.KillStriker_Level1,			new GameAchievement(0, eAchievement.KillStriker_Level1,		"ACHI_explosion_title",		    "ACHI_explosion_desc",	    50f,		0, eAchievement.None));
        ach.Add(eAchievement.KillStriker_Level2,			new GameAchievement(1, eAchievement.KillStriker_Level2,		"ACHI_explosion_title",		    "ACHI_explosion_desc",	    300f,		1, eAchievement.KillStriker_Level1));
        ach.Add(eAchievement.KillStriker_Level3,			new GameAchievement(2, eAchievement.KillStriker_Level3,		"ACHI_explosion_title",		    "ACHI_explosion_desc",	    600f,		2, eAchievement.KillStriker_Level2));

        ach.Add(eAchievement.KillZombiesAfterDeath_Level1,			new GameAchievement(0, eAchievement.KillZombiesAfterDeath_Level1,"ACHI_finalblow_title",		    "ACHI_finalblow_desc",	        80f,		0, eAchievement.None));
        ach.Add(eAchievement.KillZombiesAfterDeath_Level2,			new GameAchievement(1, eAchievement.KillZombiesAfterDeath_Level2,"ACHI_finalblow_title",		    "ACHI_finalblow_desc",	        300f,		1, eAchievement.KillZombiesAfterDeath_Level1));
        ach.Add(eAchievement.KillZombiesAfterDeath_Level3,			new GameAchievement(2, eAchievement.KillZombiesAfterDeath_Level3,"ACHI_finalblow_title",		    "ACHI_finalblow_desc",	        700f,		2, eAchievement.KillZombiesAfterDeath_Level2));

        ach.Add(eAchievement.BeastMode_Level1,			new GameAchievement(0, eAchievement.BeastMode_Level1,	"ACHI_madness_title",		    "ACHI_madness_desc",	        50f,		0, eAchievement.None));
        ach.Add(eAchievement.BeastMode_Level2,			new GameAchievement(1, eAchievement.BeastMode_Level2,	"ACHI_madness_title",		    "ACHI_madness_desc",	        150f,		1, eAchievement.BeastMode_Level1));
        ach.Add(eAchievement.BeastMode_Level3,			new GameAchievement(2, eAchievement.BeastMode_Level3,	"ACHI_madness_title",		    "ACHI_madness_desc",	        500f,		2, eAchievement.BeastMode_Level2));

        ach.Add(eAchievement.JumpToZombies_Level1,			new GameAchievement(0, eAchievement.JumpToZombies_Level1,"ACHI_smasher_title",		    "ACHI_smasher_desc",	    30f,	    0, eAchievement.None));
        ach.Add(eAchievement.JumpToZombies_Level2,			new GameAchievement(1, eAchievement.JumpToZombies_Level2,"ACHI_smasher_title",		    "ACHI_smasher_desc", 	    100f,		1, eAchievement.JumpToZombies_Level1));
        ach.Add(eAchievement.JumpToZombies_Level3,			new GameAchievement(2, eAchievement.JumpToZombies_Level3,"ACHI_smasher_title",		    "ACHI_smasher_desc",	    500f,		2, eAchievement.JumpToZombies_Level2));

        ach.Add(eAchievement.Challenge_Level1,			new GameAchievement(0, eAchievement.Challenge_Level1,	"ACHI_daredevil_title",		    "ACHI_daredevil_desc",	    5f,		    0, eAchievement.None));
        ach.Add(eAchievement.Challenge_Level2,			new GameAchievement(1, eAchievement.Challenge_Level2,	"ACHI_daredevil_title",		    "ACHI_daredevil_desc",	    30f,		1, eAchievement.Challenge_Level1));
        ach.Add(eAchievement.Challenge_Level3,			new GameAchievement(2, eAchievement.Challenge_Level3,	"ACHI_daredevil_title",		    "ACHI_daredevil_desc",	    80f,		2, eAchievement.Challenge_Level2));

        ach.Add(eAchievement.Endurance_Level1,			new GameAchievement(0, eAchievement.Endurance_Level1,	"ACHI_breakahead_title",		"ACHI_breakahead_desc",	    5f,  0, eAchievement.None));
        ach.Add(eAchievement.Endurance_Level2,			new GameAchievement(1, eAchievement.Endurance_Level2,	"ACHI_breakahead_title",		"ACHI_breakahead_desc",	    30f, 1, eAchievement.Endurance_Level1));
        ach.Add(eAchievement.Endurance_Level3,			new GameAchievement(2, eAchievement.Endurance_Level3,	"ACHI_breakahead_title",		"ACHI_breakahead_desc",	    80f, 2, eAchievement.Endurance_Level2));

        ach.Add(eAchievement.MultiKill_Level1,			new GameAchievement(0, eAchievement.MultiKill_Level1,	"ACHI_multikill_title",		    "ACHI_multikill_desc",	    5f,  0, eAchievement.None));
        ach.Add(eAchievement.MultiKill_Level2,			new GameAchievement(1, eAchievement.MultiKill_Level2,	"ACHI_multikill_title",		    "ACHI_multikill_desc",	    30f, 1, eAchievement.MultiKill_Level1));
        ach.Add(eAchievement.MultiKill_Level3,			new GameAchievement(2, eAchievement.MultiKill_Level3,	"ACHI_multikill_title",		    "ACHI_multikill_desc",	    100f,2, eAchievement.MultiKill_Level2));

        ach.Add(eAchievement.HeadShot_Level1,           new GameAchievement(0, eAchievement.HeadShot_Level1,	"ACHI_headshot_title",		    "ACHI_headshot_desc",	    20f, 0,		eAchievement.None));
        ach.Add(eAchievement.HeadShot_Level2,			new GameAchievement(1, eAchievement.HeadShot_Level2,	"ACHI_headshot_title",		    "ACHI_headshot_desc",	    200f,1,		eAchievement.HeadShot_Level1));
        ach.Add(eAchievement.HeadShot_Level3, 			new GameAchievement(2, eAchievement.HeadShot_Level3,	"ACHI_headshot_title",		    "ACHI_headshot_desc",	    500f,2,		eAchievement.HeadShot_Level2));

        ach.Add(eAchievement.LuckyRide_Level1,			new GameAchievement(0, eAchievement.LuckyRide_Level1,	"ACHI_luckyride_title",		    "ACHI_luckyride_desc",      5f,  0, eAchievement.None));
        ach.Add(eAchievement.LuckyRide_Level2,			new GameAchievement(1, eAchievement.LuckyRide_Level2,	"ACHI_luckyride_title",		    "ACHI_luckyride_desc",      30f, 1, eAchievement.LuckyRide_Level1));
        ach.Add(eAchievement.LuckyRide_Level3,			new GameAchievement(2, eAchievement.LuckyRide_Level3,	"ACHI_luckyride_title",		    "ACHI_luckyride_desc",      100f,2, eAchievement.LuckyRide_Level2));

        ach.Add(eAchievement.DestroyBarriers_Level1,	new GameAchievement(0, eAchievement.DestroyBarriers_Level1,	"ACHI_unstoppable_title",		"ACHI_unstoppable_desc",      50f, 0, eAchievement.None));
        ach.Add(eAchievement.DestroyBarriers_Level2,	new GameAchievement(1, eAchievement.DestroyBarriers_Level2,	"ACHI_unstoppable_title",		"ACHI_unstoppable_desc",      300f, 1, eAchievement.DestroyBarriers_Level1));
        ach.Add(eAchievement.DestroyBarriers_Level3,	new GameAchievement(2, eAchievement.DestroyBarriers_Level3,	"ACHI_unstoppable_title",		"ACHI_unstoppable_desc",      1000f, 2, eAchievement.DestroyBarriers_Level2));

        ach.Add(eAchievement.DestroyBuses_Level1,		new GameAchievement(0, eAchievement.DestroyBuses_Level1,	"ACHI_cannonball_title",		"ACHI_cannonball_desc",      20f, 0, eAchievement.None));
        ach.Add(eAchievement.DestroyBuses_Level2,		new GameAchievement(1, eAchievement.DestroyBuses_Level2,	"ACHI_cannonball_title",		"ACHI_cannonball_desc",      100f, 1, eAchievement.DestroyBuses_Level1));
        ach.Add(eAchievement.DestroyBuses_Level3,		new GameAchievement(2, eAchievement.DestroyBuses_Level3,	"ACHI_cannonball_title",		"ACHI_cannonball_desc",      300f, 2, eAchievement.DestroyBuses_Level2));

        ach.Add(eAchievement.BuyCustomParts_Level1,		new GameAchievement(0, eAchievement.BuyCustomParts_Level1,"ACHI_customer_title",		    "ACHI_customer_desc",       7f,	0, eAchievement.None));
        ach.Add(eAchievement.BuyCustomParts_Level2,		new GameAchievement(1, eAchievement.BuyCustomParts_Level2,"ACHI_customer_title",		    "ACHI_customer_desc",       30f,1, eAchievement.BuyCustomParts_Level1));
        ach.Add(eAchievement.BuyCustomParts_Level3,		new GameAchievement(2, eAchievement.BuyCustomParts_Level3,"ACHI_customer_title",		    "ACHI_customer_desc",       100f,2, eAchievement.BuyCustomParts_Level2));

        ach.Add(eAchievement.BuyAmmo_Level1,			new GameAchievement(0, eAchievement.BuyAmmo_Level1,			"ACHI_armory_title",		    "ACHI_armory_desc",	    20f, 0,		eAchievement.None));
        ach.Add(eAchievement.BuyAmmo_Level2,			new GameAchievement(1, eAchievement.BuyAmmo_Level2,			"ACHI_armory_title",		    "ACHI_armory_desc",	    150f,1,		eAchievement.BuyAmmo_Level1));
        ach.Add(eAchievement.BuyAmmo_Level3, 			new GameAchievement(2, eAchievement.BuyAmmo_Level3,			"ACHI_armory_title",		    "ACHI_armory_desc",	    500f,2,		eAchievement.BuyAmmo_Level2));

        ach.Add(eAchievement.Explorer_Level1,			new GameAchievement(0, eAchievement.Explorer_Level1,		"ACHI_explorer_title",		"ACHI_explorer_desc",	    3f, 0,		eAchievement.None));
        ach.Add(eAchievement.Explorer_Level2,			new GameAchievement(1, eAchievement.Explorer_Level2,		"ACHI_explorer_title",		"ACHI_explorer_desc",	    20f,1,		eAchievement.Explorer_Level1));
        ach.Add(eAchievement.Explorer_Level3, 			new GameAchievement(2, eAchievement.Explorer_Level3,		"ACHI_explorer_title",		"ACHI_explorer_desc",	    50f,2,		eAchievement.Explorer_Level2));

        // Reached only if every Add above succeeded; a throwing Add makes the type fail to
        // initialize instead.
        achievements = ach;
    }

	/// <summary>
	/// Counts every entry, claimed or not, so with the table above it returns 75.
	/// </summary>
	public static int GetMaxAchievements()
	{
		return achievements.Values.Count;
	}

	/// <summary>
	/// Counts entries whose IsCompleted is true. With onlyNotClaimed set, entries already claimed
	/// are skipped, which gives the number still waiting for a claim.
	/// </summary>
	public static int GetCompletedAchievements(bool onlyNotClaimed = false)
	{
		int n = 0;

		foreach (GameAchievement ach in achievements.Values)
		{
			if (ach.IsCompleted)
			{
				if (!onlyNotClaimed || !ach.isRewardClaimed)
				{
					n ++;
				}
			}
		}

		return n;
	}

    /// <summary>
    /// An entry is kept when its prerequisite is None or already claimed, and dropped once claimed
    /// if some other entry requires it. Example: after Kill_Zombie_Level1 is claimed, Level1 drops
    /// out and Level2 appears. A claimed Level3 stays listed, since nothing requires it. Order
    /// follows the dictionary's enumeration, which is not guaranteed to match insertion.
    /// </summary>
    public static List<GameAchievement> GetAvailableAchievements()
    {
        List<GameAchievement> list = new List<GameAchievement>();
        foreach (GameAchievement a in achievements.Values)
        {
            if (!a.isRewardClaimed || !IsAchievementIsARequirement(a))
            {
                // Indexing by requiredAchievement throws if that type is missing. Every
                // prerequisite named in the static table is also added to it.
                if (a.requiredAchievement == eAchievement.None || achievements[a.requiredAchievement].isRewardClaimed)
                {
                    list.Add(a);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Linear scan over all entries that returns true as soon as any entry names ach.type as its
    /// requiredAchievement. With the chains set up above, level 1 and 2 entries give true and level
    /// 3 entries false.
    /// </summary>
    static bool IsAchievementIsARequirement(GameAchievement ach)
    {
        bool ret = false;
        foreach (GameAchievement a in achievements.Values)
        {
            if(a.requiredAchievement == ach.type)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Coroutine: the caller must run it with StartCoroutine, and the steps after the reward
    /// display run only once ShowReward2D finishes. An unknown ach throws at the first dictionary
    /// access.
    /// </summary>
    static public IEnumerator ClaimReward(eAchievement ach)
    {
        // Any level whose enum name lacks "Level3" reveals ach+1, the next enum value. This relies
        // on each level being followed in eAchievement by the next level of the same group.
        if(!ach.ToString().Contains("Level3"))
        {
            PluginManager.social.RevealAchievement(ach+1);
        }

        // Set before SaveData below so the save includes the claim. It also unlocks the next
        // level, since IncreaseValue and SetMaxValue only add progress once the prerequisite is
        // claimed.
        achievements[ach].isRewardClaimed = true;

        GUI_2D.Instance.guiNotification.RemoveNotification(GUI_Notification.eType.achievement_completed);
        Dictionary<RewardType,int> reward = achievements[ach].GetReward();
        // A null reward skips both the grant and the display, but points, saving and refresh still
        // happen.
        if (reward != null)
        {
            User.AddReward(reward,true);
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowReward2D(reward) );
        }

        // An index of 0, 1 or 2 casts to eMetascore value 5, 6 or 7.
        Metascore.Instance.AddPoints( (eMetascore)(5+achievements[ach].index) );

        User.SaveData();
        GUI_2D.Instance.Get<GUI_Achievements>().Refresh();
    }

    /// <summary>
    /// Adds value to an achievement's running total. While the prerequisite is unclaimed the total
    /// is frozen, so progress made before the previous level is claimed is not kept. Once progess
    /// reaches 1 nothing more is added, and the notification fires only on the call that crosses 1.
    /// </summary>
    static public void IncreaseValue(eAchievement ach, float value)
    {
        if (achievements[ach].requiredAchievement == eAchievement.None || achievements[achievements[ach].requiredAchievement].isRewardClaimed)
        {
            if (achievements[ach].progess < 1)
            {
                achievements[ach].currentValue += value;
                PluginManager.social.ReportAchievement(ach, achievements[ach].currentValue, achievements[ach].maxValue);
                
                if (achievements[ach].progess >= 1)
                {
                    GUI_2D.Instance.guiNotification.AddNotification(achievements[ach]);
                }
            }
            else
            {
                // Already complete: the stored total is resent whenever the platform reports under
                // 100, bringing it back in step with the local state on later calls.
                if (achievements[ach].progess >= 1 && PluginManager.social.GetAchievementProgress(ach)<100)
                {
                    PluginManager.social.ReportAchievement(ach, achievements[ach].currentValue, achievements[ach].maxValue);
                }
            }
        }
        else
        {
            // Locked by its prerequisite yet complete locally, which Load can produce since it
            // sets values without checking prerequisites. The platform is still re-synced, but
            // nothing is added.
            if (achievements[ach].progess >= 1 && PluginManager.social.GetAchievementProgress(ach) < 100)
            {
                PluginManager.social.ReportAchievement(ach, achievements[ach].currentValue, achievements[ach].maxValue);
            }
        }
    }

    /// <summary>
    /// Keeps the highest value seen rather than a sum, so value only ever raises currentValue.
    /// Example: at 30, a value of 25 does nothing, while 45 sets 45 and reports it. Unlike
    /// IncreaseValue, locked or already complete entries are not re-reported here.
    /// </summary>
    static public void SetMaxValue(eAchievement ach, float value)
    {
        if (achievements[ach].requiredAchievement == eAchievement.None || achievements[achievements[ach].requiredAchievement].isRewardClaimed)
        {
            if (achievements[ach].progess < 1 && value > achievements[ach].currentValue)
            {
                achievements[ach].currentValue = Mathf.Max(value, achievements[ach].currentValue);
                PluginManager.social.ReportAchievement(ach, achievements[ach].currentValue, achievements[ach].maxValue);
                if (achievements[ach].progess >= 1)
                {
                    GUI_2D.Instance.guiNotification.AddNotification(achievements[ach]);
                }
            }
        }
    }

    /// <summary>
    /// Writes only entries with a positive currentValue, each as a Hashtable of strings. "type"
    /// holds the enum's integer and "current" the float via ToString. "claimed" is added only when
    /// true. An entry left at zero is not written at all.
    /// </summary>
    static public System.Collections.ArrayList Save()
    {
        System.Collections.ArrayList ret = new System.Collections.ArrayList();

        foreach (GameAchievement ach in achievements.Values)
        {
            if (ach.currentValue > 0)
            {
                Hashtable data = new Hashtable();
                data.Add("type", ((int)ach.type).ToString());
                data.Add("current", ach.currentValue.ToString());
                if(ach.isRewardClaimed)
                    data.Add("claimed", ach.isRewardClaimed.ToString());

                ret.Add(data);
            }
        }

        return ret;
    }

    /// <summary>
    /// Restores state written by Save; null input is ignored. Each element must be a Hashtable
    /// carrying "type" and "current", or the cast, parse or ToString throws. Types not in the table
    /// are skipped, and entries absent from the list keep their current values.
    /// </summary>
    static public void Load(System.Collections.ArrayList al)
    {
        if (al == null) return;

        foreach (object o in al)
        {
            Hashtable data = (Hashtable)o;
            eAchievement ach = (eAchievement)int.Parse(data["type"].ToString());
            if (achievements.ContainsKey(ach))
            {   
                float curr = float.Parse(data["current"].ToString());
                // Only the presence of the key matters, matching Save, which writes it just when
                // claimed. Any stored value, even "False", counts as claimed.
                bool claim = data["claimed"]!=null ? true : false;

                achievements[ach].currentValue = curr;
                achievements[ach].isRewardClaimed = claim;
            }
        }
    }

    /// <summary>
    /// Queues the BuyAmmo_Level2 notification regardless of its progress or claim state.
    /// </summary>
    static public void DEBUG_AddRandomNotification()
    {
        GUI_2D.Instance.guiNotification.AddNotification(achievements[eAchievement.BuyAmmo_Level2]);
    }
}
