/*
 * Popup shown when a forge conversion finishes, showing a card for the reward type produced by the
 * IAP's token conversion. Show creates the card, runs the base show and waits half a second. It
 * then sets the card's icon, hides its count, parents it below center with the special background
 * and moves it to the UI layer. OnOk closes the popup and triggers the forge tutorial step.
 */
using UnityEngine;
using System.Collections;

public class GUI_ForgeFinished : GUI_Base
{
	public	Transform	btn_ok;
	public	Transform	cardParent;

	private eIAP iapId;

	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive(true);
		inputEnabled = false;
		OnCloseAction = OnOk;

		iapId = (eIAP) values[0];
		
		GameDatas.IAP_Data data = GameDatas.GetIAPData(iapId);
		RewardType rt = data.TokenConvert.rtTo;
		// The card is created before the show begins but is only configured after the half-second
		// delay.
		GUI_RewardItemCard ric = GUI_RewardItemCard.InstantiateCardForReward(rt);

		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		yield return new WaitForSeconds(0.5f);

		ric.SetRewardIcon(rt);
			ric.HideCount();

			ric.transform.parent = cardParent;
			ric.transform.localPosition = new Vector3(0, - 200, -10f);
			ric.transform.localScale = Vector3.one;
			ric.SetCardBackGround(rt, GUI_RewardItemCard.eRewardItemParticleType.special);
			Util.SetLayerRecursive(ric.transform,LayerMask.NameToLayer("UI"));
	}

	protected override void Update()
	{
		base.Update();
		
		if(GUI_2D.Instance.tappedObject != null && inputEnabled && GUI_2D.Instance.tappedObject == btn_ok) GUI_2D.Instance.StartCoroutine(OnOk());
	}

	IEnumerator OnOk()
	{
		if(inputEnabled)
		{
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_ForgeFinished>());

			// The forge tutorial step is requested only after the popup has fully closed.
			MenuTutorial.Show(MenuTutorial.eID.forge, 7);
		}
	}
}
