/*
 * Popup announcing that an endurance level has moved the player into a new league. Show takes a
 * level ID and a league ID and shows the level name, the league name on a child label and a
 * description. It plays the clip numbered by the league, runs the base show, then starts the
 * league's selected particle effect. OnOk, reached by the OK button or the close action, closes
 * the popup and shows the top bar.
 */
using UnityEngine;
using System.Collections;

public class GUI_Endurance_LevelUp : GUI_Base
{
	public	GameObject	go_anim;

	public	Transform	btn_ok;
	public	TextMesh	txt_name;

	public	GameObject	go_league;
	public	TextMesh	lbl_desc;

	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive(true);
		inputEnabled = false;
		OnCloseAction = OnOk;

		int levelID = (int) values[0];
		eLeagueID newLeague = (eLeagueID) values[1];

		txt_name.SetText(MissionSystem.GetLevel(eTier.gm_endurance, levelID).Name, eFont.Font1);

		// Requires a child named lbl_league_name under go_league that carries a TextMesh.
		go_league.transform.FindChild("lbl_league_name").GetComponent<TextMesh>().SetText(EnduranceManager.GetLeagueName(newLeague), eFont.Font1);
		lbl_desc.SetText(Localization.Localize("ENDURANCELEVELUP_desc"), eFont.Font1);
		
		// The clip name is built from the league value minus one, so a league value of 1 plays
		// "GUI_Endurance_LevelUp_00".
		GetComponent<Animation>().Play("GUI_Endurance_LevelUp_0"+((int)(newLeague-1)));

		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		// The particle effect starts only after the base show has finished.
		go_league.transform.FindChild("FX_selected").GetComponent<ParticleSystem>().Play(true);
		while (isShown) yield return 0;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(GUI_2D.Instance.tappedObject != null && inputEnabled && GUI_2D.Instance.tappedObject == btn_ok) GUI_2D.Instance.StartCoroutine(OnOk());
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


	IEnumerator OnOk()
	{
		if(inputEnabled)
		{	
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Endurance_LevelUp>());
			GUI_2D.Instance.ShowTopBar(null, false);
		}
	}
}
