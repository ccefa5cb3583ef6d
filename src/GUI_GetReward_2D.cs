/*
 * Shows one reward of a given type and amount. Show picks the icon sprite, its position and scale,
 * and the label format for the type, and may turn on coin or gold rain. It then runs the base show
 * and stays alive until the screen is hidden. SetItemParticles makes the particle systems draw the
 * icon's own image at its size. Update turns OK taps reported by GUI_2D into a close, but only
 * while input is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RALTAVAN.Movement;

public class GUI_GetReward_2D : GUI_Base 
{	
	public Transform btn_ok;
	public Animation animShow;
	public GameObject go_cash_particle_rain;
	public GameObject go_gold_particle_rain;
	public GameObject go_general;
	public GameObject go_TimerBgr;
	public ZZSprite icon;

	public TextMesh lbl_value;

	EnduranceReward reward;

	RewardType type;
	int count;
	bool needRainParticle;

	public List<ParticleSystem> particles = new List<ParticleSystem>();

	public override IEnumerator Show(params object[] values)
	{
		this.gameObject.SetActive(false);
		inputEnabled = false;
		go_cash_particle_rain.SetActive(false);
		go_gold_particle_rain.SetActive(false);

		go_TimerBgr.SetActive(false);

		OnCloseAction = OnOk;

		type = (RewardType)values[0];
		count = (int)values[1];
		// The third value is optional and defaults to false; only the coin and gold cases use it.
		needRainParticle = values.Length > 2 ? (bool)values[2] : false;
	
		switch(type)
		{
		case RewardType.coin:			
			icon.transform.localPosition = new Vector3(-12.87f, -21, -0.2f);
			icon.transform.localScale = new Vector3(200, 200, 1);
			icon.Set(ZZSpriteData.eZZSprite.iap_cash_1);
			go_cash_particle_rain.SetActive(needRainParticle);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			SetItemParticles();
			break;
		case RewardType.gold:
			icon.transform.localPosition = new Vector3(0f, -31, -0.2f);
			icon.transform.localScale = new Vector3(180, 180, 1);
			icon.Set(ZZSpriteData.eZZSprite.iap_gold_3);
			go_gold_particle_rain.SetActive(needRainParticle);
			lbl_value.SetText(Util.FormatCash(count),eFont.Font1, true, true);
			SetItemParticles();
			break;			
		case RewardType.challengeTicket:
		case RewardType.enduranceTicket:
			icon.transform.localPosition = new Vector3(-3.2f, -18.1f, -0.2f);
			icon.transform.localScale = new Vector3(129, 128, 1);
			icon.Set(CGame.Instance.storage.GetRewardIcon(type,true));
			// Countable items get an "x" prefix, so a count of 3 reads "x3".
			lbl_value.SetText("x" + Util.FormatCash(count),eFont.Font1, true, true);
			SetItemParticles();
			break;
		case RewardType.noAds:
			icon.transform.localPosition = new Vector3(0f, -9, -0.2f); 
			icon.transform.localScale = new Vector3(200, 200, 1);
			icon.Set(ZZSpriteData.eZZSprite.iap_noads);
			// No Ads and the double coin types show no number.
			lbl_value.SetText(string.Empty,eFont.Font1, true, true);
			SetItemParticles();
			break;
		case RewardType.doubleCoin:
		case RewardType.doubleCoinTime:
			icon.transform.localPosition = new Vector3(0, -23.58f, -0.2f); 
			icon.transform.localScale = new Vector3(180, 180, 1);
			icon.Set(ZZSpriteData.eZZSprite.doubleCash_big);
			lbl_value.SetText(string.Empty,eFont.Font1, true, true);
			SetItemParticles();
			break;
		case RewardType.ammo_minigun:
		case RewardType.ammo_shotgun:
		case RewardType.ammo_rifle:			
			icon.transform.localPosition = new Vector3(0, -28, -0.2f); 
			icon.transform.localScale = new Vector3(180, 180, 1);
			icon.Set(CGame.Instance.storage.GetRewardIcon(type,true));
			lbl_value.SetText("x" + Util.FormatCash(count),eFont.Font1, true, true);
			SetItemParticles();
			break;
		case RewardType.timerTicket0:
		case RewardType.timerTicket1:
		case RewardType.timerTicket2:
		case RewardType.timerTicket3:
			// Timer tickets sit closer to the camera at z = -1 and turn on their own background.
			icon.transform.localPosition = new Vector3(-0.14f, -19.9f, -1);
			icon.transform.localScale = new Vector3(89.6f, 89.6f, 1);
			icon.Set(CGame.Instance.storage.GetRewardIcon(type,true));
			lbl_value.SetText("x" + Util.FormatCash(count),eFont.Font1, true, true);
			go_TimerBgr.SetActive(true);
			SetItemParticles();
			break;	
		case RewardType.token_vehicle_bronze:
		case RewardType.token_vehicle_silver:
		case RewardType.token_vehicle_gold:
		case RewardType.token_vehicle_upgrade_bronze:
		case RewardType.token_vehicle_upgrade_silver:
		case RewardType.token_vehicle_upgrade_gold:
		case RewardType.token_weapon_bronze:
		case RewardType.token_weapon_silver:
		case RewardType.token_weapon_gold:
		case RewardType.token_weapon_upgrade_bronze:
		case RewardType.token_weapon_upgrade_silver:
		case RewardType.token_weapon_upgrade_gold:
		case RewardType.token_vehicle_parts_bronze:
		case RewardType.token_vehicle_parts_silver:
		case RewardType.token_vehicle_parts_gold:
			icon.transform.localPosition = new Vector3(0, -21, -0.2f);
			icon.transform.localScale = new Vector3(150, 150, 1);
			icon.Set(CGame.Instance.storage.GetRewardIcon(type,true));
			lbl_value.SetText("x" + Util.FormatCash(count),eFont.Font1, true, true);
			SetItemParticles();		
			break;
		default:			
			// Unknown types show the general graphic with an empty label and set up no particles.
			go_general.SetActive(true);
			lbl_value.SetText(string.Empty,eFont.Font1, true, true);
			break;
		}
		yield return GUI_2D.Instance.StartCoroutine(base.Show());	
		
		while(isShown)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Must run after the icon sprite and scale are set, since it copies them.
	/// </summary>
	public void SetItemParticles()
	{
		foreach(ParticleSystem p in particles)
		{
			// Particle size follows the icon's x scale, for example 200 for coins.
			p.startSize = icon.transform.localScale.x;
			p.GetComponent<Renderer>().material = icon.gameObject.GetComponent<Renderer>().material;
			// Reading Renderer.material gives that renderer its own material instance, so the
			// shader and offset changes below do not touch the icon's material.
			Material m = p.GetComponent<Renderer>().material;
			m.shader = Shader.Find("GardeMexGames/Substance/cgTransparentAdditive");
			// Copying offset and tiling makes the particle show the same atlas region as the icon.
			m.mainTextureOffset = icon.offset;
			m.mainTextureScale = icon.tiling;
		}
		// Only the first system is turned on and placed over the icon at z = -10, so the list
		// needs at least one entry.
		particles[0].gameObject.SetActive(true);
		particles[0].transform.localPosition = new Vector3(icon.transform.localPosition.x,icon.transform.localPosition.y,-10);

	}

	protected override void Update ()
	{
		base.Update ();
		if(GUI_2D.Instance.tappedObject != null)
		{
			if(inputEnabled)
			{
				if(GUI_2D.Instance.tappedObject == btn_ok)
				{
					GUI_2D.Instance.StartCoroutine(OnOk());
				}
			}
		}
	}

	public override IEnumerator PlayShowAnim()
	{
		float revealLength = animShow.GetClip("GUI_Get_Reward_2D_Reveal").length;
		animShow.Play("GUI_Get_Reward_2D_Reveal");
		// The show step ends when the reveal clip does.
		yield return new WaitForSeconds(revealLength);
	}	

	private IEnumerator OnOk()
	{	
		if(inputEnabled)
		{
			// Cleared first, so further taps during the close do not start a second close.
			inputEnabled = false;
			GUI_2D.Instance.RefreshMap();
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_GetReward_2D>());
		}
	}
}
