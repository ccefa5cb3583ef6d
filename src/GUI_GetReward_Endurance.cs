/*
 * Shows a finished endurance run's rank, level and league, plus one reward item. It awards
 * metascore points for the top three. Every reward group is turned off before the switch, so only
 * the group for this type appears. OK closes the popup and then brings back the top bar.
 */
using UnityEngine;
using System.Collections;

public class GUI_GetReward_Endurance : GUI_Base 
{	
	public Transform btn_ok;
	public Animation animShow;
	public GameObject go_cash;
	public GameObject go_cash_particle;
	public GameObject go_gold;
	public GameObject go_gold_particle;
	public GameObject go_ammo;
	public GameObject go_ammo_particle;
	public GameObject go_general;

	public GameObject go_ammo_rifle;
	public GameObject go_ammo_shotgun;
	public GameObject go_ammo_machinegun;
	public GameObject go_ammo_rocket;

	public TextMesh lbl_rank_title;
	public TextMesh lbl_rank;
	public TextMesh lbl_value;
	public TextMesh lbl_level_name;
	public TextMesh lbl_league_name;

	EnduranceReward reward;

	RewardType type;
	int count;

	public override IEnumerator Show(params object[] values)
	{
		this.gameObject.SetActive(true);
		inputEnabled = false;
		OnCloseAction = OnOk;

		// Expected order: the reward record, the reward type, then the count.
		reward = (EnduranceReward)values[0];
		type = (RewardType)values[1];
		count = (int)values[2];

		// PositionIdx is zero-based, so index 0 displays "#1".
		lbl_rank.SetText("#"+(reward.PositionIdx+1),eFont.Font1, true, true);
		// Without a level, the label keeps whatever text it had before.
		if(reward.gmEndurance != null) lbl_level_name.SetText("" + reward.gmEndurance.Name,eFont.Font1, true, true);

		lbl_league_name.SetText(EnduranceManager.GetLeagueName((eLeagueID)reward.LeagueID),eFont.Font1, true, true);

		// Only the top three earn metascore points. The index is added to Endurance_pos_1, so the
		// Top1, Top2 and Top3 values must stay consecutive. Points are added each time the popup
		// is shown.
		if(reward.PositionIdx < 3)
			Metascore.Instance.AddPoints(eMetascore.Endurance_pos_1 + reward.PositionIdx, reward.LeagueID);


		// Clears the groups a previous showing may have left on.
		go_cash.SetActive(false);go_cash_particle.SetActive(false);
		go_gold.SetActive(false);go_gold_particle.SetActive(false);
		go_ammo.SetActive(false);go_ammo_particle.SetActive(false);
		go_ammo_rifle.SetActive(false);go_ammo_shotgun.SetActive(false);
		go_ammo_machinegun.SetActive(false);go_ammo_rocket.SetActive(false);
		go_general.SetActive(false);

		switch(type)
		{
		case RewardType.coin:			
			go_cash.SetActive(true);
			go_cash_particle.SetActive(true);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			break;
		case RewardType.gold:
			go_gold.SetActive(true);
			go_gold_particle.SetActive(true);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			break;			
		case RewardType.ammo_rifle:
			// Every ammo type shares the general ammo group and particle, and adds its own weapon
			// icon.
			go_ammo.SetActive(true);
			go_ammo_rifle.SetActive(true);
			go_ammo_particle.SetActive(true);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			break;
		case RewardType.ammo_shotgun:
			go_ammo.SetActive(true);
			go_ammo_shotgun.SetActive(true);
			go_ammo_particle.SetActive(true);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			break;
		case RewardType.ammo_minigun:
			go_ammo.SetActive(true);
			go_ammo_machinegun.SetActive(true);
			go_ammo_particle.SetActive(true);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			break;
		case RewardType.ammo_rocket:
			go_ammo.SetActive(true);
			go_ammo_rocket.SetActive(true);
			go_ammo_particle.SetActive(true);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			break;
		default:
			// Unknown types show the general graphic with an empty label.
			go_general.SetActive(true);
			lbl_value.SetText(string.Empty,eFont.Font1, true, true);
			break;
		}
		yield return GUI_2D.Instance.StartCoroutine(base.Show());	
		
		while(isShown)
		{
			yield return 0;
		}
	}

	protected override void Update ()
	{
		base.Update ();
		if(GUI_2D.Instance.tappedObject != null)
		{
			if(inputEnabled)
			{
				if(GUI_2D.Instance.tappedObject == btn_ok)
				{
					GUI_2D.Instance.StartCoroutine(OnOk());
				}
			}
		}
	}

	public override IEnumerator PlayShowAnim()
	{
		float revealLength = animShow.GetClip("GUI_Get_Reward_2D_Reveal").length;
		animShow.Play("GUI_Get_Reward_2D_Reveal");
		// The show step ends when the reveal clip does.
		yield return new WaitForSeconds(revealLength);
	}	

	private IEnumerator OnOk()
	{	
		if(inputEnabled)
		{
			// Cleared first, so repeated taps do not start a second close.
			inputEnabled = false;

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_GetReward_Endurance>());
			// The top bar returns only after the close has finished.
			GUI_2D.Instance.ShowTopBar(null, false);
		}
	}
}
