/*
 * Keeps a fixed table of hint entries, each a localization key tagged with a tier and a minimum
 * mission level, filled once by the static constructor. GetRandomHint keeps only the entries the
 * player has reached in their tier, according to User.ActualMissionLevel, and returns the
 * localized text of one of them picked at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintDatas : MonoBehaviour 
{
	/// <summary>
	/// One hint: level is the lowest mission level in its tier at which it can be picked, and text
	/// is a key that GetText resolves through Localization on each call.
	/// </summary>
	private class Hint
	{
		public eTier tier{get;set;}
		public int level{get;set;}
		public string text{get;set;}
		public string GetText() {return Localization.Localize(text);}
	}
	
    private static List<Hint> hints;
	
	/// <summary>
	/// Runs once before the class is first used, so hints is filled before any GetRandomHint call.
	/// All 22 entries are tier1, and eight of them have level 0.
	/// </summary>
	static HintDatas()
	{
        List<Hint> tier1Hint = new List<Hint>();
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 5, text = "HINT_kill_to_beast"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_missions"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_cash_reward"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_upgrade"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 2, text = "HINT_customize"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 50, text = "HINT_shotgun"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_free_reward"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 3, text = "HINT_different_cars"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 3, text = "HINT_parts"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 10, text = "HINT_follow_gardemex"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_recommendation"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 2, text = "HINT_recommendation_2"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_handling"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_hit_zombies"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 4, text = "HINT_shoot"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 0, text = "HINT_iq"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 2, text = "HINT_combo"});
		tier1Hint.Add(new Hint{tier = eTier.tier1,level = 4, text = "HINT_weapon"});
        tier1Hint.Add(new Hint { tier = eTier.tier1, level = 2, text = "HINT_achievements" });
        tier1Hint.Add(new Hint { tier = eTier.tier1, level = 2, text = "HINT_challenges" });
        tier1Hint.Add(new Hint { tier = eTier.tier1, level = 10, text = "HINT_endurance" });
        tier1Hint.Add(new Hint { tier = eTier.tier1, level = 6, text = "HINT_explore" });
        hints = tier1Hint;
	}
	
	public static string GetRandomHint()
	{
        // At mission level 3, entries with level 0, 2 or 3 pass the filter and the level 50 entry
        // stays out.
        List<Hint> tier1Hint = hints.FindAll(h => h.level <= User.ActualMissionLevel[h.tier]);

        // The int overload of Random.Range excludes its max, so the index stays within the
        // filtered list.
        return tier1Hint[Random.Range(0,tier1Hint.Count)].GetText();
	}
}
