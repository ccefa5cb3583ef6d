using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The map of the garage scene, driven through GUI_2D's taps: picking a level and starting it loads
// the Mission scene for that level, and a pending level-up opens GUI_LevelUp over the map.
public class MapTests
{
	public MapTests()
	{
		Scenes.Reset();
		MissionSystem.needToHandleLevelUp = false;
		User.ActualMissionLevel[eTier.tier1] = 3;
		User.LastSelectedLevelId = 3;
		User.IsAvatarSet = true;
		User.Age = 30;
		Scenes.PastTutorials();
	}

	// The garage as the start loads it: once the connection window has closed (2 s at least), its start
	// opens the map, as for a player back in the game.
	static GUI_Map OpenMap()
	{
		Scenes.Garage();
		Host.Run(3f);
		return GUI_2D.Instance.guiMap;
	}

	[Fact]
	public void PickingALevelAndStartingItLoadsTheMissionSceneForThatLevel()
	{
		GUI_Map map = OpenMap();
		Assert.Equal(3, User.LastSelectedLevelId);

		// A level past the player's current one is locked and cannot be picked.
		Host.Tap(map.GetMapMissionGUI(eTier.tier1, 4).gameObject);
		Assert.Equal(3, User.LastSelectedLevelId);

		Host.Tap(map.GetMapMissionGUI(eTier.tier1, 2).gameObject);
		Assert.Equal(2, User.LastSelectedLevelId);
		Assert.Same(map.guiMissionInfo, map.currentInfoGUI);
		Assert.True(map.guiMissionInfo.IsDisplayed());
		Assert.Same(MissionSystem.GetLevel(eTier.tier1, 2), map.currentInfoGUI.GameMode);

		Host.Tap(map.GetActualStartButton().gameObject);
		Host.Run(1f);

		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(eLevel.Mission, CGame.Level);
		Assert.Equal(eTier.tier1, CGame.ActualTier);
		Assert.Equal(2, CGame.ActualLevelId);
	}

	[Fact]
	public void APendingLevelUpOpensTheLevelUpPopupOverTheMap()
	{
		User.ActualMissionLevel[eTier.tier1] = 2;
		MissionSystem.needToHandleLevelUp = true;

		GUI_Map map = OpenMap();

		// The last selected level 3 is not open yet, so the map is on the current level 2.
		Assert.Equal(2, User.LastSelectedLevelId);
		Assert.NotNull(GUI_2D.Instance.Get<GUI_LevelUp>());
		Assert.True(GUI_Map.isGMChangeInProgress);
		// Until it is handled, taps on the map's levels are ignored.
		Host.Tap(map.GetMapMissionGUI(eTier.tier1, 1).gameObject);
		Assert.Equal(2, User.LastSelectedLevelId);
	}

	[Fact]
	public void AnExploreTripNamedByItsIdAloneOpensOnItsPanelAndStartsOneTimer()
	{
		GMExplore trip = (GMExplore)MissionSystem.GetFirstUnlockedGameMode(eLevelMode.explore);
		User.ActualMissionLevel[trip.RequiredTier] = trip.RequiredLevel;
		GUI_Map map = OpenMap();

		// As the explore notification does: only the level id is set before the map's Start.
		User.LastSelectedLevelId = trip.levelID;
		map.Start();
		Assert.Equal(eTier.gm_explore, User.LastSelectedTier);
		Assert.Same(map.guiExploreInfo, map.currentInfoGUI);

		Host.Tap(map.guiExploreInfo.btn_start.gameObject);
		Assert.Equal(trip.levelID, User.GetTimerSaveData(eTimerType.explore).id);
		Assert.False(map.guiExploreInfo.btn_start.gameObject.activeSelf);
	}

	[Fact]
	public void TheMapOffersTheDailyBonusAndClaimingItPaysTheDaysRewardOnce()
	{
		OpenMap();
		GUI_DailyBonus bonus = GUI_2D.Instance.Get<GUI_DailyBonus>();
		int coins = User.Params[RewardType.coin];
		// Each day has its card in its slot, today's the active one.
		Assert.True(bonus.slots[0].GetComponentInChildren<GUI_Profile_DailyBonus_Item>().go_active.activeSelf);

		Host.Tap(bonus.btn_claim.gameObject);
		Host.Run(2f);

		Assert.Equal(coins + 500, User.Params[RewardType.coin]);
		Assert.Equal(1, DailyBonus.GetActualDay());
		Assert.Null(GUI_2D.Instance.Get<GUI_DailyBonus>());
	}

	[Fact]
	public void ANewPlayersMapOpensTheWelcomeWhoseOkPointsAtTheStartOfLevelOne()
	{
		User.CompletedTutorials.Clear();
		User.ActualMissionLevel[eTier.tier1] = 1;
		User.LastSelectedLevelId = 1;
		GUI_Map map = OpenMap();

		GUI_WelcomePopup welcome = GUI_2D.Instance.Get<GUI_WelcomePopup>();
		Assert.NotNull(welcome);
		Host.Tap(welcome.btn_ok.gameObject);
		Host.Run(2f);

		Assert.Null(GUI_2D.Instance.Get<GUI_WelcomePopup>());
		Assert.NotNull(map.GetActualStartButton().GetComponent<GUI_HighlightObject>());
		Host.Tap(map.GetActualStartButton().gameObject);
		Host.Run(1f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(1, CGame.ActualLevelId);

		// The first run shows the controls tutorial, whose OK goes on with the run.
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_StartGame>() != null && GUI_2D.Instance.Get<GUI_StartGame>().btn_start != null);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_StartGame>().btn_start.gameObject);
		Host.Run(8f);
		Host.Tap(GUI_2D.Instance.Get<GUI_TutorialIngame>().btn_ok.gameObject);
		Host.Run(1f);
		Assert.True(User.IsCompletedTutorial(MenuTutorial.eID.controls));
	}

	[Fact]
	public void TheBackKeyOnTheMapOffersToQuitAndOnlyOkQuits()
	{
		OpenMap();
		Host.Tap(GUI_2D.Instance.Get<GUI_DailyBonus>().btn_claim.gameObject);
		Host.Run(2f);
		Host.Tap(GUI_2D.Instance.Get<GUI_GetReward_2D>().btn_ok.gameObject);
		Host.Run(2f);

		Host.PressKey(KeyCode.Escape);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_QuitPopup>().btn_cancel.gameObject);
		Host.Run(1f);
		Assert.Null(GUI_2D.Instance.Get<GUI_QuitPopup>());
		Assert.False(Host.QuitRequested);

		Host.PressKey(KeyCode.Escape);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_QuitPopup>().btn_ok.gameObject);
		Host.Run(1f);
		Assert.True(Host.QuitRequested);
	}
}
