/*
 * Shows the new-part popup for vehicleID (values[0]) and partType (values[1]). It finds where that
 * part sits on the current vehicle, enables the matching preview and particle object, and waits
 * while the screen stays shown. Install it closes the popup, then either jumps the open garage's
 * customization to the part's category or sets the part up on a temporary vehicle and on the
 * current one. Install and show it closes the popup and runs ShowTimerCustomizationIE to open
 * customization at that part.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public	class	GUI_Buy_Parts : GUI_Base {
	
	public	Transform	btn_install_and_showit;
	public	Transform	btn_install_it;
	
	public	Animation	animShow;
	public	Animation	animShowCar;

	public List<Transform>	parts;
	public List<Transform>	particles;
	
	eVehicle		vehicleID;
	ePartType		partType;
	ePartPlacement	placementID;
	
	public override IEnumerator Show (params object[] values) {
		gameObject.SetActive(true);
		inputEnabled			= false;
		OnCloseAction			= OnInstallIt;
		
		vehicleID				= (eVehicle)values[0];
		partType				= (ePartType)values[1];
		// Stays FrontBumper when there is no current vehicle or it has no part of this type.
		placementID				= ePartPlacement.FrontBumper;
		
		Vehicle v			= CGame.Instance.GetVehicle();
		if(v != null) {
			Part p			= v.GetPart(partType);
			if(p != null) {
				placementID		= p.partPlacement;
			}
		}
		
		// Hides every preview so only the one picked below stays visible.
		parts.ForEach(delegate(Transform c) { c.gameObject.SetActive(false); });
		particles.ForEach(delegate(Transform c) { c.gameObject.SetActive(false); });
		
		// parts and particles must share this order, with indexes 0 to 6 for BackBumper,
		// FrontBumper, Roof, Side, Paint, Wheel and Window. For example, Roof shows parts[2] and
		// particles[2]; a placement not listed keeps index 0.
		int index				= 0;
		switch(placementID) {
		case	ePartPlacement.BackBumper: index = 0; break;
		case	ePartPlacement.FrontBumper: index = 1; break;
		case	ePartPlacement.Roof: index = 2; break;
		case	ePartPlacement.Side: index = 3; break;
		case	ePartPlacement.Paint: index = 4; break;
		case	ePartPlacement.Wheel: index = 5; break;
		case	ePartPlacement.Window: index = 6; break;
		}
		parts[index].gameObject.SetActive(true);
		particles[index].gameObject.SetActive(true);
	
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		while(isShown)
			yield return 0;
	}

	protected override void Update () {
		base.Update();
		
		if(GUI_2D.Instance.tappedObject == null || !inputEnabled)
			return;
	
		if(GUI_2D.Instance.tappedObject == btn_install_and_showit) {
			GUI_2D.Instance.StartCoroutine(OnInstallAndShowIt());
		} else if(GUI_2D.Instance.tappedObject == btn_install_it) {
			GUI_2D.Instance.StartCoroutine(OnInstallIt());
		}
	}

	public	override	IEnumerator	PlayShowAnim() {
		// Uses the car popup's clip names, so this object's Animation components must carry
		// GUI_Buy_Car and GUI_New_Car clips.
		float time			= animShow.GetClip("GUI_Buy_Car").length;
		
		animShow.Play("GUI_Buy_Car");
		animShowCar.Play("GUI_New_Car");
		yield return new WaitForSeconds(time);
	}

	IEnumerator OnInstallIt () {
		if(inputEnabled) {
			inputEnabled			= false;
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Buy_Parts>());
		
			// True when the part's vehicle is not the currently selected one.
			bool hasCarChange			= (User.SelectedVehicle == vehicleID) ? false : true;
			
			// ...INSTANTIATE A TEMP VEHICLE TO LOOK UP THIS PART
			Vehicle vehicle				= Instantiate(CGame.Instance.storage.GetVehicle(vehicleID)) as Vehicle;
			// Built from vehicleID's saved data so GetPart reflects that vehicle's installed
			// parts, and moved 100000 units up, far above the scene, until it is destroyed.
			vehicle.Init(true, User.GetVehicleSaveData(vehicleID));
			vehicle.transform.position		= Vector3.up * 100000.0f;

			Part p						= vehicle.GetPart(partType);
			if(p != null) {
				// With the garage open on the same vehicle, the part's placement and type go into
				// GUI_CarCustomization's static fields with the buy effect flagged, and
				// customization jumps to that category.
				if(GUI_2D.Instance.Get<GUI_Garage>() != null && !hasCarChange) {
					GUI_CarCustomization.lastPartPlacement		= p.partPlacement;
					GUI_CarCustomization.lastPartType			= p.partType;
					GUI_CarCustomization.needToPlayBuyFX		= true;
					
					// ...DESTROY THE TEMP VEHICLE
					Destroy(vehicle.gameObject);
					yield return GUI_2D.Instance.StartCoroutine(
						GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.SelectCategory(GUI_CarCustomization.lastPartPlacement, GUI_CarCustomization.lastPartType));

				} else {
					// Otherwise the part is set up on the temporary model and the temporary
					// vehicle is destroyed. Then the part of the same type on the current vehicle,
					// if there is one, is set up again.
					vehicle.vehicleModel.SetUpPart(p);
					
					// ...DESTROY THE TEMP VEHICLE
					Destroy(vehicle.gameObject);


					vehicle					= CGame.Instance.GetVehicle();
					if(vehicle != null) {
						p					= vehicle.GetPart(partType);
						if(p != null) {
							vehicle.vehicleModel.SetUpPart(p);
						}
					}
				}
				
			} else
				Destroy(vehicle.gameObject);
		}
	}
	
	IEnumerator OnInstallAndShowIt () {
		if(inputEnabled) {
			inputEnabled		= false;
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Buy_Parts>());
			GUI_2D.Instance.ShowTopBar(null,false);
		
			// Started on GUI_2D rather than on this popup, so the coroutine is not tied to this
			// popup's object after it closes.
			GUI_2D.Instance.StartCoroutine(ShowTimerCustomizationIE(vehicleID, partType));
		}
	}

	/// <summary>
	/// Does nothing without a top bar. Otherwise it selects vehicleId, reloads the garage vehicle
	/// if its type differs and looks partType up on it. If the part is found, placement and type go
	/// into GUI_CarCustomization's static fields with the buy effect flagged. If the garage is open
	/// and no reload happened, customization jumps to the category; otherwise the garage is closed
	/// immediately and customization opens through the top bar.
	/// </summary>
	public	static	IEnumerator ShowTimerCustomizationIE(eVehicle vehicleId, ePartType partType) {
		if(GUI_2D.Instance.guiTopBar != null) {
			User.SelectedVehicle			= vehicleId;

			bool hasCarChange			= false;
			if(GarageLogic.Instance.GetVehicle().vType != User.SelectedVehicle) {
				hasCarChange	= true;
				GarageLogic.Instance.LoadVehicle(User.SelectedVehicle);
			}

			Part p							= GarageLogic.Instance.GetVehicle().GetPart(partType);
			if(p != null) {
				GUI_CarCustomization.lastPartPlacement		= p.partPlacement;
				GUI_CarCustomization.lastPartType			= p.partType;
				GUI_CarCustomization.needToPlayBuyFX		= true;
				if(GUI_2D.Instance.Get<GUI_Garage>() != null && !hasCarChange) {
					yield return GUI_2D.Instance.StartCoroutine(
						GUI_2D.Instance.Get<GUI_Garage>().guiCarCustomization.SelectCategory(GUI_CarCustomization.lastPartPlacement, GUI_CarCustomization.lastPartType));
				} else {
					GUI_2D.Instance.CloseImmediate<GUI_Garage>();
					yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnCustomize());
				}
			}
		}
	}
}
