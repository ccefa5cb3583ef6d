/*
 * Popup shown when an explore run succeeds, listing the location details and one card per reward.
 * Show fills the labels the same way as the failed popup and adds one point to the scavenge
 * metascore. It starts the base show without waiting for it, then lays out the reward cards in a
 * centered row. Reward types that the mystery box data lists as showcases get a highlighted
 * background. OnClose closes the popup and then triggers the explore game-mode tutorial step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_ExploreFinished : GUI_Base
{
	public	GameObject	go_anim;

	public	Transform	btn_ok;

	public	TextMesh	lbl_location;
	public	TextMesh	lbl_time;
	public	TextMesh	lbl_chance;
	public	Transform	cardParent;
	public	MeshRenderer	buildingIcon;

	private GMExplore gmExplore;

	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive(true);
		OnCloseAction = OnClose;

		gmExplore = (GMExplore)values[0];
		Dictionary<RewardType, int> reward = (Dictionary<RewardType, int>)values[1];
		int extraChance = (int)values[2];

		buildingIcon.material.mainTextureOffset = gmExplore.TextureOffset;
		buildingIcon.material.mainTextureScale = new Vector2(0.25f, 0.333f);

		lbl_location.SetText(gmExplore.Name, eFont.Font1);
		lbl_time.SetText(Util.GetFormattedTime3(gmExplore.GetExploreTime()), eFont.Font1);
		lbl_chance.SetText(gmExplore.GetChance() + extraChance + "%", eFont.Font1);

		Metascore.Instance.AddPoints(eMetascore.Scavenge_complete, 1f);
		// The base show is started but not awaited, so card creation runs alongside the show
		// animation.
		GUI_2D.Instance.StartCoroutine(base.Show());

        GameDatas.MysteryBox_Data data = GameDatas.GetMysteryBoxData(gmExplore.RewardMysteryID);
        // Cards sit 140 units apart, centered on x = 0. With 3 rewards startX is -140, giving x
        // values of -140, 0 and 140.
        float startX = reward.Keys.Count*-70 + 70;
		foreach (RewardType rt in reward.Keys) {
			GUI_RewardItemCard ric = GUI_RewardItemCard.InstantiateCardForReward(rt);
			ric.SetRewardIcon(rt);
			ric.SetCount(reward[rt]);

			ric.transform.parent = cardParent;
			Util.SetLayerRecursive(ric.transform,LayerMask.NameToLayer("UI"));

			ric.transform.localPosition = new Vector3(0, 0, 0);
			ric.transform.localScale = Vector3.one;
			// A reward type that matches either showcase field gets the special card background;
			// all others get none.
			if(data.showCase1 == rt || data.showCase2 == rt) ric.SetCardBackGround(rt, GUI_RewardItemCard.eRewardItemParticleType.special);
			else	ric.SetCardBackGround(rt, GUI_RewardItemCard.eRewardItemParticleType.none);

			// The row position is set on the world x, after the local position was reset to zero.
			Vector3 aux = ric.transform.position;
			aux.x = startX;
			startX += 140;
			ric.transform.position = aux;
		}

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
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_ExploreFinished>());

			// The tutorial step is requested only after the popup has fully closed.
			MenuTutorial.Show(MenuTutorial.eID.showGameModeExplore, 4);
		}
	}
}
