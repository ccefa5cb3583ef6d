using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps one frame loop and one object world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What each test starts from: the engine reset, the start's prefabs (Host.Reset drops Resources' cached
// ones, so their data is set again), a new player in a new data folder, no store or Facebook account,
// and the start's scenes.
static class Scenes
{
	internal static GameServerStandIn server;

	public static void Reset()
	{
		server?.Stop();
		Host.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
		Player.SetUpPrefabs();
		// A new launch: User loads the empty folder as a new player, and the server link starts logged out.
		typeof(User).GetMethod("LoadData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		// The VIP level kept from the last test's player is worked out again for the new one.
		VIPSystem.Instance.Init();
		// The levels are built once per process: a new launch starts them with no mission progress and no level-up.
		foreach (GameMode gm in MissionSystem.MissionLevels)
			Array.Clear(gm.missionParams);
		MissionSystem.needToHandleLevelUp = false;
		// And no achievement progress (the table is built once, by its static constructor).
		var achievements = (System.Collections.Generic.Dictionary<eAchievement, GameAchievement>)typeof(AchievementSystem).GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		foreach (GameAchievement a in achievements.Values)
		{
			a.currentValue = 0;
			a.isRewardClaimed = false;
		}
		// Money changes refresh the GUI root's screens; until a scene is loaded, none are open.
		GameObject gui = new GameObject("GUI_2D");
		gui.SetActive(false);
		GUI_2D.Instance = gui.AddComponent<GUI_2D>();
		typeof(ServerCommunication).GetField("_serverCommunication", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		AdManager.AdsEnabled = true;
		foreach (string sku in PlatformData.IAPs)
			Billing.Consume(sku);
		FB.SetTestUser(null);
		Host.RegisterScene(1, "Garage", Player.GarageScene);
		Host.RegisterScene(2, "Endless", Player.MissionScene);
	}

	/// <summary>Loads the Garage scene as the start does, with the game server stand-in, and steps until
	/// the garage's start has logged in.</summary>
	public static void Garage()
	{
		Server();
		SceneManager.LoadScene(1);
		StepUntil(() => ServerCommunication.Instance.IsLoggedIn);
	}

	/// <summary>The game server stand-in on a free loopback port, as the start gives it.</summary>
	public static void Server()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServerStandIn();
		server.Start(port);
		ServerCommunication.URL_game = server.Url;
	}

	/// <summary>Starts tier-1 story level n from the garage's map, as a player starts it.</summary>
	public static GameLogic StartLevel(int level)
	{
		User.LastSelectedTier = eTier.tier1;
		User.LastSelectedLevelId = level;
		User.ActualMissionLevel[eTier.tier1] = level;
		Garage();
		Host.Run(3f);
		return StartFromMap();
	}

	/// <summary>Taps the map's start button, then the start screen's once it has shown.</summary>
	public static GameLogic StartFromMap()
	{
		Host.Tap(GUI_2D.Instance.guiMap.GetActualStartButton().gameObject);
		StepUntil(() => GUI_2D.Instance.Get<GUI_StartGame>() != null && GUI_2D.Instance.Get<GUI_StartGame>().btn_start != null);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_StartGame>().btn_start.gameObject);
		return GameLogic.Instance;
	}

	/// <summary>A player back in the game: past every tutorial, with none running.</summary>
	public static void PastTutorials()
	{
		User.ActualTutorialId = MenuTutorial.eID.none;
		MenuTutorial.ActualTutorialIdx = 0;
		foreach (MenuTutorial.eID t in Enum.GetValues(typeof(MenuTutorial.eID)))
			if (t != MenuTutorial.eID.none)
				User.ForceCompleteTutorial(t);
	}

	public static void StepUntil(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.Elapsed.TotalSeconds < 30)
		{
			Host.Step();
			Thread.Sleep(1);
		}
		Assert.True(done());
	}
}
