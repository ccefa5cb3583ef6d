/*
 * Shows the no-ads special offer popup and grants its bonus once the purchase succeeds. Show fills
 * the price and cash-bonus labels and subscribes OnPurchaseSuccess to the store's purchase event.
 * Update turns taps on the buy and close buttons into OnBuy or OnClose. A successful noAds
 * purchase runs AddReward, which grants the offer's rewards, closes the popup and shows the reward
 * screen. OnDestroy removes the subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_SpecialOffer_NoAds : GUI_Base
{
	public GameObject go_anim;
	public Transform btn_buy;
	public Transform btn_close;
	public TextMesh lbl_price;
	public TextMesh lbl_cash_bonus;

	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive( true );

		OnCloseAction = OnClose;
		
		// Added on every Show and removed only in OnDestroy.
		PluginManager.iap.OnPurchaseSuccess += OnPurchaseSuccess;

		// OnBuy and OnClose both check inputEnabled, so taps do nothing until it is turned back
		// on.
		inputEnabled = false;

		//get IAP Data
		GameDatas.IAP_Data iapData = GameDatas.GetIAPData( eIAP.offer_noads );
		// The bonus comes from the offer_noads data, while the price and the purchase use the
		// noAds product.
		IAPProduct prod = PluginManager.iap.GetIAPProduct( eIAP.noAds );

		// "-" stays as the price when the store returns no product.
		lbl_price.SetText( "-" );
		lbl_cash_bonus.SetText( Util.FormatCash( iapData.GetCash() ) );

		if( prod != null ){
			lbl_price.SetText( prod.formattedPrice );
		}

		yield return GUI_2D.Instance.StartCoroutine( base.Show() );
	}

	protected override void OnDestroy()
	{
		PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;

		base.OnDestroy();
	}
	
	protected override void Update()
	{
		base.Update();

		if( GUI_2D.Instance.tappedObject != null && inputEnabled ){
			if( GUI_2D.Instance.tappedObject == btn_buy ){
				GUI_2D.Instance.StartCoroutine( OnBuy() );
			}

			if( GUI_2D.Instance.tappedObject == btn_close ){
				GUI_2D.Instance.StartCoroutine( OnClose() );
			}
		}
	}
	
	public override void PrepareShowAnim()
	{
		GUIAnimation.PrepareAnimation( go_anim );
	}
	
	public override IEnumerator PlayShowAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayShowAnim_BOTTOM( go_anim ) );
	}
	
	public override IEnumerator PlayHideAnim()
	{
		yield return GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayHideAnim_BOTTOM( go_anim ) );
	}

	IEnumerator OnBuy()
	{
		if( inputEnabled ){
			SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_Buy_01 );

			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_PurchaseLoading>() );

			PluginManager.iap.PurchaseProduct( eIAP.noAds );
		}
	}

	IEnumerator OnClose()
	{
		if( inputEnabled ){
			SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_Close_01 );

			inputEnabled = false;

			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseIE<GUI_SpecialOffer_NoAds>() );
		}
	}

	private void OnPurchaseSuccess( eIAP iap )
	{
		// Successes for any other product are ignored.
		if( iap == eIAP.noAds ){
			GUI_2D.Instance.StartCoroutine( AddReward() );
		}
	}

	IEnumerator AddReward()
	{
		// Waits 2 seconds, then until no GUI_GetReward_2D is open, so this reward screen never
		// stacks on another.
		yield return new WaitForSeconds( 2f );

		while( GUI_2D.Instance.Get<GUI_GetReward_2D>() != null ){
			yield return 0;
		}

		GameDatas.IAP_Data data = GameDatas.GetIAPData( eIAP.offer_noads );
		Dictionary<RewardType, int> rewards = data.Convert();

		// Rewards are granted before the popup closes and before the reward screen appears.
		User.AddReward( rewards, true );

		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseIE<GUI_SpecialOffer_NoAds>() );
		yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowReward2D( rewards ) );
	}
}
