using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Info panel of an endurance run: its task, the player's best score, league and the ranking of
/// the player's league group, loaded from the server.
/// </summary>
public class GUI_Map_InfoPanel_Endurance : GUI_Map_InfoPanel_Base
{
	/// <summary>
	/// One row of a ranking; the results screens use it too.
	/// </summary>
	[Serializable]
	public class RankingSlot
	{
		public GameObject go;
		public TextMesh lbl_rank;
		public TextMesh lbl_name;
		public TextMesh lbl_score;
		public GameObject go_me;

		/// <summary>
		/// A null rank leaves the row empty.
		/// </summary>
		public void Set(RankData rd)
		{
			lbl_rank.SetText(rd != null ? "#" + rd.rank : string.Empty);
			lbl_name.SetText(rd != null ? rd.name : string.Empty);
			lbl_score.SetText(rd != null ? rd.GetScoreString() : string.Empty);
			go_me.SetActive(rd != null && rd.isMe);
		}
	}

	public TextMesh lbl_task;
	public TextMesh lbl_best_score;
	public TextMesh lbl_league_name;
	public List<RankingSlot> rankingSlots;

	public override void Refresh()
	{
		base.Refresh();
		GMEndurance gm = (GMEndurance)gameMode;
		lbl_task.SetText(gm.Task_Text);
		lbl_best_score.SetText(Util.FormatCash((int)gm.BestScore));
		// At most one request per level every 30 minutes; when it answers, the map refreshes the
		// ranking.
		EnduranceManager.Instance.LoadGroup(gm.levelID);
		RefreshRanking();
	}

	public override void RefreshRanking()
	{
		if (gameMode == null)
			return;

		List<RankData> ranks = EnduranceManager.Instance.GetRanks(gameMode.levelID);
		for (int i = 0; i < rankingSlots.Count; i++)
		{
			rankingSlots[i].Set(ranks != null && i < ranks.Count ? ranks[i] : null);
		}
		lbl_league_name.SetText(EnduranceManager.GetLeagueName(EnduranceManager.Instance.GetLeagueID(gameMode.levelID)));
	}
}
