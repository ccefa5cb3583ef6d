/// <summary>
/// Popup that shows one running timer, passed to Show as a TimerSaveData, and lets the player end
/// it early for gold, shorten it with a rewarded video, or close it. Show picks the titles by timer
/// type and keeps input off until base.Show and two tutorial steps have finished. After that,
/// Update polls GUI_2D.Instance.tappedObject each frame to send taps to the coroutines, and it
/// redraws the countdown, progress bar and gold price. OnFinish, OnUseTimerTicket and OnVideoEnded
/// each call User.SpeedUpTimer, start OnClose when it returns true, and then refresh the map.
/// </summary>
public class GUI_TimerInProgress : GUI_Base
{
	public UnityEngine.GameObject go_anim;

	public UnityEngine.TextMesh lbl_title;

	public UnityEngine.TextMesh lbl_time;

	public UnityEngine.TextMesh lbl_gold;

	public UnityEngine.Transform btn_close;

	public UnityEngine.Transform btn_video;

	public UnityEngine.Transform btn_finish;

	public UnityEngine.Transform btn_free;

	public UnityEngine.TextMesh lbl_title_car;

	public UnityEngine.TextMesh lbl_title_weapon;

	public UnityEngine.TextMesh lbl_title_parts;

	public UnityEngine.TextMesh lbl_title_speedup;

	public UnityEngine.TextMesh lbl_subtitle;

	public UnityEngine.TextMesh lbl_video_time;

	public Progressbar pb;

	public UnityEngine.MeshRenderer pb_renderer;

	public UnityEngine.MeshRenderer pb_renderer_fx;

	public UnityEngine.ParticleSystem ps_timer;

	public UnityEngine.Animation anim_pb_timer;

	/// <summary>
	/// Set only by SetFree; while true, OnFinish charges zero gold.
	/// </summary>
	private bool isFree;

	/// <summary>
	/// The timer on display, assigned in Show; Update and OnFinish skip their timer work while it
	/// is null.
	/// </summary>
	private TimerSaveData timerSaveData;

	public TimerSaveData GetTimerSaverData()
	{
		return this.timerSaveData;
	}

	public override System.Collections.IEnumerator Show(params object[] values)
	{
		base.gameObject.SetActive(true);
		// Taps on btn_close in Update go through OnCloseAction, so it is pointed at OnClose here.
		OnCloseAction = OnClose;
		inputEnabled = false;
		// values[0] must be a TimerSaveData. An optional bool in values[1] marks a self speed-up,
		// which shows only the speed-up title and hides the subtitle.
		this.timerSaveData = (TimerSaveData)values[0];
		bool selfSpeedUp = ((values.Length > 1) ? ((bool)values[1]) : false);
		// Unless this is a self speed-up, a car, weapon or part timer shows its matching title;
		// other types, such as explore or forge, show none of these three.
		this.lbl_title_car.gameObject.SetActive(!selfSpeedUp && (this.timerSaveData.type == eTimerType.car_fuel || this.timerSaveData.type == eTimerType.car_armor || this.timerSaveData.type == eTimerType.car));
		this.lbl_title_weapon.gameObject.SetActive(!selfSpeedUp && (this.timerSaveData.type == eTimerType.weapon_damage || this.timerSaveData.type == eTimerType.weapon_reload || this.timerSaveData.type == eTimerType.weapon));
		this.lbl_title_parts.gameObject.SetActive(!selfSpeedUp && this.timerSaveData.type == eTimerType.car_part);
		this.lbl_title_speedup.gameObject.SetActive(selfSpeedUp);
		this.lbl_subtitle.gameObject.SetActive(!selfSpeedUp);
		// The speed-up title and subtitle texts are set for every type, even when those labels are
		// hidden above.
		switch (this.timerSaveData.type)
		{
		case eTimerType.explore:
			this.lbl_title_speedup.SetText(Localization.Localize("TIMER_explore_title"));
			this.lbl_subtitle.SetText(Localization.Localize("TIMER_subtitle_explore"));
			break;
		case eTimerType.car_fuel:
		case eTimerType.car_armor:
		case eTimerType.weapon_damage:
		case eTimerType.weapon_reload:
			this.lbl_title_speedup.SetText(Localization.Localize("TIMER_upgrade_title"));
			this.lbl_subtitle.SetText(Localization.Localize("TIMER_subtitle_upgrade"));
			break;
		case eTimerType.car_part:
			this.lbl_title_speedup.SetText(Localization.Localize("TIMER_part_title"));
			this.lbl_subtitle.SetText(string.Empty);
			break;
		case eTimerType.forge:
		case eTimerType.forge2:
		case eTimerType.forge3:
			this.lbl_title_speedup.SetText(Localization.Localize("TIMER_forge_title"));
			this.lbl_subtitle.SetText(string.Empty);
			break;
		case eTimerType.daily_reward_box:
			this.lbl_title_speedup.SetText(Localization.Localize("TIMER_daily_reward_box_title"));
			this.lbl_subtitle.SetText(string.Empty);
			break;
		default:
			this.lbl_title_speedup.SetText(Localization.Localize("TIMER_general_title"));
			this.lbl_subtitle.SetText(string.Empty);
			break;
		}
		// The video speed-up time is divided by 60 and truncated for display, so 450 shows as 7.
		this.lbl_video_time.SetText(string.Format(Localization.Localize("TIMER_video_title"), (int)(GameDatas.GetVideoSpeedUpTime(this.timerSaveData.type) / 60f)));
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		// Input is turned off again after base.Show so that taps cannot act while the two tutorial
		// steps run.
		inputEnabled = false;
		yield return GUI_2D.Instance.StartCoroutine(MenuTutorial.ShowIE(MenuTutorial.eID.customization, 5));
		yield return GUI_2D.Instance.StartCoroutine(MenuTutorial.ShowIE(MenuTutorial.eID.showGameModeExplore, 3));
		inputEnabled = true;
		User.ForceForbidUpdateTimers = false;
	}

