/*
 * Shows the new-weapon popup for the weapon type in values[0]. Show copies the weapon sprite's
 * offset, scale and texture onto the icon and particle systems, then waits while the screen stays
 * shown. Taps are ignored until inputEnabled is true. OK closes the popup and restores the top
 * bar. Show me also makes this weapon the selected one and opens the weapons screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public	class	GUI_Buy_Weapon : GUI_Base {
	
	public	Transform	btn_ok;
	public	Transform	btn_show_me;
	
	public	Animation	animShow;
	public	GameObject	weapon_icon;
	public	List<ParticleSystem>	particles;
	
	ePartType		weaponID;
	
	public	override	IEnumerator Show(params object[] values){
		gameObject.SetActive(true);
		// Both handlers clear this flag before closing, so a second tap during the close is
		// ignored.
		inputEnabled			= false;
		OnCloseAction			= OnOk;
		
		weaponID				= (ePartType)values[0];
		Sprite pic				= CGame.Instance.storage.GetWeaponSprite(weaponID);
		weapon_icon.transform.localPosition		= new Vector3(pic.offset.x, pic.offset.y, weapon_icon.transform.localPosition.z);
		weapon_icon.transform.localScale		= new Vector3(pic.scale.x,pic.scale.y, weapon_icon.transform.localPosition.z);
		weapon_icon.GetComponent<Renderer>().material.mainTexture	= pic.GetTexture();
		
		// Only the first particle system follows the sprite offset; all of them get its X scale as
		// start size and its texture.
		particles[0].transform.localPosition	= new Vector3(pic.offset.x, pic.offset.y, particles[0].transform.localPosition.z);
		foreach(ParticleSystem ps in particles) {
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
		// Yields for the clip's length, so a caller yielding on this coroutine waits until the
		// animation ends.
		float time			= animShow.GetClip("GUI_Buy_Weapon").length;
		
		animShow.Play("GUI_Buy_Weapon");
		yield return new WaitForSeconds(time);
	}

	IEnumerator	OnOk () {
		if(inputEnabled) {
			inputEnabled		= false;
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Buy_Weapon>());
			GUI_2D.Instance.ShowTopBar(null,false);
		}
	}
	
	IEnumerator	OnShowMe () {
		if(inputEnabled) {
			inputEnabled		= false;

			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Buy_Weapon>());
			GUI_2D.Instance.ShowTopBar(null,false);

			// Set only after the popup has fully closed, just before the weapons screen opens.
			User.SelectedWeaponType				= weaponID;
			GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnWeapons());
		}
	}
}
