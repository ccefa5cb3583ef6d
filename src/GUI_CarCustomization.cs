/*
 * Drives the garage screen where a player previews, buys and speeds up parts for one vehicle, one
 * placement category at a time. Show stores the vehicle and the starting category, lays out the
 * tab bar, then runs SelectCategory, which rebuilds the row of part tiles through InitParts and
 * refreshes the buy panel through Refresh. Update reads the object tapped on the shared GUI each
 * frame and sends it to a category change, a purchase, a speed-up or closing, and it also redraws
 * the countdown of the single car-part timer. Before the category changes and when the screen
 * closes, CheckLastValidPart puts back the last part fitted on the car if an unowned part is still
 * being previewed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_CarCustomization:MonoBehaviour {
	//Menu
	[Space(20)]
	public Transform[] menuButtons;
	public Transform[] menuLines;
	public Transform[] menuNotifications;
	public Transform buttonSelection;
	public Material[] menuButtonMaterials;
	public Transform btn_close;

	//Parts
	[Space(20)]
	public GameObject go_parts_parent;
	public GUI_CarCustomizationPart p_guiCarCustomizationPart;
	public GameObject go_parts_background;
	/// <summary>
	/// Tiles built by InitParts for the current category; destroyed and rebuilt each time a
	/// category is chosen.
	/// </summary>
	[System.NonSerialized]public List<GUI_CarCustomizationPart> guiCarCustomizationParts = new List<GUI_CarCustomizationPart>();
	
	//Stats
	[Space(20)]
	public GameObject go_stats;
	
	//Bottom
	public GameObject go_hasPart;
	/// <summary>
	/// go_hasPart and go_noPart are switched as a pair by Refresh; both are hidden when no part is
	/// selected or the selection is a stock part.
	/// </summary>
	public GameObject go_noPart;
	[Space(10)]
	public Transform btn_buy_part;
	public GameObject go_Coin;
	public GameObject go_Gold;
	public GameObject go_Token;
	public TextMesh lbl_price;
	public TextMesh lbl_price_gold;
	public TextMesh lbl_token_price;
	public ZZSprite zzSpriteToken;
	public GameObject go_price_notenough;
	public GameObject go_token_notenough;
	
	//Timer
	[Header("Timer")]
	public GameObject go_timer;
	public Transform btn_speedup_gold;
	public Transform btn_speedup_video;
	public Transform btn_speedup_free;
	public TextMesh lbl_timer_time;
	public TextMesh lbl_timer_gold_price;
	public TextMesh lbl_timer_video_time;	
	public Progressbar timer_pb;
	public MeshRenderer timer_pb_renderer;
	public MeshRenderer timer_category_icon;
	
	//Datas
	Vehicle vehicle;
	
	/// <summary>
	/// The player's car-part timer as read in RefreshTimer, or null when none is running; Update,
	/// Refresh and the speed-up handlers all read it.
	/// </summary>
	TimerSaveData timerSaveData;
	/// <summary>
	/// Price icons left visible by the latest Refresh, rebuilt on each call.
	/// </summary>
	List<GameObject> priceObjects = new List<GameObject>(); 
	/// <summary>
	/// Local x of each price icon as first seen, so Refresh can move a lone icon and later put it
	/// back.
	/// </summary>
	Dictionary<GameObject, float> priceObjectsX = new Dictionary<GameObject, float>();
	
	Part SelectedPart;
	/// <summary>
	/// Part fitted on the car when the category was opened; CheckLastValidPart fits it again if an
	/// unowned preview replaced it.
	/// </summary>
	Part lastValidPartOnCar;

	/// <summary>
	/// Static fields are shared by every instance; Show overwrites lastPartPlacement and
	/// lastPartType on each opening.
	/// </summary>
	static float lastCustomizationTime;
	public static ePartPlacement lastPartPlacement = ePartPlacement.FrontBumper;
	public static ePartType lastPartType;
	/// <summary>
	/// Only ShowUnlockFX reads this and clears it, after the buy effect has played once.
	/// </summary>
	public static bool needToPlayBuyFX;
	
	//Layout
	float partPosY;

	#region Public methods
	public TimerSaveData GetTimerSaveData() {
		return timerSaveData;
	}	
	#endregion	
	#region Callbacks
	/// <summary>
	/// values[0] must be a Vehicle; values[1] and values[2] are an optional placement and part
	/// type, defaulting to FrontBumper and none.
	/// </summary>
	public IEnumerator Show(params object[] values) {
		this.vehicle = (Vehicle)values[0];
		if(values.Length>1)
			lastPartPlacement = (ePartPlacement)values[1];
		else
			lastPartPlacement = ePartPlacement.FrontBumper;
		if(values.Length>2)
			lastPartType = (ePartType)values[2];
		else
			lastPartType = ePartType.none;
		gameObject.SetActive(true);
		
		InitCategories();
		// SelectCategory yields nothing before it ends, so its whole body, including InitParts and
		// Refresh, runs inside this StartCoroutine call, before RefreshTimer below.
		GUI_2D.Instance.StartCoroutine(SelectCategory(lastPartPlacement, lastPartType));
		RefreshTimer();
		RefreshNotifications();
		yield break;
	}
	
	void Update() {
		// The tappedObject is matched against each button in turn; the seven tab buttons map to
		// placements through GetPlacementByButton.
		if(GUI_2D.Instance.tappedObject!=null) {
			if(GUI_2D.Instance.tappedObject==menuButtons[0]) {
				StartCoroutine(SelectCategory(GetPlacementByButton(0)));
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);				
			} else if(GUI_2D.Instance.tappedObject==menuButtons[1]) {
				StartCoroutine(SelectCategory(GetPlacementByButton(1)));
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);				
			} else if(GUI_2D.Instance.tappedObject==menuButtons[2]) {
				StartCoroutine(SelectCategory(GetPlacementByButton(2)));
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);				
			} else if(GUI_2D.Instance.tappedObject==menuButtons[3]) {
				StartCoroutine(SelectCategory(GetPlacementByButton(3)));
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);				
			} else if(GUI_2D.Instance.tappedObject==menuButtons[4]) {
				StartCoroutine(SelectCategory(GetPlacementByButton(4)));
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);				
			} else if(GUI_2D.Instance.tappedObject==menuButtons[5]) {
				StartCoroutine(SelectCategory(GetPlacementByButton(5)));
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);				
			} else if(GUI_2D.Instance.tappedObject==menuButtons[6]) {
				StartCoroutine(SelectCategory(GetPlacementByButton(6)));
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);					
			
			} else if (GUI_2D.Instance.tappedObject==btn_buy_part) {
				StartCoroutine(OnBuyPart());
			} else if (GUI_2D.Instance.tappedObject==btn_speedup_gold) {
				GUI_2D.Instance.StartCoroutine(OnSpeedUpGold());
			} else if (GUI_2D.Instance.tappedObject==btn_speedup_free) {
				GUI_2D.Instance.StartCoroutine(OnSpeedUpGold());
			} else if (GUI_2D.Instance.tappedObject==btn_speedup_video) {
				GUI_2D.Instance.StartCoroutine(OnSpeedUpVideo());
			} else if(GUI_2D.Instance.tappedObject==btn_close) {
				StartCoroutine(GUI_2D.Instance.Get<GUI_Garage>().CloseCustomization());
			}
		}
		
		// Redrawn each frame while a timer exists, unless User.ForceForbidUpdateTimers is set.
		if(timerSaveData!=null && !User.ForceForbidUpdateTimers) {
			lbl_timer_time.SetText(Util.GetFormattedTime3((int)(timerSaveData.GetRechargeCountdown())), eFont.Font1, true, true);
			// Fraction of time left: e.g. 900 s of a 3600 s timer gives 0.25, which is clamped for
			// the bar but used unclamped as the texture scale.
			float progress = (float)timerSaveData.GetRechargeCountdown()/timerSaveData.maxTime;
			timer_pb.SetProgress(Mathf.Clamp01(progress));
			timer_pb_renderer.material.mainTextureScale = new Vector2(progress, 1);
			lbl_timer_gold_price.SetText(Util.FormatCash(TimerManager.GetEarlyGoldByTime((float)timerSaveData.GetRechargeCountdown(), timerSaveData.maxTime, GameDatas.GetSpeedUpMultiplier(timerSaveData.type))), eFont.Font1, true, true);
		}
	}	
	#endregion
	#region Parts
	void InitCategories() {
		// Splits the screen width into equal slots, one per tab. With a width of 700 and 7 buttons
		// each slot is 100 wide: button i sits at -350 + 50 + 100i (from -300 to 300) and divider
		// i at -250 + 100i, on the slot edges.
		float hwidthScreen = CGame.GetScreenWidth()/2;
		float leftPosX = -0;
		float screenWidth = CGame.GetScreenWidth();
		float width_line = screenWidth/menuButtons.Length;
		
		for(int i=0;i<menuButtons.Length;i++) {
			Vector3 buttonPos = menuButtons[i].transform.position;
			buttonPos.x = -hwidthScreen + leftPosX + width_line/2 + i*width_line;
			menuButtons[i].transform.position = buttonPos;
			
			Vector2 buttonBoxSize = menuButtons[i].GetComponent<BoxCollider2D>().size;
			buttonBoxSize.x = width_line;
			menuButtons[i].GetComponent<BoxCollider2D>().size = buttonBoxSize;
		}
		for(int i=0;i<menuLines.Length;i++) {
			Vector3 buttonPos = menuLines[i].transform.position;
			buttonPos.x = -hwidthScreen+leftPosX+width_line+i*width_line;
			menuLines[i].transform.position = buttonPos;
		}
		// Badges start hidden here; RefreshNotifications turns on those whose category has parts
		// available.
		for(int i=0;i<menuNotifications.Length;i++) {
			menuNotifications[i].gameObject.SetActive(false);
		}
		// The highlight's x scale is set to the width of one slot so it covers exactly one tab.
		Vector3 buttonSelectionScale = buttonSelection.transform.localScale;
		buttonSelectionScale.x = width_line;
		buttonSelection.transform.localScale = buttonSelectionScale;
	}
	
	/// <summary>
	/// Rebuilds the tiles for a placement, selects partType (none leaves no part selected),
	/// refreshes the buy panel, moves the garage camera to the placement's dummy and widens the
	/// tile background to fit.
	/// </summary>
	public void InitParts(ePartPlacement placement, ePartType partType) {
		//Delete parts
		if(guiCarCustomizationParts!=null)
			for(int i=0;i<guiCarCustomizationParts.Count;i++) {
				Destroy(guiCarCustomizationParts[i].gameObject);
			}
		guiCarCustomizationParts.Clear();
		
		//Setup new parts
		List<Part> myParts = vehicle.GetPartsByPlacement(placement);
		// Only non-null parts whose IsAvailable is true get a tile.
		List<Part> parts = new List<Part>();
		for(int i=0;i<myParts.Count;i++) {
			if(myParts[i] != null && myParts[i].IsAvailable)
				parts.Add(myParts[i]);
		}
		
		// Stock parts go first. Non-stock parts are ordered by the value of their first extra when
		// both have extras, otherwise by tier; e.g. two parts with no extras and tiers 2 and 1 end
		// up tier 1 first.
		parts.Sort(
			delegate(Part p1, Part p2) {
				if(vehicle.vehicleModel.IsStockPart(p1.partType) == true) { 
					if(vehicle.vehicleModel.IsStockPart(p2.partType) == true) {
						return 0;	
					} else
						return -1;	
				} else {
					if(vehicle.vehicleModel.IsStockPart(p2.partType) == true) {
						if(vehicle.vehicleModel.IsStockPart(p1.partType) == true) {
							return 0;	
						} else					
							return 1;
					} else {
						if(p1.parameters.extras.Count > 0 && p2.parameters.extras.Count > 0) {
							return p1.parameters.extras[0].value.CompareTo(p2.parameters.extras[0].value);
						} else	{
							return p1.tier.CompareTo(p2.tier);
						}
					}
				}
			}
		);
		
		float partWidth = 120;
		if(parts!=null) {
			int i_part_placement = 0;
			for(int i=0;i<parts.Count;i++) {
				if(parts[i]!=null) {
					Vector3 localpos = new Vector3();
					// Centres the row on x = 0 in steps of 120: four tiles give -180, -60, 60, 180
					// and three give -120, 0, 120.
					localpos.x = -partWidth*(parts.Count/2f-1)-partWidth*0.5f+partWidth*(i_part_placement++);
					localpos.z = -0.2f;
					AddPart(i, parts[i], placement, localpos);
				}
			}		
		}
		
		// The part looked up here becomes both the selection and the part restored later by
		// CheckLastValidPart.
		Part part = vehicle.GetPart(partType);
		lastValidPartOnCar = part;
		OnPartSelected(part);
		GUI_CarCustomizationPart guiCustomizationPart = GetPart(partType);
		if(guiCustomizationPart != null)
			guiCustomizationPart.OnBgr();
		Refresh();
		ShowUnlockFX();
		
		GUI_Garage.LastCustomizationCamPos = vehicle.vehicleModel.GetDummy(placement).camPos;
		GUI_Garage.LastCustomizationCamRot = vehicle.vehicleModel.GetDummy(placement).childCamRot;
		CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().SetFreeCam(false, vehicle.vehicleModel.GetDummy(placement).camPos, vehicle.vehicleModel.GetDummy(placement).childCamRot, false);
		
		Vector3 partsBackgroundScale = go_parts_background.transform.localScale;
		// Background width is 120 per tile, matching the spacing used for the tile positions.
		partsBackgroundScale.x = partWidth*guiCarCustomizationParts.Count;
		go_parts_background.transform.localScale = partsBackgroundScale;
	}
	
	/// <summary>
	/// Finds the tile by part type, skipping tiles with no part; returns null when none matches.
	/// </summary>
	public GUI_CarCustomizationPart GetPart(ePartType partType) {
		foreach(GUI_CarCustomizationPart customizationPart in guiCarCustomizationParts) {
			if(customizationPart != null && customizationPart.GetPart ()!=null && customizationPart.GetPart().partType == partType) {
				return customizationPart;
			}
		}
		
		return null;
	}
	void AddPart (int index, Part p, ePartPlacement placement, Vector3 localpos) {
		GUI_CarCustomizationPart gPart = (Instantiate(p_guiCarCustomizationPart) as GUI_CarCustomizationPart);
		// Passing false keeps the prefab's local values, and position and scale are set right
		// after.
		gPart.transform.SetParent(go_parts_parent.transform, false);
		gPart.transform.localPosition = localpos;
		gPart.transform.localScale = Vector3.one;
		gPart.Init(index, vehicle, placement, p);
		guiCarCustomizationParts.Add(gPart);
	}
	#endregion	
	#region Setup & Refresh 
	/// <summary>
	/// Rebuilds the bottom panel for SelectedPart: owned, or a running timer for this vehicle and
	/// part, shows go_hasPart; otherwise go_noPart shows the coin, gold and token prices, coloured
	/// by whether the player can pay them.
	/// </summary>
	public void Refresh() {
		if(vehicle == null)
			return;
		
		RefreshTimer();

		if(SelectedPart!=null && !vehicle.stockParts.Contains(SelectedPart)) {
			// A part whose upgrade timer is running counts as owned here, so it shows no price.
			bool isTiming = (timerSaveData!=null && timerSaveData.id == (int)vehicle.vType && timerSaveData.id2 == (int)SelectedPart.partType);
			bool hasPart = User.HasPart(vehicle.vType, SelectedPart.partType) || isTiming;
			go_hasPart.SetActive(hasPart);
			go_noPart.SetActive(!hasPart);
			if(!hasPart) {
				if(SelectedPart.Requirement.Get(RewardType.coin)>0) {
					lbl_price.SetText(Util.FormatCash(SelectedPart.Requirement.Get(RewardType.coin)), eFont.Font1, true, true);
					// Coin and gold share go_price_notenough; when both costs are set, the gold
					// check runs second and decides the flag.
					if(User.Params[RewardType.coin] < SelectedPart.Requirement.Get(RewardType.coin)) {
						go_price_notenough.SetActive(true);
						lbl_price.color = GUI_2D.colError;
					} else {
						go_price_notenough.SetActive(false);
						lbl_price.color = GUI_2D.colOk;
					}
				}
				if(SelectedPart.Requirement.Get(RewardType.gold)>0) {
					lbl_price_gold.SetText(Util.FormatCash(SelectedPart.Requirement.Get(RewardType.gold)), eFont.Font1, true, true);
					if(User.Params[RewardType.gold] < SelectedPart.Requirement.Get(RewardType.gold)) {
						go_price_notenough.SetActive(true);
						lbl_price_gold.color = GUI_2D.colError;
					} else {
						go_price_notenough.SetActive(false);
						lbl_price_gold.color = GUI_2D.colOk;
					}				
				}

				// The gold icon shows for any gold cost; the coin icon shows only when there is no
				// gold cost and the coin cost is positive.
				go_Gold.SetActive(SelectedPart.Requirement.Get(RewardType.gold)>0);
				go_Coin.SetActive(SelectedPart.Requirement.Get(RewardType.gold)<=0 && SelectedPart.Requirement.Get(RewardType.coin)>0);
				go_Token.SetActive(true);
				
				// Only the first of bronze, silver and gold tokens with a positive requirement is
				// shown, as owned/required (e.g. "3/5"), colourized when the player has less than
				// required.
				if(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_bronze)>0) {
					zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_vehicle_parts_bronze, false));

					if(User.Params[RewardType.token_vehicle_parts_bronze] < SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_bronze)) {
						go_token_notenough.SetActive(true);
						lbl_token_price.SetText(Util.Colorize(Util.FormatCash(User.Params[RewardType.token_vehicle_parts_bronze])+"/"+Util.FormatCash(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_bronze)), 5), eFont.Font1, true, true);
					} else {
						go_token_notenough.SetActive(false);
						lbl_token_price.SetText(Util.FormatCash(User.Params[RewardType.token_vehicle_parts_bronze])+"/"+Util.FormatCash(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_bronze)), eFont.Font1, true, true);
					}
				} else if(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_silver)>0) {
					zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_vehicle_parts_silver, false));

					if(User.Params[RewardType.token_vehicle_parts_silver] < SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_silver)) {
						go_token_notenough.SetActive(true);
						lbl_token_price.SetText(Util.Colorize(Util.FormatCash(User.Params[RewardType.token_vehicle_parts_silver])+"/"+Util.FormatCash(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_silver)), 5), eFont.Font1, true, true);
					} else {
						go_token_notenough.SetActive(false);
						lbl_token_price.SetText(Util.FormatCash(User.Params[RewardType.token_vehicle_parts_silver])+"/"+Util.FormatCash(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_silver)), eFont.Font1, true, true);
					}
				} else if(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_gold)>0) {
					zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_vehicle_parts_gold, false));

					if(User.Params[RewardType.token_vehicle_parts_gold] < SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_gold)) {
						go_token_notenough.SetActive(true);
						lbl_token_price.SetText(Util.Colorize(Util.FormatCash(User.Params[RewardType.token_vehicle_parts_gold])+"/"+Util.FormatCash(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_gold)), 5), eFont.Font1, true, true);
					} else {
						go_token_notenough.SetActive(false);
						lbl_token_price.SetText(Util.FormatCash(User.Params[RewardType.token_vehicle_parts_gold])+"/"+Util.FormatCash(SelectedPart.Requirement.Get(RewardType.token_vehicle_parts_gold)), eFont.Font1, true, true);
					}
				} else {
					go_Token.SetActive(false);
				}
				
				// Puts each icon back at its stored x before deciding the layout again, so a shift
				// from an earlier call does not build up. The first call only records the x,
				// before any shift is made.
				RestorePriceObjectX(go_Coin);
				RestorePriceObjectX(go_Gold);
				RestorePriceObjectX(go_Token);
				priceObjects.Clear();
				if(go_Coin != null && go_Coin.activeSelf) {
					priceObjects.Add(go_Coin);
				}
				if(go_Gold != null && go_Gold.activeSelf) {
					priceObjects.Add(go_Gold);
				}
				
				if(go_Token != null && go_Token.activeSelf) {
					priceObjects.Add(go_Token);
				}
				
				// A single visible price icon is moved to x = -30; with two or three icons each
				// keeps its original x.
				if(priceObjects.Count == 1) {
					Vector3 p = priceObjects[0].transform.localPosition;
					p.x = -30;
					priceObjects[0].transform.localPosition = p;
				}
			}
		} else {
			go_hasPart.SetActive(false);
			go_noPart.SetActive(false);				
		}
		
		// Stats are shown only for a selected part that is not a stock part.
		go_stats.SetActive(SelectedPart!=null && vehicle.vehicleModel.IsStockPart(SelectedPart.partType) == false);
		RefreshParts();
		GUI_CarCustomizationPart customizationPart = GetCustomizationPart(SelectedPart);
		// Marks only the tile that holds SelectedPart; when no tile holds it, every tile is
		// unmarked.
		foreach(GUI_CarCustomizationPart custPart in guiCarCustomizationParts) {
			custPart.SetSelected(custPart==customizationPart);
		}
		RefreshNotifications();
		
		if(timerSaveData!=null) {
			btn_speedup_free.gameObject.SetActive(timerSaveData.isFree);
			btn_speedup_gold.gameObject.SetActive(!timerSaveData.isFree);
		}
	}
		
	/// <summary>
	/// The first call for an object records its current local x and leaves it in place; later calls
	/// move it back to that x.
	/// </summary>
	void RestorePriceObjectX(GameObject go) {
		if(go == null)
			return;
		Vector3 p = go.transform.localPosition;
		if(!priceObjectsX.ContainsKey(go)) {
			priceObjectsX[go] = p.x;
			return;
		}
		p.x = priceObjectsX[go];
		go.transform.localPosition = p;
	}
	
	void RefreshParts() {
		for(int i=0;i < guiCarCustomizationParts.Count;i++) {
			guiCarCustomizationParts[i].Refresh();
		}
	}
	
	/// <summary>
	/// CheckLastValidPart runs before the static placement is updated, so it reverts a preview on
	/// the category being left, not on the one being opened.
	/// </summary>
	public IEnumerator SelectCategory(ePartPlacement placement, ePartType partType = ePartType.none) {	
		if(vehicle!=null) {
			CheckLastValidPart();
			
			if(lastPartPlacement != placement)
				lastPartPlacement = placement;
			
			if(lastPartType != partType)
				lastPartType = partType;
				
			// GetButtonIdxByPlacement returns 0 for an unknown placement, so the highlight then
			// sits on the first tab.
			int buttonIdx = GetButtonIdxByPlacement(placement);
			buttonSelection.gameObject.SetActive(buttonIdx >= 0);
			buttonSelection.transform.localPosition = menuButtons[buttonIdx].transform.localPosition;
			
			// The model's owned and stock parts are checked before the tiles are built, and the
			// garage's default parameters and vehicle infos are refreshed too.
			vehicle.vehicleModel.CheckOwnedParts();
			vehicle.vehicleModel.CheckStockParts();
			
			if(GUI_2D.Instance.Get<GUI_Garage>() != null) {
				GUI_2D.Instance.Get<GUI_Garage>().RefreshDefaultParameters();
				GUI_2D.Instance.Get<GUI_Garage>().RefreshVehicleInfos();
			}
			
			// If no type is requested, or the vehicle has no such part, the tile selected is the
			// part currently fitted at this placement, or none.
			if(partType == ePartType.none || vehicle.GetPart(partType) == null) {
				Part addedPart = vehicle.vehicleModel.GetAddedPartAtPlacement(placement);
				InitParts(placement, addedPart!=null ? addedPart.partType : ePartType.none);	
			} else
				InitParts(placement, partType);
		}
		
		yield break;
	}	
	#endregion	
	#region Private methods
	/// <summary>
	/// Finds a tile by reference equality of its part; returns null if none matches.
	/// </summary>
	GUI_CarCustomizationPart GetCustomizationPart(Part p) {
		foreach(GUI_CarCustomizationPart part in guiCarCustomizationParts) {
			if(part.GetPart() == p)
				return part;
		}
		return null;
	}

	/// <summary>
	/// Any tile selection passes through here; it may play the pending buy effect and shows the
	/// customization tutorial step 3.
	/// </summary>
	public void OnPartSelected(Part part) {
		SelectedPart = part;
		ShowUnlockFX();
		MenuTutorial.Show(MenuTutorial.eID.customization, 3);
	}
	
	/// <summary>
	/// Plays the vehicle's buy effect once for the selected part when needToPlayBuyFX is set, then
	/// clears the flag; with no selection the flag stays set.
	/// </summary>
	public void ShowUnlockFX() {
		if(SelectedPart!=null) {
			if(needToPlayBuyFX && vehicle!=null) {
				vehicle.PlayPartBuyFx(SelectedPart);
			}
			needToPlayBuyFX = false;
		}
	}
	
	/// <summary>
	/// Fits lastValidPartOnCar again when the part fitted at lastPartPlacement is at the same
	/// placement but not owned, undoing a preview.
	/// </summary>
	void CheckLastValidPart() {
		if(vehicle != null && vehicle.vehicleModel != null) {
			Part currentSelectedPart = vehicle.vehicleModel.GetAddedPartAtPlacement(lastPartPlacement);
			if(currentSelectedPart != null && lastValidPartOnCar != null && currentSelectedPart.partPlacement == lastValidPartOnCar.partPlacement && !User.HasPart(vehicle.vType, currentSelectedPart.partType)) {
				vehicle.vehicleModel.SetUpPart(lastValidPartOnCar);
			}
		}
	}
			
	/// <summary>
	/// Inverse of GetButtonIdxByPlacement for indexes 0–6; any other index gives BackBumper.
	/// </summary>
	ePartPlacement GetPlacementByButton(int buttonIdx) {
		ePartPlacement placement = ePartPlacement.BackBumper;
		switch(buttonIdx) {
			case 0: placement = ePartPlacement.FrontBumper; break;
			case 1: placement = ePartPlacement.BackBumper; break;
			case 2: placement = ePartPlacement.Roof; break;
			case 3: placement = ePartPlacement.Side; break;
			case 4: placement = ePartPlacement.Window; break;
			case 5: placement = ePartPlacement.Wheel; break;
			case 6: placement = ePartPlacement.Paint; break;
		}
		return placement;
	}
	
	int GetButtonIdxByPlacement (ePartPlacement placement) {
		switch(placement) {
			case ePartPlacement.FrontBumper : return 0;
			case ePartPlacement.BackBumper  : return 1;
			case ePartPlacement.Roof 		: return 2;
			case ePartPlacement.Side 		: return 3;
			case ePartPlacement.Window 	    : return 4;
			case ePartPlacement.Wheel 		: return 5;
			case ePartPlacement.Paint 		: return 6;
		}
		return 0;
	}
	
	void RefreshNotifications () {
		for(int i=0;i<menuNotifications.Length;i++) {
			// Badge i is shown when the player has at least one available part in the category of
			// tab i.
			menuNotifications[i].gameObject.SetActive(User.GetAvailablePartCountByPlacement(vehicle, GetPlacementByButton(i)) == 0 ? false : true);
		}
	}	
	
	/// <summary>
	/// Reads the car-part timer, shows the timer panel when one exists and sets its category icon
	/// from the placement of the timed part on this vehicle.
	/// </summary>
	public void RefreshTimer() {
		if(vehicle != null) {
			timerSaveData = User.GetTimerSaveData(eTimerType.car_part);
			if(timerSaveData != null) {
				go_timer.SetActive(true);
				Part part = vehicle.GetPart((ePartType)timerSaveData.id2);
				if(part != null) {
					switch(part.partPlacement) {
						// menuButtonMaterials must follow the same order as the tab buttons, index
						// 0–6.
						case ePartPlacement.FrontBumper: timer_category_icon.material = menuButtonMaterials[0]; break;
						case ePartPlacement.BackBumper: timer_category_icon.material = menuButtonMaterials[1]; break;
						case ePartPlacement.Roof: timer_category_icon.material = menuButtonMaterials[2]; break;
						case ePartPlacement.Side: timer_category_icon.material = menuButtonMaterials[3]; break;
						case ePartPlacement.Window: timer_category_icon.material = menuButtonMaterials[4]; break;
						case ePartPlacement.Wheel: timer_category_icon.material = menuButtonMaterials[5]; break;
						case ePartPlacement.Paint: timer_category_icon.material = menuButtonMaterials[6]; break;
					}
				}
				
				lbl_timer_time.SetText(Util.GetFormattedTime3((int)(timerSaveData.GetRechargeCountdown())), eFont.Font1, true, true);
				// Video speed-up time is shown in whole minutes: e.g. 900 s gives 15, and 90 s
				// gives 1 because the cast truncates.
				lbl_timer_video_time.SetText(string.Format(Localization.Localize("TIMER_video_title_2"), (int)(GameDatas.GetVideoSpeedUpTime(timerSaveData.type)/60f)), eFont.Font1, true, true);
			} else {
				go_timer.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Expects timerSaveData to be set; it marks the timer free and swaps the gold button for the
	/// free one.
	/// </summary>
	public void SetFreeTimer() {
		timerSaveData.isFree = true;
		btn_speedup_free.gameObject.SetActive(timerSaveData.isFree);
		btn_speedup_gold.gameObject.SetActive(!timerSaveData.isFree);
	}
	
	/// <summary>
	/// Reverts an unowned preview, re-checks the model's parts and sends the garage camera back to
	/// its default position.
	/// </summary>
	public void OnClose () {
		CheckLastValidPart();
		if(vehicle != null && vehicle.vehicleModel != null) {
			vehicle.vehicleModel.CheckOwnedParts();
			vehicle.vehicleModel.CheckStockParts();
			if(CGame.Instance.MainCamera != null) {
				CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().SetDefaultCamPos(false);
			}
		}
	}

	/// <summary>
	/// Only one car-part timer can run: while one exists, tapping buy opens the timer-in-progress
	/// popup instead of buying.
	/// </summary>
	public IEnumerator OnBuyPart() {
		if(timerSaveData == null) {
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
			// When the requirement is not met, the requirement's own warning is shown and nothing
			// is paid.
			if(SelectedPart.IsProgressCompleted()) {
				
				SelectedPart.Requirement.PayRequirement();
				User.OnParamChanged();
				
				// The timer ends UpgradeTime seconds from now, e.g. 3600 gives an end one hour
				// later, stored as DateTime ticks with the vehicle id and part type as its ids.
				TimerSaveData tsd = new TimerSaveData(eTimerType.car_part, (int)SelectedPart.vehicleId, (int)SelectedPart.partType, SelectedPart.UpgradeTime, System.DateTime.Now.AddSeconds(SelectedPart.UpgradeTime).Ticks);
				User.AddTimer(tsd, true);
				// Selecting the part again lets ShowUnlockFX play a pending buy effect.
				OnPartSelected(SelectedPart);
				
				// The panel is redrawn only when vehicle parts use timers; the new timer then
				// makes the part count as owned in Refresh.
				if(GameDatas.USE_TIMER_FOR_VEHICLE_PARTS) {
					Refresh();
				}
				
				MenuTutorial.Show(MenuTutorial.eID.customization, 4);
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
				
				AchievementSystem.IncreaseValue(eAchievement.BuyCustomParts_Level1, 1);
				AchievementSystem.IncreaseValue(eAchievement.BuyCustomParts_Level2, 1);
				AchievementSystem.IncreaseValue(eAchievement.BuyCustomParts_Level3, 1);
				
				Dictionary<string, object> dic = new Dictionary<string, object>() {
					{"VehicleID", User.SelectedVehicle.ToString()},
					{"Tier", ((int)User.LastSelectedTier).ToString()},
					{"UserLevel", User.LastSelectedLevelId.ToString()},
					{"PartType", SelectedPart.partType.ToString()}
				};
				PluginManager.analytics.TrackEvent(eEvent.BuyPart, dic);
				yield return 0;
			} else {
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				yield return GUI_2D.Instance.StartCoroutine(SelectedPart.Requirement.ShowWarining());
			}
		} else {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(timerSaveData));
		}
	}
	
	IEnumerator OnSpeedUpGold() {
		if(timerSaveData != null) {
			// The price comes from the time left over maxTime with the timer type's multiplier,
			// the same formula as the gold label in Update; a free timer costs 0.
			int cost = timerSaveData.isFree ? 0 : TimerManager.GetEarlyGoldByTime((float)timerSaveData.GetRechargeCountdown(), timerSaveData.maxTime, GameDatas.GetSpeedUpMultiplier(timerSaveData.type));
			if(User.Params[RewardType.gold] >= cost) {
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
				
				User.Params[RewardType.gold] -= cost;
				User.OnParamChanged();
				// Speeding up by maxTime seconds covers the whole timer.
				bool isCompleted = User.SpeedUpTimer(timerSaveData, (int)timerSaveData.maxTime);
				GUI_2D.Instance.RefreshMap();

				Dictionary<string, object> dic2 = new Dictionary<string, object>() {
					{"Type", timerSaveData.type.ToString()},
					{"Tier", ((int)User.LastSelectedTier).ToString()},
					{"UserLevel", User.LastSelectedLevelId.ToString()}				
				};
				PluginManager.analytics.TrackEvent(eEvent.TimerFinish, dic2);
				
				dic2 = new Dictionary<string, object>() {
					{"Placement", "PartTimerFinish"},
					{"LevelID", User.LastSelectedLevelId},
					{"Tier", User.LastSelectedTier},
					{"Gold", cost}
				};
				PluginManager.analytics.TrackEvent(eEvent.SpendGold, dic2);
				
				AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level1, 1);
				AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level2, 1);
				AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level3, 1);

			} else {
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				// The popup receives this method and the missing amount, e.g. a cost of 50 with 30
				// gold gives 20.
				GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(OnSpeedUpGold, RewardType.gold, cost-User.Params[RewardType.gold]));
			}
		}
		yield return 0;
	}
	
	IEnumerator OnSpeedUpVideo() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		
		// OnTimerVideoEnded is registered as CGame.LastVideoAction before the video starts; the
		// analytics event and achievements are counted when the video is shown.
		if(PluginManager.ads.HasCachedRewardedVideo()) {
			CGame.LastVideoAction = OnTimerVideoEnded;
			PluginManager.ads.ShowRewardedVideo();
			
			Dictionary<string, object> dic2 = new Dictionary<string, object>() {
				{"Placement", "CarCustomizationTimer"},
				{"LevelID", User.LastSelectedLevelId},
				{"Tier", (int)User.LastSelectedTier}
			};
			PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, dic2);
			
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level1, 1);
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level2, 1);
			AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level3, 1);
		} else {
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
		}
	}
	
	IEnumerator OnTimerVideoEnded() {
		// Shortens the timer by the video speed-up time for its type, then refreshes the
		// start-game screen if present and the map.
		bool isCompleted = User.SpeedUpTimer(timerSaveData, (int)GameDatas.GetVideoSpeedUpTime(timerSaveData.type));
		if(GUI_2D.Instance.Get<GUI_StartGame>() != null) {
			GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
		}
		GUI_2D.Instance.RefreshMap();
		
		yield return 0;
	}
	#endregion
}
