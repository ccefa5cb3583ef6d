/*
 * Credits screen with two panels that slide in from the left and the right, and a back action that
 * closes it. Show sets the two title labels and defers to the base Show. OnBack is registered as
 * the close action and clears inputEnabled first, so it runs only once per opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_Credits : GUI_Base
{
	public GameObject 	go_anim_left_comp;
	public GameObject 	go_anim_right_comp;

	
	public TextMesh lbl_gardemex_title;
	public TextMesh lbl_special_thanks_title;
	
	
	
	
	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		OnCloseAction = OnBack;

		InitLabels();
		
		yield return GUI_2D.Instance.StartCoroutine(base.Show(new object[]{}));
	}

	public override void PrepareShowAnim()
	{
		GUIAnimation.PrepareAnimation(go_anim_left_comp);
		GUIAnimation.PrepareAnimation(go_anim_right_comp);
	}

	public override IEnumerator PlayShowAnim()
	{
		// The left animation runs alongside without being awaited, so this coroutine finishes when
		// the right animation finishes.
		GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_LEFT(go_anim_left_comp));	
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_RIGHT(go_anim_right_comp));	
	}
	
	public override IEnumerator PlayHideAnim()
	{
		GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_LEFT(go_anim_left_comp));	
		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_RIGHT(go_anim_right_comp));	
	}

	private void InitLabels()
	{
		lbl_gardemex_title.SetText("GARDEMEX GAMES", eFont.Font1, true, true);
		lbl_special_thanks_title.SetText("SPECIAL THANKS", eFont.Font1, true, true);
	}
	
	public IEnumerator OnBack()
	{
		if(inputEnabled)
		{
			inputEnabled = false;
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Credits>());
		}
	}
}
