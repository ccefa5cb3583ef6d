/*
 * Popup reporting a failed explore run, with the location's name, icon, explore time and success
 * chance. Show reads the explore mode and an extra chance, fills the labels and runs the base show
 * with input off. OK taps and the close action both run OnClose, which closes the popup once.
 */
using UnityEngine;
using System.Collections;

public class GUI_ExploreFailed : GUI_Base
{
	public	GameObject	go_anim;

	public	Transform	btn_ok;

	public	TextMesh	lbl_location;
	public	TextMesh	lbl_time;
	public	TextMesh	lbl_chance;
	public MeshRenderer buildingIcon;

	private GMExplore gmExplore;

	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive(true);
		OnCloseAction = OnClose;

		gmExplore = (GMExplore)values[0];
		int extraChance = (int)values[1];

		buildingIcon.material.mainTextureOffset = gmExplore.TextureOffset;
		// The scale shows a quarter of the texture's width and a third of its height, and the
		// offset from the explore mode picks which cell of that grid appears.
		buildingIcon.material.mainTextureScale = new Vector2(0.25f, 0.333f);

		lbl_location.SetText(gmExplore.Name, eFont.Font1);
		lbl_time.SetText(Util.GetFormattedTime3(gmExplore.GetExploreTime()), eFont.Font1);
		// The two chance values are added before "%" is appended, so a chance of 40 with an extra
		// 10 shows "50%".
		lbl_chance.SetText(gmExplore.GetChance() + extraChance + "%", eFont.Font1);
		inputEnabled = false;
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		while (isShown) yield return 0;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(GUI_2D.Instance.tappedObject != null && inputEnabled && GUI_2D.Instance.tappedObject == btn_ok) GUI_2D.Instance.StartCoroutine(OnCloseAction());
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
	
	IEnumerator OnClose()
	{
		if(inputEnabled)
		{
			// Clearing inputEnabled first makes repeated taps during closing do nothing.
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_ExploreFailed>());
		}
	}
}
