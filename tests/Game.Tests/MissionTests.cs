/*
 * Mission progress is driven only through MissionSystem's static calls, in the order a real match
 * uses them: StartMatch, then OnEvent for each mission event, then OnMatchFinished or
 * OnMatchCanceled. StoryLevel makes a tier 1 level the player's current one and clears its three
 * progress slots. Drive replaces the in-game parameters so that later events are judged at a new
 * distance.
 */
using Xunit;

// Mission progress through MissionSystem on the story levels built from the default level table.
public class MissionTests
{
	public MissionTests()
	{
		Scenes.Reset();
		// Cleared so the tests can see whether finishing a match sets the flag.
		MissionSystem.needToHandleLevelUp = false;
		// Default parameters put the run at distance 0 until Drive changes it.
		MissionSystem.SetIngameParams(new MissionSystem.IngameParams());
	}

	// Makes story level n of tier 1 the player's current and selected level, with no progress.
	static GameMode StoryLevel(int n)
	{
		User.LastSelectedTier = eTier.tier1;
		User.LastSelectedLevelId = n;
		User.ActualMissionLevel[eTier.tier1] = n;
		GameMode gm = MissionSystem.GetLevel(eTier.tier1, n);
		// A level has three mission slots, indexed 0 to 2, and progress left by earlier tests
		// would change their outcomes.
		for (int i = 0; i < 3; i++)
		{
			gm.missionParams[i] = 0;
			gm.checkedNegativeMissions[i] = false;
		}
		return gm;
	}

	// Plays story level 1 reaching all its missions or only the first, and ends the match.
	static GameMode PlayLevelOne(bool all)
	{
		GameMode gm = StoryLevel(1);
		MissionSystem.StartMatch();
		// Sending each mission its paramReach in one event fills it; GetRange(0, 1) limits this to
		// the first mission only.
		foreach (Mission m in all ? gm.missions : gm.missions.GetRange(0, 1))
			MissionSystem.OnEvent(m.type, m.paramReach);
		MissionSystem.OnMatchFinished();
		return gm;
	}

	static void Drive(float distance)
	{
		// Each call replaces the whole IngameParams, so every field other than distance goes back
		// to its default.
		MissionSystem.SetIngameParams(new MissionSystem.IngameParams { distance = distance });
	}

	[Fact]
	public void FinishingEveryMissionOfTheLevelMovesThePlayerToTheNextOnce()
	{
		PlayLevelOne(true);
		// A second finish after the level-up must not move the player on again, which is why the
		// test expects level 2 and not 3.
		MissionSystem.OnMatchFinished();

		Assert.Equal(2, User.ActualMissionLevel[eTier.tier1]);
		Assert.True(MissionSystem.needToHandleLevelUp);
	}

	[Fact]
	public void UnfinishedMissionsKeepThePlayerOnTheLevel()
	{
		// More than one mission is required, so finishing only the first really leaves the level
		// unfinished.
		Assert.True(PlayLevelOne(false).missions.Count > 1);

		Assert.Equal(1, User.ActualMissionLevel[eTier.tier1]);
		Assert.False(MissionSystem.needToHandleLevelUp);
	}

	[Fact]
	public void MissionCountsOnlyInsideItsDistanceWindow()
	{
		GameMode gm = StoryLevel(2);
		Mission m = gm.missions[0];
		float min = m.minDistance, max = m.maxDistance;
		// The window is narrowed to 1000–2000: events at 500 and 2500 are ignored and only the one
		// at 1500 counts, so progress ends at 1.
		m.minDistance = 1000f;
		m.maxDistance = 2000f;
		try
		{
			MissionSystem.StartMatch();
			Drive(500f);
			MissionSystem.OnEvent(m.type, 1f);
			Assert.Equal(0f, gm.missionParams[0]);
			Drive(1500f);
			MissionSystem.OnEvent(m.type, 1f);
			Assert.Equal(1f, gm.missionParams[0]);
			Drive(2500f);
			MissionSystem.OnEvent(m.type, 1f);
			Assert.Equal(1f, gm.missionParams[0]);
		}
		finally
		{
			// The mission object belongs to the shared level, so its window is restored even when
			// an assertion fails.
			m.minDistance = min;
			m.maxDistance = max;
		}
	}

	[Fact]
	public void ViolationInsideTheWindowFailsTheMissionAndStopsItsProgress()
	{
		GameMode gm = StoryLevel(2);
		Mission m = gm.missions[0];
		MissionSystem.StartMatch();

		// A negative value counts as a violation; once the mission has failed, even a full
		// paramReach event cannot finish it.
		MissionSystem.OnEvent(m.type, -1f);
		MissionSystem.OnEvent(m.type, m.paramReach);

		Assert.True(gm.IsMissionFailed(0));
		Assert.False(gm.IsMissionFinished(0));
	}

	[Fact]
	public void CancelingAMatchRestoresTheProgressFromBeforeIt()
	{
		GameMode gm = StoryLevel(2);
		Mission m = gm.missions[0];
		MissionSystem.StartMatch();
		// The baseline is read after StartMatch, because a canceled match returns to the progress
		// saved when the match started.
		float before = gm.missionParams[0];

		MissionSystem.OnEvent(m.type, 1f);
		Assert.Equal(before + 1f, gm.missionParams[0]);
		MissionSystem.OnMatchCanceled();

		Assert.Equal(before, gm.missionParams[0]);
	}

	[Fact]
	public void SkippingAMissionNeedsItsPriceInGold()
	{
		GameMode gm = StoryLevel(2);
		Assert.True(gm.skipPrice > 0);
		// One gold short must refuse the skip and charge nothing; paying exactly the price then
		// finishes the mission and leaves 0 gold.
		User.Params[RewardType.gold] = gm.skipPrice - 1;
		Assert.False(MissionSystem.SkipMission(0));
		Assert.False(gm.IsMissionFinished(0));
		Assert.Equal(gm.skipPrice - 1, User.Params[RewardType.gold]);

		User.Params[RewardType.gold] = gm.skipPrice;
		Assert.True(MissionSystem.SkipMission(0));
		Assert.True(gm.IsMissionFinished(0));
		Assert.Equal(0, User.Params[RewardType.gold]);
	}
}
