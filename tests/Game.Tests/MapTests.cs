using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The map of the garage scene, driven through GUI_2D's taps: picking a level and starting it loads
// the Mission scene for that level, and a pending level-up opens GUI_LevelUp over the map.
public class MapTests
{
	public MapTests()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory("map-tests").FullName;
		Host.Reset();
		MissionSystem.needToHandleLevelUp = false;
		User.ActualTutorialId = MenuTutorial.eID.none;
		User.LastSelectedTier = User.LastSelectedMissionTier = eTier.tier1;
		User.ActualMissionLevel[eTier.tier1] = 3;
		User.LastSelectedLevelId = 3;
		User.TimerSaveDatas.Clear();
		// The garage scene's roots that the map uses. The garage itself (GarageLogic and its
		// vehicle) is not built, so CGame.StartIE stops there, and OpenMap opens the map the way
		// its map tab does.
		Host.RegisterScene(1, "Garage", () =>
		{
			Localization loc = new GameObject("Localization").AddComponent<Localization>();
			loc.languages.Add(new Language { language = Language.eLanguage.USA, Enabled = true });
			loc.defaultLanguageId = Language.eLanguage.USA;
			new GameObject("SoundManager").AddComponent<SoundManager>();
			GarageCamera rig = new GameObject("GarageCamera").AddComponent<GarageCamera>();
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.parent = rig.transform;
			new GameObject("GUI_2D").AddComponent<GUI_2D>();
			new GameObject("CGame").AddComponent<CGame>();
		});
		Host.RegisterScene(2, "Mission", null);
	}

	static GUI_Map OpenMap()
	{
		SceneManager.LoadScene(1);
		Host.Step();
		GUI_2D.Instance.ShowMap(true);
		GUI_2D.Instance.Show<GUI_Map2>();
		Host.Run(1f);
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
}