	protected override void Update()
	{
		base.Update();
		// Taps count only while inputEnabled is true. btn_finish and btn_free both run OnFinish,
		// which costs nothing once SetFree has been called.
		if (GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if (GUI_2D.Instance.tappedObject == btn_close)
			{
				GUI_2D.Instance.StartCoroutine(OnCloseAction());
			}
			else if (GUI_2D.Instance.tappedObject == btn_video)
			{
				GUI_2D.Instance.StartCoroutine(OnVideoTimerTicket());
			}
			else if (GUI_2D.Instance.tappedObject == btn_finish)
			{
				GUI_2D.Instance.StartCoroutine(OnFinish());
			}
			else if (GUI_2D.Instance.tappedObject == btn_free)
			{
				GUI_2D.Instance.StartCoroutine(OnFinish());
			}
		}
		if (this.timerSaveData != null)
		{
			lbl_time.SetText(Util.GetFormattedTime3((int)this.timerSaveData.GetRechargeCountdown()));
			// This is the fraction of time still left, so the bar shrinks as the timer runs: 30
			// left of a maxTime of 120 gives 0.25. Only the Progressbar value is clamped; both
			// texture scales use the raw fraction.
			float timeLeftFraction = (float)this.timerSaveData.GetRechargeCountdown() / this.timerSaveData.maxTime;
			pb.SetProgress(UnityEngine.Mathf.Clamp01(timeLeftFraction));
			pb_renderer.material.mainTextureScale = new UnityEngine.Vector2(timeLeftFraction, 1f);
			pb_renderer_fx.material.mainTextureScale = new UnityEngine.Vector2(timeLeftFraction, 1f);
			// The price is recomputed every frame from the remaining time, maxTime and the type's
			// speed-up multiplier, the same formula OnFinish charges.
			lbl_gold.SetText(Util.FormatCash(TimerManager.GetEarlyGoldByTime((float)this.timerSaveData.GetRechargeCountdown(), this.timerSaveData.maxTime, GameDatas.GetSpeedUpMultiplier(this.timerSaveData.type))));
		}
	}

	public override void PrepareShowAnim()
	{
		GUIAnimation.PrepareAnimation(go_anim);
	}

