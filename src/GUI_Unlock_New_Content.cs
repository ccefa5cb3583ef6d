/*
 * Announces a newly unlocked vehicle, weapon, game mode, tier or forge, given a RewardType and an
 * int value in Show. Show sets up the icon, the reward component and the labels while the window
 * is hidden. It then waits 0.33 s, runs the base show and the optional unlock animation, enables
 * input and waits until the window is no longer shown. Update sends OK and Show-me taps to OnOk
 * and OnShowMe. OnShowMe always queues type and value into GUI_Map's new-feature lists, while OnOk
 * does so only when Show set needToAdd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_Unlock_New_Content : GUI_Base {
	public Transform					btn_ok;
	public Transform					btn_show_me;
	public TextMesh						lbl_title;
	public TextMesh						lbl_desc;
	/// <summary>
	/// Entries are matched by comp.type for the game-mode reward types; the match's go is shown.
	/// </summary>
	public List<GUI_Map_InfoPanel_Base.CompReward>	rewards;
	
	public Animation					animShow;
    public Animation					animUnlock;
	
	private Level _newLevel;
	
	public GameObject	icon;
	public ZZSprite		zzIcon;
	/// <summary>
	/// Meaning depends on type: it is cast to eVehicle, ePartType or eTier, or compared as a
	/// game-mode level ID.
	/// </summary>
	private int			value;
	
	/// <summary>
	/// Set by Show for the first unlocked mode of a kind or for a tier with data. OnOk queues the
	/// feature only when it is true.
	/// </summary>
	private bool		needToAdd;
	
	private RewardType type					= RewardType.none;
	
	
	public override IEnumerator Show(params object[] values) {
        gameObject.SetActive(false);
		OnCloseAction 	= OnOk;
		// Input stays off until the unlock animation has played, so taps during the intro are
		// ignored.
		inputEnabled = false;
		needToAdd = false;
		
		lbl_title.gameObject.SetActive(false);
		lbl_desc.gameObject.SetActive(false);
        
        // values[0] must be a RewardType and values[1] a boxed int, or these casts throw.
        type	= (RewardType)values[0];
        value	= (int)values[1];
        
		rewards.ForEach((GUI_Map_InfoPanel_Base.CompReward comp)=>{
			comp.go.SetActive(false);
		});
		icon.SetActive(false);
		zzIcon.gameObject.SetActive(false);
		
		GUI_Map_InfoPanel_Base.CompReward sC = null;
		switch(type){
		case RewardType.vehicle:
			icon.SetActive(true);
			Sprite sV = CGame.Instance.storage.GetVehicleSprite((eVehicle)value,false);
			// The sprite's own offset and scale place the icon; the icon's z position is kept.
			icon.transform.localPosition = new Vector3(sV.offset.x,sV.offset.y, icon.transform.localPosition.z);
			icon.transform.localScale = new Vector3(sV.scale.x,sV.scale.y, 1);
			icon.GetComponent<Renderer>().material.mainTexture = sV.GetTexture();
			
			VehicleDatas vehicleData = VehicleDatas.GetVehicleDatas((eVehicle)value);
			// The title is set only when vehicle data exists, and the name is prefixed with two
			// spaces. The description is always set.
			if(vehicleData != null)
				lbl_title.SetText(string.Format(Localization.Localize("NEWCONTENT_vehicle_title"),"  "+vehicleData.vehicleName));
			lbl_desc.SetText(Localization.Localize("NEWCONTENT_vehicle_desc"));
			
			lbl_title.gameObject.SetActive(true);
			lbl_desc.gameObject.SetActive(true);
			break;
		case RewardType.weapon:
			icon.SetActive(true);
			Sprite sW = CGame.Instance.storage.GetWeaponSprite((ePartType)value,false);
			icon.transform.localPosition = new Vector3(sW.offset.x,sW.offset.y, icon.transform.localPosition.z);
			icon.transform.localScale = new Vector3(sW.scale.x,sW.scale.y, 1);
			icon.GetComponent<Renderer>().material.mainTexture = sW.GetTexture();
			
			
			WeaponDatas weaponData = WeaponDatas.GetDatas((ePartType)value);
			if(weaponData != null)
				lbl_title.SetText(string.Format(Localization.Localize("NEWCONTENT_weapon_title"),"  "+weaponData.Name));
			lbl_desc.SetText(Localization.Localize("NEWCONTENT_weapon_desc"));
			
			lbl_title.gameObject.SetActive(true);
			lbl_desc.gameObject.SetActive(true);
			break;
		case RewardType.gameMode_challenge:
			sC = rewards.Find((GUI_Map_InfoPanel_Base.CompReward comp)=>{
				return comp.type == type;
			});
			if(sC != null){
				// A value equal to the first unlocked challenge level announces a whole new mode.
				// Any other value announces a new challenge of an already known mode.
				bool isFirst = MissionSystem.GetFirstUnlockedGameMode(eLevelMode.challenge).levelID == value;
				
				GameMode gmCh = MissionSystem.GetLevel(eTier.gm_challenge, value);
				if(isFirst){
					needToAdd = true;
					lbl_title.SetText( string.Format(Localization.Localize("NEWCONTENT_newmode_title"),  "  "+Localization.Localize("LBL_challenge") ) );
					lbl_desc.SetText( ""+gmCh.Name );
				}else{
					lbl_title.SetText( Localization.Localize("NEWCONTENT_challenge_title")  );
					if(gmCh != null)
						lbl_desc.SetText( gmCh.Name );
				}
				lbl_title.gameObject.SetActive(true);
				lbl_desc.gameObject.SetActive(true);
			}
			break;
		case RewardType.gameMode_endurance:
			sC = rewards.Find((GUI_Map_InfoPanel_Base.CompReward comp)=>{
				return comp.type == type;
			});
			if(sC != null){
				GameMode fGM = MissionSystem.GetFirstUnlockedGameMode(eLevelMode.endurance);
				// Endurance is the only mode that null-checks the first unlocked mode; it logs an
				// error and treats the value as not first.
				if(fGM == null){
					Debug.LogError("Itt valami gond van... szolj Bencenek");
				}
				bool isFirst = fGM != null && fGM.levelID == value;
				
				GameMode gmEnd = MissionSystem.GetLevel(eTier.gm_endurance, value);
				if(isFirst){
					needToAdd = true;
					lbl_title.SetText( string.Format(Localization.Localize("NEWCONTENT_newmode_title"),  "  "+Localization.Localize("LBL_endurance") ) );
					lbl_desc.SetText( ""+gmEnd.Name );
				}else{
					lbl_title.SetText( Localization.Localize("NEWCONTENT_endurance_title")  );
					if(gmEnd != null)
						lbl_desc.SetText( gmEnd.Name );
				}
					
				lbl_title.gameObject.SetActive(true);
				lbl_desc.gameObject.SetActive(true);
			}
			break;
		case RewardType.gameMode_explore:
			sC = rewards.Find((GUI_Map_InfoPanel_Base.CompReward comp)=>{
				return comp.type == type;
			});
			if(sC != null){
				bool isFirst = MissionSystem.GetFirstUnlockedGameMode(eLevelMode.explore).levelID == value;
				GameMode gmEx = MissionSystem.GetLevel(eTier.gm_explore, value);
				if(isFirst){
					needToAdd = true;
					lbl_title.SetText( string.Format(Localization.Localize("NEWCONTENT_newmode_title"),  "  "+Localization.Localize("LBL_explore") ) );
					lbl_desc.SetText( ""+gmEx.Name );
				}else{
					lbl_title.SetText( Localization.Localize("NEWCONTENT_explore_title")  );
					if(gmEx != null)
						lbl_desc.SetText( gmEx.Name );
				}
				lbl_title.gameObject.SetActive(true);
				lbl_desc.gameObject.SetActive(true);
			}
			break;
		case RewardType.tier:
			// Tiers use zzIcon at a fixed place and size. needToAdd and the labels depend on tier
			// data being found.
			zzIcon.gameObject.SetActive(true);
			zzIcon.transform.localPosition	= new Vector3(40,0,-0.1f);
			zzIcon.transform.localScale		= new Vector3(300,300f,1);
			TierData tdTier = CGame.Instance.storage.GetTierData((eTier)value);
			if(tdTier != null){
				needToAdd = true;
				lbl_title.SetText( string.Format(Localization.Localize("NEWCONTENT_tier_title"),  "  "+tdTier.GetName() ) );
				lbl_desc.SetText( Localization.Localize("NEWCONTENT_tier_desc") );
				zzIcon.Set(tdTier.map_sprite_active);
				lbl_title.gameObject.SetActive(true);
				lbl_desc.gameObject.SetActive(true);
			}
			break;
		// Forge never sets needToAdd, so only Show me queues it for the map.
		case RewardType.forge:
			zzIcon.gameObject.SetActive(true);
			zzIcon.Set(ZZSpriteData.eZZSprite.icon_forge);
			zzIcon.transform.localPosition	= new Vector3(0,0,-0.1f);
			zzIcon.transform.localScale		= new Vector3(200,200f,1);
			
			lbl_title.SetText( Localization.Localize("NEWCONTENT_forge_title") );
			lbl_desc.SetText( Localization.Localize("NEWCONTENT_forge_desc") );
			lbl_title.gameObject.SetActive(true);
			lbl_desc.gameObject.SetActive(true);
			break;
		}
		// Only the game-mode cases assign sC, so other types show no reward component.
		if(sC != null)
			sC.go.SetActive(true);
		
		
    	
    	
		gameObject.SetActive(false);
		
    	yield return new WaitForSeconds(0.33f);
		
		yield return GUI_2D.Instance.StartCoroutine(base.Show());

        // The unlock clip is optional; when present, Show waits for its full length.
        if(animUnlock != null){
			AnimationClip clip = animUnlock.GetClip("GUI_NewFeture_Unlocked");
			if(clip != null){
				animUnlock.Play(clip.name);
				yield return new WaitForSeconds(clip.length);
			}
		}
			
			
		inputEnabled = true;
        // Show does not finish until the window closes, so a caller that yields on it waits until
        // it is dismissed.
        while (isShown == true) {
            yield return 0;
        }
    }
    
    protected override void Update() {
		base.Update();
		if(GUI_2D.Instance.tappedObject != null && inputEnabled){
			if(GUI_2D.Instance.tappedObject == btn_ok){
				GUI_2D.Instance.StartCoroutine(OnOk());	
			}else if(GUI_2D.Instance.tappedObject == btn_show_me){
				GUI_2D.Instance.StartCoroutine(OnShowMe());	
			}
		}
	}
    
    /// <summary>
    /// Plays the pop-up clip and waits for its length instead of running the base show animation.
    /// </summary>
    public override IEnumerator PlayShowAnim() {
        float v = animShow.GetClip("GUI_NewFeture_PopUp_Show").length;
        animShow.Play("GUI_NewFeture_PopUp_Show");
        yield return new WaitForSeconds(v);
    }
    
    /// <summary>
    /// Clearing inputEnabled first stops a second tap from queuing the feature twice. The top bar
    /// returns only after the close has finished.
    /// </summary>
    private IEnumerator OnOk(){
        if(inputEnabled){
			inputEnabled = false;
			
			if(needToAdd){
				GUI_Map.newFeatureTypes.Add(type);
				GUI_Map.newFeatureValues.Add(value);
			}
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Unlock_New_Content>());
			GUI_2D.Instance.ShowTopBar();
			
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        }
    }
    /// <summary>
    /// Like OnOk, but it queues type and value whether or not needToAdd is set.
    /// </summary>
    private IEnumerator OnShowMe(){
        if(inputEnabled){
        	inputEnabled = false;
			
			GUI_Map.newFeatureTypes.Add(type);
			GUI_Map.newFeatureValues.Add(value);
			
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Unlock_New_Content>());
			GUI_2D.Instance.ShowTopBar();
			
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
    	}
    }
}
