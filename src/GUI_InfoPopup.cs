/*
 * Modal message popup with a title, a body text and an OK button. Show keeps running until the
 * popup is hidden, so a caller that yields on it waits for the user. Pressing OK closes the popup
 * and then calls the optional callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_InfoPopup : GUI_Base
{
	public Transform 	btn_ok;

	public TextMesh 	lbl_title;
	public TextMesh 	lbl_text;

	public GameObject 	go_anim;
	
	private Action      _onOk;
	
	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		inputEnabled = false;

		_onOk = null;
		// values[0] is the title, shown upper-cased, and values[1] is the body; an Action in
		// values[2] is optional and reset to null each time, so an earlier callback cannot fire
		// again.
		if(values.Length > 2) 
		{
			_onOk = (Action)values[2];
		}	

		lbl_title.SetText(((string)values[0]).ToUpper(), eFont.Font1, true, true);
		lbl_text.SetText((string)values[1], eFont.Font1, true, true);

		yield return GUI_2D.Instance.StartCoroutine(base.Show(new object[]{}));

		while(isShown) 
		{
			yield return 0;
		}
	}

	protected override void Update()
	{
		base.Update();

		if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_ok)
			{
                GUI_2D.Instance.StartCoroutine(OnOk());
			}
		}
	}

	
	
	public override void PrepareShowAnim()
	{
		GUIAnimation.PrepareAnimation(go_anim);
	}

	public override IEnumerator PlayShowAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim));
	}
	
	public override IEnumerator PlayHideAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
	}
	
	private IEnumerator OnOk()
	{
		if(inputEnabled)
		{
			inputEnabled = false;

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_InfoPopup>());

			// The callback runs only after the close coroutine has finished.
			if(_onOk != null)
			{
			    _onOk();
			}
		}
	}
}