	public override System.Collections.IEnumerator PlayShowAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim));
	}

	public override System.Collections.IEnumerator PlayHideAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
	}

	/// <summary>
	/// Swaps the finish button for the free button; nothing in this class clears isFree again.
	/// </summary>
	public void SetFree()
	{
		isFree = true;
		btn_free.gameObject.SetActive(isFree);
		btn_finish.gameObject.SetActive(!isFree);
	}

	private System.Collections.IEnumerator OnClose()
	{
		// The first call clears inputEnabled, so repeated close requests do nothing.
		if (inputEnabled)
		{
			inputEnabled = false;
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Close_01);
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_TimerInProgress>());
		}
	}

	private System.Collections.IEnumerator OnFinish()
	{
		if (this.timerSaveData != null)
		{
			// The cost is taken again at tap time, so it matches the price shown in the current
			// frame.
			int goldCost = ((!isFree) ? TimerManager.GetEarlyGoldByTime((float)this.timerSaveData.GetRechargeCountdown(), this.timerSaveData.maxTime, GameDatas.GetSpeedUpMultiplier(this.timerSaveData.type)) : 0);
			if (User.Params[RewardType.gold] >= goldCost)
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
				// Gold is deducted first, and then the timer is sped up by its full maxTime.
				User.Params[RewardType.gold] -= goldCost;
				User.OnParamChanged();
				if (User.SpeedUpTimer(this.timerSaveData, (int)this.timerSaveData.maxTime))
				{
					GUI_2D.Instance.StartCoroutine(OnClose());
				}
				GUI_2D.Instance.RefreshMap();
				PluginManager.analytics.TrackEvent(eEvent.TimerFinish, new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"Type",
						this.timerSaveData.type.ToString()
					},
					{
						"Tier",
						((int)User.LastSelectedTier).ToString()
					},
					{
						"UserLevel",
						User.LastSelectedLevelId.ToString()
					}
				});
				PluginManager.analytics.TrackEvent(eEvent.SpendGold, new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"Placement",
						this.timerSaveData.type.ToString()
					},
					{
						"LevelID",
						User.LastSelectedLevelId
					},
					{
						"Tier",
						User.LastSelectedTier
					},
					{
						"Gold",
						goldCost
					}
				});
				AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level1, 1f);
				AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level2, 1f);
				AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level3, 1f);
			}
			else
			{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				// When gold is short, the not-enough popup gets OnFinish as its callback plus the
				// missing amount: a cost of 50 with 30 gold passes 20.
				GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(OnFinish, RewardType.gold, goldCost - User.Params[RewardType.gold]));
			}
		}
		yield return 0;
	}

	private System.Collections.IEnumerator OnUseTimerTicket(RewardType id)
	{
		bool isCompleted = false;
		// With no timer or zero tickets nothing is spent, but the start-game panel and the map are
		// still refreshed.
		if (this.timerSaveData != null && User.Params[id] > 0)
		{
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level1, 1f);
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level2, 1f);
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level3, 1f);
			PluginManager.analytics.TrackEvent(eEvent.TimerUse, new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"TimerID",
					id.ToString()
				},
				{
					"Type",
					this.timerSaveData.type.ToString()
				},
				{
					"Tier",
					((int)User.LastSelectedTier).ToString()
				},
				{
					"UserLevel",
					User.LastSelectedLevelId.ToString()
				}
			});
			// The ticket is removed before SpeedUpTimer runs, and the bool that call returns
			// decides whether the popup closes.
			User.Params[id]--;
			// Each ticket type cuts the timer by its own speedup_sec from
			// GameDatas.TimerTicket_Datas.
			isCompleted = User.SpeedUpTimer(this.timerSaveData, GameDatas.TimerTicket_Datas[id].speedup_sec);
			User.OnParamChanged();
			if (isCompleted)
			{
				GUI_2D.Instance.StartCoroutine(OnClose());
			}
		}
		if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
		{
			GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
		}
		GUI_2D.Instance.RefreshMap();
		yield return 0;
	}

	private System.Collections.IEnumerator OnVideoTimerTicket()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		// A video can play only if one is cached; otherwise a video warning is shown and nothing
		// is granted.
		if (PluginManager.ads.HasCachedRewardedVideo())
		{
			// The reward is not applied here: OnVideoEnded is stored in CGame.LastVideoAction, set
			// before ShowRewardedVideo is called.
			CGame.LastVideoAction = OnVideoEnded;
			PluginManager.ads.ShowRewardedVideo();
			PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"Placement",
					this.timerSaveData.type.ToString()
				},
				{
					"LevelID",
					User.LastSelectedLevelId
				},
				{
					"Tier",
					(int)User.LastSelectedTier
				}
			});
			// Achievements are counted when the video is started, not when its reward is applied.
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level1, 1f);
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level2, 1f);
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level3, 1f);
		}
		else
		{
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
		}
	}

	private System.Collections.IEnumerator OnVideoEnded()
	{
		// Speeds the timer up by the same per-type video time shown in lbl_video_time, and closes
		// the popup if the timer completes.
		if (User.SpeedUpTimer(this.timerSaveData, (int)GameDatas.GetVideoSpeedUpTime(this.timerSaveData.type)))
		{
			GUI_2D.Instance.StartCoroutine(OnClose());
		}
		if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
		{
			GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
		}
		GUI_2D.Instance.RefreshMap();
		// The timer effects play even when OnClose has just been started.
		ps_timer.Play();
		anim_pb_timer.Play();
		yield return 0;
	}
}
