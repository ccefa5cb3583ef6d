/*
 * Shows the endurance results screen. Show fills the distance, name, cash and VIP cash labels from
 * the Result passed as its first argument, loads the rank group for the played level and starts
 * RefreshRanking. RefreshRanking fills the ranking slots and animates the player's slot from its
 * pre-match index to its new one. Update counts down to the end of the server day and routes taps
 * on the back and restart buttons. The static myRankIdxBeforeMatch carries the player's old slot
 * index into this screen; -1 makes RefreshRanking treat the player as the last listed rank.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUI_Results_Endurance : GUI_Base
{
	/// <summary>
	/// Player's slot index before the match; RefreshRanking reads it and, when it is -1, replaces
	/// it with the last rank index.
	/// </summary>
	public static int myRankIdxBeforeMatch = 0;

	[Space(10)]
	public Transform btn_restart;
	public Transform btn_back;
	public TextMesh lbl_score;
   	public TextMesh lbl_cash;
   	public TextMesh lbl_name;
	public Renderer avatar;

	[Header("VIP Cash")]
    public GameObject go_vipCash;
    public TextMesh lbl_vipCash;

	[Header("General")]
	public TextMesh lbl_time;
	public TextMesh lbl_league_name;

	[Space(10)]
	public List<GUI_Map_InfoPanel_Endurance.RankingSlot> rankingSlots;

	[Space(10)]
	public GameObject[] medals;

	GMEndurance gm;
	Result _results;

	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		{
			_results = (Result)values[0];
			gm = (GMEndurance)_results.GameMode;
		}
		GUI_2D.Instance.ShowTopBar(transform, false);
		// Starts the top bar at the balance minus this match's reward; the same reward amount is
		// handed to the currency animation after the show animation finishes.
		GUI_2D.Instance.SetTopBarCoins(User.Params[RewardType.coin] - _results.CashRewardWithDoubleCoins);
		lbl_score.SetText( string.Format("{0} km", Util.FormatDistance((int)(_results.Distance))) );
		lbl_name.SetText(gm.Name);
		lbl_cash.SetText(Util.FormatCash(_results.CashReward));
		lbl_vipCash.SetText(Util.FormatCash(_results.CashRewardVIP));

		avatar.material.mainTexture = Resources.Load<Texture2D>("avatar" + User.SelectedAvatar.ToString() + "_basic");

		// Loads the level's rank group before RefreshRanking reads it through GetRanks.
		EnduranceManager.Instance.LoadGroup(gm.levelID);

		StartCoroutine(RefreshRanking());

		yield return GUI_2D.Instance.StartCoroutine(base.Show(values));

		StartCoroutine(GUI_2D.Instance.AnimateTopBarCurrencyIE(new Dictionary<RewardType, int> {
			{ RewardType.coin, _results.CashRewardWithDoubleCoins }
		}));

		GUI_2D.Instance.guiNotification.ShowNotifications();
	}

	public IEnumerator RefreshRanking()
	{
		List<RankData> rankDatas = EnduranceManager.Instance.GetRanks(gm.levelID);
		int myRankIdx = 0;

		List<Vector3> rankingSlotPos = new List<Vector3>();
		for (int i = 0; i < rankingSlots.Count; i++)
		{
			rankingSlotPos.Add(rankingSlots[i].go.transform.position);

			if (rankDatas != null && i < rankDatas.Count)
			{
				// myRankIdx stays 0 unless the player's entry is among the listed slots; rank is
				// 1-based, so rank 3 gives index 2.
				if (rankDatas[i].isMe)
					myRankIdx = rankDatas[i].rank - 1;
				rankingSlots[i].Set(rankDatas[i]);
			}
			else
			{
				rankingSlots[i].Set(null);
			}
		}

		if (myRankIdxBeforeMatch == -1 && rankDatas != null && rankDatas.Count > 0) {
			myRankIdxBeforeMatch = rankDatas.Count-1;
		}


		eLeagueID leagueID = EnduranceManager.Instance.GetLeagueID(gm.levelID);
		lbl_league_name.SetText(EnduranceManager.GetLeagueName(leagueID));

		// medals[i] is shown only when i + 1 equals the league's enum value, so medals[0] belongs
		// to value 1.
		for (int i = 0; i < medals.Length; i++)
			medals[i].SetActive(i + 1 == (int)leagueID);
		
		if (myRankIdxBeforeMatch >= 0 && myRankIdxBeforeMatch != myRankIdx)
		{
			myRankIdxBeforeMatch = Mathf.Max(0, myRankIdxBeforeMatch);

			int dir = (int)Mathf.Sign(myRankIdx - myRankIdxBeforeMatch);
			// Example: old index 4, new index 1, dir -1. Slots 4, 3 and 2 are placed at positions
			// 3, 2 and 1, where the entries they now hold stood before, and the player's slot 1 is
			// placed at old position 4. All of them are then animated back to their own positions.
			// Index 0 is never pre-placed.
			for (int i = myRankIdxBeforeMatch; i != myRankIdx; i += dir)
			{
				if (i <= 0) continue;
				if (rankingSlots.Count <= i) continue;
				if (rankingSlotPos.Count <= i + dir) continue;
				if (i + dir < 0) continue;

				rankingSlots[i].go.transform.position = rankingSlotPos[i + dir];
			}
			rankingSlots[myRankIdx].go.transform.position = rankingSlotPos[myRankIdxBeforeMatch];


			rankingSlots[myRankIdx].go.GetComponent<Animation>().Play("RankingSlot_GoFront");

			yield return new WaitForSeconds(0.2f);
			StartCoroutine(GUIAnimation.PlayAnim(rankingSlots[myRankIdx].go, rankingSlots[myRankIdx].go.transform.position, rankingSlotPos[myRankIdx], 5f));
			for (int i = myRankIdxBeforeMatch; i != myRankIdx; i += dir)
			{
				StartCoroutine(GUIAnimation.PlayAnim(rankingSlots[i].go, rankingSlots[i].go.transform.position, rankingSlotPos[i], 5f));
				yield return new WaitForSeconds(0.05f);
			}

			yield return new WaitForSeconds(1f);

			rankingSlots[myRankIdx].go.GetComponent<Animation>().Play("RankingSlot_GoBack");
		}
	}

	protected override void Update()
	{
		base.Update();

		DateTime dt = ServerCommunication.Instance.GetServerTime();
		if (dt == DateTime.MinValue)
		{
			lbl_time.SetText(string.Empty);
		}
		else
		{
			// Shows the time left until the end of the server day, so 22:15:30 shows 01:44:29;
			// MinValue means there is no server time yet and blanks the label.
			lbl_time.text = (23-dt.Hour).ToString("00") + ":" + (59-dt.Minute).ToString("00") + ":" +	(59-dt.Second).ToString("00");
		}

	  	if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_back)
				GUI_2D.Instance.StartCoroutine( OnBackToMenu() );
		 	else if(GUI_2D.Instance.tappedObject == btn_restart)
				GUI_2D.Instance.StartCoroutine( OnRestart() );
		}
	}

	public IEnumerator OnBackToMenu()
	{
		if(inputEnabled)
		{
			GUI_2D.Instance.guiNotification.CloseNotification();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Results_Endurance>());
			CGame.Instance.DestroyGamelogic();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
			CGame.SetLevel(eLevel.Garage);
		}
	}

	public IEnumerator OnRestart()
	{
		if(inputEnabled) {
			GUI_2D.Instance.guiNotification.CloseNotification();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Results_Endurance>());
			// Only closes this panel before handing over to RestartGame, whereas OnBackToMenu also
			// tears down game logic and shows the loading screen.
			CGame.Instance.StartCoroutine( CGame.Instance.RestartGame() );
		}
	}
};
