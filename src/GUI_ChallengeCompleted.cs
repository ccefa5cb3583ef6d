/*
 * Popup shown when a challenge is completed, labelled with the challenge's level or with a maxed
 * text. Show fills the label and toggles the more-levels and maxed objects while the popup is
 * still inactive. It then waits for the end of a frame, activates the popup, plays its animation
 * and runs the base show before enabling input. A tap on the share button, or the close action,
 * runs OnContinue, which closes the popup and then refreshes the map and reselects the user's last
 * mission.
 */
using UnityEngine;
using System.Collections;

public class GUI_ChallengeCompleted : GUI_Base 
{
	public	Transform	btn_share;
	public	TextMesh	lbl_level;
	public	GameObject	go_hasmorelevel;
	public	GameObject	go_maxed;
	public	Animation	anim_show;

	private	GMChallenge	_gmChallenge;

	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive(false);
		inputEnabled = false;
		OnCloseAction = OnContinue;

		_gmChallenge = (GMChallenge) values[0];
		
		if(_gmChallenge.IsMaxed())
		{
			lbl_level.SetText(Localization.Localize("CHALLENGE_level_max"), eFont.Font1);
		}
		else
		{
			string[] levels = {Localization.Localize("CHALLENGE_level_1"), Localization.Localize("CHALLENGE_level_2"), Localization.Localize("CHALLENGE_level_3")};
			// ActualLevel indexes a three-entry array, so it must be 0, 1 or 2 whenever the
			// challenge is not maxed.
			lbl_level.SetText(levels[_gmChallenge.ActualLevel], eFont.Font1);
		}
		
		go_hasmorelevel.SetActive(!_gmChallenge.IsMaxed());
		go_maxed.SetActive(_gmChallenge.IsMaxed());
		
		yield return new WaitForEndOfFrame();
		
		gameObject.SetActive(true);
		anim_show.Play();
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		inputEnabled = true;
		while (isShown) yield return 0;
	}

	protected override void Update()
	{
		base.Update();

		if(GUI_2D.Instance.tappedObject != null && inputEnabled && GUI_2D.Instance.tappedObject == btn_share) GUI_2D.Instance.StartCoroutine(OnContinue());
	}
	
	IEnumerator OnContinue()
	{
		// Clearing inputEnabled here means a second tap or close during the closing coroutine does
		// nothing.
		if(inputEnabled)
		{
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_ChallengeCompleted>());
			yield return GUI_2D.Instance.StartCoroutine(OnContinue_());
		}
	}

	IEnumerator OnContinue_()
	{
		// The map refresh and mission reselection happen only when a map screen exists.
		if(GUI_2D.Instance.guiMap != null)
		{
			GUI_2D.Instance.guiMap.Refresh();
			GUI_2D.Instance.guiMap.SetSelectedMission(User.LastSelectedTier, User.LastSelectedLevelId, true);
			GUI_2D.Instance.ShowTopBar(null, false);
			GUI_2D.Instance.HideBackgrounds();
		}
		yield return 0;
	}
}
