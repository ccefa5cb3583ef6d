/*
 * Drives the garage screen, where the player browses vehicles, compares their stats, buys a
 * vehicle with coin, gold or tokens, follows a purchase timer, and opens the customization panel.
 * Show builds the fuel and armor upgrade widgets, captures a baseline parameter set and calls
 * RefreshVehicleInfos. RefreshVehicleInfos redraws labels, stat bars, price badges and the scroll
 * list from the vehicle GarageLogic currently holds. Update turns each tap into a coroutine or
 * call, such as a purchase, a speed-up, a view switch or a vehicle selection, and ticks the timer
 * label every frame. isCustomizationActive and the scroll list's vertical position are shared
 * state that the open, close, reactivate and view-car paths all keep in step.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class GUI_Garage : GUI_Base
{
    /// <summary>
    /// Read once by Show: when set, Show clears it and opens customization straight away instead of
    /// showing the forge tutorial step.
    /// </summary>
    public static bool needToShowCustomization = false;

	#region Variables

    public GameObject go_anim_comp;

    [Space(10)]
    public GameObject go_hasCar;
    public GameObject go_availableCar;
	public GameObject go_lockedCar;
	public GameObject go_gui;
	public GameObject go_fullscreen_car;
	public Transform btn_view_car;
	public Transform btn_view_car_back;
	public Transform btn_screenshot;

    [Space(10)]
    public Transform btn_buy;
    public GameObject go_Coin;
    public GameObject go_Gold;
    public GameObject go_Token;
    public TextMesh lbl_price;
    public TextMesh lbl_price_gold;
    public TextMesh lbl_token_price;
    public ZZSprite zzSpriteToken;
    public GameObject go_price_notenough;
    public GameObject go_token_notenough;

	[Space(10)]
    public TextMesh lbl_unlockInfo;

	[Space(10)]
    public ZZSprite zzCarTier;
    public TextMesh lbl_car_name;
    public TextMesh lbl_carStat_fuel_value;
	public TextMesh lbl_carStat_fuel_value_max;
	public TextMesh lbl_carStat_armor_value;
	public TextMesh lbl_carStat_armor_value_max;
    public GameObject[] go_stats;

	[Space(10)]
	public TextMesh lbl_carStat_special_description;

	[Space(10)]
    public Transform upgradeCompParent_fuel;
	[HideInInspector]
    public GUI_Upgrade_Component upgradeComp_fuel;
	public Transform upgradeCompParent_armor;
	[HideInInspector]
	public GUI_Upgrade_Component upgradeComp_armor;

	[Header("Timer")]
	public GameObject go_timer;
	public Transform btn_speedup;
	public TextMesh lbl_timer_time;
	public Progressbar timer_pb;
	public MeshRenderer timer_pb_renderer;

	[Header("Customization")]
	public GUI_CarCustomization guiCarCustomization;


	public GameObject go_upgrades;
	public Transform btn_customization;
	public GameObject go_customizationLock;
	public GameObject go_customizationBadge;
	[HideInInspector]
	public bool isCustomizationActive = false;


	[System.NonSerialized]
    private VehicleParameters defaultparameters;

	[Header("Scroll List")]
    public GUI_ScrollList_Simple scrollList;
    public GameObject go_scrollListItem;
    [System.NonSerialized]
    public List<GameObject> goScrollListItems = new List<GameObject>();	
    public Transform scrollListSelection;

	/// <summary>
	/// The price badges that are active on the current refresh; rebuilt from scratch each time
	/// RefreshVehicleInfos runs.
	/// </summary>
	private List<GameObject> priceObjects = new List<GameObject>();
	/// <summary>
	/// The first local x seen for each price badge. It lets a badge that was moved to the centred
	/// slot go back to its layout position on a later refresh instead of staying at -30.
	/// </summary>
	private Dictionary<GameObject, float> priceLayoutX = new Dictionary<GameObject, float>();
    
    /// <summary>
    /// The user's pending car purchase timer, or null when none exists. While it is set, OnBuy
    /// opens the timer dialog instead of buying, and Update redraws the countdown every frame.
    /// </summary>
    private TimerSaveData timerSaveData = null;

	private bool isFullScreenCar;

	#endregion



	#region GUI Methods

	/// <summary>
	/// Sets up state in the order later steps depend on. The upgrade widgets must exist before
	/// RefreshVehicleInfos calls their Refresh, and defaultparameters must be captured before the
	/// stat bars are drawn. Then it waits for the base Show and afterwards shows the top bar,
	/// tutorials and the optional customization panel.
	/// </summary>
	public override System.Collections.IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);

		// Makes the generic close path run OnClose, which leads to the map.
		OnCloseAction = OnClose;

        upgradeComp_fuel = GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.car_fuel, upgradeCompParent_fuel);
		upgradeComp_fuel.OnUpgraded = () =>
		{
			RefreshVehicleInfos();
		};

        upgradeComp_armor = GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.car_armor, upgradeCompParent_armor);
		upgradeComp_armor.OnUpgraded = () =>
		{
			RefreshVehicleInfos();
		};

		// Registers the upgrade widgets' highlight targets with the base class. This happens on
		// every Show, because the widgets are created fresh each time.
		highlight_buttons.Add(upgradeComp_fuel.generalDatas.gui_button_highlight);
		highlight_buttons.Add(upgradeComp_fuel.general2Datas.gui_button_highlight);
		highlight_buttons.Add(upgradeComp_fuel.timerDatas.gui_btn_highlight_speedup);
        highlight_buttons.Add(upgradeComp_armor.generalDatas.gui_button_highlight);
        highlight_buttons.Add(upgradeComp_armor.general2Datas.gui_button_highlight);
        highlight_buttons.Add(upgradeComp_armor.timerDatas.gui_btn_highlight_speedup);

		guiCarCustomization.gameObject.SetActive(false);
		// Customization is locked until the user's mission level in the configured tier reaches
		// the configured level ID. OpenCustomization and the badge in RefreshVehicleInfos use the
		// same test.
		go_customizationLock.SetActive(User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] < GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID);

        defaultparameters = CGame.Instance.GetVehicle().Parameters;



        RefreshVehicleInfos();

        if (CGame.Instance.MainCamera != null)
        {
			// camera controller get default camera pos
			CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().SetDefaultCamPos(false);
		}

		yield return GUI_2D.Instance.StartCoroutine(base.Show());

		GUI_2D.Instance.ShowTopBar(transform, false);

    	MenuTutorial.Show(MenuTutorial.eID.upgradeFuel, 1);
    	MenuTutorial.Show(MenuTutorial.eID.customization, 1);
		PluginManager.ads.CacheRewardedVideo();

		if (needToShowCustomization)
		{
			needToShowCustomization = false;

			GUI_2D.Instance.StartCoroutine(OpenCustomization());
		}
		else if (User.SelectedVehicle != eVehicle.Infinus)
		{
			MenuTutorial.Show(MenuTutorial.eID.forge, 1);
		}
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		guiCarCustomization.OnClose();
	}

	public void Segg<T>(T segg)
	{
	}

    /// <summary>
    /// Handles at most one tapped control per frame; scroll-list rows also match on tappedObject2.
    /// Each tap is ignored while inputEnabled is false.
    /// </summary>
    protected override void Update()
    {
		Segg("jani");

    	base.Update();
    	
        if(GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
			if(GUI_2D.Instance.tappedObject == btn_buy)
			{
                GUI_2D.Instance.StartCoroutine(OnBuy());
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
			}
        	else if(GUI_2D.Instance.tappedObject == btn_speedup)
            {
                GUI_2D.Instance.StartCoroutine(OnSpeedUp());
            }
			else if(GUI_2D.Instance.tappedObject == btn_customization)
			{
				GUI_2D.Instance.StartCoroutine(OpenCustomization());
			}
			else if(GUI_2D.Instance.tappedObject == btn_view_car)
			{
				GUI_2D.Instance.StartCoroutine(OnViewCar(true));
			}
			else if(GUI_2D.Instance.tappedObject == btn_view_car_back)
			{
				GUI_2D.Instance.StartCoroutine(OnViewCar(false));
			}
			else if(GUI_2D.Instance.tappedObject == btn_screenshot)
			{
				TakeScreenshot();
			}
			else
			{
				// The loop does not stop at the first match; SelectVehicle returns early if the
				// vehicle is already selected, so a repeated hit causes no reload.
				for(int i = 0; i < goScrollListItems.Count; i++)
				{
					if(GUI_2D.Instance.tappedObject2 == goScrollListItems[i].transform || GUI_2D.Instance.tappedObject == goScrollListItems[i].transform)
					{
						SelectVehicle(i);
					}
				}
			}
		}

		// The countdown is recomputed from the timer each frame. The bar is clamped to 0..1, while
		// the texture scale uses the raw ratio; for example, 30 s left of a 120 s maxTime gives
		// 0.25 for both.
		if(timerSaveData != null && !User.ForceForbidUpdateTimers)
		{
			lbl_timer_time.SetText(Util.GetFormattedTime3((int)timerSaveData.GetRechargeCountdown()));
			float value = (float)timerSaveData.GetRechargeCountdown() / timerSaveData.maxTime;
			timer_pb.SetProgress(Mathf.Clamp01(value));
			timer_pb_renderer.material.mainTextureScale = new Vector2(value,1);
        }
    }

	/// <summary>
	/// Coming back from a stacked screen refreshes both upgrade widgets. If customization is open
	/// it snaps the scroll list back to y = -1000 so it stays hidden.
	/// </summary>
	public override void OnReactivate ()
	{
		base.OnReactivate ();

		upgradeComp_fuel.Refresh();
		upgradeComp_armor.Refresh();
		if(isCustomizationActive)
		{
			{
				Vector3 temp;
				temp = scrollList.gameObject.transform.position;
				temp.y = -1000;
				scrollList.gameObject.transform.position = temp;
			}
		}
		
		if(User.SelectedVehicle == eVehicle.Infinus)
        {
			MenuTutorial.Show(MenuTutorial.eID.forge, 8);
        }
        if(GUI_2D.Instance.guiTopBar != null)
        {
        	GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.garage);
        }
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Rebuilds everything shown for GarageLogic's current vehicle. It applies the saved data
	/// first, so Parameters include bought upgrades, then draws the stats, ownership state, price
	/// badges and their layout, and the badges. It ends by rebuilding the scroll list.
	/// </summary>
	public void RefreshVehicleInfos ()
	{
		RefreshTimer();
        Vehicle vehicle = GarageLogic.Instance.GetVehicle();
        
        VehicleSaveData saveData = User.GetVehicleSaveData(vehicle.vType);
        vehicle.SetVehicleSaveData(saveData);

        VehicleParameters vehicleParameters = vehicle.Parameters;
		
		TierData tierData = CGame.Instance.storage.GetTierData(vehicle.Datas.tier);
		if(tierData != null)
		{
			zzCarTier.Set(tierData.spriteId);
			// A requiredLevelId of 0 picks the tier-only unlock message; otherwise the message
			// also names the required level.
			if (vehicle.Datas.requiredLevelId == 0)
				lbl_unlockInfo.SetText(string.Format(Localization.Localize("GARAGE_unlock_warning_tier"), tierData.GetName().Colorize(2)));
			else
				lbl_unlockInfo.SetText(string.Format(Localization.Localize("GARAGE_unlock_warning_2"), tierData.GetName().Colorize(2), ((float)vehicle.Datas.requiredLevelId).Colorize(2)));
		}

        lbl_car_name.SetText(vehicle.Datas.vehicleName);


		lbl_carStat_armor_value.SetText(vehicleParameters.armor + string.Empty);
		lbl_carStat_fuel_value.SetText(vehicleParameters.fuel + string.Empty);

		// The max value is the stock value plus the last entry of the upgrade list, so that list
		// must be non-empty. For example, stock fuel 100 with a last entry of 50 formats 150 into
		// the localized text, which must contain {0}.
		lbl_carStat_fuel_value_max.SetText(string.Format("(" + Localization.Localize("GARAGE_max") + ")", (vehicle.Datas.stockParameters.fuel + vehicle.Datas.fuelUpgradeValues[vehicle.Datas.fuelUpgradeValues.Count-1])));
		lbl_carStat_armor_value_max.SetText(string.Format("(" + Localization.Localize("GARAGE_max") + ")", (vehicle.Datas.stockParameters.armor + vehicle.Datas.armorUpgradeValues[vehicle.Datas.armorUpgradeValues.Count-1])));

		string value = string.Empty;
        float defValue = 0;
        float value1 = 0;
        float value2 = 0;
        float prog1 = 0;
        float prog2 = 0;
        float prog3 = 0;

		// Each case fills three bar positions on a 0..1 scale. prog1 is the baseline, prog2 is
		// this vehicle plus its VIP bonus, and prog3 is the baseline plus the VIP bonus. The
		// constants map each stat's range onto the bar. For speed, a baseline and vehicle of 80
		// mph with a 1.1 VIP bonus give value2 = 8, prog1 = (80-55)/65 ≈ 0.385, and prog2 = prog3
		// = (88-55)/65 ≈ 0.508.
		for(int i = 0; i < go_stats.Length; i++)
        {
            switch (i)
            {
                case 0:
                    defValue = defaultparameters.handling;
                    value1 = vehicle.Parameters.handling;
                    value2 = 0;
                    value = string.Format("{0}%", Mathf.RoundToInt((value1 + value2) * 100f));
                    prog1 = defValue;
                    prog2 = value1 + value2;
					prog3 = defValue + value2;
                    break;
                case 1:
                    defValue = defaultparameters.GetSpeedInMPH();
                    value1 = vehicle.Parameters.GetSpeedInMPH();
                    // The VIP speed bonus is a multiplier, so only the part above 1 is added on
                    // top of the vehicle's speed.
                    value2 = value1 * (VIPSystem.Instance.MaxSpeedBonus-1);
                    value = string.Format("{0}", (value1 + value2).ToString("F1"));
                    prog1 = (defValue - 55) / 65;
                    prog2 = ((value1 + value2) - 55) / 65;
					prog3 = (defValue + value2 - 55) / 65;
                    break;
                case 2:
                    defValue = defaultparameters.GetAbilityMultiplier(eVehicleAbilities.ExtraCash);
                    value1 = vehicle.Parameters.GetAbilityMultiplier(eVehicleAbilities.ExtraCash);
                    value2 = 0;
                    value = string.Format("+{0}%", value1 + value2);
                    prog1 = defValue / 300f;
                    prog2 = (value1 + value2) / 300f;
					prog3 = (defValue + value2) / 300f;
                    break;
                case 3:
                    defValue = defaultparameters.GetAbilityMultiplier(eVehicleAbilities.ExtraScore);
                    value1 = vehicle.Parameters.GetAbilityMultiplier(eVehicleAbilities.ExtraScore);
                    value2 = 0;
                    value = string.Format("+{0}%", value1 + value2);
                    prog1 = defValue / 100f;
                    prog2 = (value1 + value2) / 100f;
					prog3 = (defValue + value2) / 100f;
                    break;
                case 4:
                    defValue = defaultparameters.GetAbilityMultiplier(eVehicleAbilities.HitResist);
                    value1 = vehicle.Parameters.GetAbilityMultiplier(eVehicleAbilities.HitResist);
                    // The VIP bonus here is turned into whole percentage points before it is
                    // added; for example, a 1.15 bonus adds 15.
                    value2 = Mathf.RoundToInt((VIPSystem.Instance.CollisionReductionBonus - 1) * 100);
                    value = string.Format("{0}%", value1 + value2);
                    prog1 = defValue / 100f;
                    prog2 = (value1 + value2) / 100f;
					prog3 = (defValue + value2) / 100f;
                    break;
                case 5:
                    defValue = defaultparameters.GetAbilityMultiplier(eVehicleAbilities.BeastmodeSpeed);
                    value1 = vehicle.Parameters.GetAbilityMultiplier(eVehicleAbilities.BeastmodeSpeed);
                    value2 = Mathf.RoundToInt((VIPSystem.Instance.BeastModeFillBonus - 1) * 100);
                    value = string.Format("+{0}%", value1 + value2);
                    prog1 = defValue / 100f;
                    prog2 = (value1 + value2) / 100f;
					prog3 = (defValue + value2) / 100f;
                    break;
                case 6:
                    // Beast mode time is the stock duration scaled by the ability percentage; for
                    // example, 4 s with 25 gives 4 * 1.25 = 5 s.
                    defValue = vehicle.Datas.stockParameters.beastmode * (1 + defaultparameters.GetAbilityMultiplier(eVehicleAbilities.BeastmodeTime) / 100);
                    value1 = vehicle.Datas.stockParameters.beastmode * (1 + vehicle.Parameters.GetAbilityMultiplier(eVehicleAbilities.BeastmodeTime) / 100);
                    value2 = (VIPSystem.Instance.BeastModeTimeBonus - 1);
					value = string.Format("{0}s", value1 + value2);
					prog1 = (defValue - 3) / 5;
                    prog2 = ((value1 + value2) - 3) / 5;
					prog3 = (defValue + value2 - 3) / 5;
                    break;
                case 7:
                    defValue = 2f * (1 + defaultparameters.GetAbilityMultiplier(eVehicleAbilities.ComboTime) / 100);
                    value1 = 2f * (1 + vehicle.Parameters.GetAbilityMultiplier(eVehicleAbilities.ComboTime) / 100);
                    value2 = (VIPSystem.Instance.ComboTimeBonus - 1);
					value = string.Format("{0}s", (value1 + value2).ToString("F1"));
                    prog1 = (defValue - 1) / 3;
                    prog2 = ((value1 + value2) - 1) / 3;
					prog3 = (defValue + value2 - 1) / 3;
                    break;
            }

			// Only prog1 is clamped; prog2 and prog3 go to the bars as computed.
			prog1 = Mathf.Clamp01(prog1);

			go_stats[i].transform.FindChild("lbl_value").GetComponent<TextMesh>().SetText(value);
			// The vehicle is better than the baseline: the base bar shows the baseline, and the
			// higher and VIP bars extend to prog2 and prog3.
			if(prog1 < prog2)
			{
				go_stats[i].transform.FindChild("go_progressbar").GetComponent<Progressbar>().SetProgress(prog1);
				go_stats[i].transform.FindChild("go_progressbar_higher").GetComponent<Progressbar>().SetProgress(prog2);
				go_stats[i].transform.FindChild("go_progressbar_lower").GetComponent<Progressbar>().SetProgress(0);
				go_stats[i].transform.FindChild("go_progressbar_vip").GetComponent<Progressbar>().SetProgress(prog3);
			}
			else if(prog2 < prog1)
			{
				// The vehicle is worse than the baseline. The lower bar spans prog3, the base bar
				// becomes prog1 + prog2 - prog3 and the VIP bar becomes prog2. With no VIP bonus,
				// prog1 = prog3 = 0.6 and prog2 = 0.4 give a lower bar of 0.6 and base and VIP
				// bars of 0.4.
				float vipPart = prog3 - prog2;
				float vehiclaPart = prog3 - prog1;

				float lower = prog3;
				
				go_stats[i].transform.FindChild("go_progressbar").GetComponent<Progressbar>().SetProgress(lower - vehiclaPart - vipPart);
				go_stats[i].transform.FindChild("go_progressbar_higher").GetComponent<Progressbar>().SetProgress(0);
				go_stats[i].transform.FindChild("go_progressbar_lower").GetComponent<Progressbar>().SetProgress(lower);
				go_stats[i].transform.FindChild("go_progressbar_vip").GetComponent<Progressbar>().SetProgress(lower - vipPart);
			}
			else
			{
				go_stats[i].transform.FindChild("go_progressbar").GetComponent<Progressbar>().SetProgress(prog1);
				go_stats[i].transform.FindChild("go_progressbar_higher").GetComponent<Progressbar>().SetProgress(0);
				go_stats[i].transform.FindChild("go_progressbar_lower").GetComponent<Progressbar>().SetProgress(0);
				go_stats[i].transform.FindChild("go_progressbar_vip").GetComponent<Progressbar>().SetProgress(prog3);
			}
        }

		// An owned car shows only the owned panel. An unowned car shows the buy panel, with the
		// lock overlay as well when it is not yet unlocked.
		bool hasCar = User.HasVehicle(vehicle.vType);
		bool isAvailable = vehicle.Datas.IsUnlocked();
		go_hasCar.SetActive(hasCar);
		go_availableCar.SetActive(!hasCar);
		go_lockedCar.SetActive(!hasCar && !isAvailable);

		// While this vehicle's purchase timer runs, both the buy and locked panels are hidden.
		if(timerSaveData != null && timerSaveData.id == (int)vehicle.vType)
		{
			go_availableCar.SetActive(false);
			go_lockedCar.SetActive(false);
		}

        // When a vehicle has both a coin and a gold price, the gold check runs last, so its result
        // is what go_price_notenough ends up showing.
        if(vehicle.Datas.Requirement.Get(RewardType.coin) > 0)
		{
			lbl_price.SetText(Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.coin)));
		    if (User.Params[RewardType.coin] < vehicle.Datas.Requirement.Get(RewardType.coin))
		    {
		        go_price_notenough.SetActive(true);
		        lbl_price.color = GUI_2D.colError;
		    }
		    else
		    {
		        go_price_notenough.SetActive(false);
		        lbl_price.color = GUI_2D.colOk;
		    }
		}
		
		if (vehicle.Datas.Requirement.Get(RewardType.gold) > 0)
		{
			lbl_price_gold.SetText(Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.gold)));

		    if (User.Params[RewardType.gold] < vehicle.Datas.Requirement.Get(RewardType.gold))
		    {
		        go_price_notenough.SetActive(true);
		        lbl_price_gold.color = GUI_2D.colError;
		    }
		    else
		    {
		        go_price_notenough.SetActive(false);
		        lbl_price_gold.color = GUI_2D.colOk;
		    }
		}

		go_Gold.SetActive(vehicle.Datas.Requirement.Get(RewardType.gold) > 0);
		// The coin badge appears only when there is no gold price, so at most one of coin and gold
		// is shown.
		go_Coin.SetActive(vehicle.Datas.Requirement.Get(RewardType.gold) <= 0 && vehicle.Datas.Requirement.Get(RewardType.coin) > 0);

		go_Token.SetActive(true);
		// Only one token kind is shown, checked in the order bronze, silver, gold. The label shows
		// owned/required and is colorized when the user has too few.
		if(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_bronze) > 0)
		{
            zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_vehicle_bronze, false));
            if(User.Params[RewardType.token_vehicle_bronze] < vehicle.Datas.Requirement.Get(RewardType.token_vehicle_bronze))
            {
                go_token_notenough.SetActive(true);
                lbl_token_price.SetText((Util.FormatCash(User.Params[RewardType.token_vehicle_bronze]) + "/" + Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_bronze))).Colorize(5));
            }
            else
            {
                go_token_notenough.SetActive(false);
                lbl_token_price.SetText(Util.FormatCash(User.Params[RewardType.token_vehicle_bronze]) + "/" + Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_bronze)));
            }
		}
		else if(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_silver) > 0)
		{
            zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_vehicle_silver, false));
            if(User.Params[RewardType.token_vehicle_silver] < vehicle.Datas.Requirement.Get(RewardType.token_vehicle_silver))
            {
                go_token_notenough.SetActive(true);
                lbl_token_price.SetText((Util.FormatCash(User.Params[RewardType.token_vehicle_silver]) + "/" + Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_silver))).Colorize(5));
            }
            else
            {
                go_token_notenough.SetActive(false);
                lbl_token_price.SetText(Util.FormatCash(User.Params[RewardType.token_vehicle_silver]) + "/" + Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_silver)));
            }
		}
		else if(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_gold) > 0)
		{
            zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_vehicle_gold, false));
            if(User.Params[RewardType.token_vehicle_gold] < vehicle.Datas.Requirement.Get(RewardType.token_vehicle_gold))
            {
                go_token_notenough.SetActive(true);
                lbl_token_price.SetText((Util.FormatCash(User.Params[RewardType.token_vehicle_gold]) + "/" + Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_gold))).Colorize(5));
            }
            else
            {
                go_token_notenough.SetActive(false);
                lbl_token_price.SetText(Util.FormatCash(User.Params[RewardType.token_vehicle_gold]) + "/" + Util.FormatCash(vehicle.Datas.Requirement.Get(RewardType.token_vehicle_gold)));
            }
		}
		else
		{
			go_Token.SetActive(false);
		}

		priceObjects.Clear();
		
		if(go_Coin != null && go_Coin.activeSelf)
			priceObjects.Add(go_Coin);
		
		if(go_Gold != null && go_Gold.activeSelf)
			priceObjects.Add(go_Gold);

		if(go_Token != null && go_Token.activeSelf)
			priceObjects.Add(go_Token);

		// A lone price is moved to x = -30 to center it. With two or three prices their layout
		// positions are kept.
		for(int i = 0; i < priceObjects.Count; i++)
		{
			Vector3 pos = priceObjects[i].transform.localPosition;
			if(!priceLayoutX.ContainsKey(priceObjects[i]))
				priceLayoutX[priceObjects[i]] = pos.x;
			pos.x = priceLayoutX[priceObjects[i]];
			priceObjects[i].transform.localPosition = pos;
		}
		if(priceObjects.Count == 1)
		{
			Vector3 temp = priceObjects[0].transform.localPosition;
			temp.x = -30f;
			priceObjects[0].transform.localPosition = temp;
		}
		
		lbl_carStat_special_description.SetText(VehicleParameters.GetAbilitiesStr(vehicle.Parameters));
        
        if(GUI_2D.Instance.guiTopBar != null)
        {
        	GUI_2D.Instance.guiTopBar.RefreshBadges();
        }
		
		upgradeComp_fuel.Refresh();
		upgradeComp_armor.Refresh();
		
		// The badge shows only when customization is unlocked and this vehicle has at least one
		// free placement.
		go_customizationBadge.SetActive(User.GetAvailablePlacementCount(GarageLogic.Instance.GetVehicle()) > 0 && User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] >= GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID);

		RefreshScrollList();
	}

	public void RefreshDefaultParameters()
	{
		defaultparameters = CGame.Instance.GetVehicle().Parameters;
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Destroys and rebuilds every row on each refresh. The rows are sorted by tier and then
	/// displayOrder, and placed 200 units apart starting at x = 100.
	/// </summary>
	private void RefreshScrollList()
	{
		for(int i = 0; i < goScrollListItems.Count; i++)
		{
			Destroy(goScrollListItems[i]);
		}
		goScrollListItems.Clear();
		
		// This is the same list object as VehicleDatas.datas, so Sort reorders the shared list in
		// place. That keeps row i matching VehicleDatas.datas[i] in RefreshSelection and
		// SelectVehicle.
		List<VehicleDatas> sortedVehicleDatas = VehicleDatas.datas;
		sortedVehicleDatas.Sort((VehicleDatas v1, VehicleDatas v2) =>
			{
				if(v1.tier != v2.tier)
					return v1.tier.CompareTo(v2.tier);
				else
					return v1.displayOrder.CompareTo(v2.displayOrder);
			});
		for(int i = 0; i < sortedVehicleDatas.Count; i++)
		{
			TierData tierData = CGame.Instance.storage.GetTierData(sortedVehicleDatas[i].tier);
			
			GameObject tempGO = Instantiate(go_scrollListItem) as GameObject;
			
			bool hasVehicle = User.HasVehicle(sortedVehicleDatas[i].vType);
			// An owned vehicle counts as unlocked even if its own unlock test fails; locked rows
			// get their tier colors dimmed to 75%.
			bool isUnlocked = sortedVehicleDatas[i].IsUnlocked() || hasVehicle;
			
			tempGO.SetActive(true);
			if(tierData != null)
			{
				tempGO.transform.FindChild("lbl_name").GetComponent<TextMesh>().color = tierData.nameColor * (isUnlocked ? 1f : 0.75f);
				tempGO.transform.FindChild("bg_tier").GetComponent<MeshRenderer>().material.color = tierData.bgColor * (isUnlocked ? 1f : 0.75f);
				tempGO.transform.FindChild("Tier_Icon").GetComponent<ZZSprite>().Set(tierData.spriteId);
			}
			tempGO.transform.FindChild("lbl_name").GetComponent<TextMesh>().SetText(sortedVehicleDatas[i].vehicleName);
			tempGO.transform.FindChild("car_icon").GetComponent<Renderer>().material.mainTexture = CGame.Instance.storage.GetVehicleSprite(sortedVehicleDatas[i].vType, !isUnlocked).GetTexture();
			
			tempGO.transform.FindChild("go_has").gameObject.SetActive(hasVehicle);
			tempGO.transform.FindChild("go_locked").gameObject.SetActive(!hasVehicle && !isUnlocked);
			
			tempGO.transform.parent = scrollList.container;
			tempGO.transform.localPosition = new Vector3(100 + 200 * i, 0, 0.1f); 

			goScrollListItems.Add(tempGO);
		}

		// The template row is hidden only after it has been cloned. Each clone is activated on its
		// own, so this does not affect them.
		go_scrollListItem.SetActive(false);

		// The scroll limit lets the last row reach the screen edge; for example, a screen width of
		// 1136 and 10 rows give 1136 - 2000 = -864. When the rows fit on screen, it is capped at
		// maxContainerPos.
		scrollList.minContainerPos = Mathf.Min(CGame.GetScreenWidth() - sortedVehicleDatas.Count * 200, scrollList.maxContainerPos);
		
		RefreshSelection();
	}

	/// <summary>
	/// Moves the selection marker horizontally under the row of the selected vehicle; the marker's
	/// y and z stay unchanged.
	/// </summary>
	private void RefreshSelection()
	{
		for(int i = 0; i < goScrollListItems.Count; i++)
		{
			if(VehicleDatas.datas[i].vType == User.SelectedVehicle)
			{
				Vector3 pos = scrollListSelection.position;
				pos.x = goScrollListItems[i].transform.position.x;
				scrollListSelection.position = pos;
				break; 
			}
		}

		GUI_2D.Instance.guiTopBar.CheckTokenNeed();
	}
    
	/// <summary>
	/// Reloads the car timer from the user. The timer panel shows only when vehicle timers are
	/// enabled and the pending timer belongs to the vehicle on display. timerSaveData is stored
	/// whether or not that flag is set.
	/// </summary>
	public void RefreshTimer()
	{
        timerSaveData = User.GetTimerSaveData(eTimerType.car);
		if(timerSaveData != null && GameDatas.USE_TIMER_FOR_VEHICLE_BUY)
		{
			go_timer.SetActive(GarageLogic.Instance.GetVehicle().vType == (eVehicle)timerSaveData.id);
			lbl_timer_time.SetText(Util.GetFormattedTime3((int)timerSaveData.GetRechargeCountdown()));
		}
		else
		{
			go_timer.SetActive(false);
		}
    }

	#endregion

	#region Coroutines

	/// <summary>
	/// Does nothing while customization is locked. Otherwise it marks customization active,
	/// recaptures the baseline, slides the upgrades and scroll list off-screen and shows the panel
	/// at the last placement and part type. It waits only for the panel's slide-in before the
	/// tutorial step.
	/// </summary>
	IEnumerator OpenCustomization()
	{
		if(User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] < GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID)
			yield break;
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("Tier", ((int)User.LastSelectedTier).ToString());
		data.Add("UserLevel", (User.LastSelectedLevelId).ToString());
		data.Add("Cash", User.Params[RewardType.coin]);
		
		PluginManager.analytics.TrackEvent(eEvent.CheckCustomization, false);
		
		isCustomizationActive = true;
		
		RefreshDefaultParameters();
		
		GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayAnim(go_upgrades, go_upgrades.transform.position, Vector3.down * 1000f, 2f));
		btn_customization.gameObject.SetActive(false);
		
		{
			Vector3 Vec3temp;
			Vec3temp = scrollList.gameObject.transform.position;
			Vec3temp.y = -1000;
			GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayAnim(scrollList.gameObject, scrollList.gameObject.transform.position, Vec3temp, 2.5f));
		}
		
		GUI_2D.Instance.StartCoroutine(guiCarCustomization.Show(GarageLogic.Instance.GetVehicle(), GUI_CarCustomization.lastPartPlacement, GUI_CarCustomization.lastPartType));
		GUI_2D.Instance.Close<GUI_MenuHighlight>();

		yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayAnim(guiCarCustomization.gameObject, Vector3.down * 1000f, Vector3.down * 384f, 2.5f));

		MenuTutorial.Show(MenuTutorial.eID.customization, 2);
		
		yield return 0;
	}

	/// <summary>
	/// Reverses OpenCustomization: the upgrades return to y = -384, the scroll list to y = -331 and
	/// the panel slides down. Then it recaptures the baseline and redraws the vehicle info.
	/// </summary>
	public IEnumerator CloseCustomization()
	{
		isCustomizationActive = false;
		
		GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayAnim(go_upgrades, go_upgrades.transform.position, Vector3.down * 384f, 2.5f));
		btn_customization.gameObject.SetActive(true);
		
		{
			Vector3 Vec3temp;
			Vec3temp = scrollList.gameObject.transform.position;
			Vec3temp.y = -331;
			GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayAnim(scrollList.gameObject, scrollList.gameObject.transform.position, Vec3temp, 2.5f));
		}

		GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayAnim(guiCarCustomization.gameObject, guiCarCustomization.transform.position, Vector3.down * 1000f, 2.5f));

		guiCarCustomization.OnClose();

		RefreshDefaultParameters();
		RefreshVehicleInfos();

		yield return 0;
	}

	/// <summary>
	/// Switches between the garage GUI and the full-screen car view. Coming back while
	/// customization is open puts the camera at the last saved customization pose and snaps the
	/// scroll list back off-screen, since the GUI reactivation would otherwise show it.
	/// </summary>
	private IEnumerator OnViewCar(bool b)
	{
		isFullScreenCar = b;
		
		go_gui.SetActive(!isFullScreenCar);
		go_fullscreen_car.SetActive(isFullScreenCar);

		if (isFullScreenCar)
		{
			//allow moving the car
			CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().Set(true, false);
		}
		else
		{
			if (isCustomizationActive)
			{
				//return to the position of the customization
				CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().SetFreeCam(false, LastCustomizationCamPos, LastCustomizationCamRot, false);
				
				{
					Vector3 temp;
					temp = scrollList.gameObject.transform.position;
					temp.y = -1000;
					scrollList.gameObject.transform.position = temp;
				}
			}
			else
			{
				//normal garage
				CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().Set(false, false);
			}
		}

		yield break;
	}

	/// <summary>
	/// Saved camera pose for customization, used by OnViewCar when leaving the full-screen view.
	/// </summary>
	public static Vector4 LastCustomizationCamPos;
	public static Vector3 LastCustomizationCamRot;

	public void Result(Facebook.Unity.IGraphResult res) {
		Debug.Log("fasz: " + res.Error);
	}

	private string url = "https://play.google.com/store/apps/details?id=com.example.carsgame";

	/// <summary>
	/// Puts the logo prefab at the top-right screen corner, just beyond the near clip plane, pauses
	/// the garage camera and captures the screen. It starts sharing the url field after 1 s and
	/// removes the logo and resumes the camera after 1.2 s, so the share call runs before the
	/// cleanup.
	/// </summary>
	public void TakeScreenshot()
	{
		GameObject logo = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("ScreenshotLogo"));
		logo.transform.parent = Camera.main.transform;

		logo.transform.localPosition = Vector3.zero;
		logo.transform.localRotation = Quaternion.identity;
		logo.transform.localScale = Vector3.one * 1.75f;

		logo.transform.position =  Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.nearClipPlane + 2.5f));

		GarageCamera.instance.Pause();
        LCSocialShareCamera.Instance.CaptureScreenshot();
        LCSocialShareCamera.Instance.CheckKeepScreenshot();
        
        Util.CallWithDelay(1f, () =>
		{
			LCSocialShareUtil.AnyShare(url, url);
		});
		
        Util.CallWithDelay(1.2f, () => {

			Destroy(logo);
			GarageCamera.instance.Resume();
			Resources.UnloadUnusedAssets();
		});
	}

	public IEnumerator OnBack()
	{
        yield return 0;
	}
    
    /// <summary>
    /// Set to false for the duration of a purchase, so a second OnBuy started meanwhile returns at
    /// once.
    /// </summary>
    private bool buyEnabled = true;
    public IEnumerator OnBuy()
    {
        if (!buyEnabled)
            yield break;

		// A pending car timer blocks a new purchase; the timer dialog opens instead.
		if(timerSaveData != null)
		{
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(timerSaveData));
			yield break;
		}
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
        
        Vehicle vehicle = GarageLogic.Instance.GetVehicle();
        ItemRequirement requirement = vehicle.Datas.Requirement;
        
        // When the requirement is met, the cost is paid and a car timer is added that ends
        // vehicle.Datas.timer seconds from now in DateTime ticks. The vehicle is then pending
        // rather than owned, and the refresh afterwards hides the buy panel for it.
        if(requirement.IsProgressCompleted())
        {
            buyEnabled = false;
            
            requirement.PayRequirement();
                
            TimerSaveData saveData = new TimerSaveData(eTimerType.car, (int)vehicle.vType, 0, vehicle.Datas.timer, System.DateTime.Now.AddSeconds(vehicle.Datas.timer).Ticks);
            User.AddTimer(saveData, true);
		
			buyEnabled = true;
			
			RefreshVehicleInfos();
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("VehicleID", vehicle.vType.ToString());
			data.Add("Tier", ((int)User.LastSelectedTier).ToString());
			data.Add("UserLevel", (User.LastSelectedLevelId).ToString());
			data.Add("Early", "false");
			PluginManager.analytics.TrackEvent(eEvent.BuyNewCar, data, false);
        }
        else
        {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			// When the requirement is not met, the requirement's own warning is shown instead of
			// buying.
			yield return GUI_2D.Instance.StartCoroutine(requirement.ShowWarining());
        }
	}

	/// <summary>
	/// Runs after a vehicle change. If customization is open and the newly selected vehicle is not
	/// owned, it closes customization and resets the camera to its default position.
	/// </summary>
	public IEnumerator RefreshCustomization()
	{
		if(isCustomizationActive)
		{
			if(User.HasVehicle(User.SelectedVehicle))
			{
				if(!isCustomizationActive)
				{
					GUI_2D.Instance.StartCoroutine(OpenCustomization());
				}
			}
			else
			{
				yield return GUI_2D.Instance.StartCoroutine(CloseCustomization());
				if (CGame.Instance.MainCamera != null)
				{
					// camera controller get default camera pos
					CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().SetDefaultCamPos(false);
				}
			}
		}
	}

	/// <summary>
	/// The index must point into VehicleDatas.datas, which RefreshScrollList keeps in row order.
	/// Reselecting the current vehicle returns early. Otherwise it loads the vehicle, recaptures
	/// the baseline before redrawing, and then updates customization and the selection marker.
	/// </summary>
	public void SelectVehicle(int i)
	{
		eVehicle vehicle = VehicleDatas.datas[i].vType;
		
		if(User.SelectedVehicle == vehicle)
			return;
		
		User.SelectedVehicle = vehicle;
		GarageLogic.Instance.LoadVehicle(User.SelectedVehicle);
		
		RefreshDefaultParameters();
		RefreshVehicleInfos();
		
		GUI_2D.Instance.StartCoroutine(RefreshCustomization());
		

		RefreshSelection();

		if(User.SelectedVehicle == eVehicle.Infinus)
        {
			MenuTutorial.Show(MenuTutorial.eID.forge, 2);
        }
	}

	/// <summary>
	/// Reloads the timer first, so a timer that has already been removed is not offered for a
	/// speed-up.
	/// </summary>
	IEnumerator OnSpeedUp()
	{
        RefreshTimer();
		if(timerSaveData != null)
		{
		    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());

			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
	
		    GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(timerSaveData, true));
		}

		yield return 0;
    }

	/// <summary>
	/// Runs through OnCloseAction and hands over to the map through the top bar.
	/// </summary>
	private IEnumerator OnClose()
	{
        yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnMap());
    }

	#endregion
}
