using UnityEngine;
using Xunit;

// The endurance and challenge modes, started from the garage map's panels with a ticket and played in
// the start's Mission scene to their results, with the server stand-in's replies.
public class ModeTests
{
	public ModeTests()
	{
		Scenes.Reset();
		User.IsAvatarSet = true;
		User.Age = 30;
		User.ActualMissionLevel[eTier.tier1] = 10;
		Scenes.PastTutorials();
		// Today's daily bonus is claimed, so its popup does not come before the modes' own.
		PlayerPrefs.SetString("DB_date", System.DateTime.Now.ToString("yyyyMMdd"));
		DailyBonus.isActualBonusClaimed = true;
	}

	// Opens the mode's panel on the map and starts its run, a video paying for the ticket when there is none.
	static GameLogic StartFromMap(System.Func<GUI_Map, Transform> modeButton, System.Func<GUI_NotEnoughPopup, Transform> videoButton)
	{
		Scenes.Garage();
		Host.Run(3f);
		Host.Tap(modeButton(GUI_2D.Instance.guiMap).gameObject);
		Scenes.StartFromMap();
		Host.Run(1f);
		if (GUI_2D.Instance.Get<GUI_NotEnoughPopup>() != null)
		{
			Host.Tap(videoButton(GUI_2D.Instance.Get<GUI_NotEnoughPopup>()).gameObject);
			Host.Run(3f);
			Host.Tap(GUI_2D.Instance.Get<GUI_GetReward_2D>().btn_ok.gameObject);
			Host.Run(1f);
			Host.Tap(GUI_2D.Instance.Get<GUI_StartGame>().btn_start.gameObject);
		}
		return GameLogic.Instance;
	}

	// A later challenge, with a ticket, from the map of a player at that tier-1 level.
	static GameLogic StartChallenge(int levelID, int tierLevel)
	{
		User.ActualMissionLevel[eTier.tier1] = tierLevel;
		User.Params[RewardType.challengeTicket] = 1;
		User.ActualChallengeLevel = levelID;
		return StartFromMap(m => m.btn_challenges, p => p.btnWatchVideoChallengeTicket);
	}

	// Runs the frames until that results screen shows, tapping OK on the controls tutorial as a player would.
	static T PlayTo<T>() where T : GUI_Base
	{
		for (int i = 0; i < 60 && GUI_2D.Instance.Get<T>() == null; i++)
		{
			Host.Run(1f);
			GUI_TutorialIngame tutorial = Object.FindObjectOfType<GUI_TutorialIngame>();
			if (tutorial != null) Host.Tap(tutorial.btn_ok.gameObject);
		}
		Host.Run(2f);
		return GUI_2D.Instance.Get<T>();
	}

	[Fact]
	public void AnEnduranceRunKeepsItsBestScoreRanksInTheGroupAndTheLeagueDayPaysItsPositionAndTheGrabberEnduranceRunsCleanly()
	{
		GMEndurance gm = (GMEndurance)MissionSystem.GetLevel(eTier.gm_endurance, 20001);
		GameLogic gl = StartFromMap(m => m.btn_endurances, p => p.btnWatchVideoEnduranceTicket);
		// Outside level mode the avatar sits 100 higher, once: pausing and resuming leaves it there.
		Host.Run(3f);
		float avatarY = gl.hud.go_avatar.transform.position.y;
		for (int i = 0; i < 2; i++)
		{
			Host.Tap(gl.hud.btn_pause.gameObject);
			Host.Run(1f);
			Host.Tap(GUI_2D.Instance.Get<GUI_Pause>().btn_resume.gameObject);
			Host.Run(1f);
		}
		Assert.Equal(avatarY, gl.hud.go_avatar.transform.position.y);
		GUI_Results_Endurance results = PlayTo<GUI_Results_Endurance>();

		Assert.Equal(GameLogic.eState.enduranceEnded, gl.State);
		Assert.Equal(0, User.Params[RewardType.enduranceTicket]);
		Assert.True(gm.BestScore > 1000f);
		// The score went to the server (1002), and the group it sent back (1003) ranks the player first.
		Assert.Equal("#1", results.rankingSlots[0].lbl_rank.text);
		Assert.True(results.rankingSlots[0].go_me.activeSelf);
		Assert.Equal(string.Empty, results.rankingSlots[1].lbl_rank.text);

		Host.Tap(results.btn_back.gameObject);
		Scenes.StepUntil(() => GUI_2D.Instance != null && GUI_2D.Instance.guiMap != null);
		Host.Run(3f);
		GUI_Map_InfoPanel_Endurance panel = GUI_2D.Instance.guiMap.guiEnduranceInfo;
		Assert.Same(panel, GUI_2D.Instance.guiMap.currentInfoGUI);
		Assert.Equal("#1", panel.rankingSlots[0].lbl_rank.text);

		// The league day ends; back in the game, the player's first place pays its reward.
		int coins = User.Params[RewardType.coin];
		Scenes.server.EndLeagueDay();
		Host.ApplicationPause(true);
		Host.ApplicationPause(false);
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_GetReward_Endurance>() != null);
		Assert.Equal("#1", GUI_2D.Instance.Get<GUI_GetReward_Endurance>().lbl_rank.text);
		Assert.Equal(coins + gm.coinRewards[1][0], User.Params[RewardType.coin]);
		Assert.Equal(0f, gm.BestScore);

