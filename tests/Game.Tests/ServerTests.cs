using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// The game's talk with its server (User, ServerCommunication) against the running stand-in.
public class ServerTests : IDisposable
{
	readonly GameServerStandIn server = new GameServerStandIn();
	readonly string oldUrl = ServerCommunication.URL_game;

	public ServerTests()
	{
		Host.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("server-tests").FullName;
		PlayerPrefs.DeleteAll();
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Start(port);
		ServerCommunication.URL_game = server.Url;

		// The scene roots the server's callers use: localization, the GUI root and the game object.
		Localization loc = new GameObject("Localization").AddComponent<Localization>();
		loc.languages.Add(new Language { language = Language.eLanguage.USA, Enabled = true });
		new GameObject("GUI_2D").AddComponent<GUI_2D>();
		new GameObject("CGame").AddComponent<CGame>();
		Host.Step();
	}

	public void Dispose()
	{
		FB.SetTestUser(null, null);
		ServerCommunication.URL_game = oldUrl;
		server.Stop();
	}

	static void StepUntil(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.Elapsed.TotalSeconds < 10)
		{
			Host.Step();
			Thread.Sleep(1);
		}
		Assert.True(done());
	}

	// The Facebook-user request (cmd 1010, as User.SERVER_GetFBUser sends it), answered to the test.
	static Hashtable GetFBUser(string fbID)
	{
		Hashtable data = null;
		ServerCommunication.Instance.AddParams("cmd", "1010");
		ServerCommunication.Instance.AddParams("fbID", fbID);
		ServerCommunication.Instance.StartGameRequest(msg => data = (Hashtable)msg.data, null);
		StepUntil(() => data != null);
		return data;
	}

	// Logs in, then signs in to Facebook, whereupon the game finds no save on the server and uploads its own;
	// returns the save that the next Facebook-user request brings back.
	static string LoginAndUpload(int coins)
	{
		ServerCommunication.Instance.Login();
		StepUntil(() => User.ID >= 1);
		User.Params[RewardType.coin] = coins;
		FB.SetTestUser("fb-7", "token");
		PluginManager.social.Login(eSocialAdapter.Facebook);
		Hashtable fbUser = null;
		StepUntil(() => (fbUser = GetFBUser("fb-7"))["sd"] != null);
		return fbUser["sd"].ToString();
	}

	[Fact]
	public void LoginGetsAUserIdAndTheUploadedSaveComesBackForTheFacebookUser()
	{
		Hashtable save = User.ToHashTable(LoginAndUpload(4321));

		Assert.True(User.ID >= 1);
		Assert.Equal("4321", save["C"]);
	}

	[Fact]
	public void TakingTheServerCopyMergesItOnceAndStops()
	{
		LoginAndUpload(4321);
		User.Params[RewardType.coin] = 7;
		GameObject map = new GameObject("GUI_Map");   // the garage scene's map, hidden
		map.SetActive(false);
		GUI_2D.Instance.guiMap = map.AddComponent<GUI_Map>();
		int version = User.LastSaveDataVersion;

		// As GUI_FBLoggedIn does when the player picks the server's data.
		User.NeedToSaveUserEnabled = true;
		User.SERVER_UpdateUserSaveData(false);
		User.NeedToSaveUserEnabled = false;
		StepUntil(() => User.Params[RewardType.coin] == 4321);
		for (int i = 0; i < 30; i++)
		{
			Host.Step();
			Thread.Sleep(10);
		}

		Assert.Equal(version + 1, User.LastSaveDataVersion);
		Assert.Equal("4321", User.ToHashTable(GetFBUser("fb-7")["sd"].ToString())["C"]);
	}
}
