/*
 * Runs the end-of-run results screen as one long coroutine. It hides every panel, counts the score
 * up, reveals the cash-reward rows one by one, may open a supply crate and offer a rewarded video,
 * and only then turns on input and the continue button. The top bar starts at the coin balance
 * minus this run's reward, with refreshing paused, so the later AnimateTopBarCurrencyIE calls
 * visibly add rewards on top. starterCoins and starterGolds hold the baseline those animations
 * measure from. Update sends taps to the navigation, video and purchase coroutines.
 * OnIAPPurchased, subscribed in Show, credits doubled cash when a matching purchase succeeds.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;
using System.Collections;

public class GUI_Results : GUI_Base
{
	/// <summary>
	/// One reward row. Set finds its two TextMesh children by name on every call, so the row's
	/// GameObject must contain children named lbl_value and lbl_cash.
	/// </summary>
	[Serializable]
	public class Comp_Stat
	{
		public GameObject go;
		
		[HideInInspector]
		public TextMesh lbl_value;
		private TextMesh lbl_cash;
		
		/// <summary>
		/// Shows and shakes the row, writes the value text and starts a 3-second count-up of the
		/// cash label. The shake and count-up run on the GUI_2D instance, so the caller only waits
		/// the 0.05 s pause before the next row.
		/// </summary>
		public IEnumerator Set(string value, int cash)
		{
			go.SetActive(true);
			GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShake(go, 5f, 3f));
			
			lbl_value = go.transform.FindChild("lbl_value").GetComponent<TextMesh>();
			lbl_cash = go.transform.FindChild("lbl_cash").GetComponent<TextMesh>();
			
			lbl_value.SetText(value);
			GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayNumberCounting(lbl_cash, cash, 3f, 1, 0f));
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	[Space(10)]
	public Transform btn_continue;
	
	[Space(10)]
	public GameObject go_score_anim;
	public TextMesh lbl_score;
	public TextMesh lbl_hiscore;
	
	[Space(10)]
	public GameObject go_cash_reward;
	public Comp_Stat stat_score;
	public Comp_Stat stat_kills;
	public Comp_Stat stat_collected;
	public Comp_Stat stat_vehicle;
	public Comp_Stat stat_vipcash;
	public Comp_Stat stat_doublecash;
	public Comp_Stat stat_doublecash_fake;
	public Comp_Stat stat_final_cash;
	
	[Space(10)]
	public Transform btn_video_cash;
	public TextMesh lblVideoCash;
	public Transform btn_video_gold;
	public TextMesh lblVideoGold;
	public GameObject go_video_reward_cash;
	public TextMesh lblVideoRewardedCash;
	public GameObject go_video_reward_gold;
	public TextMesh lblVideoRewardedGold;
	public Transform btn_doublecash;
		
	[Space(10)]
	public GameObject go_best_score;
	public GameObject go_stat_hiscore;
	public GameObject go_completed;
	
	[Space(10)]
	public MeshRenderer pb_star_bronze;
	public MeshRenderer pb_star_gold;

	[Space(10)]
	public GameObject go_ranking;
	public List<GUI_Map_InfoPanel_Endurance.RankingSlot> rankingSlots;
	public GameObject go_ranking_notAvailable;
	public Transform btnLoginToGC;
	
	[Space(10)]
	public Renderer avatar;
	
	[Space(10)]
	public GameObject go_Crate_Reward;
	public GUI_Reward_Item gui_Reward_Item;

	/// <summary>
	/// Both are set by Show from values[0], and every later handler reads _results, so they assume
	/// Show has already run.
	/// </summary>
	private GameMode _gameMode;
	private Result _results;
	
	/// <summary>
	/// Baseline balances for the top-bar animations. Show resets them after the run reward is
	/// animated, so the closing animation counts only what was gained after that point, such as
	/// crate rewards.
	/// </summary>
	private int starterCoins = 0;
	private int starterGolds = 0;
	
	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		inputEnabled = false;
		
		_results = (Result)values[0];
		_gameMode = _results.GameMode;
		
		// Removing before adding keeps a single subscription if Show runs again on the same
		// instance; OnDestroy removes it.
		PluginManager.iap.OnPurchaseSuccess -= new Action<eIAP>(this.OnIAPPurchased);
		PluginManager.iap.OnPurchaseSuccess += new Action<eIAP>(this.OnIAPPurchased);
		
		// Example: a balance of 1500 with a reward of 300 (double coins included) starts the top
		// bar at 1200, and the animation after the reward rows brings it back to 1500.
		starterCoins = User.Params[RewardType.coin] - _results.CashRewardWithDoubleCoins;
		starterGolds = User.Params[RewardType.gold];
		GUI_2D.Instance.ShowTopBar(transform, false);
		GUI_2D.Instance.SetTopBarCoins(starterCoins);
		GUI_2D.Instance.SetTopBarGold(starterGolds);
		// Paused so the top bar keeps the staged values instead of the real balance until input is
		// enabled.
		GUI_2D.Instance.guiTopBar.IsRefreshingEnabled = false;
		
		lbl_score.transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-3f, 3f));
		lbl_hiscore.SetText(Util.FormatCash(User.BestScore));
		
		go_cash_reward.SetActive(false);
		
		go_best_score.SetActive(false);
		go_stat_hiscore.SetActive(false);
		
		stat_score.go.SetActive(false);
		stat_kills.go.SetActive(false);
		stat_collected.go.SetActive(false);
		stat_vehicle.go.SetActive(false);
		stat_vipcash.go.SetActive(false);
		stat_doublecash.go.SetActive(false);
		stat_doublecash_fake.go.SetActive(false);
		stat_final_cash.go.SetActive(false);
		
		btn_continue.gameObject.SetActive(false);
		
		btn_video_cash.gameObject.SetActive(false);
		btn_video_gold.gameObject.SetActive(false);
		go_video_reward_cash.SetActive(false);
		go_video_reward_gold.SetActive(false);
		btn_doublecash.gameObject.SetActive(false);
		
		go_completed.SetActive(false);
		
		go_ranking.SetActive(false);
		go_ranking_notAvailable.SetActive(false);
		rankingSlots.ForEach(s => s.go.SetActive(false));
		
		// Avatar Texture
		Texture2D tex = Resources.Load<Texture2D>("avatar" + User.SelectedAvatar + "_basic");
		avatar.material.mainTexture = tex;
		
		// Set Score
		Vector3 scorePos = go_score_anim.transform.position;
		// Puts the score block at world x and y zero; it later slides back to its parent's
		// position.
		scorePos.x = scorePos.y = 0;
		go_score_anim.transform.position = scorePos;
		
		// Score Animation		
		var loop = SoundManager.Instance.Play2DLoop(SoundManager.eSoundClip2D.GUI_ScoreCalc_01);
		yield return StartCoroutine(AnimateScore());
		// The looping calculation sound is removed as soon as the count-up finishes.
		if (loop != null) GameObject.Destroy(loop.gameObject);
		
		yield return new WaitForSeconds(0.15f);
		
		if(_results.IsBestScore)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Element_01);
			go_best_score.SetActive(true);
			yield return new WaitForSeconds(0.15f);
		}
		
		yield return new WaitForSeconds(0.15f);
		
		go_stat_hiscore.SetActive(true);
		
		yield return new WaitForSeconds(0.15f);
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Element_02);
		// Slides the score block from its centred start to its parent's position, then shakes it
		// before the reward rows appear.
		yield return StartCoroutine(GUIAnimation.PlayAnim(go_score_anim, go_score_anim.transform.position, 
			go_score_anim.transform.parent.position, 10f));
		yield return StartCoroutine(GUIAnimation.PlayShake(go_score_anim, 5f, 10f));
		
		go_cash_reward.SetActive(true);

		// Score reward
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Element_01);
		yield return StartCoroutine(stat_score.Set(Util.FormatCash(_results.Score), _results.CashReward_score));
		
		// Kills reward
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Element_01);
		yield return StartCoroutine(stat_kills.Set(Util.FormatCash(_results.Kills), _results.CashReward_kills));
		
		// Collected coins reward
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Element_01);
		yield return StartCoroutine(stat_collected.Set(Util.FormatCash(_results.CoinsCollected), _results.CashReward_collected));
		
		// Vehicle bonus
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Element_01);
		yield return StartCoroutine(stat_vehicle.Set("+" + _results.VehicleCashBonus + "%", _results.CashReward_vehicle));

		yield return new WaitForSeconds(0.1f);
		// Final cash is shown before the VIP row. Both pass an empty value, so only their cash
		// labels change.
		yield return StartCoroutine(stat_final_cash.Set(string.Empty, _results.CashReward));
		
		yield return StartCoroutine(stat_vipcash.Set(string.Empty, _results.CashRewardVIP));
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Element_01);
		// Not awaited: the coin count-up plays while the crate and video offers continue.
		StartCoroutine(GUI_2D.Instance.AnimateTopBarCurrencyIE(new Dictionary<RewardType, int>() {
			{ RewardType.coin, _results.CashRewardWithDoubleCoins },
		}));
		
		// Rebased here so the closing animation counts only later gains. Crate rewards are
		// credited to User inside IE_ShowReward, so they show up in that later difference.
		starterCoins = User.Params[RewardType.coin];
		starterGolds = User.Params[RewardType.gold];
		
		yield return new WaitForSeconds(0.15f);
		
		if(GameLogic.Instance.HasSupplyCrate()) 
			yield return StartCoroutine(IE_ShowReward());

		bool hasvideo = false;
		// 30% chance of a video offer. Within it, 70% cash and 30% gold, so about 21% of runs
		// offer cash and 9% offer gold.
		if(UnityEngine.Random.value < 0.3f)		
		{
			hasvideo = true;
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_PopUp_Reward_Item_01);
			
			if(UnityEngine.Random.value < 0.7f)
			{
				// Video Cash
				Util.CallWithDelay(0.5f, () => {
					btn_video_cash.gameObject.SetActive(true);
		
					lblVideoCash.SetText("+" + Util.FormatCash(GameDatas.GetIAPData(eIAP.watch_video_coin).GetCash()));
					lblVideoRewardedCash.SetText("+" + Util.FormatCash(GameDatas.GetIAPData(eIAP.watch_video_coin).GetCash()));
				});
			}
			else
			{
				// Video Gold
				Util.CallWithDelay(0.5f, () => {
					btn_video_gold.gameObject.SetActive(true);
		
					lblVideoGold.SetText("+" + Util.FormatCash(GameDatas.GetIAPData(eIAP.watch_video_gold).GetGold()));
					lblVideoRewardedGold.SetText("+" + Util.FormatCash(GameDatas.GetIAPData(eIAP.watch_video_gold).GetGold()));
				});
			}
		}
		
		// The extra 0.5 s covers the delayed video button, so it is up before continue appears.
		yield return new WaitForSeconds(0.15f + (hasvideo ? 0.5f : 0f));
		
		if(MissionSystem.needToHandleLevelUp) go_completed.SetActive(true);
		btn_continue.gameObject.SetActive(true);

		// Input and top-bar refreshing are turned on only after the base show animation completes.
		yield return GUI_2D.Instance.StartCoroutine(base.Show(values));
		inputEnabled = true;
		GUI_2D.Instance.guiTopBar.IsRefreshingEnabled = true;
		// Animates the difference from the rebased baselines, for example the coins and gold from
		// a supply crate.
		StartCoroutine(GUI_2D.Instance.AnimateTopBarCurrencyIE(new Dictionary<RewardType, int>() {
			{ RewardType.coin, User.Params[RewardType.coin] - starterCoins },
			{ RewardType.gold, User.Params[RewardType.gold] - starterGolds },
		}));
		
		UpdateLeaderboards();
		GUI_2D.Instance.guiNotification.ShowNotifications();
	}
	
	/// <summary>
	/// Opens the supply crate. It uses the fixed reward entry indexed by the user's crate count
	/// while USE_FIXREWARDS is on and entries remain; otherwise it uses a random box. The count
	/// goes up even if no reward results.
	/// </summary>
	IEnumerator IE_ShowReward()
	{
		go_Crate_Reward.SetActive(true);
		go_Crate_Reward.GetComponent<Animation>().Play("GUI_Results_Reward_Crate");
				
		Dictionary<RewardType, int> rewards = new Dictionary<RewardType, int>();
		if(User.RoadMysteryBoxCount < GameDatas.ResultsFixRewards.Count && GameDatas.USE_FIXREWARDS)
		{
			rewards = GameDatas.ResultsFixRewards[User.RoadMysteryBoxCount];
		}
		else
		{
			GameDatas.MysteryBox_Data data = GameDatas.GetRandomRoadMysteryBoxData();
			if(data != null) rewards = data.Convert();
		}
		
		User.RoadMysteryBoxCount++;
		
		if(rewards != null && rewards.Count > 0)
		{
			// Rewards are credited first, then the top bar is set back to the baselines, so the
			// added amounts stay hidden until the closing animation.
			User.AddReward(rewards, true);
			GUI_2D.Instance.SetTopBarCoins(starterCoins);
			GUI_2D.Instance.SetTopBarGold(starterGolds);
			
			yield return new WaitForSeconds(1.5f);
			
			List<GUI_Reward_Item> reward_items = new List<GUI_Reward_Item>();
			
			// Entries of zero or less are dropped, so no item is drawn for them.
			Dictionary<RewardType, int> valideRewards = new Dictionary<RewardType, int>();
			foreach(RewardType key in rewards.Keys)
			{
				if(rewards[key] > 0)
				{
					valideRewards.Add(key, rewards[key]);
				}
			}
			
			int i=0;
			foreach (RewardType rType in valideRewards.Keys)
			{
				GUI_Reward_Item reward_item = Instantiate(gui_Reward_Item);
				reward_item.Init(rType, valideRewards[rType]);
				reward_item.transform.parent = go_Crate_Reward.transform;
				// Items are 160 apart. With 3 rewards, x is -150, 10 and 170; with 1 reward, it is
				// 0.
				float x = i * 160f - (valideRewards.Count-1) * 75f;
				reward_item.transform.localPosition = new Vector3(x , 15f, -10f);
				reward_item.gameObject.GetComponent<Animation>().Play("GUI_Results_Reward_Crate_Items");
				// Staggers each item's appearance by 0.3 s.
				yield return new WaitForSeconds(0.3f);
				reward_items.Add(reward_item);
				i++;
			}
		}
	}
		
	/// <summary>
	/// Unsubscribes so the purchase event no longer calls into a destroyed screen.
	/// </summary>
	protected override void OnDestroy ()
	{
		PluginManager.iap.OnPurchaseSuccess -= new Action<eIAP>(this.OnIAPPurchased);
		base.OnDestroy ();
	}
	
	/// <summary>
	/// Submits the user's stored bests, not this run's values, to the four survival leaderboards.
	/// </summary>
	void UpdateLeaderboards()
	{
		// Survival Leaderboards
		PluginManager.social.SubmitScore(eLeaderboard.SurvivalHighscore, User.BestScore);
		PluginManager.social.SubmitScore(eLeaderboard.SurvivalBestCombo, User.BestCombo);
		PluginManager.social.SubmitScore(eLeaderboard.SurvivalBestDistance, User.BestDistance);
		PluginManager.social.SubmitScore(eLeaderboard.SurvivalBestKills, User.BestKills);
	}
	
	/// <summary>
	/// Counts the score label from 0 to the run score over about one second, yielding one frame per
	/// step. t grows by deltaTime times animSpeed and is clamped at 1. For example, a score of 5000
	/// at t = 0.4 shows 2000 through FormatCash.
	/// </summary>
	IEnumerator AnimateScore()
	{
		float t = 0f;
		float animSpeed = 1f;
		
		StartCoroutine(GUIAnimation.PlayShake(lbl_score.gameObject, animSpeed, 5f));
		
		while(t < 1f)
		{
			t += Time.deltaTime * animSpeed;
			t = Mathf.Clamp01(t);
			
			float score = _results.Score * t;
			
			lbl_score.SetText(Util.FormatCash(Mathf.RoundToInt(score)));
			float pr = GameDatas.GetStarProgress(((int)score));;
			
			yield return 0;
		}
	}
	
	protected override void Update ()
	{
		base.Update();
		
		// Taps are ignored until Show has turned input on. Each button is a different transform,
		// so one tap triggers at most one branch.
		if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_continue)
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				// When a mission level-up is pending, continue returns to the garage instead of
				// restarting.
				if(MissionSystem.needToHandleLevelUp)
				{
					GUI_2D.Instance.StartCoroutine( OnBackToMenu() );
				}
				else
				{
					GUI_2D.Instance.StartCoroutine( OnRestart() );
				}
			}
			
			if(GUI_2D.Instance.tappedObject == btnLoginToGC)
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				PluginManager.social.Login();
			}
			
			if(GUI_2D.Instance.tappedObject == btn_video_cash)
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				GUI_2D.Instance.StartCoroutine( OnVideoCash() );
			}
			
			if(GUI_2D.Instance.tappedObject == btn_video_gold)
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				GUI_2D.Instance.StartCoroutine( OnVideoGold() );
			}
			
			if(GUI_2D.Instance.tappedObject == btn_doublecash)
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				GUI_2D.Instance.StartCoroutine( OnDoubleCash() );
			}
		}
	}
	
	/// <summary>
	/// Closes the screen, destroys the game logic, and waits for the loading screen before
	/// switching to the garage level.
	/// </summary>
	public IEnumerator OnBackToMenu()
	{
		if(inputEnabled)
		{
			GUI_2D.Instance.guiNotification.CloseNotification();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Results>());
			CGame.Instance.DestroyGamelogic();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
			CGame.SetLevel(eLevel.Garage);	
		}
	}
	
	public IEnumerator OnRestart()
	{
		if(inputEnabled)
		{
			GUI_2D.Instance.guiNotification.CloseNotification();
			
			// The rate popup is awaited before the screen closes and the restart begins.
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowRateNowPopup(false));
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Results>());
			CGame.Instance.StartCoroutine( CGame.Instance.RestartGame() );
		}
	}
	
	/// <summary>
	/// Runs only when a rewarded video is cached and the internet check passes. It hides the
	/// button, sets OnVideoEndedCash as CGame.LastVideoAction before showing the video, then logs
	/// the placement. Otherwise it shows a warning.
	/// </summary>
	public IEnumerator OnVideoCash()
	{
		if(inputEnabled)
		{
			if(PluginManager.ads.HasCachedRewardedVideo() && GUI_2D.Instance.CheckInternet(true))
			{
				btn_video_cash.gameObject.SetActive(false);
			
				CGame.LastVideoAction = OnVideoEndedCash;
				PluginManager.ads.ShowRewardedVideo();
				
				var dic2 = new Dictionary<string, object>()
				{
					{ "Placement", "Results_Cash" },
					{ "LevelID", User.LastSelectedLevelId },
					{ "Tier", (int)User.LastSelectedTier },
				};
				PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, dic2);
			}
			else
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
			}
		}
	}
	
	/// <summary>
	/// Credits the watch_video_coin reward, waits for its reward popup, then shows the
	/// rewarded-cash badge.
	/// </summary>
	IEnumerator OnVideoEndedCash()
	{
		Dictionary<RewardType, int> reward = GameDatas.GetIAPData(eIAP.watch_video_coin).Convert();
		User.AddReward(reward, true);
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(reward));
		
		go_video_reward_cash.SetActive(true);
		yield return 0;
	}
	
	/// <summary>
	/// Same as OnVideoCash but for the gold video, with OnVideoEndedGold as the stored action.
	/// </summary>
	public IEnumerator OnVideoGold()
	{
		if(inputEnabled)
		{
			if(PluginManager.ads.HasCachedRewardedVideo() && GUI_2D.Instance.CheckInternet(true))
			{
				btn_video_gold.gameObject.SetActive(false);
		
				CGame.LastVideoAction = OnVideoEndedGold;
				PluginManager.ads.ShowRewardedVideo();
				
				var dic2 = new Dictionary<string, object>()
				{
					{ "Placement", "Results_Gold" },
					{ "LevelID", User.LastSelectedLevelId },
					{ "Tier", (int)User.LastSelectedTier },
				};
				PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, dic2);
			}
			else
			{
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
			}			
		}
	}
	
	/// <summary>
	/// Credits the watch_video_gold reward, waits for the reward popup, then shows the
	/// rewarded-gold badge.
	/// </summary>
	IEnumerator OnVideoEndedGold()
	{
		Dictionary<RewardType, int> reward = GameDatas.GetIAPData(eIAP.watch_video_gold).Convert();
		User.AddReward(reward, true);
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(reward, false));
		
		go_video_reward_gold.SetActive(true);
		yield return 0;
	}
	
	/// <summary>
	/// Hides the button and waits for the purchase loading screen, then buys the product type set
	/// on the button's GUI_Store_IAP_Pack. The coins are credited in OnIAPPurchased.
	/// </summary>
	public IEnumerator OnDoubleCash()
	{
		if(inputEnabled)
		{
			btn_doublecash.gameObject.SetActive(false);
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_PurchaseLoading>());
			PluginManager.iap.PurchaseProduct(btn_doublecash.GetComponent<GUI_Store_IAP_Pack>().type);
		}
	}

	void OnIAPPurchased(eIAP iap)
	{
		// Only these three products grant the doubled cash; any other successful purchase is
		// ignored here.
		if(iap == eIAP.doubleCash_timer_1 || iap == eIAP.doubleCash_timer_2 || iap == eIAP.permanent_pack)
		{
			// Example: a cash reward of 400 plus 100 VIP adds 500 coins and saves. The real
			// double-cash row replaces the fake one and shows 500, and the top bar rises by 500.
			int cashRewardDouble = _results.CashReward + _results.CashRewardVIP;
			var pref = User.Params;
			pref[RewardType.coin] += cashRewardDouble;
			User.OnParamChanged();
			User.SaveData();
			
			stat_doublecash_fake.go.SetActive(false);
			StartCoroutine(stat_doublecash.Set(string.Empty, cashRewardDouble));
			StartCoroutine(GUI_2D.Instance.AnimateTopBarCurrencyIE(new Dictionary<RewardType, int>() {
				{ RewardType.coin, cashRewardDouble },
			}));
		}
	}
}
