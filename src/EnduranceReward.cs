/*
 * Looks up the coin and gold prizes for a finishing position in one league of an endurance level,
 * with each prize set to 0 when the table has no entry for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnduranceReward
{
    public int LevelID;
    public int LeagueID;
    public int PositionIdx;
    public GMEndurance gmEndurance;
    public Dictionary<RewardType, int> rewards;

    public EnduranceReward(int levelID, int leagueId, int posIdx)
    {
        LevelID = levelID;
        LeagueID = leagueId;
        PositionIdx = posIdx;

        // A negative level ID skips the lookup, leaving rewards and gmEndurance null.
        if (levelID >= 0)
        {
            gmEndurance = (GMEndurance)MissionSystem.GetLevel(eTier.gm_endurance, levelID);

            rewards = new Dictionary<RewardType, int>();
            rewards[RewardType.coin] = 0;
            rewards[RewardType.gold] = 0;

            if (gmEndurance != null)
            {
                // PositionIdx is zero-based: if a league pays 500, 300 and 100 coins, index 1
                // gives 300 and index 3 leaves 0.
                if (gmEndurance.coinRewards != null
                    && gmEndurance.coinRewards.ContainsKey(leagueId)
                    && gmEndurance.coinRewards[leagueId].Count > PositionIdx
                    && PositionIdx >= 0)
                {
                    rewards[RewardType.coin] = gmEndurance.coinRewards[leagueId][PositionIdx];
                }

                // Gold uses the same bounds checks against its own table.
                if (gmEndurance.goldRewards != null
                    && gmEndurance.goldRewards.ContainsKey(leagueId)
                    && gmEndurance.goldRewards[leagueId].Count > PositionIdx
                    && PositionIdx >= 0)
                {
                    rewards[RewardType.gold] = gmEndurance.goldRewards[leagueId][PositionIdx];
                }
            }
        }
    }
}
