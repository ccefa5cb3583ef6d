using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Info panel of one level. The map keeps one per mode and shows it beside the level nodes; there
/// its start button loads the Mission scene for the level. GUI_StartGame makes its own copy in the
/// Mission scene, where the same button is the start screen's start button (SetStartGame).
/// </summary>
public class GUI_Map_InfoPanel_Base : GUI_Base
{
	/// <summary>
	/// One reward icon, shown when the level's reward holds its type.
	/// </summary>
	[Serializable]
	public class CompReward
	{
		public GameObject go;
		public RewardType type;
		public TextMesh lbl_count;
	}

	/// <summary>
	/// Rows for the level's requirements that the player's vehicle or weapon does not meet yet:
	/// the missing amount and a button to where it can be had. reqs is static because the upgrade
	/// components of the map and the start screen read it to mark the recommended upgrades.
	/// </summary>
	[Serializable]
	public class CompRecommendations
	{
		public static List<MissionRequirement> reqs = new List<MissionRequirement>();

		public GameObject go;
		public List<TextMesh> lbl_needs;
		public List<Transform> btn_needs;
		List<MissionRequirement> shown = new List<MissionRequirement>();

		public void Set(GameMode gm)
		{
			reqs = gm.requirements != null ? gm.requirements : new List<MissionRequirement>();
			shown.Clear();
			foreach (MissionRequirement r in reqs)
			{
				r.Reset();
				if (r.Set(gm))
					shown.Add(r);
			}

			go.SetActive(shown.Count > 0);
			for (int i = 0; i < btn_needs.Count; i++)
			{
				btn_needs[i].gameObject.SetActive(i < shown.Count);
				if (i < shown.Count)
					lbl_needs[i].SetText(shown[i].txt_need);
			}
		}

		public void OnTapped(Transform tapped)
		{
			for (int i = 0; i < btn_needs.Count && i < shown.Count; i++)
			{
				if (tapped == btn_needs[i])
				{
					SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
					shown[i].OnBtn();
				}
			}
		}
	}

	public Transform btnStart;
	public TextMesh lbl_name;
	public List<CompReward> rewards;
	public CompRecommendations recommendations;

	protected GameMode gameMode;
	/// <summary>
	/// Set on the start screen's copy, whose start button the start screen handles itself.
	/// </summary>
	protected bool isStartGame = false;
	bool isDisplayed = false;

	public GameMode GameMode
	{
		get { return gameMode; }
	}

	protected virtual void Awake()
	{
		// A panel is part of the map or of the start screen, never a popup of its own.
		isPopup = false;
		NeedPopupBG = false;
	}

	/// <summary>
	/// No holder: the panel stays inside the screen it was placed in.
	/// </summary>
	protected override void Start()
	{
	}

	/// <summary>
	/// The panel's own taps; the back key is left to the screen around it.
	/// </summary>
	protected override void Update()
	{
		if (GUI_2D.Instance.tappedObject == null || !isDisplayed || !inputEnabled || MissionSystem.needToHandleLevelUp)
			return;

		if (GUI_2D.Instance.tappedObject == btnStart && !isStartGame)
		{
			GUI_2D.Instance.StartCoroutine(OnStart());
		}
		else
		{
			recommendations.OnTapped(GUI_2D.Instance.tappedObject);
		}
	}

	public void Refresh(GameMode gm)
	{
		gameMode = gm;
		Refresh();
	}

	public virtual void Refresh()
	{
		lbl_name.SetText(gameMode.Name);

		LevelUpReward reward = GetReward();
		foreach (CompReward comp in rewards)
		{
			int count = 0;
			comp.go.SetActive(reward != null && reward.TryGetValue(comp.type, out count) && count > 0);
			if (comp.lbl_count != null)
				comp.lbl_count.SetText(Util.FormatCash(count));
		}

		recommendations.Set(gameMode);
	}

	protected virtual LevelUpReward GetReward()
	{
		return gameMode.GetReward();
	}

	public virtual void RefreshRanking()
	{
	}

	public bool IsDisplayed()
	{
		return isDisplayed;
	}

	/// <summary>
	/// Slides the panel in from the right, or out. It counts as displayed from the start of the
	/// slide in to the start of the slide out.
	/// </summary>
	public IEnumerator DisplayOn(bool on)
	{
		if (on == isDisplayed)
			yield break;

		isDisplayed = on;
		if (on)
		{
			gameObject.SetActive(true);
			yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_RIGHT(gameObject));
		}
		else
		{
			// The slide out ends off screen, so the resting place is put back for the next slide in.
			Vector3 pos = transform.position;
			yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_RIGHT(gameObject));
			transform.position = pos;
			if (!isDisplayed)
				gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Makes this the start screen's panel: the start screen takes over the start button, and
	/// missionsParent is where it shows the level's missions.
	/// </summary>
	public virtual void SetStartGame(Transform missionsParent)
	{
		isStartGame = true;
	}

	/// <summary>
	/// Loads the Mission scene for this level. CGame.Awake there makes it the selected level and
	/// opens its start screen.
	/// </summary>
	protected virtual IEnumerator OnStart()
	{
		inputEnabled = false;
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		CGame.ActualTier = gameMode.tier;
		CGame.ActualLevelId = gameMode.levelID;
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
		CGame.SetLevel(eLevel.Mission);
	}
}
