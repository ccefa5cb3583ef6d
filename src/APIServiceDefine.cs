/*
 * Declares the callback type for finished server requests and the numeric ids shared with the
 * server: leaderboards, leagues, metascore events and command codes. Command numbers are explicit,
 * so reordering entries keeps their values.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void RequestFinished(ResponseMsg msg);

public enum eLeaderboard
{
	SurvivalHighscore = 0,
	SurvivalBestDistance = 1,
	SurvivalBestKills = 2,
	SurvivalBestCombo = 3
}

/// <summary>
/// Leagues start at 1, so the default value 0 names no league.
/// </summary>
public enum eLeagueID
{
	bronze = 1,
	silver = 2,
	gold = 3,
	ruby = 4,
	diamond = 5,
}

public enum eMetascore
{
	Tier_1_levelup,
	Tier_2_levelup,
	Tier_3_levelup,
	Tier_4_levelup,
	Tier_5_levelup,
	Achievement_lvl_1,
	Achievement_lvl_2,
	Achievement_lvl_3,
	Challenge_lvl_1,
	Challenge_lvl_2,
	Challenge_lvl_3,
	Endurance_pos_1,
	Endurance_pos_2,
	Endurance_pos_3,
	Scavenge_complete,
	Buy_part
}

public enum eServerCommands
{
	//Commands Sent from the Game Client to the Game Server
	GAME_SendPoolStat = 1001,
	GAME_SendLeagueScore = 1002,
	GAME_GetLeagueScores = 1003,
	GAME_Login = 1004,
	GAME_UpdateUser = 1005,
	GAME_GetReward = 1006,
	GAME_AddChallengeCount = 1007,
	GAME_SaveUser = 1008,
	GAME_SaveDeviceToken = 1009,
	GAME_GetFBUser = 1010,
	GAME_ValidateReceiptIOS = 1011,
	GAME_ValidateReceiptAndroid = 1012,
	GAME_Checkconnection = 1013,

	//Commands Sent from the Asset Server to the Game Server
	SERVER_PingGameServer = 2001,
	SERVER_ResetWeeklyLeaderboard = 2002
}
