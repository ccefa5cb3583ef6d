/*
 * Popup shown when the player lacks some amount of a reward type: Show reads the type, the
 * shortfall and an optional revive flag, reveals one of five option groups, greys out token
 * sources that do not apply, and fills the labels through Refresh. Update polls the tapped object
 * each frame and starts the matching handler coroutine on GUI_2D.Instance. Handlers either close
 * the popup and open another screen, or spend gold or play a rewarded video, grant the reward and
 * close. Every close goes through OnClose, which proceeds only while inputEnabled is true and runs
 * OnCustomAction only once needCount has dropped to zero or below.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_NotEnoughPopup : GUI_Base
{
	public GameObject goAnim;
	public Transform btnClose;

	[Header("Header")]
	public TextMesh lblNeedCount;
	public ZZSprite zzNeededIcon;

	[Header("Menus")]
	public GameObject goTokens;
	public GameObject goCash;
	public GameObject goGold;
	public GameObject goEndurance;
	public GameObject goChallenge;

	[Header("Tokens")]
	public GameObject goPurchaseBundleDisabled;
	public GameObject goMysteryDisabled;
	public GameObject goForgeDisabled;
	public GameObject goExploreDisabled;

	public Transform btnPurchaseBundle;
	public Transform btnMystery;
	public Transform btnForge;
	public Transform btnExplorer;

	[Header("Cash")]
	public GameObject goPurchaseCashDisabled;
	public GameObject goWatchVideoCashDisabled;

	public Transform btnPurchaseCash;
	public Transform btnWatchVideoCash;

	public TextMesh lblVideoCashPlus;

	[Header("Gold")]
	public GameObject goPurchaseGoldDisabled;
	public GameObject goWatchVideoGoldDisabled;

	public Transform btnPurchaseGold;
	public Transform btnWatchVideoGold;

	public TextMesh lblVideoGoldPlus;

	[Header("Endurance")]
	public GameObject goEnduranceTicketGold1Disabled;
	public GameObject goEnduranceTicketGold2Disabled;
	public GameObject goWatchVideoEnduranceTicketDisabled;

	public Transform btnBuyEnduranceTicket1;
	public Transform btnBuyEnduranceTicket2;
	public Transform btnWatchVideoEnduranceTicket;

	public TextMesh lblEnduranceTicket1Gold;
	public TextMesh lblEnduranceTicket2Gold;

	public TextMesh lblEnduranceTicket1Plus;
	public TextMesh lblEnduranceTicket2Plus;

	public TextMesh lblVideoEnduranceTicketPlus;

	[Header("Challenge")]
	public GameObject goChallengeTicketGold1Disabled;
	public GameObject goChallengeTicketGold2Disabled;
	public GameObject goWatchVideoChallengeTicketDisabled;

	public Transform btnBuyChallengeTicket1;
	public Transform btnBuyChallengeTicket2;
	public Transform btnWatchVideoChallengeTicket;

	public TextMesh lblChallengeTicket1Gold;
	public TextMesh lblChallengeTicket2Gold;

	public TextMesh lblChallengeTicket1Plus;
	public TextMesh lblChallengeTicket2Plus;

	public TextMesh lblVideoChallengeTicketPlus;

	/// <summary>
	/// Reward the player is short of; picks the visible option group and is passed on to the store
	/// and explore lookups.
	/// </summary>
	private RewardType rewardType;
	/// <summary>
	/// Shortfall still to cover; reduced only by the cash and gold video rewards, and checked by
	/// OnClose to decide whether OnCustomAction runs.
	/// </summary>
	private int needCount;
	/// <summary>
	/// Only assigned when Show gets a third value, so without one it keeps whatever the previous
	/// Show left in it.
	/// </summary>
	private bool fromRevive;

	/// <summary>
	/// Expects values[0] as a RewardType and values[1] as an int; fewer than two values or other
	/// types throw at the casts below.
	/// </summary>
	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		inputEnabled = false;

		// Routes every close, including the ones triggered from video callbacks and gold
		// purchases, through the inputEnabled-guarded OnClose.
		OnCloseAction = OnClose;

		rewardType = (RewardType)values[0];
		needCount = (int)values[1];

		if ( values.Length > 2 )
			fromRevive = (bool)values[2];

		// All groups are hidden first so only the one chosen by the switch is visible; any reward
		// type not listed falls to the tokens group.
		goTokens.SetActive(false);
		goCash.SetActive(false);
		goGold.SetActive(false);
		goEndurance.SetActive(false);
		goChallenge.SetActive(false);

		switch ( rewardType )
		{
			case RewardType.coin: goCash.SetActive(true); break;
			case RewardType.gold: goGold.SetActive(true); break;
			case RewardType.enduranceTicket: goEndurance.SetActive(true); break;
			case RewardType.challengeTicket: goChallenge.SetActive(true); break;
			default: goTokens.SetActive(true); break;
		}

		// An option is greyed out when the game data holds no bundle or mystery box that gives
		// this reward.
		bool isBundleDisabled = GameDatas.GetBundleDatasByReward(rewardType).Count <= 0;
		bool isMysteryBoxDisabled = GameDatas.GetMysteryBoxDatasByReward(rewardType).Count <= 0;

		goPurchaseBundleDisabled.SetActive(isBundleDisabled);
		goMysteryDisabled.SetActive(isMysteryBoxDisabled);

		// Forge is greyed out for the five bronze token types, or while the tier1 mission level is
		// at or below the forge tutorial level.
		goForgeDisabled.SetActive(rewardType == RewardType.token_vehicle_bronze 
			|| rewardType == RewardType.token_vehicle_upgrade_bronze
			|| rewardType == RewardType.token_vehicle_parts_bronze
			|| rewardType == RewardType.token_weapon_bronze
			|| rewardType == RewardType.token_weapon_upgrade_bronze
			|| User.ActualMissionLevel[eTier.tier1] <= GameDatas.FORGE_TUTORIAL_LEVEL);
			
		// Explore needs both an unlocked explore level and a level that yields this reward;
		// OnExplore repeats the same check before acting.
		int exploreLevel = MissionSystem.GetExploreLevelByReward(rewardType);

		bool isExploreEnabled = User.ActualExploreLevel > 0 && exploreLevel > 0;

		goExploreDisabled.SetActive(!isExploreEnabled);

		// These overlays are cleared on every show, so the cash, gold and endurance options always
		// start enabled.
		goPurchaseCashDisabled.SetActive(false);
		goWatchVideoCashDisabled.SetActive(false);

		goPurchaseGoldDisabled.SetActive(false);
		goWatchVideoGoldDisabled.SetActive(false);

		goEnduranceTicketGold1Disabled.SetActive(false);
		goEnduranceTicketGold2Disabled.SetActive(false);
		goWatchVideoEnduranceTicketDisabled.SetActive(false);

		Refresh();

		// The base show runs first, then step 3 of the forge tutorial; the mystery box tutorial
		// starts only with no tutorial active, not yet completed, a mystery box available and the
		// tokens group visible.
		yield return GUI_2D.Instance.StartCoroutine( base.Show() );

		yield return GUI_2D.Instance.StartCoroutine( MenuTutorial.ShowIE(MenuTutorial.eID.forge, 3) );

		if ( User.ActualTutorialId == MenuTutorial.eID.none 
			&& !User.IsCompletedTutorial(MenuTutorial.eID.mysterybox)
			&& !isMysteryBoxDisabled
			&& goTokens.activeSelf )
		{
			User.ActualTutorialId = MenuTutorial.eID.mysterybox;
			MenuTutorial.ActualTutorialIdx = 0;
			MenuTutorial.Show(MenuTutorial.eID.mysterybox);
		}
		
		// Keeps this coroutine alive until the popup is hidden, so a caller that yields on Show
		// waits for the close.
		while ( isShown )
			yield return 0;
	}

	protected override void Update()
	{
		base.Update();

		// Only one handler starts per frame, matched by comparing the tapped transform against
		// each button; taps are ignored while inputEnabled is false.
		if ( GUI_2D.Instance.tappedObject != null && inputEnabled )
		{
			if ( GUI_2D.Instance.tappedObject == btnClose )
				GUI_2D.Instance.StartCoroutine( OnCloseAction() );
			else if ( GUI_2D.Instance.tappedObject == btnPurchaseBundle )
				GUI_2D.Instance.StartCoroutine( OnPurchaseBundle() );
			else if ( GUI_2D.Instance.tappedObject == btnMystery )
				GUI_2D.Instance.StartCoroutine( OnMystery() );
			else if ( GUI_2D.Instance.tappedObject == btnForge )
				GUI_2D.Instance.StartCoroutine( OnForge() );
			else if ( GUI_2D.Instance.tappedObject == btnExplorer )
				GUI_2D.Instance.StartCoroutine( OnExplore() );
			else if ( GUI_2D.Instance.tappedObject == btnPurchaseCash )
				GUI_2D.Instance.StartCoroutine( OnPurchaseCash() );
			else if ( GUI_2D.Instance.tappedObject == btnWatchVideoCash )
				GUI_2D.Instance.StartCoroutine( OnWatchVideoCash() );
			else if ( GUI_2D.Instance.tappedObject == btnPurchaseGold )
				GUI_2D.Instance.StartCoroutine( OnPurchaseGold() );
			else if ( GUI_2D.Instance.tappedObject == btnWatchVideoGold )
				GUI_2D.Instance.StartCoroutine( OnWatchVideoGold() );
			else if ( GUI_2D.Instance.tappedObject == btnBuyEnduranceTicket1 )
				GUI_2D.Instance.StartCoroutine( OnBuyEnduranceTicket1() );
			else if ( GUI_2D.Instance.tappedObject == btnBuyEnduranceTicket2 )
				GUI_2D.Instance.StartCoroutine( OnBuyEnduranceTicket2() );
			else if ( GUI_2D.Instance.tappedObject == btnWatchVideoEnduranceTicket )
				GUI_2D.Instance.StartCoroutine( OnWatchVideoEnduranceTicket() );
			else if ( GUI_2D.Instance.tappedObject == btnBuyChallengeTicket1 )
				GUI_2D.Instance.StartCoroutine( OnBuyChallengeTicket1() );
			else if ( GUI_2D.Instance.tappedObject == btnBuyChallengeTicket2 )
				GUI_2D.Instance.StartCoroutine( OnBuyChallengeTicket2() );
			else if ( GUI_2D.Instance.tappedObject == btnWatchVideoChallengeTicket )
				GUI_2D.Instance.StartCoroutine( OnWatchVideoChallengeTicket() );
		}
	}

	#region Anim
	public override void PrepareShowAnim()
	{
		GUIAnimation.PrepareAnimation(goAnim);
	}
	/// <summary>
	/// Both animations act on goAnim, the root prepared by PrepareShowAnim.
	/// </summary>
	public override IEnumerator PlayShowAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayShowAnim_TOP(goAnim) );
	}
	public override IEnumerator PlayHideAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayHideAnim_TOP(goAnim) );
	}
	#endregion

	/// <summary>
	/// Rebuilds every label from needCount and the game data; it runs again after each video
	/// reward, so with needCount 500 and a 200 coin video the header goes from "+500" to "+300".
	/// </summary>
	private void Refresh()
	{
		lblNeedCount.SetText("+" + Util.FormatCash(needCount));

		zzNeededIcon.Set( CGame.Instance.storage.GetRewardIcon(rewardType, false) );

		// The cash and gold video labels are filled whatever the reward type; the dictionary
		// indexer throws if the IAP data lacks the expected key.
		Dictionary<RewardType, int> reward = GameDatas.GetIAPData(eIAP.watch_video_coin).Convert();
		lblVideoCashPlus.SetText("+" + Util.FormatCash(reward[RewardType.coin]));

		reward = GameDatas.GetIAPData(eIAP.watch_video_gold).Convert();
		lblVideoGoldPlus.SetText("+" + Util.FormatCash(reward[RewardType.gold]));

		// Ticket prices and amounts are only filled when the matching ticket group is the one
		// shown.
		if ( rewardType == RewardType.enduranceTicket )
		{
			reward = GameDatas.GetIAPData(eIAP.watch_video_endurance_ticket).Convert();
			lblVideoEnduranceTicketPlus.SetText("+" + Util.FormatCash(reward[RewardType.enduranceTicket]));

			reward = GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_REWARD;
			lblEnduranceTicket1Plus.SetText("+" + Util.FormatCash(reward[RewardType.enduranceTicket]));
			lblEnduranceTicket1Gold.SetText(Util.FormatCash(GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_PRICE));

			reward = GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_REWARD;
			lblEnduranceTicket2Plus.SetText("+" + Util.FormatCash(reward[RewardType.enduranceTicket]));
			lblEnduranceTicket2Gold.SetText(Util.FormatCash(GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_PRICE));
		}

		if ( rewardType == RewardType.challengeTicket )
		{
			reward = GameDatas.GetIAPData(eIAP.watch_video_challenge_ticket).Convert();
			lblVideoChallengeTicketPlus.SetText("+" + Util.FormatCash(reward[RewardType.challengeTicket]));

			reward = GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_REWARD;
			lblChallengeTicket1Plus.SetText("+" + Util.FormatCash(reward[RewardType.challengeTicket]));
			lblChallengeTicket1Gold.SetText(Util.FormatCash(GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_PRICE));

			reward = GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_REWARD;
			lblChallengeTicket2Plus.SetText("+" + Util.FormatCash(reward[RewardType.challengeTicket]));
			lblChallengeTicket2Gold.SetText(Util.FormatCash(GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_PRICE));
		}
	}

	/// <summary>
	/// The guard makes a second close request a no-op once the first has cleared inputEnabled.
	/// </summary>
	private IEnumerator OnClose()
	{
		if ( inputEnabled )
		{
			inputEnabled = false;

			// The menu highlight is closed before the popup itself.
			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseIE<GUI_MenuHighlight>() );
			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseIE<GUI_NotEnoughPopup>() );

			// OnCustomAction runs only when the shortfall has been covered inside the popup, e.g.
			// needCount 500 reduced to -100 by three 200 coin videos.
			if ( needCount <= 0 && OnCustomAction != null )
			{
				GUI_2D.Instance.StartCoroutine( OnCustomAction() );
			}
		}
	}

#region Tokens
	/// <summary>
	/// Store tab 0, filtered by the missing reward.
	/// </summary>
	private IEnumerator OnPurchaseBundle()
	{
		yield return GUI_2D.Instance.StartCoroutine( OnClose() );
		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowStore(0, rewardType) );
	}
	private IEnumerator OnMystery()
	{
		yield return GUI_2D.Instance.StartCoroutine( OnClose() );

		// While the mystery box tutorial is the active one, the shortfall for this reward is
		// recorded as the tutorial's reward before the store opens on tab 1.
		if ( !User.IsCompletedTutorial(MenuTutorial.eID.mysterybox) && User.ActualTutorialId == MenuTutorial.eID.mysterybox )
		{
			MenuTutorial.MysteryBoxTutorialReward = new Dictionary<RewardType, int>();
			MenuTutorial.MysteryBoxTutorialReward.Add(rewardType, needCount);
		}

		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowStore(1, rewardType) );
	}
	private IEnumerator OnForge()
	{
		yield return GUI_2D.Instance.StartCoroutine( OnClose() );
		// Opens inventory tab 0 once the popup has closed.
		yield return GUI_2D.Instance.StartCoroutine( GUI_TopBar.OnInventory(0) );
	}
	/// <summary>
	/// Does not close the popup; it starts the map coroutine without waiting and, when a map screen
	/// exists, calls its Start directly.
	/// </summary>
	private IEnumerator OnExplore()
	{
		if ( User.ActualExploreLevel > 0 )
		{
			int exploreLevel = MissionSystem.GetExploreLevelByReward(rewardType);

			if ( exploreLevel > 0 )
			{
				// The selected level is set to the player's current explore level, not to the
				// level returned by the reward lookup, which is only tested for being above zero.
				User.LastSelectedLevelId = User.ActualExploreLevel;

				GUI_2D.Instance.StartCoroutine( GUI_TopBar.OnMap() );

				if ( GUI_2D.Instance.guiMap != null )
					GUI_2D.Instance.guiMap.Start();

				yield return 0;
			}
		}
	}
#endregion

#region Cash

	private IEnumerator OnPurchaseCash()
	{
		yield return GUI_2D.Instance.StartCoroutine( OnClose() );
		// Store tab 2 with no reward filter.
		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowStore(2) );
	}
	private IEnumerator OnWatchVideoCash()
	{
		// Nothing happens here without an internet connection; with one, a missing cached video
		// shows the video warning instead.
		if ( GUI_2D.Instance.CheckInternet() )
		{
			if ( PluginManager.ads.HasCachedRewardedVideo() )
			{
				// The completion callback is stored before the video is shown so it is in place
				// when the video ends.
				CGame.LastVideoAction = OnCashVideoEnded;
				PluginManager.ads.ShowRewardedVideo();

				Dictionary<string, object> data = new Dictionary<string, object>() {
					{ "Placement", "NotEnoughCash" },
					{ "LevelID", User.LastSelectedLevelId },
					{ "Tier", (int)User.LastSelectedTier }
				};

                PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, data);
            }
			else
			{
				yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowVideoWarning() );
			}
		}
	}
	/// <summary>
	/// Callback run after the cash video: grants the coin reward, reduces needCount by it and
	/// refreshes; e.g. needCount 500 and reward 200 leave 300 and the popup stays open.
	/// </summary>
	private IEnumerator OnCashVideoEnded()
	{
		Dictionary<RewardType, int> reward = GameDatas.GetIAPData(eIAP.watch_video_coin).Convert();

		User.AddReward(reward, true);

		needCount -= reward[RewardType.coin];

		Refresh();

		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowReward2D(reward, false) );

		// Closing once needCount is zero or below lets OnClose run OnCustomAction.
		if ( needCount <= 0 )
		{
			yield return GUI_2D.Instance.StartCoroutine( OnCloseAction() );
		}
	}
#endregion

#region Gold

	private IEnumerator OnPurchaseGold()
	{
		yield return GUI_2D.Instance.StartCoroutine( OnClose() );

		// When opened from a revive, the other popups are left open; otherwise all are closed
		// before the gold store tab 3 opens.
		if ( !fromRevive )
			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseAllPopup() );

		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowStore(3) );
	}
	private IEnumerator OnWatchVideoGold()
	{
		if ( GUI_2D.Instance.CheckInternet() )
		{
			if ( PluginManager.ads.HasCachedRewardedVideo() )
			{
				// Same flow as the cash video, with the gold callback and placement.
				CGame.LastVideoAction = OnGoldVideoEnded;
				PluginManager.ads.ShowRewardedVideo();

				Dictionary<string, object> data = new Dictionary<string, object>() {
					{ "Placement", "NotEnoughGold" },
					{ "LevelID", User.LastSelectedLevelId },
					{ "Tier", (int)User.LastSelectedTier }
				};

                PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, data);
            }
            else
			{
				yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowVideoWarning() );
			}
		}
	}
	/// <summary>
	/// Same as the cash callback but reduces needCount by the gold amount.
	/// </summary>
	private IEnumerator OnGoldVideoEnded()
	{
		Dictionary<RewardType, int> reward = GameDatas.GetIAPData(eIAP.watch_video_gold).Convert();

		User.AddReward(reward, true);

		needCount -= reward[RewardType.gold];

		Refresh();

		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowReward2D(reward, false) );

		if ( needCount <= 0 )
		{
			yield return GUI_2D.Instance.StartCoroutine( OnCloseAction() );
		}
	}
	private IEnumerator OnBuyEnduranceTicket1()
	{
		// Gold is checked and deducted directly in User.Params; e.g. a price of 50 with 40 gold
		// skips the purchase and opens the gold store instead.
		if (GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_PRICE <= User.Params[RewardType.gold])
		{
			User.Params[RewardType.gold] -= GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_PRICE;

			User.AddReward(GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_REWARD, true);

			// Applied after both the deduction and the reward have been written.
			User.OnParamChanged();

			// The popup closes before the reward is shown; needCount is not reduced, so OnClose
			// does not run OnCustomAction for a positive shortfall.
			yield return GUI_2D.Instance.StartCoroutine(OnCloseAction());

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_REWARD, false));

			// Tier is sent as the enum here, while the video events cast it to int.
			Dictionary<string, object> a_data = new Dictionary<string, object>()
			{
				{ "Placement", "EnduranceTicketSmall" },
				{ "LevelID", User.LastSelectedLevelId },
				{ "Tier", User.LastSelectedTier },
				{ "Gold", GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_1_PRICE }
			};

			PluginManager.analytics.TrackEvent(eEvent.SpendGold, a_data);
		}
		else
		{
			yield return GUI_2D.Instance.StartCoroutine(OnClose());
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(3));
		}
	}
	/// <summary>
	/// Same as the first endurance pack, with the second pack's price, reward and placement.
	/// </summary>
	private IEnumerator OnBuyEnduranceTicket2()
	{
		if (GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_PRICE <= User.Params[RewardType.gold])
		{
			User.Params[RewardType.gold] -= GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_PRICE;

			User.AddReward(GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_REWARD, true);

			User.OnParamChanged();

			yield return GUI_2D.Instance.StartCoroutine(OnCloseAction());

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_REWARD, false));

			Dictionary<string, object> a_data = new Dictionary<string, object>()
			{
				{ "Placement", "EnduranceTicketBig" },
				{ "LevelID", User.LastSelectedLevelId },
				{ "Tier", User.LastSelectedTier },
				{ "Gold", GameDatas.BUY_TICKET_ENDURANCE_PACK_FOR_GOLD_2_PRICE }
			};

			PluginManager.analytics.TrackEvent(eEvent.SpendGold, a_data);
		}
		else
		{
			yield return GUI_2D.Instance.StartCoroutine(OnClose());
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(3));
		}
	}
	/// <summary>
	/// Same flow as the cash video, with the endurance ticket callback and placement.
	/// </summary>
	private IEnumerator OnWatchVideoEnduranceTicket()
	{
		if (GUI_2D.Instance.CheckInternet())
		{
			if (PluginManager.ads.HasCachedRewardedVideo())
			{
				CGame.LastVideoAction = OnEnduranceTicketVideoEnded;
				PluginManager.ads.ShowRewardedVideo();

				Dictionary<string, object> data = new Dictionary<string, object>() {
					{ "Placement", "EnduranceTicket" },
					{ "LevelID", User.LastSelectedLevelId },
					{ "Tier", (int)User.LastSelectedTier }
				};

				PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, data);
			}
			else
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
			}
		}
	}
	/// <summary>
	/// Grants the ticket reward and closes unconditionally, without touching needCount, then shows
	/// the reward.
	/// </summary>
	private IEnumerator OnEnduranceTicketVideoEnded()
	{
		Dictionary<RewardType, int> reward = GameDatas.GetIAPData(eIAP.watch_video_endurance_ticket).Convert();

		User.AddReward(reward, true);

		yield return GUI_2D.Instance.StartCoroutine(OnCloseAction());

		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(reward, false));
	}
	/// <summary>
	/// Same purchase flow as the endurance packs, using the first challenge pack's price and
	/// reward.
	/// </summary>
	private IEnumerator OnBuyChallengeTicket1()
	{
		if (GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_PRICE <= User.Params[RewardType.gold])
		{
			User.Params[RewardType.gold] -= GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_PRICE;

			User.AddReward(GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_REWARD, true);

			User.OnParamChanged();

			yield return GUI_2D.Instance.StartCoroutine(OnCloseAction());

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_REWARD, false));

			Dictionary<string, object> a_data = new Dictionary<string, object>()
			{
				{ "Placement", "ChallengeTicketSmall" },
				{ "LevelID", User.LastSelectedLevelId },
				{ "Tier", User.LastSelectedTier },
				{ "Gold", GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_1_PRICE }
			};

			PluginManager.analytics.TrackEvent(eEvent.SpendGold, a_data);
		}
		else
		{
			yield return GUI_2D.Instance.StartCoroutine(OnClose());
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(3));
		}
	}
	/// <summary>
	/// Same as the first challenge pack, with the second pack's price, reward and placement.
	/// </summary>
	private IEnumerator OnBuyChallengeTicket2()
	{
		if (GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_PRICE <= User.Params[RewardType.gold])
		{
			User.Params[RewardType.gold] -= GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_PRICE;

			User.AddReward(GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_REWARD, true);

			User.OnParamChanged();

			yield return GUI_2D.Instance.StartCoroutine(OnCloseAction());

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_REWARD, false));

			Dictionary<string, object> a_data = new Dictionary<string, object>()
			{
				{ "Placement", "ChallengeTicketBig" },
				{ "LevelID", User.LastSelectedLevelId },
				{ "Tier", User.LastSelectedTier },
				{ "Gold", GameDatas.BUY_TICKET_CHALLENGE_PACK_FOR_GOLD_2_PRICE }
			};

			PluginManager.analytics.TrackEvent(eEvent.SpendGold, a_data);
		}
		else
		{
			yield return GUI_2D.Instance.StartCoroutine(OnClose());
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(3));
		}
	}
	/// <summary>
	/// Same flow as the cash video, with the challenge ticket callback and placement.
	/// </summary>
	private IEnumerator OnWatchVideoChallengeTicket()
	{
		if (GUI_2D.Instance.CheckInternet())
		{
			if (PluginManager.ads.HasCachedRewardedVideo())
			{
				CGame.LastVideoAction = OnChallengeTicketVideoEnded;
				PluginManager.ads.ShowRewardedVideo();

				Dictionary<string, object> data = new Dictionary<string, object>() {
					{ "Placement", "ChallengeTicket" },
					{ "LevelID", User.LastSelectedLevelId },
					{ "Tier", (int)User.LastSelectedTier }
				};

				PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, data);
			}
			else
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
			}
		}
	}
	/// <summary>
	/// Like the endurance callback: grants the reward, closes regardless of needCount, then shows
	/// the reward.
	/// </summary>
	private IEnumerator OnChallengeTicketVideoEnded()
	{
		Dictionary<RewardType, int> reward = GameDatas.GetIAPData(eIAP.watch_video_challenge_ticket).Convert();

		User.AddReward(reward, true);

		yield return GUI_2D.Instance.StartCoroutine(OnCloseAction());

		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(reward, false));
	}
#endregion
}
