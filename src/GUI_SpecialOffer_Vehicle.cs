/*
 * Shows a vehicle bundle offer built from the GameDatas.IAP_Data passed as the first Show
 * argument. Show sets the price labels and the first vehicle's name, stats and icon. It then
 * places one reward card per slot and, for non-permanent offers, shows the offer-ends marker.
 * Update refreshes that countdown every frame and turns taps on the buy and close buttons into
 * OnBuy or OnClose while input is enabled. OnBuy records the bundle id and starts the purchase
 * after the loading screen. OnDestroy removes the purchase-success subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_SpecialOffer_Vehicle : GUI_Base
{
	public GameObject go_anim;
	public Transform btn_buy;
	public Transform btn_close;
	public GameObject go_offer_ends;
	public TextMesh lbl_title;
	public TextMesh lbl_price;
	public TextMesh lbl_priceOriginal;
	public TextMesh lbl_duration;
	/// <summary>
	/// Cards fill these slots in order, mystery boxes first and then other rewards. Rewards beyond
	/// the slot count are not shown.
	/// </summary>
	public Transform[] reward_slots;
	/// <summary>
	/// go_plus[i - 1] is the plus sign in front of slot i.
	/// </summary>
	public GameObject[] go_plus;
	public GameObject[] go_shine_particles;

	//car display
	public GameObject car_icon;
	[Space(10)]
	public TextMesh lbl_car_name;
	public TextMesh lbl_carStat_fuel_value;
	public TextMesh lbl_carStat_armor_value;
	public TextMesh lbl_carStat_speed_value;
	public TextMesh lbl_carStat_handling_value;
	public TextMesh lbl_carStat_special_description;

	/// <summary>
	/// Set in Show. Update refreshes the countdown only after this has been set.
	/// </summary>
	private GameDatas.IAP_Data iapData;

	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive( true );

		OnCloseAction = OnClose;
		
		PluginManager.iap.OnPurchaseSuccess += OnPurchaseSuccess;

		inputEnabled = false;

		//get IAP Data
		iapData = (GameDatas.IAP_Data)values[ 0 ];
		IAPProduct prod = PluginManager.iap.GetIAPProduct( iapData.id );

		lbl_price.SetText( "-" );
		lbl_priceOriginal.SetText( "-" );

		if( prod != null ){
			lbl_price.SetText( prod.formattedPrice );
		}

		// Shows the priceDrop figure, not an original price: a priceDrop of 40 gives "+40% value".
		lbl_priceOriginal.SetText( string.Format("+{0}% value", iapData.priceDrop) );


		//setup vehicle display
		eVehicle vehicleID = iapData.vehicles[ 0 ].VehicleId;
		VehicleDatas vhcData = VehicleDatas.GetVehicleDatas( vehicleID );

		// A temporary copy is created, initialised with the bundle's save data and moved far out
		// of view so its Parameters can be read. It is destroyed right after. NeedToSaveData is
		// cleared before Init.
		Vehicle vehicleControl = GameObject.Instantiate( CGame.Instance.storage.GetVehicle( vehicleID ) );
		vehicleControl.vehicleModel.NeedToSaveData = false;
		vehicleControl.Init( true, iapData.vehicles[ 0 ].SaveData );
		vehicleControl.transform.position = Vector3.up * 100000f;

		VehicleParameters vhcParams = vehicleControl.Parameters;

		GameObject.Destroy( vehicleControl.gameObject );
		
		lbl_car_name.SetText( vhcData.vehicleName );
		lbl_carStat_fuel_value.SetText( vhcParams.fuel + "" );
		lbl_carStat_armor_value.SetText( vhcParams.armor + "" );
		lbl_carStat_speed_value.SetText( ((int)vhcParams.GetSpeedInKMH()) + "kmh" );
		// Handling is a fraction shown as a percent: 0.853 gives "85%".
		lbl_carStat_handling_value.SetText( Mathf.RoundToInt( vhcParams.handling * 100f ) + "%" );
		lbl_carStat_special_description.SetText( VehicleParameters.GetAbilitiesStr( vhcParams ) );
		
		Sprite sp = CGame.Instance.storage.GetVehicleSprite( vehicleID );
		car_icon.GetComponent<Renderer>().material.mainTexture = sp.GetTexture();
		car_icon.transform.localScale = new Vector3( sp.scale.x, sp.scale.y, 1f );
		// Keeps the icon's own z so its depth is unchanged.
		car_icon.transform.localPosition = new Vector3( sp.offset.x, sp.offset.y, car_icon.transform.localPosition.z );

		// Shared by both loops so that cards fill the slots without gaps.
		int slotIdx = 0;

		//MYSTERY BOXES
		if( iapData.mysteryBoxes != null ){
			foreach( int id in iapData.mysteryBoxes.Keys ){
				// Zero or negative counts are skipped without using up a slot.
				if( iapData.mysteryBoxes[ id ] <= 0 )
					continue;

				if( reward_slots.Length <= slotIdx )
					break;

				GameDatas.MysteryBox_Data mb_data = GameDatas.GetMysteryBoxData( id );

				// Unknown box ids are skipped, and their slot stays free.
				if( mb_data == null )
					continue;

				GUI_RewardItemCard reward = GUI_RewardItemCard.InstantiateCardForReward( RewardType.mysteryBox );

				if( reward == null ){
					Debug.LogError( "NINCS ILYEN REWARD BEALLITVA!!! SZOLJ NEKEM!" );
					continue;
				}
				
				reward.SetCardBackGround( RewardType.mysteryBox );
				reward.SetRewardIcon( mb_data.GetSpriteData() );
				reward.SetCount( iapData.mysteryBoxes[ id ] );
				
				Util.SetLayerRecursive( reward.transform, LayerMask.NameToLayer( "UI" ) );
				// A slot is used up only once a card actually exists.
				reward.transform.parent = reward_slots[ slotIdx++ ];
				reward.transform.localPosition = Vector3.down * 75f;
				reward.transform.localScale = Vector3.one * 0.62f;
			}
		}

		//REWARDS
		if( iapData.Rewards != null ){
			Dictionary<RewardType, int> rewards = iapData.Convert();

			foreach( RewardType rt in rewards.Keys ){
				if( rewards[ rt ] <= 0 )
					continue;

				if( reward_slots.Length <= slotIdx )
					break;

				GUI_RewardItemCard reward = GUI_RewardItemCard.InstantiateCardForReward( rt );

				if( reward == null ){
					Debug.LogError( "NINCS ILYEN REWARD BEALLITVA!!! SZOLJ NEKEM!" );
					continue;
				}
				
				reward.SetCardBackGround( rt );
				reward.SetRewardIcon( rt );
				reward.SetCount( rewards[ rt ] );
				
				Util.SetLayerRecursive( reward.transform, LayerMask.NameToLayer( "UI" ) );
				reward.transform.parent = reward_slots[ slotIdx++ ];
				reward.transform.localPosition = Vector3.down * 75f;
				reward.transform.localScale = Vector3.one * 0.62f;
			}
		}

		//Hide the plus signs of the unused slots
		for( int i = slotIdx; i < reward_slots.Length; i++ ){
			if( i > 0 && i <= go_plus.Length ){
				go_plus[ i - 1 ].SetActive( false );
			}
		}

		//Handle permanent/recharge offer version
		bool isTemporary = !iapData.IsPermanent();
		go_offer_ends.SetActive( isTemporary );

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

		if( iapData != null ){
			// The countdown is truncated to a whole number before formatting.
			lbl_duration.SetText( Util.GetFormattedTime3( (int)iapData.GetRechargeCountdown() ) );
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
			// Stored before the purchase begins.
			CGame.LastBundleID = iapData.bundleID;

			SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_01 );

			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_PurchaseLoading>() );

			PluginManager.iap.PurchaseProduct( iapData.id );
		}
	}

	IEnumerator OnClose()
	{
		if( inputEnabled ){
			SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_Close_01 );

			inputEnabled = false;

			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseIE<GUI_SpecialOffer_Vehicle>() );
		}
	}

	private void OnPurchaseSuccess( eIAP iap )
	{
	}
}
