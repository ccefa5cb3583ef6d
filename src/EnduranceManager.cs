/*
 * Keeps endurance leaderboards and league placements in memory and syncs them with the game
 * server. LoadGroup sends a command 1003 request for a level at most once every 30 minutes,
 * tracked by a per-level timestamp in PlayerPrefs. OnGroupLoaded turns the reply into sorted
 * RankData lists, stores the league, raises the local best score and refreshes the open screens.
 * SendGroupScore posts a score with command 1002 and clears the timestamp. The shared instance is
 * created lazily, and creating it clears every endurance timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class EnduranceManager
{
    /// <summary>
    /// Both maps are keyed by level ID; once a level is loaded, its list in ranks is in descending
    /// score order.
    /// </summary>
    public Dictionary<int, eLeagueID> leagueIDs = new Dictionary<int, eLeagueID>();
    public Dictionary<int, List<RankData>> ranks = new Dictionary<int, List<RankData>>();

    private static EnduranceManager _instance;
    /// <summary>
    /// True from the moment a load request is sent until either callback runs.
    /// </summary>
    public bool IsGroupLoading = false;

    public static EnduranceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EnduranceManager();
            }

            return _instance;
        }
    }

    public EnduranceManager()
    {
        ResetLoadGroupTimes();
    }

    public void ResetLoadGroupTimes()
    {
        foreach (GameMode mode in MissionSystem.MissionLevels)
        {
            if (mode != null && mode.LevelMode == eLevelMode.endurance)
            {
                // MinValue is far enough in the past that the 30-minute check in LoadGroup passes
                // on the next call.
                SetLastLoadedGroupTime(mode.levelID, DateTime.MinValue);
            }
        }
    }

    /// <summary>
    /// Returns null, not an empty list, for a level whose ranks have not been loaded.
    /// </summary>
    public List<RankData> GetRanks(int levelID)
    {
        List<RankData> ret = null;

        if (ranks.ContainsKey(levelID))
        {
            ret = ranks[levelID];
        }

        return ret;
    }

    public void ResetRanks()
    {
        ranks.Clear();
    }

    public eLeagueID GetLeagueID(int levelID)
    {
        if (leagueIDs.ContainsKey(levelID))
        {
            return leagueIDs[levelID];
        }

        return eLeagueID.bronze;
    }

    public void SetLeagueID(int levelID, eLeagueID leagueID)
    {
        if (leagueIDs.ContainsKey(levelID) == false)
        {
            leagueIDs.Add(levelID, leagueID);
        }
        else
        {
            // Only moves the league upward by comparing enum values; OnGroupLoaded, by contrast,
            // overwrites the stored league with whatever the server sends.
            if (leagueIDs[levelID] < leagueID)
            {
                leagueIDs[levelID] = leagueID;
            }
        }
    }

    public void SetLastLoadedGroupTime(int levelId, DateTime dateTime)
    {
        // Stored as the tick count in text, under a key built from the level ID: level 7 gives the
        // key llgt_7.
        PlayerPrefs.SetString("llgt_" + levelId, dateTime.Ticks + string.Empty);
    }

    public DateTime GetLastLoadedGroupTime(int levelId)
    {
        string key = "llgt_" + levelId;
        DateTime defaultTime = DateTime.MinValue;
        // A missing key falls back to the ticks of DateTime.MinValue, so a level that was never
        // loaded reads as MinValue.
        DateTime retTime = new DateTime(long.Parse(PlayerPrefs.GetString(key, defaultTime.Ticks + string.Empty)));

        return retTime;
    }

    public void LoadGroup(int levelID)
    {
        lastLoadedLevelID = levelID;

        TimeSpan t = DateTime.Now - GetLastLoadedGroupTime(levelID);

        // Example: a last load at 10:00 and a call at 10:20 give 20 minutes and nothing is sent;
        // at 10:31 a request goes out. The timestamp is written before the reply arrives, so
        // repeat calls also wait.
        if (t.TotalMinutes > 30)
        {
            IsGroupLoading = true;
            SetLastLoadedGroupTime(levelID, DateTime.Now);

            ServerCommunication.Instance.AddParams("cmd", string.Empty + 1003);
            ServerCommunication.Instance.AddParams("level", levelID + string.Empty);

            ServerCommunication.Instance.StartGameRequest(OnGroupLoaded,
                                                          OnGroupLoadFailed);
        }
    }

    void OnGroupLoadFailed(string error)
    {
        IsGroupLoading = false;

        // Clearing the timestamp lets the next LoadGroup retry at once; it uses the level of the
        // most recent LoadGroup call, held in a static field.
        if (lastLoadedLevelID != -1)
        {
            SetLastLoadedGroupTime(lastLoadedLevelID, DateTime.MinValue);
        }
    }

    void OnGroupLoaded(ResponseMsg msg)
    {
        Debug.Log("MESSAGE - OnGruopLoaded!!");

        IsGroupLoading = false;

        int levelID = -1;
        int leagueId = 1;
        List<RankData> ranksList = new List<RankData>();

        Hashtable data = (Hashtable)msg.data;

        // A reply without key l leaves levelID at -1, so no ranks or league are stored, but the
        // screens below are still refreshed.
        if (data != null && data["l"] != null)
        {
            leagueId = int.Parse(data["lg"].ToString());
            ArrayList scores = (ArrayList)data["sc"];

            if (scores != null)
            {
                levelID = int.Parse(data["l"].ToString());

                foreach (System.Object v in scores)
                {
                    System.Collections.Hashtable dic = (System.Collections.Hashtable)v;

                    int id = int.Parse(dic["i"].ToString());
                    float score = float.Parse(dic["s"].ToString());
                    string name = dic["n"].ToString();
                    int avatar = dic["a"] != null ? int.Parse(dic["a"].ToString()) : 0;

                    ranksList.Add(new RankData(levelID, leagueId, id == User.ID, 0, name, avatar, score));

                    GameMode gm = MissionSystem.GetLevel(eTier.gm_endurance, levelID);

                    // The server score replaces the local best only for this user's own entry, and
                    // only when it is higher.
                    if (gm != null && gm.LevelMode == eLevelMode.endurance && id == User.ID && score > ((GMEndurance)gm).BestScore)
                    {
                        ((GMEndurance)gm).BestScore = score;
                    }
                }
            }
        }

        if (levelID != -1)
        {
            // Sorts by score, highest first, then numbers ranks from 1: scores 50, 120 and 80
            // become 120 (rank 1), 80 (rank 2) and 50 (rank 3). SetRank also recomputes each
            // entry's prizes.
            ranksList.Sort((RankData r1, RankData r2) => { return r2.score.CompareTo(r1.score); });

            for (int i = 0; i < ranksList.Count; ++i)
            {
                ranksList[i].SetRank(i + 1);
            }

            if (ranks.ContainsKey(levelID) == false)
            {
                ranks.Add(levelID, new List<RankData>());
            }

            ranks[levelID] = ranksList;

            if (leagueIDs.ContainsKey(levelID) == false)
            {
                leagueIDs.Add(levelID, (eLeagueID)0);
            }

            leagueIDs[levelID] = (eLeagueID)leagueId;
        }

        if (GUI_2D.Instance.guiMap != null)
        {
            GUI_2D.Instance.guiMap.RefreshRanking();
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.guiMap.CheckEnduranceLevelUp(MissionSystem.GetEnduranceLevelUpGameModes()));
        }

        if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
        {
            GUI_2D.Instance.Get<GUI_StartGame>().RefreshRanking();
        }

        if (GUI_2D.Instance.Get<GUI_Results_Endurance>() != null)
        {
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.Get<GUI_Results_Endurance>().RefreshRanking());
        }

        if (GameLogic.Instance != null)
        {
            GameLogic.Instance.RefreshEnduranceRecordMarker();
        }
    }

    public void SendGroupScore(int levelId, float score)
    {
        // Clearing the timestamp makes the next LoadGroup for this level request fresh rankings.
        SetLastLoadedGroupTime(levelId, DateTime.MinValue);

        ServerCommunication.Instance.AddParams("cmd", string.Empty + 1002);
        ServerCommunication.Instance.AddParams("level", levelId + string.Empty);
        ServerCommunication.Instance.AddParams("score", score + string.Empty);

        ServerCommunication.Instance.StartGameRequest(OnGroupScoreSent, null);
    }

    public void OnGroupScoreSent(ResponseMsg msg)
    {
        Debug.Log("MESSAGE - OnGroupScoreSent!!");
    }

    public void UpdateLeagueScores()
    {
        foreach (GameMode mode in MissionSystem.MissionLevels)
        {
            if (mode.LevelMode == eLevelMode.endurance)
            {
                GMEndurance gmEnd = (GMEndurance)mode;

                if (gmEnd.IsUnlocked())
                {
                    // Sends a score of 0 for each unlocked endurance level, which also clears each
                    // level's load timestamp through SendGroupScore.
                    SendGroupScore(gmEnd.levelID, 0);
                }
            }
        }
    }

    public static string GetLeagueName(eLeagueID leagueID)
    {
        switch (leagueID)
        {
            case eLeagueID.bronze:
                return Localization.Localize("LEAGUE_1");
            case eLeagueID.silver:
                return Localization.Localize("LEAGUE_2");
            case eLeagueID.gold:
                return Localization.Localize("LEAGUE_3");
            case eLeagueID.diamond:
                return Localization.Localize("LEAGUE_4");
            case eLeagueID.ruby:
                return Localization.Localize("LEAGUE_5");
        }

        // Any league value outside the five cases gets an empty name.
        return string.Empty;
    }

    private static int lastLoadedLevelID = -1;
}
