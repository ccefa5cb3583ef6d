using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily login reward: one bonus per day in a row of seven. The current day, its claimed flag
/// and the date of the last check are kept in PlayerPrefs. Past the last day the last bonus repeats.
/// </summary>
public class DailyBonus
{
    public static List<DailyBonus> DailyBonuses = new List<DailyBonus>()
    {
        new DailyBonus(RewardType.coin, 500),
        new DailyBonus(RewardType.coin, 1000),
        new DailyBonus(RewardType.coin, 1500),
        new DailyBonus(RewardType.gold, 5),
        new DailyBonus(RewardType.coin, 2500),
        new DailyBonus(RewardType.coin, 3000),
        new DailyBonus(RewardType.gold, 15),
    };

    Dictionary<RewardType, int> reward;

    public DailyBonus(RewardType rt, int count)
    {
        reward = new Dictionary<RewardType, int>() { { rt, count } };
    }

    public Dictionary<RewardType, int> GetReward()
    {
        return reward;
    }

    public static bool isActualBonusClaimed
    {
        get { return PlayerPrefs.GetInt("DB_claimed", 0) == 1; }
        set { PlayerPrefs.SetInt("DB_claimed", value ? 1 : 0); }
    }

    /// <summary>
    /// 0-based; it keeps counting past the last bonus.
    /// </summary>
    public static int GetActualDay()
    {
        return PlayerPrefs.GetInt("DB_day", 0);
    }

    public static DailyBonus GetDailyBonus(int day)
    {
        return DailyBonuses[Mathf.Clamp(day, 0, DailyBonuses.Count - 1)];
    }

    /// <summary>
    /// Moves on to the next day's bonus; called when the current one is claimed.
    /// </summary>
    public static void ChangeActualDailyBonus()
    {
        PlayerPrefs.SetInt("DB_day", GetActualDay() + 1);
    }

    /// <summary>
    /// On the first check of a new calendar day the bonus becomes claimable again.
    /// </summary>
    public static void CheckActualBonus()
    {
        string today = DateTime.Now.ToString("yyyyMMdd");
        if (PlayerPrefs.GetString("DB_date", string.Empty) != today)
        {
            PlayerPrefs.SetString("DB_date", today);
            isActualBonusClaimed = false;
        }
    }
}
