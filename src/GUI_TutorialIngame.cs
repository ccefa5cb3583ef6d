/*
 * Shows an in-game tutorial popup chosen by the IngameTutorial passed as the first Show argument.
 * Show hides every panel, then turns on and animates the one that matches the tutorial ID,
 * sometimes pointing an arrow at the matching HUD element. After that it either eases
 * Time.timeScale down to zero with ScaleDown or sets it to zero at once, and pauses the vehicle
 * sound. Update sends OK taps to OnOk and control-button taps to the three control handlers. OnOk
 * hides the panels, restores time (ScaleUp reuses the fixed timestep ScaleDown saved), marks
 * tutorials complete and closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GUI_TutorialIngame : GUI_Base {
	/// <summary>
	/// Set from values[0] in Show and read again in OnOk for its ID and SlowDownTimeScale, so Show
	/// must run before OnOk.
	/// </summary>
	private IngameTutorial _ingameTutorial;

	[Header("Arrow")]
	public GameObject			go_arrow;
	
	[Header("Controls")]
	public Transform			btn_ok;
	public GameObject			go_select_control;
	public Transform			btn_control_touch_1;
	public Transform			btn_control_touch_2;
	public Transform			btn_control_tilt;
	/// <summary>
	/// Marker that RefreshControlLabels moves over the button of the current control scheme.
	/// </summary>
	public Transform			control_selection;
	public GameObject			general_2_continue_text;
	
	[Header("Weapons")]
	public GameObject			go_weapons;
	
	[Header("Beastmode")]
	public GameObject			go_beastmode;
	public Transform			btn_beastmode_ok;
	public GameObject			go_beastmode_touch2;
	public Transform			btn_beastmode_ok_touch_2;
	
	[Header("Beastmode2")]
	public GameObject			go_beastmode2;
	public GameObject			go_beastmode2_touch2;
	
	[Header("Jumper")]
	public GameObject			go_jumper;
	public Transform			btn_jumper_ok;
	
	[Header("Combo")]
	public GameObject			go_combo;
	public Transform			btn_combo_ok;
	
	[Header("Turret mode")]
	public GameObject			go_turret;
	public Transform			btn_turret_ok;
	
	[Header("FatZombie")]
	public GameObject			go_fatzombie;
	public Transform			btn_fatzombie_ok;
	
	
	/// <summary>
	/// Fixed timestep saved by ScaleDown before it shrinks it. Only ScaleDown assigns it; ScaleUp
	/// scales back up from whatever value it holds.
	/// </summary>
	public float				lastFixedDeltaTime;
	
	public override IEnumerator Show(params object[] values) {
		GameLogic.Instance.vehicle.vehicleSound.MuteMusic();
		gameObject.SetActive(true);
		
		go_arrow.SetActive(false);
		
		// Registers OnOk as the close action, so a close that goes through GUI_Base runs the same
		// hide, time-restore and completion steps as the OK buttons.
		OnCloseAction		= OnOk;
		// values[0] must be an IngameTutorial; the cast throws for any other type.
		_ingameTutorial		= (IngameTutorial)values[0];
		
		// Every panel is switched off before one is chosen, so a panel left active by an earlier
		// tutorial cannot stay visible alongside the new one.
		go_select_control.gameObject.SetActive(false);
		go_weapons.gameObject.SetActive(false);
		go_beastmode.gameObject.SetActive(false);
		go_beastmode_touch2.gameObject.SetActive(false);
		go_beastmode2.gameObject.SetActive(false);
		go_beastmode2_touch2.gameObject.SetActive(false);
		go_jumper.gameObject.SetActive(false);
		go_fatzombie.gameObject.SetActive(false);
		go_combo.gameObject.SetActive(false);
		go_turret.gameObject.SetActive(false);
		
		RefreshControlLabels();
		
		// The base show finishes before the chosen panel plays its own slide-in animation.
		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		
		switch(_ingameTutorial.ID){
		case IngameTutorial.eTutorialId.selectControl_and_killZombies:

			
			go_select_control.SetActive(true);
			yield return StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_select_control));
			break;
		case IngameTutorial.eTutorialId.beastmode:
			
			go_beastmode.SetActive(true);
			GameLogic.Instance.hud.SetWeaponVisible(false);
			GameLogic.Instance.hud.SetBeastModeVisible(true);
			// Beast mode is switched on in the vehicle physics, so the player can use it while
			// this tutorial is running.
			GameLogic.Instance.vehicle.vehiclePhysics.IsBeastModeEnabled = true;
			
			go_arrow.SetActive(true);
			go_arrow.transform.position = GameLogic.Instance.hud.go_beastmode.transform.position;
			
			yield return StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_beastmode));
			break;
		case IngameTutorial.eTutorialId.beastmode2:
			
			
			GameObject go = null;
			// The touch2 scheme gets its own beastmode2 panel; every other scheme uses the default
			// one.
			if(User.Control == eControl.touch2){
				go = go_beastmode2_touch2;
			}else{
				go = go_beastmode2;
			}
			
			go.SetActive(true);
			GameLogic.Instance.hud.SetBeastModeVisible(true);
			GameLogic.Instance.hud.SetWeaponVisible(false);
			GameLogic.Instance.vehicle.vehiclePhysics.IsBeastModeEnabled = true;
			// Pushes the vehicle's current beast-mode progress to the HUD, so the bar matches the
			// physics state.
			GameLogic.Instance.hud.SetBeastModeProgress(GameLogic.Instance.vehicle.vehiclePhysics.BeastModeProgress, false,true);
			yield return StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go));
			break;
		case IngameTutorial.eTutorialId.jumper:
			
			go_jumper.SetActive(true);
			GameLogic.Instance.hud.SetWeaponVisible(false);
			GameLogic.Instance.hud.SetBeastModeVisible(false);
			
			yield return StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_jumper));
			break;
		case IngameTutorial.eTutorialId.fatZombie:
			
			go_fatzombie.SetActive(true);
			GameLogic.Instance.hud.SetWeaponVisible(false);
			GameLogic.Instance.hud.SetBeastModeVisible(false);
			
			yield return StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_fatzombie));
			break;
		case IngameTutorial.eTutorialId.combo:
			
			go_combo.SetActive(true);
			GameLogic.Instance.hud.SetWeaponVisible(false);
			GameLogic.Instance.hud.SetBeastModeVisible(false);
			
			go_arrow.SetActive(true);
			go_arrow.transform.position = GameLogic.Instance.hud.go_combo.transform.position;
			
			yield return StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_combo));
			break;
		case IngameTutorial.eTutorialId.turretMode:
			
			// Turret mode only turns on its panel, with no show animation and no HUD changes.
			go_turret.SetActive(true);
			
			break;
		case IngameTutorial.eTutorialId.useWeapon:
			
			go_weapons.SetActive(true);
			GameLogic.Instance.hud.SetWeaponVisible(true);
			// With no equipped weapon the magazine count shown is 0; the progress bar is always
			// set full (1f).
			Weapon wpn = GameLogic.Instance.vehicle.GetEquipedWeapon();
			GameLogic.Instance.hud.SetWeaponProgress(1f, false, wpn != null ? wpn.magazines : 0, true);
			
			go_arrow.SetActive(true);
			go_arrow.transform.position = GameLogic.Instance.hud.go_weapon.transform.position;
			
			yield return StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_weapons));
			break;
		}
		
		// SlowDownTimeScale wins over NeedToStopGame. If neither is set, time keeps running.
		// ScaleDown is started but not awaited, so Show returns while time is still slowing.
		if (_ingameTutorial.SlowDownTimeScale) {
            StartCoroutine(ScaleDown());
    	} else if (_ingameTutorial.NeedToStopGame) {
            Time.timeScale = 0;
        }
        
        GameLogic.Instance.vehicle.vehicleSound.Pause(true);
	}
	
    protected override void Update() {
		base.Update();
		// Each OK button starts OnOk on GUI_2D.Instance rather than on this component, then plays
		// the button click.
		if(GUI_2D.Instance.tappedObject == btn_ok){
			GUI_2D.Instance.StartCoroutine(OnOk());	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_beastmode_ok || GUI_2D.Instance.tappedObject == btn_beastmode_ok_touch_2){
			GUI_2D.Instance.StartCoroutine(OnOk());	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_jumper_ok){
			GUI_2D.Instance.StartCoroutine(OnOk());	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_fatzombie_ok){
			GUI_2D.Instance.StartCoroutine(OnOk());	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_combo_ok){
			GUI_2D.Instance.StartCoroutine(OnOk());	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_turret_ok){
			GUI_2D.Instance.StartCoroutine(OnOk());	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_control_tilt){
			OnControl_Tilt();	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_control_touch_1){
			OnControl_Touch_1();	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}else if(GUI_2D.Instance.tappedObject == btn_control_touch_2){
			OnControl_Touch_2();	
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		}
	}
	
	
	
	/// <summary>
	/// Moves the marker onto the button for User.Control, shifted 0.1 units along negative z. For a
	/// scheme other than these three, the marker stays where it was.
	/// </summary>
	private void RefreshControlLabels(){
		if(User.Control == eControl.touch){
			control_selection.transform.position = btn_control_touch_1.transform.position + Vector3.back * 0.1f;
		}
		
		if(User.Control == eControl.touch2){
			control_selection.transform.position = btn_control_touch_2.transform.position + Vector3.back * 0.1f;
		}
		
		if(User.Control == eControl.tilt){
			control_selection.transform.position = btn_control_tilt.transform.position + Vector3.back * 0.1f;
		}
	}
	
	/// <summary>
	/// Measures steps with realtimeSinceStartup, because scaled time slows as timeScale drops. It
	/// lowers timeScale by 0.25 per real second, so going from 1 to 0 takes about 4 seconds.
	/// fixedDeltaTime shrinks in proportion: with 0.02 saved and timeScale 0.5, it becomes 0.01.
	/// </summary>
	public IEnumerator ScaleDown(){
        float deltaTime = 0;
        float lastTime = Time.realtimeSinceStartup;
        lastFixedDeltaTime = Time.fixedDeltaTime;

        while (Time.timeScale > 0)
        {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            Time.timeScale = Mathf.Max(Time.timeScale - deltaTime * 0.25f, 0);

            Time.fixedDeltaTime = lastFixedDeltaTime * (Time.timeScale);
            yield return 0;
        }
        // The loop ends at zero; both values are set explicitly, leaving fixedDeltaTime at 0.
        Time.timeScale = 0;
        Time.fixedDeltaTime = lastFixedDeltaTime * 0f;
    }
    
    /// <summary>
    /// Raises timeScale by 3 per real second, so going from 0 to 1 takes about a third of a second.
    /// </summary>
    public IEnumerator ScaleUp()
    {
        float deltaTime = 0;
        float lastTime = Time.realtimeSinceStartup;
       
        while (Time.timeScale < 1f)
        {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            Time.timeScale = Time.timeScale + deltaTime * 3f;
            Time.fixedDeltaTime = lastFixedDeltaTime * Time.timeScale;
            yield return 0;
        }

        // The last step can pass 1, so timeScale is clamped and the saved fixed timestep is
        // restored exactly.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = lastFixedDeltaTime;

    }
	
    public IEnumerator OnOk(){
        GameLogic.Instance.vehicle.vehicleSound.UnMuteMusic();

        // Each panel that is still active plays its hide animation in turn before time is
        // restored.
        if(go_weapons.activeInHierarchy)
			yield return GUIAnimation.PlayHideAnim_BOTTOM(go_weapons);
        if(go_beastmode.activeInHierarchy)
			yield return GUIAnimation.PlayHideAnim_BOTTOM(go_beastmode);
        if(go_beastmode2.activeInHierarchy)
			yield return GUIAnimation.PlayHideAnim_BOTTOM(go_beastmode2);
        if(go_jumper.activeInHierarchy)
			yield return GUIAnimation.PlayHideAnim_BOTTOM(go_jumper);
        if(go_combo.activeInHierarchy)
			yield return GUIAnimation.PlayHideAnim_BOTTOM(go_combo);
        if(go_fatzombie.activeInHierarchy)
			yield return GUIAnimation.PlayHideAnim_BOTTOM(go_fatzombie);
        if(go_select_control.activeInHierarchy)
			yield return GUIAnimation.PlayHideAnim_BOTTOM(go_select_control);
        
        // Without slow-down, timeScale jumps straight to 1. This covers the NeedToStopGame case
        // and is harmless when time never stopped. fixedDeltaTime is left alone here because only
        // ScaleDown changes it.
        if (_ingameTutorial.SlowDownTimeScale){
            yield return StartCoroutine(ScaleUp());
        }else{
    		Time.timeScale = 1;
    	}

        GameLogic.Instance.vehicle.vehicleSound.Pause(false);
        
        // The controls tutorial is marked complete whatever the ID. The IDs below add their own
        // entry, while beastmode2, useWeapon and selectControl add nothing further.
        MenuTutorial.Complete(MenuTutorial.eID.controls);
        
		if(_ingameTutorial.ID == IngameTutorial.eTutorialId.beastmode){
			MenuTutorial.Complete(MenuTutorial.eID.beastmodeHelp);
		}else if(_ingameTutorial.ID == IngameTutorial.eTutorialId.jumper){
			MenuTutorial.Complete(MenuTutorial.eID.jumpeZombie);
		}else if(_ingameTutorial.ID == IngameTutorial.eTutorialId.fatZombie){
			MenuTutorial.Complete(MenuTutorial.eID.fatZombie);
		}else if(_ingameTutorial.ID == IngameTutorial.eTutorialId.combo){
			MenuTutorial.Complete(MenuTutorial.eID.combo);
		}else if(_ingameTutorial.ID == IngameTutorial.eTutorialId.turretMode){
			MenuTutorial.Complete(MenuTutorial.eID.turretMode);
		}
		
		// Recomputes the HUD's weapon and beast-mode state after Show changed their visibility for
		// the tutorial.
		GameLogic.Instance.RefreshWeaponAndBeastMode();
		
		// The window closes only after time and sound are restored.
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_TutorialIngame>());
    }
    
    
    /// <summary>
    /// Logs a ControlSelection analytics event tagged with the tutorial placement. It then unmutes
    /// music, stores and saves the touch scheme, moves the marker and reinitialises the HUD
    /// controls when a HUD exists.
    /// </summary>
    public void OnControl_Touch_1(){
        // ANALYTICS
	    Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add ("Placement", "Tutorial");
    	eventData.Add ("Type", "Touch1");
    	PluginManager.analytics.TrackEvent (eEvent.ControlSelection, eventData);
	
        GameLogic.Instance.vehicle.vehicleSound.UnMuteMusic();
        User.Control = eControl.touch;
		User.SaveData ();
		
		RefreshControlLabels();
				
		if(GameLogic.Instance != null && GameLogic.Instance.hud != null){
			GameLogic.Instance.hud.InitControls();
		}
	}
    /// <summary>
    /// Same steps as OnControl_Touch_1, with eControl.touch2 and type Touch2.
    /// </summary>
    public void OnControl_Touch_2(){
        //ANALYTICS
	    Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add ("Placement", "Tutorial");
    	eventData.Add ("Type", "Touch2");
    	PluginManager.analytics.TrackEvent (eEvent.ControlSelection, eventData);
    	
        GameLogic.Instance.vehicle.vehicleSound.UnMuteMusic();
        User.Control = eControl.touch2;
		User.SaveData ();
		
		RefreshControlLabels();
		
		if(GameLogic.Instance != null && GameLogic.Instance.hud != null){
			GameLogic.Instance.hud.InitControls();
		}
		
	}
    /// <summary>
    /// Same steps as OnControl_Touch_1, with eControl.tilt and type Tilt.
    /// </summary>
    public void OnControl_Tilt(){
        // ANALYTICS
	    Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add ("Placement", "Tutorial");
    	eventData.Add ("Type", "Tilt");
    	PluginManager.analytics.TrackEvent (eEvent.ControlSelection, eventData);
    	
        GameLogic.Instance.vehicle.vehicleSound.UnMuteMusic();
        User.Control = eControl.tilt;
		User.SaveData ();
		
		RefreshControlLabels();
		
		if(GameLogic.Instance != null && GameLogic.Instance.hud != null){
			GameLogic.Instance.hud.InitControls();
		}
		
	}
}
