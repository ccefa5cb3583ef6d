/*
 * One leaderboard entry with its position, its score and the coin and gold prizes that position
 * earns; SetRank recomputes the prizes and the score format whenever the rank changes.
 */
using UnityEngine;

public class RankData
{
    public int levelID;
    public int leagueId;
    public bool isMe;
    public int rank;
    public string name;
    public int avatarID;
    public float score;
    /// <summary>
    /// Format string with a {0} slot for the score, replaced by the level's localized metric.
    /// </summary>
    public string metric = "{0}";
    public int cashReward;
    public int goldReward;

    public RankData(int lid, int leId, bool me, int r, string n, int avatar, float sc)
    {
        levelID = lid;
        leagueId = leId;
        isMe = me;
        name = n;
        avatarID = avatar;
        score = sc;
        SetRank(r);
    }

    public void SetRank(int newRank)
    {
        rank = newRank;

        // With a negative level ID or no matching level, prizes and metric keep their earlier
        // values, which start as 0 and {0}.
        if (levelID >= 0)
        {
            GameMode mode = MissionSystem.GetLevel(eTier.gm_endurance, levelID);

            if (mode != null)
            {
                cashReward = 0;
                goldReward = 0;
                metric = "{0}";

                if (mode.LevelMode == eLevelMode.endurance)
                {
                    GMEndurance gmEndurance = (GMEndurance)mode;

                    // Ranks are 1-based, so rank 1 reads index 0 of the league's table. A rank of
                    // 0 or less, a score of 0 or less, or a rank past the end of the table leaves
                    // the prize at 0.
                    if (gmEndurance.coinRewards != null
                        && gmEndurance.coinRewards.ContainsKey(leagueId)
                        && gmEndurance.coinRewards[leagueId].Count > (rank - 1)
                        && rank > 0 
                        && score > 0)
                    {
                        cashReward = gmEndurance.coinRewards[leagueId][rank - 1];
                    }

                    if (gmEndurance.goldRewards != null
                        && gmEndurance.goldRewards.ContainsKey(leagueId)
                        && gmEndurance.goldRewards[leagueId].Count > (rank - 1)
                        && rank > 0
                        && score > 0)
                    {
                        goldReward = gmEndurance.goldRewards[leagueId][rank - 1];
                    }

                    metric = Localization.Localize(gmEndurance.Metric);
                }
            }
        }
    }

    public string GetScoreString()
    {
        // The score is truncated to an int before FormatCash, so 99.9 is passed as 99.
        string sum = string.Format(metric, Util.FormatCash((int)score));
        return sum;
    }
}
