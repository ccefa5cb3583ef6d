/*
 * Holds reward amounts per reward type, filled by copying another dictionary's entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpReward : Dictionary<RewardType, int>
{
    public void Convert(Dictionary<RewardType, int> rew)
    {
        foreach (var v in rew)
        {
            this.Add(v.Key, v.Value);
        }
    }
}
