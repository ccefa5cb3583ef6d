/*
 * Runs the avatar picker screen. Show fills the name label and avatar preview, then waits while
 * the screen stays shown. Update maps each frame's tapped button to a coroutine started on GUI_2D.
 * Left and right step User.SelectedAvatar through AvatarDatas and refresh both this preview and
 * the top bar. Select marks the avatar as set, saves and closes, and change name opens the
 * on-screen keyboard and stores the edited name.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GUI_AvatarSelection : GUI_Base {
	public GameObject		go_anim;

	public Transform		btn_left;
	public Transform		btn_right;
	public Transform		btn_select;
	public Transform		btn_change_name;

	public TextMesh			lbl_name;

	public GUI_Avatar		p_avatar_pic;
	public Transform		avatar_pic_parent;
	public TextMesh			lbl_avatar_description;

	GUI_Avatar				avatar_pic;

	TouchScreenKeyboard		tskb;

	public override IEnumerator Show (params object[] values) {
		gameObject.SetActive(true);
		// Registers OnSelect as the close action, so a close routed through it also marks the
		// avatar as set, saves and logs the selection event.
		OnCloseAction		= OnSelect;
		
		lbl_name.SetText(User.Name.ToUpper(), eFont.Font1);
		
		RefreshAvatar();
		
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		// Keeps the coroutine alive until the screen is hidden, so a caller that yields on Show
		// resumes only after the screen closes.
		while(isShown)
			yield return 0;
	}

	/// <summary>
	/// Creates the preview once, lazily, under avatar_pic_parent at 1.5x scale; every later call
	/// reuses that instance and re-inits it and the description label from User.SelectedAvatar.
	/// </summary>
	void RefreshAvatar () {
		if(avatar_pic == null) {
			avatar_pic								= Instantiate(p_avatar_pic) as GUI_Avatar;
			avatar_pic.transform.parent				= avatar_pic_parent;
			avatar_pic.transform.localPosition		= Vector3.zero;
			avatar_pic.transform.localScale			= new Vector3(1.5f,1.5f,1.0f);
		}
		
		avatar_pic.Init(User.SelectedAvatar);
		
		AvatarDatas ad			= AvatarDatas.GetAvatar(User.SelectedAvatar) as AvatarDatas;
		lbl_avatar_description.SetText(ad.Description, eFont.Font1);
	}

	protected override void Update () {
		base.Update();

		// The buttons are checked as an else-if chain, so at most one handler starts per frame and
		// a tap on any other object is ignored here.
		if(GUI_2D.Instance.tappedObject != null) {
			if(GUI_2D.Instance.tappedObject == btn_select) {
				GUI_2D.Instance.StartCoroutine(OnSelect());
			} else if(GUI_2D.Instance.tappedObject == btn_left) {
				GUI_2D.Instance.StartCoroutine(OnLeft());
			} else if(GUI_2D.Instance.tappedObject == btn_right) {
				GUI_2D.Instance.StartCoroutine(OnRight());
			} else if(GUI_2D.Instance.tappedObject == btn_change_name) {
				GUI_2D.Instance.StartCoroutine(OnChangeName());
			}
		}
	}

	public override void PrepareShowAnim () {
		GUIAnimation.PrepareAnimation(go_anim);
	}
	
	public override IEnumerator PlayShowAnim () {
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim));
	}

	public override IEnumerator PlayHideAnim () {
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
	}

	IEnumerator OnSelect () {
		User.IsAvatarSet		= true;
		User.SaveData();

		// The tracking event is sent after Close is requested, carrying the avatar ID current at
		// the moment of selection.
		GUI_2D.Instance.Close<GUI_AvatarSelection>();
		
		#region ----------- TRACKING AvatarSelected
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Placement", "StartScreen");
		data.Add("AvatarID", User.SelectedAvatar);
		PluginManager.analytics.TrackEvent(eEvent.SelectAvatar, data);
		#endregion
		
		yield return 0;
	}
	
	public IEnumerator OnLeft () {		
		// Only the ID of the previous entry is kept; in this class SaveData is called only from
		// OnSelect and OnChangeName, not when stepping.
		User.SelectedAvatar		= AvatarDatas.GetPrevAvatar(User.SelectedAvatar).ID;
	
		RefreshAvatar();
		// The top bar may not exist, so its avatar is refreshed only when it is present.
		if(GUI_2D.Instance.guiTopBar != null)
			GUI_2D.Instance.guiTopBar.RefreshAvatar();
		
		yield return 0;
	}
	
	public IEnumerator OnRight () {
		User.SelectedAvatar		= AvatarDatas.GetNextAvatar(User.SelectedAvatar).ID;
		
		RefreshAvatar();
		if(GUI_2D.Instance.guiTopBar != null)
			GUI_2D.Instance.guiTopBar.RefreshAvatar();

		yield return 0;
	}

	IEnumerator OnChangeName () {
		// Polls the keyboard once per frame until it closes. On cancel nothing changes, while a
		// confirmed name is saved locally, sent to the server and shown upper-cased on the label.
		tskb			= TouchScreenKeyboard.Open(User.Name, TouchScreenKeyboardType.ASCIICapable);
		while(tskb.active)
			yield return 0;

		if(!tskb.wasCanceled) {
			User.Name					= tskb.text;
			User.SaveData();
			User.SERVER_UpdateUserName(User.Name);

			lbl_name.SetText(User.Name.ToUpper(), eFont.Font1);

			#region ----------- TRACKING UniqueName
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Placement", "StartScreen");
			PluginManager.analytics.TrackEvent(eEvent.UniqueName, data);
			#endregion
		}
	}

}
