using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Info panel of an explore trip (scavenge). Starting one starts a timer of the trip's length
/// whose outcome is rolled at the start with the trip's chance; once it has run out the loot is
/// collected here. One trip runs at a time. The explore tutorial's first trip is started with the
/// free video start, whose extra chance makes it sure to succeed, and sped up for free.
/// </summary>
public class GUI_Map_InfoPanel_Explore : GUI_Map_InfoPanel_Base
{
	public TextMesh lbl_time;
	public TextMesh lbl_chance;
	public Transform btn_start;
	public Transform btn_start_video_free;

	[Header("Timer")]
	public GameObject go_timer;
	public TextMesh lbl_timer_time;
	public Transform btn_speedup;
	public Transform btn_speedup_free;
	public Transform btn_collect;

	TimerSaveData timerSaveData;

	public override void Refresh()
	{
		base.Refresh();
		GMExplore gm = (GMExplore)gameMode;
		lbl_time.SetText(Util.GetFormattedTime3(gm.GetExploreTime()));
		lbl_chance.SetText(gm.GetChance() + "%");

		TimerSaveData tsd = User.GetTimerSaveData(eTimerType.explore);
		timerSaveData = tsd != null && tsd.id == gm.levelID ? tsd : null;
		btn_start.gameObject.SetActive(tsd == null);
		btn_start_video_free.gameObject.SetActive(tsd == null && User.ActualTutorialId == MenuTutorial.eID.showGameModeExplore);

		bool isRunning = timerSaveData != null && timerSaveData.GetRechargeCountdown() > 0;
		go_timer.SetActive(timerSaveData != null);
		btn_collect.gameObject.SetActive(timerSaveData != null && !isRunning);
		btn_speedup.gameObject.SetActive(isRunning && !timerSaveData.isFree);
		btn_speedup_free.gameObject.SetActive(isRunning && timerSaveData.isFree);
	}

	/// <summary>
	/// The loot is a random draw at the end of the trip, so no reward is listed.
	/// </summary>
	protected override LevelUpReward GetReward()
	{
		return null;
	}

	public void SetFreeTimer()
	{
		User.GetTimerSaveData(eTimerType.explore).isFree = true;
		Refresh();
	}

	protected override void Update()
	{
		if (timerSaveData != null)
		{
			lbl_timer_time.SetText(Util.GetFormattedTime3((int)Mathf.Max(0, (float)timerSaveData.GetRechargeCountdown())));
			// The trip has just ended: the collect button replaces the speed-up.
			if (timerSaveData.GetRechargeCountdown() <= 0 && !btn_collect.gameObject.activeSelf)
				Refresh();
		}

		Transform tapped = GUI_2D.Instance.tappedObject;
		if (tapped == null || !IsDisplayed() || !inputEnabled || MissionSystem.needToHandleLevelUp)
			return;

		if (tapped == btn_start)
		{
			StartExplore(0);
		}
		else if (tapped == btn_start_video_free)
		{
			StartExplore(100 - ((GMExplore)gameMode).GetChance());
		}
		else if (tapped == btn_speedup && timerSaveData != null)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(timerSaveData, true));
		}
		else if (tapped == btn_speedup_free && timerSaveData != null)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
			User.SpeedUpTimer(timerSaveData, (int)timerSaveData.maxTime);
			GUI_2D.Instance.RefreshMap();
			MenuTutorial.Show(MenuTutorial.eID.showGameModeExplore, 3);
		}
		else if (tapped == btn_collect && timerSaveData != null)
		{
			GUI_2D.Instance.StartCoroutine(OnCollect());
		}
	}

	/// <summary>
	/// extraChance (percent) is added to the trip's chance and kept on the timer for the result
	/// popups.
	/// </summary>
	void StartExplore(int extraChance)
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		GMExplore gm = (GMExplore)gameMode;
		float time = gm.GetExploreTime();
		bool isSuccess = UnityEngine.Random.Range(0, 100) < gm.GetChance() + extraChance;
		User.AddTimer(new TimerSaveData(eTimerType.explore, gm.levelID, 0, time, DateTime.Now.AddSeconds(time).Ticks, isSuccess, extraChance), true);
		GUI_2D.Instance.RefreshMap();

		MenuTutorial.Show(MenuTutorial.eID.showGameModeExplore, 2);
		MenuTutorial.Show(MenuTutorial.eID.showGameModeExplore, 5);
	}

	IEnumerator OnCollect()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		TimerSaveData tsd = timerSaveData;
		timerSaveData = null;
		yield return GUI_2D.Instance.StartCoroutine(User.CompleteTimer(tsd));
		GUI_2D.Instance.RefreshMap();
	}
}
