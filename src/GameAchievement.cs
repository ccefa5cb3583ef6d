using UnityEngine;

/// <summary>
/// One tier of an achievement chain: a target value, the progress towards it and whether its gold
/// reward was claimed. index and level are the tier's place in its chain, 0 to 2.
/// </summary>
public class GameAchievement
{
    public int index;
    public eAchievement type;
    public int level;
    public float maxValue;
    public float currentValue = 0;
    public bool isRewardClaimed = false;
    public eAchievement requiredAchievement;

    private string _title;
    private string _desc;

    // Gold per tier level.
    static readonly int[] goldRewards = { 5, 10, 25 };

    public GameAchievement(int idx, eAchievement t, string title, string desc, float max, int lvl, eAchievement req)
    {
        index = idx;
        type = t;
        _title = title;
        _desc = desc;
        maxValue = max;
        level = lvl;
        requiredAchievement = req;
    }

    public string Title
    {
        get { return Localization.Localize(_title); }
    }

    /// <summary>
    /// The localised text with the target put in its {0}.
    /// </summary>
    public string Desc
    {
        get { return string.Format(Localization.Localize(_desc), maxValue); }
    }

    public float progess
    {
        get { return currentValue / maxValue; }
    }

    public bool IsCompleted
    {
        get { return progess >= 1; }
    }

    public LevelUpReward GetReward()
    {
        LevelUpReward reward = new LevelUpReward();
        reward.Add(RewardType.gold, goldRewards[level]);
        return reward;
    }

    /// <summary>
    /// The list shows the highest first: rewards waiting, then progress in percent, claimed last.
    /// </summary>
    public int GetSortValue()
    {
        if (isRewardClaimed)
            return -1;
        return Mathf.RoundToInt(Mathf.Clamp01(progess) * 100);
    }
}
