/*
 * Shows the new-car popup for the vehicle in values[0]. Show copies that vehicle's sprite texture,
 * offset and scale onto the icon and its particle systems, then waits while the screen stays
 * shown. Taps are ignored until inputEnabled becomes true, which this class never sets itself. OK
 * closes the popup and restores the top bar. Show me also selects the vehicle, loads it into the
 * garage if one exists and opens the garage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public	class	GUI_Buy_Car : GUI_Base {
	
	public	Transform	btn_ok;
	public	Transform	btn_show_me;
	
	public	Animation	animShow;
	public	Animation	animShowCar;
	public	GameObject	car_icon;
	public	List<ParticleSystem>	car_particles;
	
	eVehicle		vehicleID;
	
	public	override	IEnumerator Show(params object[] values){
		gameObject.SetActive(true);
		// Blocks taps during the show animation; both handlers check the flag and clear it again,
		// so one tap cannot run two actions.
		inputEnabled			= false;
		OnCloseAction			= OnOk;
		
		vehicleID				= (eVehicle)values[0];
		Sprite pic				= CGame.Instance.storage.GetVehicleSprite(vehicleID);
		car_icon.GetComponent<Renderer>().material.mainTexture	= pic.GetTexture();
		car_icon.transform.localPosition		= new Vector3(pic.offset.x, pic.offset.y, car_icon.transform.localPosition.z);
		car_icon.transform.localScale			= new Vector3(pic.scale.x,pic.scale.y,1.0f);
		
		// Only the first particle system is moved to the sprite offset; every particle system gets
		// the sprite's X scale as its start size, plus the sprite's texture.
		car_particles[0].transform.localPosition	= new Vector3(pic.offset.x, pic.offset.y, car_particles[0].transform.localPosition.z);
		foreach(ParticleSystem ps in car_particles) {
			ps.startSize		= pic.scale.x;
			ps.GetComponent<Renderer>().material.mainTexture	= pic.GetTexture();
		}
	
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		while(isShown)
			yield return 0;
	}

	protected override void Update () {
		base.Update();
		
		if(GUI_2D.Instance.tappedObject == null || !inputEnabled)
			return;

		if(GUI_2D.Instance.tappedObject == btn_ok) {
			GUI_2D.Instance.StartCoroutine(OnOk());
		} else if(GUI_2D.Instance.tappedObject == btn_show_me) {
			GUI_2D.Instance.StartCoroutine(OnShowMe());
		}
	}

	public	override	IEnumerator	PlayShowAnim() {
		// Waits for the length of the GUI_Buy_Car clip only; the car clip plays alongside it and
		// is not waited for.
		float time			= animShow.GetClip("GUI_Buy_Car").length;
		
		animShow.Play("GUI_Buy_Car");
		animShowCar.Play("GUI_New_Car");
		yield return new WaitForSeconds(time);
	}

	IEnumerator	OnOk () {
		if(inputEnabled) {
			inputEnabled		= false;

			// The top bar is shown only after the close coroutine has finished.
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Buy_Car>());
			GUI_2D.Instance.ShowTopBar(null,false);
		}
	}
	
	IEnumerator	OnShowMe () {
		if(inputEnabled) {
			inputEnabled		= false;

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Buy_Car>());
			GUI_2D.Instance.ShowTopBar(null,false);
		
			User.SelectedVehicle			= vehicleID;
			if(GarageLogic.Instance != null)
				GarageLogic.Instance.LoadVehicle(User.SelectedVehicle);

			GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnGarage());
		}
	}
}
