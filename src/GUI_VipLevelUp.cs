/*
 * Popup announcing a newly reached VIP level. Show reads the level from values[0] and lists that
 * level's benefits when VIPSystem has info for it. Tapping OK closes the popup through OnOk.
 */
using UnityEngine;
using System.Collections;

public class GUI_VIPLevelUp : GUI_Base {
	
	#region Properties
	public GameObject go_anim;
	public Transform btn_ok;
	public TextMesh lbl_newLevel;
	public TextMesh lbl_benefits;
	private int newLevel;
	#endregion


	public override IEnumerator Show(params object[] values) {
		gameObject.SetActive(true);
		inputEnabled = false;
		OnCloseAction = OnOk;
		// values[0] must be a boxed int, or this cast throws.
		newLevel=(int)values[0];
		lbl_newLevel.SetText(string.Format("VIP LEVEL {0} REACHED!",Util.Colorize(newLevel,6)));

		VIPSystem.VIPLevel level= VIPSystem.GetVIPLevelInfo(newLevel);
		if(level!=null) {
			lbl_benefits.SetText(level.ToString());
		}


		yield return GUI_2D.Instance.StartCoroutine(base.Show());
	}
	
	protected override void Update ()
	{
		base.Update();
		if(GUI_2D.Instance.tappedObject!=null && inputEnabled) {
			//close popup
			if(GUI_2D.Instance.tappedObject==btn_ok) {
				GUI_2D.Instance.StartCoroutine(OnOk());
			}
		}
	}
	
	public override void PrepareShowAnim ()
	{}
	
	public override IEnumerator PlayShowAnim ()
	{
		// Starts the clip and returns at once, without waiting for it to finish.
		GetComponent<Animation>().Play("GUI_VipLevelUP");
		yield break;
	}
	
	public override IEnumerator PlayHideAnim ()
	{
		//close animation
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
		
	}
	
	private IEnumerator OnOk() {
		// inputEnabled is cleared before closing, so repeated taps or the close action cannot
		// start a second close.
		if(inputEnabled) {
			inputEnabled=false;
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_VIPLevelUp>());
		}
		yield break;
	}
}
