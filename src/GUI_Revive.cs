/*
 * Offers a revive during a run, with a six-second countdown. Show reads the revive count, gold
 * price and game state from its arguments; a zero price, which is forced while the revive tutorial
 * is unfinished, shows only the tutorial option. Update ticks the timer, which pauses while a
 * video, the store, a highlight or an info popup is up, and CheckAndClose ends the game once the
 * timer runs out. Paying gold or finishing a rewarded video calls GameLogic.Revive with the
 * matching fuel and armor amounts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_Revive : GUI_Base
{
	[System.Serializable]
	public class ReviveComp
	{
		public GameObject go;
		public Transform btn;
		public TextMesh lbl_price;
		public TextMesh lbl_add_fuel;
		public TextMesh lbl_add_armor;
	}

	public Animation anim;

	public Transform btn_bgr;

	public ReviveComp compVideo;
	public ReviveComp compGold;
	public ReviveComp compTut;

	public TextMesh lbl_time;
	public GameObject go_pbHolder;
	public MeshRenderer pb_revive;
	public ParticleSystem psHighlight;

	private int _revivecount;
	private int _gold;
	private GameLogic.eState _state;

	private const float MAX_TIME = 6f;
	/// <summary>
	/// Seconds left; Update counts this down, and CheckAndClose ends the run once it reaches zero
	/// or below.
	/// </summary>
	private float _actualTime = MAX_TIME;
	/// <summary>
	/// Last whole second shown on the label; each change triggers the highlight particles, which
	/// gives one burst per second.
	/// </summary>
	private int lastTime = (int)MAX_TIME;

	private bool isVideoPlaying;
	/// <summary>
	/// Cleared before the video warning, so returning to this panel keeps the remaining time;
	/// OnReactivate sets it back to true after one use.
	/// </summary>
	private bool needToRestartTimer = true;

	public override IEnumerator Show(params object[] values)
	{
		GameLogic.Instance.vehicle.vehicleSound.MuteMusic();

		gameObject.SetActive(true);

		OnCloseAction = OnClose;

		if(GameLogic.Instance.hud != null)
			GameLogic.Instance.hud.HideEndOfGameComponents(true, -1);

		_revivecount = (int)values[0];
		_gold = (int)values[1];
		_state = (GameLogic.eState)values[2];

		if(!User.IsCompletedTutorial(MenuTutorial.eID.revive))
			_gold = 0;

		lbl_time.SetText(string.Empty + MAX_TIME);
		bool isTutorial = _gold == 0;

		// Video
		compVideo.go.SetActive(!isTutorial);
		compVideo.lbl_add_fuel.SetText("+" + GameDatas.REVIVE_FUEL_1);
		compVideo.lbl_add_armor.SetText("+" + GameDatas.REVIVE_ARMOR_1);

		// Gold
		compGold.go.SetActive(!isTutorial);
		compGold.lbl_add_fuel.SetText("+" + GameDatas.REVIVE_FUEL_2);
		compGold.lbl_add_armor.SetText("+" + GameDatas.REVIVE_ARMOR_2);
		compGold.lbl_price.SetText(_gold.ToString());

		// Gold Tut
		compTut.go.SetActive(isTutorial);
		compTut.lbl_add_fuel.SetText("+" + GameDatas.REVIVE_FUEL_2);
		compTut.lbl_add_armor.SetText("+" + GameDatas.REVIVE_ARMOR_2);
		compTut.lbl_price.SetText(_gold.ToString());

		inputEnabled = false;
		// Input stays off while the show animation runs, so a tap can't buy a revive
		// mid-animation.
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		inputEnabled = true;

		// Resets the revive tutorial state and shows its first step.
		if(isTutorial)
		{
			User.RemoveTutorial(MenuTutorial.eID.revive);
			User.ActualTutorialId = MenuTutorial.eID.revive;
			MenuTutorial.ActualTutorialIdx = 0;
			MenuTutorial.Show(MenuTutorial.eID.revive, 0);
		}
	}

	public override IEnumerator PlayShowAnim()
	{
		AnimationClip ac = anim.GetClip("Revive_Show");
		if(ac != null)
		{
			anim.Play(ac.name);
			yield return new WaitForSeconds(ac.length);
		}
	}

	public override IEnumerator PlayHideAnim()
	{
		AnimationClip ac = anim.GetClip("Revive_Hide");
		if(ac != null)
		{
			anim.Play(ac.name);
			yield return new WaitForSeconds(ac.length);
		}
	}

	protected override void Update()
	{
		base.Update();

	  	if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_bgr)
				GUI_2D.Instance.StartCoroutine(OnBgr());
			else if(GUI_2D.Instance.tappedObject == compTut.btn)
				OnContinueGold();
			else if(GUI_2D.Instance.tappedObject == compGold.btn)
				OnContinueGold();
			else if(GUI_2D.Instance.tappedObject == compVideo.btn)
				OnContinueVideo();
		}


		if(inputEnabled
			&& !isVideoPlaying
			&& _actualTime > 0f
		   	&& GUI_2D.Instance.Get<GUI_Store>() == null
		   	&& GUI_2D.Instance.Get<GUI_MenuHighlight>() == null
		   	&& GUI_2D.Instance.Get<GUI_InfoPopup>() == null
		   )
		{
			// Progress fill: with 3 of 6 seconds left, alpha is 0.5. The label rounds, so 5.4
			// shows 5.
			pb_revive.material.SetFloat("_Alpha", 1f - (_actualTime/MAX_TIME));
			int rt = Mathf.RoundToInt(_actualTime);
			lbl_time.SetText(string.Empty + rt);

			if(lastTime != rt)
			{
				lastTime = rt;
				psHighlight.Play(true);
			}

			_actualTime -= Time.deltaTime;
			// Started on every ticking frame but acts only once the time reaches zero; the time
			// then stops ticking because of the check above.
			GUI_2D.Instance.StartCoroutine(CheckAndClose());
		}
	}

	private IEnumerator CheckAndClose()
	{
		if(_actualTime <= 0f)
		{
			GameLogic.Instance.vehicle.vehicleSound.StopMusic();

			pb_revive.material.SetFloat("_Alpha", 1f);
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Revive>());
			GameLogic.Instance.OnEndGame();
		}
	}

	public override void OnReactivate()
	{
		base.OnReactivate();
		// Reactivation after a popup or the store restarts the full six seconds unless the video
		// warning path cleared the flag.
		if(needToRestartTimer)
			_actualTime = MAX_TIME;
		needToRestartTimer = true;

		GameLogic.Instance.hud.gameObject.SetActive(true);
	}

	public void OnContinueGold()
	{
		if(_actualTime > 0f)
		{
			// bez ifa kliknje tutorial dok je store otvoren
			if(User.Params[RewardType.gold] >= _gold)
			{
				User.Params[RewardType.gold] -= _gold;
				User.OnParamChanged();

				MenuTutorial.Complete(MenuTutorial.eID.revive);

				GUI_2D.Instance.StartCoroutine(GameLogic.Instance.Revive(_state, GameDatas.REVIVE_FUEL_2, GameDatas.REVIVE_ARMOR_2));
			}
			else
			{
				GameLogic.Instance.hud.gameObject.SetActive(false);
				// Passes the shortfall, so a price of 10 with 4 gold owned asks for 6. The hud is
				// hidden for the popup and shown again in OnReactivate.
				GUI_2D.Instance.Show<GUI_NotEnoughPopup>(new object[] { RewardType.gold, _gold - User.Params[RewardType.gold], true });
			}
		}
	}

	public void OnContinueVideo()
	{
		// Er, check internet.
		if(_actualTime > 0f && GUI_2D.Instance.CheckInternet(true))
		{
			if(PluginManager.ads.HasCachedRewardedVideo())
			{
				isVideoPlaying = true;

				// The callbacks are stored on CGame so the ad flow can report back; until one
				// runs, isVideoPlaying freezes the countdown.
				CGame.LastVideoAction = OnVideoEnded;
				CGame.LastVideoFailedAction = OnVideoFailed;
				PluginManager.ads.ShowRewardedVideo();

				Dictionary<string, object> eventParams = new Dictionary<string, object>{
					{"Placement", "Revive"},
					{"LevelID", User.LastSelectedLevelId},
					{"Tier", (int)User.LastSelectedTier}};
				PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, eventParams);
			}
			else
			{
				needToRestartTimer = false;
				GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
			}
		}
	}

	// Callback for video ended
	private IEnumerator OnVideoEnded()
	{
		isVideoPlaying = false;
		yield return GUI_2D.Instance.StartCoroutine(GameLogic.Instance.Revive(_state, GameDatas.REVIVE_FUEL_1, GameDatas.REVIVE_ARMOR_1));
	}

	private IEnumerator OnVideoFailed()
	{
		isVideoPlaying = false;
		// Only clears the flag, so the countdown resumes.
		yield return 0;
	}

	public IEnumerator OnClose()
	{
		// A small positive value lets the next Update tick it past zero, so the close goes through
		// CheckAndClose and OnEndGame like a timeout.
		_actualTime = 0.05f;
		yield return 0;
	}

	public IEnumerator OnBgr()
	{
		// Each background tap takes one second off and checks at once whether the time ran out.
		_actualTime -= 1f;
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Close_01);
		yield return GUI_2D.Instance.StartCoroutine(CheckAndClose());
	}
};
