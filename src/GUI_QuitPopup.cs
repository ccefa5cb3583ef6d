/*
 * Confirms quitting. OK closes the popup, saves play data to the server and locally, then quits
 * the app. Cancel, or the close action, just closes the popup. Both handlers check and clear
 * inputEnabled, so only the first tap acts.
 */
using UnityEngine;
using System.Collections;

public class GUI_QuitPopup : GUI_Base {

	public Transform btn_ok;
	public Transform btn_cancel;

	public GameObject go_anim;

	private System.Action _onOk;

	public override IEnumerator Show (params object[] values)
	{
		gameObject.SetActive(true);
		// Input starts off here; the handlers act only after inputEnabled is set true again.
		inputEnabled = false;
		// Closing the popup through the generic close path behaves like Cancel.
		OnCloseAction = OnCancel;
		yield return GUI_2D.Instance.StartCoroutine (base.Show ());
	}

	protected override void Update ()
	{
		base.Update ();

		if(GUI_2D.Instance.tappedObject!=null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_ok)
			{
				GUI_2D.Instance.StartCoroutine(OnOk());
			}
			else if(GUI_2D.Instance.tappedObject == btn_cancel)
			{
				GUI_2D.Instance.StartCoroutine(OnCancel());
			}
		}
	}

	public override void PrepareShowAnim()
	{
		GUIAnimation.PrepareAnimation(go_anim);
	}

	
	public override IEnumerator PlayShowAnim ()
	{		
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim));
	}
	
	public override IEnumerator PlayHideAnim ()
	{
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
	}


	private IEnumerator OnOk()
	{	
		if(inputEnabled)
		{       
			inputEnabled = false;

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_QuitPopup>());

            User.SERVER_UpdateUserSaveData();
            // Adds the time since lastPlayTime and then resets it, so the same span is not counted
            // twice. This happens before SaveData, so the new total is stored.
            User.PlayTime += Time.realtimeSinceStartup - CGame.lastPlayTime;
            CGame.lastPlayTime = Time.realtimeSinceStartup;
			User.SaveData();
			// Quit runs only after the popup has finished closing.
			Application.Quit();
		}
	}
	
	private IEnumerator OnCancel()
	{	
		if(inputEnabled)
		{   
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_QuitPopup>());

		}
	}
}
