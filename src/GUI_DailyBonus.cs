/*
 * Daily bonus popup that shows the current day, fills slots with bonus item cards and grants the
 * day's reward when claimed. Show sets the close action to the claim routine, so closing also
 * claims. It labels the day, builds the cards and runs the base show. OnClaimed reads the current
 * day's bonus before advancing the day, marks it claimed, adds its reward to the user and
 * refreshes the top bar badges. It then closes the popup and shows the reward screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_DailyBonus : GUI_Base
{
	public Transform	btn_claim;

	public GameObject	go_anim;
	public TextMesh		lbl_day;

	public GUI_Profile_DailyBonus_Item pDailyBonusItem;
	public Transform[] slots;


	public override System.Collections.IEnumerator Show( params object[] values )
	{
		gameObject.SetActive(true);
		OnCloseAction = OnClaimed;

		//Guardo temporalmente el estado original de las variables
        int day = DailyBonus.GetActualDay() + 1;               
        bool claimed = DailyBonus.isActualBonusClaimed;

		// The actual day index is zero-based, so a day index of 0 is shown as day 1.
		lbl_day.SetText(string.Format(Localization.Localize("DAILYREWARD_day"), day), eFont.Font1);

		InitCards();
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
	}

	protected override void Update()
	{
		base.Update();
		
		if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_claim) GUI_2D.Instance.StartCoroutine(OnClaimed());
		}
	}

	void InitCards()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			// One card is instantiated per slot and given that slot's index, sitting just in front
			// of the slot at local z of -1.
			GUI_Profile_DailyBonus_Item itm = (GUI_Profile_DailyBonus_Item)GameObject.Instantiate(pDailyBonusItem);
			itm.transform.parent = slots[i];
			itm.transform.localPosition = new Vector3(0,0,-1f);
			itm.Init(i);
		}
	}

	IEnumerator OnClaimed()
	{
		// The bonus is read before ChangeActualDailyBonus runs, so the reward granted belongs to
		// the day that was shown.
		DailyBonus _dailyBonus = DailyBonus.GetDailyBonus(DailyBonus.GetActualDay());
		DailyBonus.ChangeActualDailyBonus();
		DailyBonus.isActualBonusClaimed = true;
		Dictionary<RewardType, int> reward = _dailyBonus.GetReward();
		User.AddReward(reward, true);
		if(GUI_2D.Instance.guiTopBar != null) GUI_2D.Instance.guiTopBar.RefreshBadges();
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_DailyBonus>());
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(reward, false));
	}
	
	//-----------------------------------------------------------------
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
}
