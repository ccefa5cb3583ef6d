using System.Collections;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// The game's talk with its server (User, ServerCommunication) against the running stand-in.
public class ServerTests
{
	public ServerTests()
	{
		Scenes.Reset();
	}

	// The Facebook-user request (cmd 1010, as User.SERVER_GetFBUser sends it), answered to the test.
	static Hashtable GetFBUser(string fbID)
	{
		Hashtable data = null;
		ServerCommunication.Instance.AddParams("cmd", "1010");
		ServerCommunication.Instance.AddParams("fbID", fbID);
		ServerCommunication.Instance.StartGameRequest(msg => data = (Hashtable)msg.data, null);
		Scenes.StepUntil(() => data != null);
		return data;
	}

	// The garage's start logs in, then the player signs in to Facebook, whereupon the game finds no save on the server and uploads its own;
	// returns the save that the next Facebook-user request brings back.
	static string LoginAndUpload(int coins)
	{
		Scenes.Garage();
		User.Params[RewardType.coin] = coins;
		FB.SetTestUser("fb-7");
		PluginManager.social.Login(eSocialAdapter.Facebook);
		Hashtable fbUser = null;
		Scenes.StepUntil(() => (fbUser = GetFBUser("fb-7"))["sd"] != null);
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
		int version = User.LastSaveDataVersion;

		// As GUI_FBLoggedIn does when the player picks the server's data.
		User.NeedToSaveUserEnabled = true;
		User.SERVER_UpdateUserSaveData(false);
		User.NeedToSaveUserEnabled = false;
		Scenes.StepUntil(() => User.Params[RewardType.coin] == 4321);
		for (int i = 0; i < 30; i++)
		{
			Host.Step();
			Thread.Sleep(10);
		}

		Assert.Equal(version + 1, User.LastSaveDataVersion);
		Assert.Equal("4321", User.ToHashTable(GetFBUser("fb-7")["sd"].ToString())["C"]);
	}
}