		// At level 34 the grabber endurance (20004), which times the jumpers riding in the car's slots, plays to its
		// end without an error line.
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_GetReward_Endurance>().btn_ok.gameObject);
		User.ActualMissionLevel[eTier.tier1] = 34;
		User.ActualEnduranceLevel = 20004;
		User.Params[RewardType.enduranceTicket] = 1;
		Host.Run(2f);
		System.IO.TextWriter stdout = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		Host.Tap(GUI_2D.Instance.guiMap.btn_endurances.gameObject);
		gl = Scenes.StartFromMap();
		PlayTo<GUI_Results_Endurance>();
		System.Console.SetOut(stdout);
		Assert.Equal(20004, gl.gameMode.levelID);
		Assert.Equal(GameLogic.eState.enduranceEnded, gl.State);
		Assert.DoesNotContain("Error:", log.ToString());
	}

	[Fact]
	public void AChallengeRunReachingItsDistanceAdvancesTheChallengeLevel()
	{
		GMChallenge gm = (GMChallenge)MissionSystem.GetLevel(eTier.gm_challenge, 10001);
		GameLogic gl = StartFromMap(m => m.btn_challenges, p => p.btnWatchVideoChallengeTicket);
		GUI_Results_Challenge results = PlayTo<GUI_Results_Challenge>();

		Assert.Equal(GameLogic.eState.challengeCompleted, gl.State);
		Assert.True(results.goCompleted.activeSelf);
		Assert.Equal(0, User.Params[RewardType.challengeTicket]);
		Assert.Equal(1, gm.ActualLevel);
		Assert.Equal(1, ChallengeManager.Instance.GetChallengeComplete(10001, 0).Count);

		// Back on the map, the completed task's reward (1000 coins, 5 gold) is paid once, beyond the run's cash, and shown.
		int coins = User.Params[RewardType.coin], gold = User.Params[RewardType.gold];
		Host.Tap(results.btn_continue.gameObject);
		Scenes.StepUntil(() => GUI_2D.Instance != null && GUI_2D.Instance.Get<GUI_ChallengeCompleted>() != null);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_ChallengeCompleted>().btn_share.gameObject);
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_GetReward_2D>() != null);
		Assert.Equal(coins + 1000, User.Params[RewardType.coin]);
		Assert.Equal(gold + 5, User.Params[RewardType.gold]);
		for (int i = 0; i < 2; i++)
		{
			Host.Run(2f);
			Host.Tap(GUI_2D.Instance.Get<GUI_GetReward_2D>().btn_ok.gameObject);
		}
		Host.Run(2f);
		Assert.Null(GUI_2D.Instance.Get<GUI_GetReward_2D>());
		Assert.Equal(gold + 5, User.Params[RewardType.gold]);
	}

	[Fact]
	public void AChallengeKeptToItsRuleCompletesWhenItsDistanceIsReached()
	{
		GameLogic gl = StartChallenge(10002, 12);
		PlayTo<GUI_Results_Challenge>();

		Assert.Equal(GameLogic.eState.challengeCompleted, gl.State);
		Assert.Equal(1, ((GMChallenge)MissionSystem.GetLevel(eTier.gm_challenge, 10002)).ActualLevel);
	}

	[Fact]
	public void TheClearRoadChallengeFailsWhenAZombieIsLeftBehindAlive()
	{
		GameLogic gl = StartChallenge(10006, 36);
		Assert.NotNull(ClearRoadDeadline.instance);
		GUI_Results_Challenge results = PlayTo<GUI_Results_Challenge>();

		Assert.Equal(GameLogic.eState.challengeFailed, gl.State);
		Assert.True(gl.DistanceReal < 500f);
		Assert.True(results.goFailed.activeSelf);
		Assert.Equal(0, ((GMChallenge)MissionSystem.GetLevel(eTier.gm_challenge, 10006)).ActualLevel);

		// Back on the map, a failed challenge pays no task reward.
		int gold = User.Params[RewardType.gold];
		Host.Tap(results.btn_back.gameObject);
		Scenes.StepUntil(() => GUI_2D.Instance != null && GUI_2D.Instance.guiMap != null);
		Host.Run(3f);
		Assert.Equal(gold, User.Params[RewardType.gold]);
	}
}
