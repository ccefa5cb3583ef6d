/*
 * Runs each scene's startup and lifecycle and routes platform callbacks into game state. Awake
 * picks the tier and level to play: a debug override first, then the last selection, then tier 1
 * level 1. It then applies per-scene settings, and in a mission scene it starts the coroutine that
 * shows the start window and creates the game logic. Start subscribes the purchase, video, social
 * and VIP handlers and runs StartIE, which builds the garage UI step by step. Much of the state is
 * static so it survives scene loads; needToSaveUserData is a flag any code may raise and
 * LateUpdate flushes. Balance strings are kept RC4-encrypted in PlayerPrefs, with built-in
 * defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Comm;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CGame : MonoBehaviour
{
	/// <summary>
	/// Key given to RC4 by both SaveBalanceString and GetBalanceString; changing it makes strings
	/// already stored decrypt to different text.
	/// </summary>
	private const string BalanceKey = "BALANCE_KEY_PLACEHOLDER";

	private void Awake()
	{
		// Set first so the coroutines started below and the static helpers such as SetLevel can
		// reach this component through Instance.
		CGame.Instance = this;

		this.MainCamera = Camera.main;

		PushNotificationHandler.RegisterForRemoteNotifications();

		Application.targetFrameRate = 60;

		GUI_Base.actualZ = 0.0f;
		User.completeTimerCount = 0;

		var plugin = PluginManager.Instance;
		var l = GameObject.Find("Localization").GetComponent<Localization>();
		l.Awaken();

		MissionSystem.OnMatchFinished();

		if (!isFirstLogin)
		{
			// The flag is static, so once true it stays true for the rest of the session; the
			// stored value is read before it is set to 1, so only the first launch on a device
			// reports true.
			isFirstLogin = PlayerPrefs.GetInt("zzflogin", 0) != 1;
			PlayerPrefs.SetInt("zzflogin", 1);
		}

		// The debug override needs both a level id and a tier, and it takes priority over any
		// saved selection.
		if (DEBUG_Game.ActualLevelId != -1
			&& DEBUG_Game.ActualTier != eTier.none)
		{
			ActualTier = DEBUG_Game.ActualTier;
			ActualLevelId = DEBUG_Game.ActualLevelId;
		}

		// ActualLevelId starts at -1 and is static, so a level chosen earlier in the session
		// survives scene loads; the fallbacks apply only when nothing has been chosen yet.
		if (ActualLevelId == -1)
		{
			if (User.LastSelectedLevelId != -1)
			{
				ActualTier = User.LastSelectedTier;
				ActualLevelId = User.LastSelectedLevelId;
			}
			else
			{
				ActualTier = eTier.tier1;
				ActualLevelId = 1;
			}
		}

		Level = eLevel.Splash;

		// The scene's build index is cast straight to eLevel, the same mapping SetLevel uses when
		// it loads a scene by (int)level.
		switch((eLevel)Application.loadedLevel)
		{
			case eLevel.Splash:
				Level = eLevel.Splash;
				break;
			case eLevel.Garage:

				// Keeps the mission level for the current tier at no less than 1 and queues a
				// save, which LateUpdate writes.
				if(User.ActualMissionLevel[CGame.ActualTier] < 1)
				{
					User.ActualMissionLevel[CGame.ActualTier] = 1;
					CGame.needToSaveUserData = true;
				}

				CGame.Level = eLevel.Garage;

				Shader.SetGlobalTexture("_Cube", CGame.Instance.GarageCubemap);
				QualitySettings.shadowDistance = 50;
				break;
			case eLevel.Mission:
				QualitySettings.shadowDistance = 140;
				// Recording the mission being entered lets the fallback in a later Awake resume
				// the same tier and level.
				User.LastSelectedTier = CGame.ActualTier;
				User.LastSelectedLevelId = CGame.ActualLevelId;
				CGame.needToSaveUserData = true;
				CGame.Level = eLevel.Mission;
				StartCoroutine(StartMission(User.LastSelectedTier, User.LastSelectedLevelId));
				break;
		}

		// Caps the per-frame time step at 0.055 s, about 3.3 frames at 60 fps, so a long stall
		// advances the simulation by a bounded amount.
		Time.maximumDeltaTime = 0.055f;

		// A tutorial still marked active when a scene loads is force-completed and its step index
		// reset, so it does not resume halfway through.
		if (User.ActualTutorialId != MenuTutorial.eID.none)
		{
			User.ForceCompleteTutorial(User.ActualTutorialId);
			User.ActualTutorialId = MenuTutorial.eID.none;
			MenuTutorial.ActualTutorialIdx = 0;
		}
	}

	/// <summary>
	/// Clears the previous match data, shows the start window unless levelId is 0, then starts
	/// InitGamelogic without waiting for it; RestartGame reuses this path.
	/// </summary>
	IEnumerator StartMission(eTier tier, int levelId)
	{
		MissionSystem.OnResetLastMatchData();

		if(0 != levelId)
		{
			GUI_2D.Instance.Show<GUI_StartGame>(tier, levelId);
		}

		StartCoroutine(InitGamelogic());

		yield return 0;
	}

	private void Start()
	{
		DailyBonus.CheckActualBonus();

		// Each handler is removed before it is added, so a repeated Start leaves exactly one
		// subscription instead of firing the handler twice.
		PluginManager.iap.OnPurchaseSuccess -= OnIAPPurchasedGeneral;
		PluginManager.iap.OnPurchaseSuccess += OnIAPPurchasedGeneral;

		PluginManager.iap.OnPurchaseCancelled -= OnPurchaseCancelledGeneral;
		PluginManager.iap.OnPurchaseCancelled += OnPurchaseCancelledGeneral;

		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailedGeneral;
		PluginManager.iap.OnPurchaseFailed += OnPurchaseFailedGeneral;

		PluginManager.iap.OnProductsSet -= OnIAPProductsSet;
		PluginManager.iap.OnProductsSet += OnIAPProductsSet;

		PluginManager.ads.OnVideoFinished -= OnVideoFinished;
		PluginManager.ads.OnVideoFinished += OnVideoFinished;

		PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;
		PluginManager.ads.OnVideoCancelled += OnVideoCancelled;

		PluginManager.social.OnLoggedIn -= OnLoggedIn;
		PluginManager.social.OnLoggedIn += OnLoggedIn;

		PluginManager.social.OnShared -= OnShared;
		PluginManager.social.OnShared += OnShared;

		PluginManager.social.OnShareFailed -= OnShareFailed;
		PluginManager.social.OnShareFailed += OnShareFailed;

		PluginManager.social.OnLoadedFriends -= OnLoadedFriends;
		PluginManager.social.OnLoadedFriends += OnLoadedFriends;

		PluginManager.social.OnLoadFriendsFailed -= OnLoadFriendsFailed;
		PluginManager.social.OnLoadFriendsFailed += OnLoadFriendsFailed;

		VIPSystem.OnLevelUp -= OnVIPLevelUp;
		VIPSystem.OnLevelUp += OnVIPLevelUp;

		// Runs on GUI_2D's MonoBehaviour, so the sequence's lifetime is tied to that object rather
		// than to this component.
		GUI_2D.Instance.StartCoroutine (this.StartIE ());

		User.CheckDailyRewardBox ();

		// The validation callback is installed before RestorePurchase so restored receipts go
		// through server validation; the static flag limits the restore to once per session.
		PluginManager.iap.ValidateReceiptMethod = ValidateReceiptAndroid;
		if(!wasRestorePurchase)
		{
			wasRestorePurchase = true;
			PluginManager.iap.RestorePurchase();
		}
	}

	/// <summary>
	/// Sets the sleep policy, runs the garage start sequence, picks the cubemap, and only then sets
	/// _started, which gates the reward refresh in OnApplicationPause.
	/// </summary>
	private IEnumerator StartIE()
	{
		if (Level == eLevel.Garage)
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		switch(Level)
		{
		case eLevel.Garage:
			GarageLogic.Instance.Init();
			// In the garage the main camera and its parent's GarageCamera are disabled.
			Instance.MainCamera.enabled = false;
			Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().enabled =	false;

			// The steps run in order, each waiting for the last: close windows, log in, check the
			// connection, pick an avatar, verify age, then open the window for the remembered tab.
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseAll());
			GUI_2D.Instance.HideMap();

			if(!ServerCommunication.Instance.IsLoggedIn)
			{
				ServerCommunication.Instance.Login();
			}

			if(GUI_TopBar.lastSelected == GUI_TopBar.eIndex.map)
			{
				GUI_2D.Instance.ShowMap(true);
			}

			connectionCheckEnabled = true;

			if(GUI_2D.Instance.NeedToCheckConnection())
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CheckConnection());
			}

			if(!User.IsAvatarSet)
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_AvatarSelection>());
			}

			if(User.Age == -1)
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_AgeVerification>());
			}

			User.ActualTutorialId = MenuTutorial.eID.welcome;

			// lastSelected holds the tab that was open before leaving the garage; it is reset to
			// none once used, so a later entry falls back to the map.
			switch (GUI_TopBar.lastSelected)
			{
			case GUI_TopBar.eIndex.inventory:
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Inventory>(0));
				break;
			case GUI_TopBar.eIndex.garage:
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Garage>());
				break;
			case GUI_TopBar.eIndex.map:
				GUI_2D.Instance.ShowTopBar(null, true);
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Map2>());
				break;
			case GUI_TopBar.eIndex.options:
				GUI_2D.Instance.ShowMap(false);
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Options>());
				break;
			case GUI_TopBar.eIndex.profile:
				GUI_2D.Instance.ShowMap(false);
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Profile>(0));
				break;
			case GUI_TopBar.eIndex.achievements:
				GUI_2D.Instance.ShowMap(false);
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Achievements>());
				break;
			case GUI_TopBar.eIndex.store:
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(0));
				break;
			case GUI_TopBar.eIndex.weapon:
				GUI_2D.Instance.ShowMap(false);
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Weapons>());
				break;
			default:
				GUI_2D.Instance.ShowTopBar(null, true);
				GUI_2D.Instance.ShowMap(true);
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Map2>());
				break;
			}

			GUI_TopBar.lastSelected = GUI_TopBar.eIndex.none;

			if(GUI_2D.Instance.guiTopBar != null)
			{
				GUI_2D.Instance.guiTopBar.RefreshBadges();
			}

			User.SERVER_GetUserRewards();
			break;
		}

		// The global _Cube texture is swapped to the cubemap that matches the current scene.
		switch (CGame.Level)
		{
		case eLevel.Garage:
			Shader.SetGlobalTexture("_Cube", CGame.Instance.GarageCubemap);
				break;
		case eLevel.Mission:
			Shader.SetGlobalTexture("_Cube", CGame.Instance.WorldCubemap);
			break;
		}

		_started = true;

		yield return 0;
	}

	private void OnDestroy()
	{
		PluginManager.iap.OnPurchaseSuccess -= OnIAPPurchasedGeneral;
		PluginManager.iap.OnPurchaseCancelled -= OnPurchaseCancelledGeneral;
		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailedGeneral;
		PluginManager.iap.OnProductsSet -= OnIAPProductsSet;

		PluginManager.ads.OnVideoFinished -= OnVideoFinished;
		PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;

		PluginManager.social.OnLoggedIn -= OnLoggedIn;
		PluginManager.social.OnShared -= OnShared;
		PluginManager.social.OnShareFailed -= OnShareFailed;
		PluginManager.social.OnLoadedFriends -= OnLoadedFriends;
		PluginManager.social.OnLoadFriendsFailed -= OnLoadFriendsFailed;

		VIPSystem.OnLevelUp -= OnVIPLevelUp;
	}

	void Update()
	{
		User.CheckTimers();

		ControlManager.UpdateInput();
	}

	private void LateUpdate()
	{
		// However many times the flag is raised in a frame, the user data is saved at most once
		// per frame.
		if(needToSaveUserData)
		{
			User.SaveData();
			needToSaveUserData = false;
		}
	}

	void OnApplicationPause(bool pause)
	{
		// Session time is added from lastPlayTime, and lastPlayTime is then moved forward so the
		// span is not counted again; for example, pausing at 120 s with lastPlayTime 100 adds 20
		// and stores 120.
		if (pause == true)
		{
			User.SERVER_UpdateUserSaveData(true);
			User.PlayTime += Time.realtimeSinceStartup - lastPlayTime;
			lastPlayTime = Time.realtimeSinceStartup;
			User.SaveData();

			EnduranceManager.Instance.ResetLoadGroupTimes();
		}
		else
		{
			// On resume lastPlayTime is reset, so the time spent paused is never added to
			// PlayTime.
			lastPlayTime = Time.realtimeSinceStartup;

			if(GUI_2D.Instance != null && GUI_2D.Instance.guiMap != null)
			{
				GUI_2D.Instance.guiMap.Refresh();
			}

			//Refreshes rewards
			if(_started && Level == eLevel.Garage)
			{
				User.SERVER_GetUserRewards();
			}
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (focus == false)
		{
			// Pauses the match only when one is running, no tutorial is active and the pause
			// window is not already open; the save below runs in every case.
			if (GameLogic.Instance != null && GameLogic.Instance.State == GameLogic.eState.inprogress && User.ActualTutorialId == MenuTutorial.eID.none && GUI_2D.Instance.Get<GUI_Pause>() == null)
			{
				GameLogic.Instance.ChangeState(GameLogic.eState.paused);
			}
			User.SaveData();
		}
	}

	void OnApplicationQuit()
	{
		if(RoadControll.Instance != null)
		{
			RoadControll.Instance.ResetDirection();
		}

		// Uses the same accounting as the pause path, so only the time since the last pause or
		// resume is added.
		User.PlayTime       += Time.realtimeSinceStartup - lastPlayTime;
		lastPlayTime  = Time.realtimeSinceStartup;
		User.SaveData();
	}

	public IEnumerator InitGamelogic()
	{
		Instantiate<GameLogic>(p_Gamelogic);
		// Waits for GameLogic.Init through GUI_2D's coroutine runner.
		yield return GUI_2D.Instance.StartCoroutine(GameLogic.Instance.Init());
	}

	public void DestroyGamelogic()
	{
		if (GameLogic.Instance != null)
		{
			// DestroyImmediate removes the old logic at once, so RestartGame can start a new one
			// in the same frame; the static reference is cleared with it.
			DestroyImmediate (GameLogic.Instance.gameObject);
			GameLogic.Instance = null;
		}
	}

	public IEnumerator RestartGame()
	{
		// The body contains no yield before its end, so it runs to completion on the first step,
		// and isRestarting is true only during that step.
		isRestarting = true;
		if(GameLogic.Instance != null)
		{
			if(GameLogic.Instance.roadGenerator != null)
			{
				// The road generators get their restart notice before the logic that owns them is
				// destroyed.
				GameLogic.Instance.roadGenerator.OnRestartGame();
			}
			if(GameLogic.Instance.roadObjectGenerator != null)
			{
				GameLogic.Instance.roadObjectGenerator.OnRestartGame();
			}
		}
		DestroyGamelogic();
		StartCinematic.Instance.InitNew();
		Instance.StartCoroutine(Instance.StartMission(ActualTier, ActualLevelId));
		MissionSystem.OnResetLastMatchData();
		isRestarting = false;
		yield break;
	}

	public static void SetLevel( eLevel level )
	{
		// Level is updated before the load begins, and the trigger registry is cleared so no
		// objects from the old scene stay registered.
		Level = level;

		Instance.StartCoroutine(Instance.LoadLevelCo((int)level));

		TriggerObject.triggerObjects.Clear();
	}

	IEnumerator LoadLevelCo(int level)
	{
		Debug.Log("Unloading current scene...");
		Debug.Log(SceneManager.sceneCount);
		Debug.Log(SceneManager.GetActiveScene().name);
		// Unloads the active scene and frees unused assets, then waits one frame before loading
		// the new scene by build index.
		SceneManager.UnloadScene(SceneManager.GetActiveScene().name);
		Resources.UnloadUnusedAssets();

		yield return 0;
		Debug.Log("Loading new scene");
		SceneManager.LoadScene(level);
	}

	/// <summary>
	/// Desired 4/3 full screen one for all devices height.
	/// </summary>
	public static int GetScreenWidth()
	{
		// Width scaled to a fixed 768-pixel height; at 1920x1080 this gives 768/1080*1920 =
		// 1365.3, truncated to 1365.
		return (int)(768 / (float)Screen.height * Screen.width);
	}

	public static int GetScreenHeight()
	{
		return 768;
	}

	public static bool IsWideScreen()
	{
		// With a 768 height this is the aspect ratio; 1365/768 is about 1.78, so widescreen, while
		// 4:3 gives 1.33.
		return GetScreenWidth() / (float) GetScreenHeight() > 1.7f;
	}

	public static float GetScreenAspectScale()
	{
		// Aspect ratio relative to 4:3, so 4:3 screens give 1.0 and 1365x768 gives about 1.33.
		return GetScreenWidth() / (float)GetScreenHeight() / (4/3f);
	}

	/// <summary>
	/// Resolution aspect ratio related to 1024 standard width. (Not 4/3 ratio.)
	/// </summary>
	public static float GetWidthAspectScale()
	{
		return GetScreenWidth() / 1024f;
	}
	public static float GetWidthAspectScale_WildScreen()
	{
		// Same as GetWidthAspectScale but against 1136; 1365/1136 is about 1.20.
		return GetScreenWidth() / 1136f;
	}

	public bool WasPermanentPoppedUp
	{
		// Both popup flags are stored as 0/1 integers in PlayerPrefs and default to false.
		get { return UnityEngine.PlayerPrefs.GetInt("Popup_01", 0) == 1; }
		set { UnityEngine.PlayerPrefs.SetInt("Popup_01", value == true ? 1 : 0);}
	}

	public bool WasNoAdsPoppedUp
	{
		get { return UnityEngine.PlayerPrefs.GetInt("Popup_02", 0) == 1; }
		set { UnityEngine.PlayerPrefs.SetInt("Popup_02", value == true ? 1 : 0);}
	}

#region VALIDATE RECEIPT

	public void ValidateReceiptAndroid(string receipt, string signature)
	{
		// Parameters are cleared first so none left over from an earlier request are sent; the
		// command number goes as text.
		ServerCommunication.Instance.ClearParams();
		ServerCommunication.Instance.AddParams("cmd", string.Empty + 1012);
		ServerCommunication.Instance.AddParams("receipt", receipt);
		ServerCommunication.Instance.AddParams("signature", signature);
		ServerCommunication.Instance.StartGameRequest(OnReceiptValidationAndroidSuccessful,  OnReceiptValidationAndroidFailed);
	}

	void OnReceiptValidationAndroidFailed(string error)
	{
		PluginManager.iap.OnReceiptValidationFailed();
	}

	/// <summary>
	/// A res of "false" marks the user as a cheater and then, because it is not "true", also
	/// reports the validation as failed; missing data, a missing table or any other res also count
	/// as failed.
	/// </summary>
	void OnReceiptValidationAndroidSuccessful(ResponseMsg msg)
	{
		if(msg.data != null)
		{
			Hashtable answer = (Hashtable)msg.data;

			if(answer != null)
			{
				if(answer["res"] != null && answer["res"].ToString() == "false")
				{
					User.IsCheater = true;
				}
				if(answer["res"] != null && answer["res"].ToString() == "true")
				{
					Debug.Log("SERVER RESPONSE: " + answer["res"]);

					PluginManager.iap.OnReceiptValidationSuccessful();

					string receiptData = answer["receipt"].ToString();
					Debug.Log("SERVER RECEIPT: " + receiptData);

					// On success the server's receipt is decoded from JSON, and its productId is
					// matched against PlatformData.IAPs for analytics.
					Hashtable gPurchaseInfo = (Hashtable)MiniJSON.JsonDecode(receiptData);

					Debug.Log("SERVER ANAL" + gPurchaseInfo);
					if(gPurchaseInfo["productId"] != null)
					{
						Debug.Log("SERVER ANALnem null geci");
						int iapIndex = 0;
						foreach(string pidStr in PlatformData.IAPs)
						{
							if(gPurchaseInfo["productId"].ToString() == pidStr)
							{

								Dictionary<string, object> analParams = new Dictionary<string, object>();
								Debug.Log("SERVER ANALfasza minden");
								analParams.Add("Tier", ((int)User.GetMaxLevel().tier).ToString());
								analParams.Add("Level", User.GetMaxLevel().levelID.ToString());
								analParams.Add("Cash", User.Params[RewardType.coin]);
								analParams.Add("Gold", User.Params[RewardType.gold]);
								// The position of the match in PlatformData.IAPs is cast to eIAP;
								// for example, a match at the third entry reports (eIAP)2.
								analParams.Add("IAP", (eIAP)iapIndex);
								analParams.Add("FromStore", (GUI_2D.Instance.Get<GUI_Store>() != null).ToString());
								PluginManager.analytics.TrackEvent(eEvent.BuyIAP, analParams);

								break;
							}

							iapIndex++;
						}
					}
					else
					{
						Debug.Log("SERVER ANALnull pina");
					}
				}
				else
				{
					PluginManager.iap.OnReceiptValidationFailed();
				}
			}
			else
			{
				PluginManager.iap.OnReceiptValidationFailed();
			}
		}
		else
		{
			PluginManager.iap.OnReceiptValidationFailed();
		}
	}

#endregion

	public void OnIAPPurchasedGeneral(eIAP iapId)
	{
		StartCoroutine(OnIAPPurchasedGeneralIE(iapId));
	}

	/// <summary>
	/// Grants everything an IAP or a bundle contains, then closes the purchase windows, shows the
	/// rewards and vehicles, and refreshes every open window that shows currency or items.
	/// </summary>
	public IEnumerator OnIAPPurchasedGeneralIE(eIAP iapId)
	{
		if(iapId != eIAP.permanent_pack && iapId != eIAP.noAds)
		{
			// Every product except the permanent pack and no-ads is consumed, so it can be bought
			// again.
			PluginManager.iap.ConsumeProduct(iapId);
		}

		GameDatas.IAP_Data data = GameDatas.GetIAPData(iapId);
		if(data == null)
		{
			// With no IAP entry for this id, the data comes from the bundle recorded in
			// LastBundleID.
			data = GameDatas.GetBundleData(CGame.LastBundleID);
		}

		// VIP points rise linearly with the data's tier, by a hundredth of the gap from
		// VIP_POINTS_TIER_1 to VIP_POINTS_TIER_100 per step; tier 1 gives exactly
		// VIP_POINTS_TIER_1, and tier 51 gives the midpoint.
		VIPSystem.Instance.AddPoints(( VIPSystem.VIP_POINTS_TIER_100 - VIPSystem.VIP_POINTS_TIER_1) / 100f * (data.tier - 1) + VIPSystem.VIP_POINTS_TIER_1);

		// Reset right after use so a later purchase without a bundle does not reuse this bundle's
		// data.
		CGame.LastBundleID = -1;
		Dictionary<RewardType, int> rewards = data.Convert();

		// The flags are combined with |=, so a later purchase can set them but never clears them.
		User.HasIAP_DoubleCoins |= data.Rewards.ContainsKey(RewardType.doubleCoin) && data.Rewards[RewardType.doubleCoin] > 0;
		User.HasIAP_NoAds |= data.Rewards.ContainsKey(RewardType.noAds) && data.Rewards[RewardType.noAds] > 0;

		if(User.HasIAP_NoAds)
		{
			AdManager.AdsEnabled = false;
		}

		if(data.mysteryBoxes != null)
		{
			foreach(KeyValuePair<int, int> pair in data.mysteryBoxes)
			{
				if(pair.Value > 0)
				{
					User.AddMysteryBox(pair.Key, pair.Value);
				}
			}
		}

		if(data.vehicles != null)
		{
			foreach(MissionVehicle v in data.vehicles)
			{
				User.AddVehicle(v.VehicleId, v.SaveData);
			}
		}

		User.AddReward(rewards, true);

		if(SpecialOfferManager.Instance.tsd != null
			&& SpecialOfferManager.Instance.tsd.type == eTimerType.special_offer)
		{
			StartCoroutine(User.CompleteTimer(SpecialOfferManager.Instance.tsd));
		}

		if(rewards.ContainsKey(RewardType.doubleCoinTime))
		{
			float doubleCashTime = rewards[RewardType.doubleCoinTime];
			// A running double-cash timer is completed first, then replaced by one lasting
			// doubleCashTime hours; for 24 hours the duration is 86400 s and the second argument
			// is 1, because 24 is over 20.
			if(doubleCashTime > 0)
			{
				TimerSaveData tsd = User.GetTimerSaveData(eTimerType.double_cash);
				if(tsd != null)
				{
					yield return GUI_2D.Instance.StartCoroutine(User.CompleteTimer(tsd, true));
				}

				tsd = new TimerSaveData(eTimerType.double_cash,
										doubleCashTime > 20 ? 1 : 0,
										0,
										3600 * doubleCashTime,
										DateTime.Now.AddHours(doubleCashTime).Ticks,
										true);

				User.AddTimer(tsd, true);
			}
		}

		// Loading and offer windows close before the reward display so they do not cover it; coin
		// and gold pack 4 pass true to ShowReward2D.
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_PurchaseLoading>());
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_SpecialOffer_Mix>());
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_SpecialOffer_Vehicle>());
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(rewards, iapId == eIAP.coin_pack_4 || iapId == eIAP.gold_pack_4));

		if(data.vehicles != null)
		{
			// Each purchased vehicle gets its own car window, shown one after another.
			foreach(MissionVehicle v in data.vehicles)
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Buy_Car>(v.VehicleId));
			}
		}

		if(GUI_2D.Instance.Get<GUI_Store>() != null)
		{
			GUI_2D.Instance.Get<GUI_Store>().Refresh();
		}
		if(GUI_2D.Instance.Get<GUI_Inventory>() != null)
		{
			GUI_2D.Instance.Get<GUI_Inventory>().Refresh();
		}
		if(GUI_2D.Instance.Get<GUI_StartGame>() != null)
		{
			GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
		}
		if(GUI_2D.Instance.Get<GUI_Garage>() != null)
		{
			GUI_2D.Instance.Get<GUI_Garage>().RefreshVehicleInfos();
			GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.Refresh();
		}

		if(GUI_2D.Instance.Get<GUI_Weapons>() != null)
		{
			GUI_2D.Instance.Get<GUI_Weapons>().RefreshWeapon();
		}
	}

	public void OnPurchaseFailedGeneral(eIAP iapId, string message)
	{
		// Failure and cancellation both reset LastBundleID and close the loading window; no reward
		// is granted.
		CGame.LastBundleID = -1;
		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_PurchaseLoading>());
	}

	public void OnPurchaseCancelledGeneral(eIAP iapId)
	{
		CGame.LastBundleID = -1;
		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_PurchaseLoading>());
	}

#region IAP

	/// <summary>
	/// Refreshes the store and inventory windows, if they are open, once product data arrives.
	/// </summary>
	private void OnIAPProductsSet()
	{
		if (GUI_2D.Instance.Get<GUI_Store>() != null)
		{
			GUI_2D.Instance.Get<GUI_Store>().Refresh();
		}
		if (GUI_2D.Instance.Get<GUI_Inventory>() != null)
		{
			GUI_2D.Instance.Get<GUI_Inventory>().Refresh();
		}
	}

#endregion

#region ADS

	private void OnVideoFinished()
	{
		// The callbacks are set by whoever asked for the video; both are cleared after either
		// outcome so a later video cannot run stale actions, and VIP points are added whether or
		// not an action was set.
		if (LastVideoAction != null)
			GUI_2D.Instance.StartCoroutine(LastVideoAction());

		LastVideoAction = null;
		LastVideoFailedAction = null;

		VIPSystem.Instance.AddPoints(VIPSystem.VIP_POINTS_REWARDED_VIDEO);
	}

	private void OnVideoCancelled()
	{
		if (LastVideoFailedAction != null)
			GUI_2D.Instance.StartCoroutine(LastVideoFailedAction());

		LastVideoAction = null;
		LastVideoFailedAction = null;
	}

#endregion

#region SOCIAL MANAGER

	private void OnLoggedIn(eSocialAdapter adapter)
	{
		User.SetSocialUserName();

		// With user-save syncing off, a Facebook login fetches that user's data from the server;
		// with it on, the local save is pushed instead.
		if(!User.NeedToSaveUserEnabled)
		{
			if(adapter == eSocialAdapter.Facebook)
			{
				User.SERVER_GetFBUser(PluginManager.social.GetID(eSocialAdapter.Facebook));
			}
		}
		else
		{
			User.SERVER_UpdateUserSaveData(true);
		}

		if(GUI_2D.Instance.Get<GUI_Options>() != null)
		{
			GUI_2D.Instance.Get<GUI_Options>().Refresh();
		}
	}

	private void OnShared(eSocialAdapter adapter)
	{
		GUI_2D.Instance.StartCoroutine(OnSharedIE());
	}

	private IEnumerator OnSharedIE()
	{
		// The share action is awaited and then cleared; a failed share clears it without running
		// it.
		if(LastShareAction != null)
		{
			yield return GUI_2D.Instance.StartCoroutine(LastShareAction());
		}

		LastShareAction = null;
	}

	private void OnShareFailed(eSocialAdapter adapter, string message)
	{
		LastShareAction = null;
	}

	private void OnLoadedFriends(eSocialAdapter adapter)
	{
	}

	private void OnLoadFriendsFailed(eSocialAdapter adapter, string message)
	{
	}

#endregion

#region VIP_SYSTEM

	private void OnVIPLevelUp(int newLevel)
	{
		// Any earlier level-up timer is removed and replaced by one that ends now and carries the
		// new level.
		User.RemoveTimer(eTimerType.vipLevelUp);

		TimerSaveData tsd = new TimerSaveData(eTimerType.vipLevelUp, newLevel, 0, 0, DateTime.Now.AddSeconds(0).Ticks, true);
		User.AddTimer(tsd, true);

		if(GUI_2D.Instance.Get<GUI_Profile>() != null)
		{
			GUI_2D.Instance.Get<GUI_Profile>().RefreshVIP();
		}
		if(GUI_2D.Instance.guiTopBar != null)
		{
			GUI_2D.Instance.guiTopBar.RefreshParams();
		}
	}

#endregion

	/// <summary>
	/// Prefers the vehicle of a running match, then the garage vehicle, and returns null when
	/// neither exists.
	/// </summary>
	public Vehicle GetVehicle()
	{
		if(GameLogic.Instance != null && GameLogic.Instance.vehicle != null)
			return GameLogic.Instance.vehicle;

		if(GarageLogic.Instance != null)
			return GarageLogic.Instance.GetVehicle();

		return null;
	}

	/// <summary>
	/// Finds levels that unlock more than one feature and logs each group once under a single
	/// header line.
	/// </summary>
	public static void WriteUnlockLevels()
	{
		Dictionary<int, List<string>> featureCache = new Dictionary<int, List<string>>();
		foreach(VehicleDatas vd in VehicleDatas.datas)
		{
			if(vd.requiredLevelId > 0)
			{
				// The key is tier*10000 plus a level; vehicles and weapons count from the level
				// after the one they require, so tier 2 with requiredLevelId 15 gives 20016.
				if(!featureCache.ContainsKey((int)vd.tier*10000 + vd.requiredLevelId + 1))
				{
					featureCache.Add((int)vd.tier*10000  + vd.requiredLevelId + 1, new List<string>{vd.vehicleName});
				}
				else
				{
					featureCache[(int)vd.tier * 10000 + vd.requiredLevelId + 1].Add(vd.vehicleName);
				}
			}
		}

		foreach(WeaponDatas wd in WeaponDatas.datas)
		{
			if(wd.requiredLevelId > 0)
			{
				if(!featureCache.ContainsKey((int)wd.requiredTier*10000 + wd.requiredLevelId + 1))
				{
					featureCache.Add((int)wd.requiredTier*10000  + wd.requiredLevelId + 1, new List<string>{wd.Name});
				}
				else
				{
					featureCache[(int)wd.requiredTier * 10000  + wd.requiredLevelId + 1].Add(wd.Name);
				}
			}
		}

		//Levels
		foreach(GameMode gm in MissionSystem.MissionLevels)
		{
			// Mission levels use RequiredLevel without the +1, so they share a key with items that
			// require the level before.
			if(!featureCache.ContainsKey((int)gm.RequiredTier*10000 + gm.RequiredLevel))
			{
				featureCache.Add((int)gm.RequiredTier*10000 + gm.RequiredLevel, new List<string>{gm.levelID + " - " + gm.LevelMode + " - " + gm.Name});
			}
			else
			{
				featureCache[(int)gm.RequiredTier*10000 + gm.RequiredLevel].Add(gm.levelID + " - " + gm.LevelMode + " - " + gm.Name);
			}
		}

		bool error = false;

		foreach(KeyValuePair<int, List<string>> pair in featureCache)
		{
			// The key is split back apart: 20016/10000 gives tier 2 and 20016%10000 gives 16,
			// which holds only while level numbers stay below 10000.
			eTier tier = (eTier)(pair.Key/10000);
			int requiredLevel = pair.Key % 10000;

			// Keys with level 0 are ignored, so levels with no requirement are never reported.
			if(requiredLevel > 0)
			{
				if(pair.Value.Count > 1)
				{
					if(!error)
					{
						Debug.LogError("DUPLICATED FEATURE UNLOCKS!!!!");
						error = true;
					}
					foreach(string str in pair.Value)
					{
						if(str != null)
						{
							Debug.LogError(tier + " - " + requiredLevel + " - " + str);
						}
					}
				}
			}
		}
	}

#region SERVER BALANCE

	public enum eBalanceType
	{
		vehicle,
		weapon,
		level,
		general,
		offers,
		parts,
		bundles,
		mysteryboxes,
		vipSystem,
		metascore,
	}

	/// <summary>
	/// Gives the PlayerPrefs key for each balance type; for any other value it returns null, which
	/// makes SaveBalanceString do nothing and GetBalanceString return empty.
	/// </summary>
	private static string GetBalanceSaveStr(eBalanceType bType)
	{
		//Increase suffix upon changing default Balance!

		switch(bType)
		{
			case eBalanceType.vehicle:
				return "zz_lvb_s_2";
			case eBalanceType.weapon:
				return "zz_lwb_s_2";
			case eBalanceType.level:
				return "zz_llb_s_2";
			case eBalanceType.general:
				return "zz_lgb_s_2";
			case eBalanceType.offers:
				return "zz_lob_s_2";
			case eBalanceType.parts:
				return "zz_lpb_s_2";
			case eBalanceType.bundles:
				return "zz_lbb_s_2";
			case eBalanceType.mysteryboxes:
				return "zz_lmb_s_2";
			case eBalanceType.vipSystem:
				return "zz_lvipb_s_2";
			case eBalanceType.metascore:
				return "zz_lmtab_s_2";
		}

		return null;
	}

	public static string GetBalanceDefaultValue(eBalanceType bType)
	{
		switch(bType)
		{
			case eBalanceType.vehicle:
				return GameDatas.DEFAULT_VEHICLE_BALANCE;
			case eBalanceType.weapon:
				return GameDatas.DEFAULT_WEAPON_BALANCE;
			case eBalanceType.level:
				return GameDatas.DEFAULT_LEVEL_BALANCE;
			case eBalanceType.general:
				return GameDatas.DEFAULT_GENERAL_BALANCE;
			case eBalanceType.offers:
				return GameDatas.DEFAULT_OFFERS_BALANCE;
			case eBalanceType.parts:
				return GameDatas.DEFAULT_PARTS_BALANCE;
			case eBalanceType.bundles:
				return GameDatas.DEFAULT_BUNDLE_BALANCE;
			case eBalanceType.mysteryboxes:
				return GameDatas.DEFAULT_MYSTERY_BALANCE;
			case eBalanceType.vipSystem:
				return GameDatas.DEFAULT_VIPSYSTEM_BALANCE;
			case eBalanceType.metascore:
				return GameDatas.DEFAULT_METASCORE_BALANCE;
		}

		return null;
	}

	public static void SaveBalanceString(eBalanceType bType, string value)
	{
		string saveStr = GetBalanceSaveStr(bType);

		if(saveStr != null)
		{
			PlayerPrefs.SetString(saveStr, RC4.Encrypt(BalanceKey, value));
		}
	}

	public static string GetBalanceString(eBalanceType bType)
	{
		string saveStr = GetBalanceSaveStr(bType);
		string defaultValue = GetBalanceDefaultValue(bType);

		if(saveStr != null)
		{
			// When nothing is stored, the default is encrypted as the fallback and decrypted
			// again, so the caller gets the plain default text.
			return RC4.Decrypt(BalanceKey, PlayerPrefs.GetString(saveStr, RC4.Encrypt(BalanceKey, defaultValue)));
		}

		return string.Empty;
	}

#endregion

	public static CGame Instance;
	public Storage storage;
	public Texture GarageCubemap;
	public Texture WorldCubemap;

	public GameLogic p_Gamelogic;
	/// <summary>
	/// Awake sets Level from the loaded scene, so this default matters only before the first Awake.
	/// </summary>
	public static eLevel Level = eLevel.Mission;

	public static eTier ActualTier;
	/// <summary>
	/// -1 means no level has been chosen yet; Awake then falls back to the saved or first level.
	/// </summary>
	public static int ActualLevelId = -1;
	public static bool isFirstLogin = false;
	[NonSerialized]
	public Camera MainCamera;

	/// <summary>
	/// Becomes true once StartIE finishes; before that, resuming the app does not fetch rewards.
	/// </summary>
	public bool _started = false;
	public static bool connectionCheckEnabled = false;
	public static float lastPlayTime;

	private static bool wasRestorePurchase = false;
	/// <summary>
	/// -1 means no pending bundle; the purchase handlers reset it after every success, failure or
	/// cancellation.
	/// </summary>
	public static int LastBundleID = -1;

	/// <summary>
	/// Raised by any code that changes user data; LateUpdate saves and clears it.
	/// </summary>
	public static bool needToSaveUserData = false;
	public static bool needToRefreshGameMode = false;
	public bool isRestarting = false;

	/// <summary>
	/// Each callback runs at most once, then is cleared by the matching video or share handler.
	/// </summary>
	public static GUI_Base.dOnIEnumerator LastVideoAction;
	public static GUI_Base.dOnIEnumerator LastVideoFailedAction;
	public static GUI_Base.dOnIEnumerator LastShareAction;
}
