/*
 * Drives one upgrade slot in the menu: vehicle fuel, vehicle armor, weapon reload, weapon damage
 * or ammo. UpgradeLogic.Get maps the slot's eUpgradeType to a strategy object. Its GetProperties
 * builds an UpgradeProperties snapshot from user save data and the vehicle or weapon tables, and
 * Refresh shows that snapshot in one of three panels: timer, ammo-style or general. Update polls
 * the GUI's tapped object each frame to start the upgrade or speed-up coroutine, and rewrites the
 * running countdown. Vehicle and weapon upgrades pay their requirement at once and only start a
 * TimerSaveData. Ammo is bought instantly with coins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class GUI_Upgrade_Component : MonoBehaviour
{
	/// <summary>
	/// Chooses both the strategy subclass in UpgradeLogic.Get and which UpgradeTypeData decoration
	/// is active; ammo is the one type shown in general2Datas and with per-collection child
	/// objects.
	/// </summary>
	public enum eUpgradeType
	{
		car_fuel,
		car_armor,
		weapon_reload,
		weapon_damage,
		ammo,
	}

	/// <summary>
	/// Widget set for a non-timer upgrade panel; the component holds two of these, one for
	/// vehicle/weapon stats and one for ammo, and Refresh fills labels, price icons and the
	/// disabled overlay from a properties snapshot.
	/// </summary>
	[System.Serializable]
	public class GeneralData
	{
		public GameObject go;
		public TextMesh lbl_value;
		public TextMesh lbl_value_add_vip;
		public GameObject go_maxed;
		public Transform btn_upgrade;
		public GameObject go_upgrade_disabled;
		public TextMesh lbl_upgrade_value;
		public Progressbar progress;
		public GameObject go_lock;
		public GUI_Button_Highlight gui_button_highlight;
		public GameObject go_Coin;
		public GameObject go_Gold;
		public GameObject go_Token;
		public TextMesh lbl_price;
		public TextMesh lbl_price_gold;
		public TextMesh lbl_token_price;
		public GameObject go_price_notenough;
		public GameObject go_gold_notenough;
		public GameObject go_token_notenough;
		public ZZSprite zzSpriteToken;
		public GameObject go_Recommendation;
		public TextMesh lbl_recommendation;
		
		/// <summary>
		/// Scratch list rebuilt on each Refresh to collect whichever currency icons ended up
		/// visible, so they can be spaced horizontally.
		/// </summary>
		private List<GameObject> priceObjects = new List<GameObject>();
	
		/// <summary>
		/// Resets the maxed, button and overlay states first, then fills the stat, progress, lock
		/// and recommendation widgets. The price section runs only while an unmaxed requirement
		/// exists, and the currency icons are laid out last.
		/// </summary>
		public void Refresh(UpgradeProperties properties)
		{
			TextExtensions.SetText(lbl_value,properties.value,eFont.Font1,true,true);
			lbl_value_add_vip.gameObject.SetActive(properties.vipBonus > 0);
			TextExtensions.SetText(lbl_value_add_vip,"+" + properties.vipBonus,eFont.Font1,true,true);
			go_maxed.gameObject.SetActive(properties.IsMaxed());
			btn_upgrade.gameObject.SetActive(!properties.IsMaxed());
			// The overlay starts hidden and the later currency checks only ever switch it on, so
			// it ends visible if any single currency is short.
			go_upgrade_disabled.SetActive(false);
			
			// Vehicle strategies leave upgradeRequirement null at max level, so the "GET" label is
			// not rewritten for a maxed vehicle stat.
			if(properties.upgradeRequirement != null){
				TextExtensions.SetText(lbl_upgrade_value,string.Format("<color=#ddd>{0}</color> {1}","GET",properties.upgradeValue),eFont.Font1,true,true);
				
				// During the magazine tutorial the ammo strategy sets the coin price to 0, and
				// this replaces the "GET +1" text with FREE.
				if(properties.type == eUpgradeType.ammo && properties.upgradeRequirement.Get(RewardType.coin) == 0){
					TextExtensions.SetText(lbl_upgrade_value,"FREE",eFont.Font1,true,true);
				}
			}
	
			// Guards the division; for example level 3 of maxLevel 6 gives 0.5, while a maxLevel
			// of 0 leaves the bar at whatever it showed before.
			if(properties.maxLevel != 0){
				progress.SetProgress((float)properties.level / (float)properties.maxLevel);
			}
			
			go_lock.SetActive(properties.IsLocked());
			
			// The strategies leave recommendation_value above zero only when a mission requirement
			// exceeds the current stat, so this banner appears only then.
			if (properties.recommendation_value > 0) { // recommended value is higher than current value (user has to level up)
				go_Recommendation.SetActive(true);
				TextExtensions.SetText(lbl_recommendation, "REQUIRED: " + Util.Colorize(properties.recommendation_value, 2), eFont.Font1, true, true);
			} else {
				go_Recommendation.SetActive(false);
			}
			
			// Coin price is always shown here; gold and token prices follow, each marking its
			// label red and enabling the overlay when the user's balance is below the cost.
			if (!properties.IsMaxed() && properties.upgradeRequirement != null) {
				TextExtensions.SetText(lbl_price, Util.FormatCash(properties.upgradeRequirement.Get(RewardType.coin)), eFont.Font1, true, true);
				go_price_notenough.SetActive(User.Params[RewardType.coin] < properties.upgradeRequirement.Get(RewardType.coin));
				if(User.Params[RewardType.coin] < properties.upgradeRequirement.Get(RewardType.coin)){
					go_upgrade_disabled.SetActive (true);
					lbl_price.color = GUI_2D.colError;
				}else{
					lbl_price.color = GUI_2D.colOk;
				}
			
				// Gold label and its shortage marker are null-checked, so a panel built without
				// gold widgets still refreshes.
				if(null != lbl_price_gold){
					TextExtensions.SetText(lbl_price_gold, Util.FormatCash(properties.upgradeRequirement.Get(RewardType.gold)), eFont.Font1, true, true);
					if(null != go_gold_notenough){go_gold_notenough.SetActive(User.Params[RewardType.gold] < properties.upgradeRequirement.Get(RewardType.gold));}
					if(User.Params[RewardType.gold] < properties.upgradeRequirement.Get(RewardType.gold)){
						go_upgrade_disabled.SetActive (true);
						lbl_price_gold.color = GUI_2D.colError;
					}else{
						lbl_price_gold.color = GUI_2D.colOk;
					}
				}
			
				if(null != go_Gold){
					go_Gold.SetActive(properties.upgradeRequirement.Get(RewardType.gold) > 0);
				}
				// Gold takes precedence: with gold 5 and coin 100 only the gold icon shows, and
				// the coin icon appears only for a coin-only cost above zero.
				go_Coin.SetActive(properties.upgradeRequirement.Get(RewardType.gold) <= 0 && properties.upgradeRequirement.Get(RewardType.coin) > 0);
				
				// Only one token kind is displayed, chosen as the first of bronze, silver, gold
				// with a positive count in the requirement; with none, the token icon is hidden
				// again.
				if(null != go_Token){
					go_Token.SetActive(true);
					RewardType rt = RewardType.none;
					if (properties.upgradeRequirement.Get(properties.rtBronze) > 0) {
						rt = properties.rtBronze;
					}
					else if (properties.upgradeRequirement.Get(properties.rtSilver) > 0) {
						rt = properties.rtSilver;
					}
					else if (properties.upgradeRequirement.Get(properties.rtGold) > 0) {
						rt = properties.rtGold;
					}
				
					if(rt != RewardType.none){
						// u is the owned count and n the required one, shown as "u/n"; for 2 owned
						// of 5 the text reads 2/5, is recolored, and the overlay turns on.
						int u = User.Params[rt];
						int n = properties.upgradeRequirement.Get(rt);
						zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(rt));
						go_token_notenough.SetActive(u < n);
						if(u < n){
							go_upgrade_disabled.SetActive (true);
						}
						TextExtensions.SetText(lbl_token_price, u + "/" + n, eFont.Font1, true, true);
						if(u < n){
							TextExtensions.SetText(lbl_token_price, Util.Colorize(lbl_token_price.text, 5), eFont.Font1, true, true);
						}
					}else{
						go_Token.SetActive(false);
					}
				}
			
				// Coin and gold are toggled to exclude each other above, so at most two icons are
				// collected. One icon is moved to x = -30, and two are placed at -90 and 15 in
				// coin, gold, token order, keeping their y and z.
				priceObjects.Clear ();
				if(null != go_Coin && go_Coin.activeSelf){priceObjects.Add (go_Coin);}
				if(null != go_Gold && go_Gold.activeSelf){priceObjects.Add (go_Gold);}
				if(null != go_Token && go_Token.activeSelf){priceObjects.Add (go_Token);}
				if(priceObjects.Count == 1){
					Vector3 v = priceObjects[0].transform.localPosition;
					v.x = -30;
					priceObjects[0].transform.localPosition = v;
				}else if(priceObjects.Count == 2){
					Vector3 v = priceObjects[0].transform.localPosition;
					v.x = -90;
					priceObjects[0].transform.localPosition = v;
					
					v = priceObjects[1].transform.localPosition;
					v.x = 15;
					priceObjects[1].transform.localPosition = v;
				}
			}
		}
		
		/// <summary>
		/// Highlight is optional; a missing GUI_Button_Highlight makes both calls do nothing.
		/// </summary>
		public void PlayHighLight(){
			if(null != gui_button_highlight){
				gui_button_highlight.Play();
			}
		}
		
		public void StopHighLight(){
			if(null != gui_button_highlight){
				gui_button_highlight.Stop();
			}
		}
	}
	
	/// <summary>
	/// Compact ammo widget: count label, full marker, buy-more button with price, and a row of
	/// magazine slot icons.
	/// </summary>
	[System.Serializable]
	public class AmmoData
	{
		public GameObject go;
		public TextMesh lbl_value;
		public GameObject go_full;
		public Transform btn_more;
		public TextMesh lbl_more_price;
		public GUI_Button_Highlight gui_button_highlight;
		public GameObject[] goAmmoSlots;
	
		public void Refresh (UpgradeProperties properties)
		{
			TextExtensions.SetText(lbl_value,properties.value,eFont.Font1,true,true);
			go_full.gameObject.SetActive(properties.IsMaxed());
			btn_more.gameObject.SetActive(!properties.IsMaxed());
			// Price text: 0 reads FREE, costs under 1000 get a leading space before the formatted
			// amount, larger costs use the formatted amount alone. upgradeRequirement must be
			// non-null here, as it is not checked.
			TextExtensions.SetText(lbl_more_price, (properties.upgradeRequirement.Get(RewardType.coin) == 0 ? "FREE" : (properties.upgradeRequirement.Get(RewardType.coin) < 1000 ? " " : string.Empty) + Util.FormatCash(properties.upgradeRequirement.Get(RewardType.coin))), eFont.Font1, true, true);
			// Activates the first level slots: for level 3, slots 0, 1 and 2 show and the rest
			// hide.
			for (int i = 0; i < goAmmoSlots.Length; i++)
				goAmmoSlots[i].SetActive(i <= properties.level - 1);
		}
		
		public void PlayHighLight(){
			if(null != gui_button_highlight){
				gui_button_highlight.Play();
			}
		}
		
		public void StopHighLight(){
			if(null != gui_button_highlight){
				gui_button_highlight.Stop();
			}
		}
	}
	
	/// <summary>
	/// Panel shown while an upgrade timer is running; pb tracks the remaining countdown in Update,
	/// while progress shows the level fraction.
	/// </summary>
	[System.Serializable]
	public class TimerData
	{
		public GameObject go;
		public TextMesh lbl_value_old;
		public TextMesh lbl_value_new;
		public TextMesh lbl_time;
		public Transform btn_speedup;
		public GUI_Button_Highlight gui_btn_highlight_speedup;
		public Progressbar pb;
		
		public Progressbar progress;
		public MeshRenderer pb_renderer;
	
		/// <summary>
		/// Kept from the last Refresh so OnSpeedUpUpgrade can look up the running timer by its
		/// category.
		/// </summary>
		public TimerProperties Properties;
		
		public void Refresh(TimerProperties properties)
		{
			Properties = properties;
			TextExtensions.SetText(lbl_value_old,properties.value_old,eFont.Font1,true,true);
			TextExtensions.SetText(lbl_value_new,properties.value_new,eFont.Font1,true,true);
			// Time label is cleared here; the component's Refresh and Update write the countdown
			// afterwards.
			TextExtensions.SetText(lbl_time,string.Empty,eFont.Font1,true,true);
			btn_speedup.gameObject.SetActive(true);
			// Level fraction, e.g. level 2 with maxLevel 8 gives 0.25; unlike GeneralData there is
			// no zero check on maxLevel.
			progress.SetProgress((float)properties.level / (float)properties.maxLevel);
		}
		
		public void PlayHighLight(){
			if(null != gui_btn_highlight_speedup){
				gui_btn_highlight_speedup.Play();
			}
		}
		
		public void StopHighLight(){
			if(null != gui_btn_highlight_speedup){
				gui_btn_highlight_speedup.Stop();
			}
		}
	}

	/// <summary>
	/// Per-type decoration entry; for ammo, gos is indexed by the weapon collection cast to int so
	/// only that collection's object shows.
	/// </summary>
	[System.Serializable]
	public class UpgradeTypeData
	{
		public eUpgradeType type;
		public GameObject go;
		public List<GameObject> gos;
	}

	/// <summary>
	/// Snapshot built fresh by every GetProperties call; the component keeps only the latest one in
	/// _properties.
	/// </summary>
	public class UpgradeProperties
	{
		public eUpgradeType type;
		public int level;
		/// <summary>
		/// A bare instance, returned when no vehicle or weapon data exists, has level 0 of maxLevel
		/// 1, so it reads as neither maxed nor timed.
		/// </summary>
		public int maxLevel = 1;
		public bool isLocked;
		/// <summary>
		/// Display strings formatted by the strategy, including the unit suffix and, for vehicles,
		/// any colored VIP bonus.
		/// </summary>
		public string value;
		public string nextValue;
		public string upgradeValue;
		public int vipBonus;
		
		/// <summary>
		/// Token reward kinds that GeneralData.Refresh checks in this order when picking the one
		/// token price to show.
		/// </summary>
		public RewardType rtBronze,rtSilver,rtGold;
		/// <summary>
		/// Vehicle strategies set this only below max level; weapon strategies set it for the
		/// current level in every case; ammo builds a fresh coin-only requirement.
		/// </summary>
		public ItemRequirement upgradeRequirement;
		public float upgradeDuration;
		
		/// <summary>
		/// Highest mission requirement the current stat falls short of, or 0 when none applies or
		/// no start-game or map screen is open.
		/// </summary>
		public float recommendation_value;
		
		/// <summary>
		/// Set only when a stored timer of the matching category belongs to this exact vehicle or
		/// weapon; it makes Refresh show the timer panel and makes CanUpgrade return false.
		/// </summary>
		public TimerProperties timerProperties;
		public eWeaponCollection weaponCollection;
		
		public bool IsLocked(){
			return isLocked;
		}
		
		public bool IsMaxed(){
			// maxLevel is the value-list count minus one, so with 5 values maxLevel is 4 and level
			// 4 indexes the last value.
			return maxLevel <= level;
		}
		
		public bool IsTimer(){
			return timerProperties != null;
		}
	}
	
	public class TimerProperties
	{
		public eTimerType type;
		public int level;
		public int maxLevel;
		public string value_old;
		public string value_new;
		public DateTime time;
		public float maxCountdown;
		
		/// <summary>
		/// Seconds left until time, as the difference of tick counts against the local clock; an
		/// end 90 s ahead returns 90, and an expired timer returns a negative number. The times
		/// stored by the Upgrade methods are also taken from DateTime.Now, so both sides use the
		/// same local clock.
		/// </summary>
		public double GetRechargeCountdown(){
			TimeSpan dt = TimeSpan.FromTicks(this.time.Ticks);
			return dt.Subtract (TimeSpan.FromTicks (DateTime.Now.Ticks)).TotalSeconds;	
		}
	}

	/// <summary>
	/// Base strategy with inert defaults: empty properties, never upgradable, and an Upgrade that
	/// yields once. Subclasses override all three.
	/// </summary>
	public class UpgradeLogic
	{
		public GUI_Base.dOnIEnumerator UpgradeIE;
		public System.Action<UpgradeLogic> OnUpgraded;
		/// <summary>
		/// Played only by the ammo strategy's Upgrade, so OnUpgrade copies the component's particle
		/// system into the strategy before running it.
		/// </summary>
		public ParticleSystem ps_upgrade_coins_ammo;
		
		public virtual UpgradeProperties GetProperties(){ return new UpgradeProperties (); }
		
		
		public virtual bool CanUpgrade(){
			return false;
		}
		
		public virtual IEnumerator Upgrade(){
			yield return 0;
		}
		
		/// <summary>
		/// Returns a new, stateless instance on each call, so any field such as the particle system
		/// must be set on the very instance whose Upgrade is run.
		/// </summary>
		public static UpgradeLogic Get(eUpgradeType type){
			switch(type){
			case eUpgradeType.car_fuel:
				return new UpgradeLogic_Fuel ();
			case eUpgradeType.car_armor:
				return new UpgradeLogic_Armor ();
			case eUpgradeType.weapon_damage:
				return new UpgradeLogic_Damage ();
			case eUpgradeType.weapon_reload:
				return new UpgradeLogic_Reload ();
			case eUpgradeType.ammo:
				return new UpgradeLogic_Ammo ();
			default:
				return new UpgradeLogic ();
			}
		}
	}
	
	/// <summary>
	/// Fuel strategy for the currently selected vehicle, reading fuelLevel from its save data and
	/// costs, times and values from the vehicle's fuel tables.
	/// </summary>
	class UpgradeLogic_Fuel : UpgradeLogic
	{
		public override UpgradeProperties GetProperties(){
			UpgradeProperties p = new UpgradeProperties ();
			
			Vehicle v = CGame.Instance.GetVehicle ();
			
			// With no vehicle the bare snapshot is returned, so the panel shows no price and no
			// timer.
			if (v==null){
				return p;
			}
			
			VehicleParameters vp = v.Parameters;
			VehicleSaveData vsd = User.GetVehicleSaveData (v.vType);
			
			p.type = eUpgradeType.car_fuel;
			p.level = vsd.fuelLevel;
			p.maxLevel = v.Datas.fuelUpgradeValues.Count - 1;
			// Both vehicle stats stay locked while the tier-1 mission level is 1 or less.
			p.isLocked = User.ActualMissionLevel[eTier.tier1] <= 1;
			
			p.value = string.Format("{0}{1}",v.GetVehicleParameterOnLevel(eVehicleParameters.fuel,p.level),v.GetVehicleParameterMetric(eVehicleParameters.fuel));
			
			// Format index {2} sits between the number and the unit, so the colored bonus reads
			// between them; the float bonus is truncated by the int cast.
			if(VIPSystem.Instance.FuelBonus > 0f)
				p.value = string.Format("{0}{2}{1}",v.GetVehicleParameterOnLevel(eVehicleParameters.fuel,p.level),v.GetVehicleParameterMetric(eVehicleParameters.fuel), Util.Colorize("+" + (int)VIPSystem.Instance.FuelBonus,7));;
			
			// Kept at 0 so GeneralData's separate VIP label stays hidden; the bonus is already
			// inside value.
			p.vipBonus = 0;
			p.recommendation_value = 0f;
			if (!p.IsMaxed()) {
				p.nextValue = string.Format ("{0}{1}", v.GetVehicleParameterOnLevel (eVehicleParameters.fuel, p.level + 1), v.GetVehicleParameterMetric (eVehicleParameters.fuel));
				// Gain to the next level as the difference of table entries, e.g. entries 100 and
				// 120 give "+20" plus the unit.
				p.upgradeValue = string.Format ("+{0}{1}", v.Datas.fuelUpgradeValues [p.level + 1] - v.Datas.fuelUpgradeValues [p.level], v.GetVehicleParameterMetric (eVehicleParameters.fuel));
				p.rtBronze = RewardType.token_vehicle_upgrade_bronze;
				p.rtSilver = RewardType.token_vehicle_upgrade_silver;
				p.rtGold = RewardType.token_vehicle_upgrade_gold;
				// Indexed by the current level, so it is the cost and duration of moving from
				// level to level + 1.
				p.upgradeRequirement = v.Datas.fuelUpgradeRequirement[p.level];
				p.upgradeDuration = v.Datas.fuelUpgradeTimes[p.level];
			}
			
			TimerSaveData tsd = User.GetTimerSaveData (eTimerType.car_fuel);
			// A stored fuel timer counts only when its id equals this vehicle's type; a timer
			// belonging to another vehicle leaves timerProperties null here.
			if (null != tsd && tsd.id == (int)v.vType) {
				p.timerProperties = new TimerProperties ();
				p.timerProperties.type = tsd.type;
				p.timerProperties.level = p.level;
				p.timerProperties.value_old = string.Format ("{0}{1}", v.GetVehicleParameterOnLevel (eVehicleParameters.fuel, p.level), v.GetVehicleParameterMetric (eVehicleParameters.fuel));
				p.timerProperties.value_new = string.Format ("+{0}{1}", v.GetVehicleParameterOnLevel (eVehicleParameters.fuel, p.level + 1) - v.GetVehicleParameterOnLevel (eVehicleParameters.fuel, p.level), v.GetVehicleParameterMetric (eVehicleParameters.fuel));
				p.timerProperties.time = tsd.EndDate;
				p.timerProperties.maxCountdown = tsd.maxTime;
				p.timerProperties.maxLevel = p.maxLevel;
			}
			
			// Recommendation keeps the largest fuel requirement above the VIP-inclusive current
			// value: with requirements 80, 150 and 130 against a current 100, the result is 150.
			if(null != GUI_2D.Instance.Get<GUI_StartGame>() || GUI_2D.Instance.IsMapShowed){
				List<MissionRequirement> pm = GUI_Map_InfoPanel_Base.CompRecommendations.reqs.FindAll(delegate(MissionRequirement r) {
					return r.rType == RequirementType.fuel;
				});
				
				foreach(MissionRequirement m in pm){
					if(m != null && m.hasRequirement && m.param > v.GetVehicleParameterOnLevelWithVIP(eVehicleParameters.fuel, p.level) && p.recommendation_value < m.param){
						p.recommendation_value = m.param;
					}
				}
			}
			
			return p;
		}
		
		/// <summary>
		/// False while locked, while this vehicle's fuel timer runs, or at max level; otherwise the
		/// result is whatever the level's requirement reports through IsProgressCompleted.
		/// </summary>
		public override bool CanUpgrade(){
			
			Vehicle v = CGame.Instance.GetVehicle ();
			
			VehicleSaveData vsd = User.GetVehicleSaveData (v.vType);

			UpgradeProperties p = GetProperties ();

			if(p.IsLocked()){
				return false;
			}

			if(p.timerProperties != null){
				return false;
			}
			
			if (!p.IsMaxed ()) {
				return v.Datas.fuelUpgradeRequirement[p.level].IsProgressCompleted();
			}
			
			return false;
		}
		
		/// <summary>
		/// Pays and starts a timed upgrade. This method never changes fuelLevel; it only records a
		/// TimerSaveData whose end is now plus the level's duration. When the requirement is not
		/// met, it waits on the requirement's warning instead.
		/// </summary>
		public override IEnumerator Upgrade(){
			Vehicle vhc = CGame.Instance.GetVehicle ();
			
			VehicleSaveData vsd = User.GetVehicleSaveData (vhc.vType);
			
			// Checked by category rather than by vehicle, so an existing car_fuel timer sends the
			// user to the in-progress popup instead of paying again.
			TimerSaveData tsdInProgress = User.GetTimerSaveDataByCategory (eTimerType.car_fuel);
			
			if (null == tsdInProgress) {
				
				// Index guard: at or past the end of the requirement list the coroutine ends
				// without any effect.
				if (vhc.Datas.fuelUpgradeRequirement.Count > vsd.fuelLevel) {
					
					ItemRequirement req = vhc.Datas.fuelUpgradeRequirement [vsd.fuelLevel];
					
					if (req.IsProgressCompleted ()) {

						vhc.Datas.fuelUpgradeRequirement [vsd.fuelLevel].PayRequirement ();
						
						// End time is now plus fuelUpgradeTimes for the current level, in seconds;
						// a 300 s entry puts the end five minutes ahead.
						TimerSaveData tsd = new TimerSaveData (eTimerType.car_fuel, (int)vhc.vType, 0, vhc.Datas.fuelUpgradeTimes [vsd.fuelLevel], DateTime.Now.AddSeconds (vhc.Datas.fuelUpgradeTimes [vsd.fuelLevel]).Ticks, true);
						User.AddTimer (tsd, true);

                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);

						// Level is the pre-upgrade level. Placement is "Garage" when build index 1
						// is active, otherwise "StartScreen".
						Dictionary<string,object> eventValues = new Dictionary<string, object>
						{
							{"Type","Fuel"},
							{"VehicleID",User.SelectedVehicle.ToString()},
							{"Tier",((int)User.LastSelectedTier).ToString()},
							{"UserLevel",User.LastSelectedLevelId.ToString()},
							{"Level",vsd.fuelLevel},
							{"Placement", SceneManager.GetActiveScene().buildIndex == 1 ? "Garage" : "StartScreen"}
						};

						PluginManager.analytics.TrackEvent(eEvent.Upgrade, eventValues);
					}else{

						SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

						yield return GUI_2D.Instance.StartCoroutine(req.ShowWarining());
					}	
				}
			} else {
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				// Popup coroutine is started but not awaited, so this coroutine finishes straight
				// away.
				GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(tsdInProgress));
			}
		}
	}
	
	/// <summary>
	/// Armor counterpart of the fuel strategy, reading armorLevel and the armor tables with the
	/// same lock, timer-ownership and recommendation rules.
	/// </summary>
	class UpgradeLogic_Armor : UpgradeLogic
	{
		public override UpgradeProperties GetProperties()
		{
			UpgradeProperties p = new UpgradeProperties();
			
			Vehicle v = CGame.Instance.GetVehicle();
			
			if (v == null)
			{
				return p;
			}
			
			VehicleParameters vp = v.Parameters;
			VehicleSaveData vsd = User.GetVehicleSaveData(v.vType);
			
			p.type = eUpgradeType.car_armor;
			p.level = vsd.armorLevel;
			p.maxLevel = v.Datas.armorUpgradeValues.Count - 1;
			p.isLocked = User.ActualMissionLevel[eTier.tier1] <= 1;
			
			p.value = string.Format("{0}{1}", v.GetVehicleParameterOnLevel(eVehicleParameters.armor, p.level), v.GetVehicleParameterMetric(eVehicleParameters.armor));
			
			// Unlike fuel, the bonus is inserted without an int cast, so any fraction stays in the
			// text.
			if(VIPSystem.Instance.ArmorBonus > 0)
				p.value = string.Format("{0}{2}{1}", v.GetVehicleParameterOnLevel(eVehicleParameters.armor, p.level), v.GetVehicleParameterMetric(eVehicleParameters.armor), Util.Colorize("+" + VIPSystem.Instance.ArmorBonus, 7));
			
			p.vipBonus = 0;
			p.recommendation_value = 0f;
			if (!p.IsMaxed())
			{
				p.nextValue = string.Format("{0}{1}", v.GetVehicleParameterOnLevel(eVehicleParameters.armor, p.level + 1), v.GetVehicleParameterMetric(eVehicleParameters.armor));
				p.upgradeValue = string.Format("+{0}{1}", v.Datas.armorUpgradeValues[p.level + 1] - v.Datas.armorUpgradeValues[p.level], v.GetVehicleParameterMetric(eVehicleParameters.armor));
				p.rtBronze = RewardType.token_vehicle_upgrade_bronze;
				p.rtSilver = RewardType.token_vehicle_upgrade_silver;
				p.rtGold = RewardType.token_vehicle_upgrade_gold;
				p.upgradeRequirement = v.Datas.armorUpgradeRequirement[p.level];
				p.upgradeDuration = v.Datas.armorUpgradeTimes[p.level];
			}
			
			TimerSaveData tsd = User.GetTimerSaveData(eTimerType.car_armor);
			if (null != tsd && tsd.id == (int)v.vType)
			{
				p.timerProperties = new TimerProperties();
				p.timerProperties.type = tsd.type;
				p.timerProperties.level = p.level;
				p.timerProperties.value_old = string.Format("{0}{1}", v.GetVehicleParameterOnLevel(eVehicleParameters.armor, p.level), v.GetVehicleParameterMetric(eVehicleParameters.armor));
				p.timerProperties.value_new = string.Format("+{0}{1}", v.GetVehicleParameterOnLevel(eVehicleParameters.armor, p.level + 1) - v.GetVehicleParameterOnLevel(eVehicleParameters.armor, p.level), v.GetVehicleParameterMetric(eVehicleParameters.armor));
				p.timerProperties.time = tsd.EndDate;
				p.timerProperties.maxCountdown = tsd.maxTime;
				p.timerProperties.maxLevel = p.maxLevel;
			}
			
			if(null != GUI_2D.Instance.Get<GUI_StartGame>() || GUI_2D.Instance.IsMapShowed){
				List<MissionRequirement> pm = GUI_Map_InfoPanel_Base.CompRecommendations.reqs.FindAll(delegate(MissionRequirement r) {
					return r.rType == RequirementType.armor;
				});
				
				foreach(MissionRequirement m in pm){
					if(m != null && m.hasRequirement && m.param > v.GetVehicleParameterOnLevelWithVIP(eVehicleParameters.armor, p.level) && p.recommendation_value < m.param){
						p.recommendation_value = m.param;
					}
				}
			}
			
			return p;
		}
		
		/// <summary>
		/// Same gates as fuel: locked, this vehicle's armor timer running, or maxed give false;
		/// otherwise the level's requirement decides.
		/// </summary>
		public override bool CanUpgrade()
		{
			Vehicle v = CGame.Instance.GetVehicle();
			VehicleSaveData vsd = User.GetVehicleSaveData(v.vType);
			UpgradeProperties p = GetProperties();

            if (p.IsLocked())
            {
                return false;
            }
			
			if(p.timerProperties != null){
				return false;
			}
			
			if (!p.IsMaxed())
			{
				return v.Datas.armorUpgradeRequirement[p.level].IsProgressCompleted();
			}
			
			return false;
		}
		
		/// <summary>
		/// Pays and starts an armor timer, or shows the requirement's warning, or opens the
		/// in-progress popup when any car_armor timer exists; armorLevel itself is not changed
		/// here.
		/// </summary>
		public override IEnumerator Upgrade()
		{
			Vehicle vhc = CGame.Instance.GetVehicle();
			
			VehicleSaveData vsd = User.GetVehicleSaveData(vhc.vType);
			
			TimerSaveData tsdInProgress = User.GetTimerSaveDataByCategory(eTimerType.car_armor);
			
			if (tsdInProgress == null)
			{
				
				if (vhc.Datas.armorUpgradeRequirement.Count > vsd.armorLevel)
				{
					
					ItemRequirement req = vhc.Datas.armorUpgradeRequirement[vsd.armorLevel];
					
					if (req.IsProgressCompleted())
					{
						
						vhc.Datas.armorUpgradeRequirement[vsd.armorLevel].PayRequirement();
						
						TimerSaveData tsd = new TimerSaveData(eTimerType.car_armor, (int)vhc.vType, 0, vhc.Datas.armorUpgradeTimes[vsd.armorLevel], DateTime.Now.AddSeconds(vhc.Datas.armorUpgradeTimes[vsd.armorLevel]).Ticks, true);
						User.AddTimer(tsd, true);

                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);

                       Dictionary<string, object> eventValues = new Dictionary<string, object>
						{
							{"Type","Armor"},
							{"VehicleID",User.SelectedVehicle.ToString()},
							{"Tier",((int)User.LastSelectedTier).ToString()},
							{"UserLevel",User.LastSelectedLevelId.ToString()},
							{"Level",vsd.armorLevel},
							{"Placement", SceneManager.GetActiveScene().buildIndex == 1 ? "Garage" : "StartScreen"}
						};

						PluginManager.analytics.TrackEvent(eEvent.Upgrade, eventValues);
					}
					else{
						SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
						yield return GUI_2D.Instance.StartCoroutine(req.ShowWarining());
					}
				}
			}
			else{
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(tsdInProgress));
			}

			yield return 0;
		}
	}
	
	/// <summary>
	/// Reload strategy for the selected weapon, using cooldownLevel and the weapon's cooldown
	/// tables; isLocked is never set, so this stat is never locked.
	/// </summary>
	class UpgradeLogic_Reload : UpgradeLogic
	{
		public override UpgradeProperties GetProperties (){
			UpgradeProperties p = new UpgradeProperties ();
			
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			WeaponSaveData wsd = User.GetWeaponSaveData (User.SelectedWeaponType);
			
			// Type is set before the null check, so the bare snapshot still picks the reload
			// decoration.
			p.type = eUpgradeType.weapon_reload;
			
			if (wd == null || wsd == null) {
				return p;
			}
			p.level = wsd.cooldownLevel;
			
			p.maxLevel = wd.cooldownUpgradeValues.Count - 1;
			
			p.value = string.Format ("{0}s", wd.cooldownUpgradeValues [p.level]);
			p.recommendation_value = 0f;
			if (!p.IsMaxed ()) {
				p.nextValue = string.Format ("{0}s", wd.cooldownUpgradeValues [p.level + 1]);
				// Formatted without a plus sign, so the sign comes from the difference between the
				// next and current cooldown values.
				p.upgradeValue = string.Format ("{0}s", wd.cooldownUpgradeValues [p.level + 1] - wd.cooldownUpgradeValues [p.level]);
			}
			p.rtBronze = RewardType.token_weapon_upgrade_bronze;
			p.rtSilver = RewardType.token_weapon_upgrade_silver;
			p.rtGold = RewardType.token_weapon_upgrade_gold;
			// Set even at max level, unlike the vehicle strategies, so GeneralData still receives
			// a requirement; its price block is skipped when maxed.
			p.upgradeRequirement = wd.cooldownUpgradeRequirement[p.level];
			p.upgradeDuration = wd.cooldownUpgradeTimes[p.level];
			
			TimerSaveData tsd = User.GetTimerSaveData (eTimerType.weapon_reload);
			if (null != tsd && tsd.id == (int)User.SelectedWeaponType) {
				p.timerProperties = new TimerProperties ();
				p.timerProperties.type = tsd.type;
				p.timerProperties.level = p.level;
				p.timerProperties.value_old = string.Format ("{0}s", wd.cooldownUpgradeValues [p.level]);
				p.timerProperties.value_new = string.Format ("{0}s", wd.cooldownUpgradeValues [p.level+1] - wd.cooldownUpgradeValues [p.level]);
				p.timerProperties.time = tsd.EndDate;
				p.timerProperties.maxCountdown = tsd.maxTime;
				p.timerProperties.maxLevel = p.maxLevel;
			}
			
			if(null != GUI_2D.Instance.Get<GUI_StartGame>() || GUI_2D.Instance.IsMapShowed){
				List<MissionRequirement> pm = GUI_Map_InfoPanel_Base.CompRecommendations.reqs.FindAll(delegate(MissionRequirement r) {
					return r.rType == RequirementType.cooldown;
				});
				
				foreach(MissionRequirement m in pm){
					// Reload requirements count as unmet when the required cooldown is below the
					// current one. The largest such value wins: with current 2.0 s and
					// requirements 1.5 and 1.8, the result is 1.8.
					if(m != null && m.hasRequirement && m.param < wd.cooldownUpgradeValues[p.level] && p.recommendation_value < m.param){
						p.recommendation_value = m.param;
					}
				}
			}
			
			return p;
		}
		
		/// <summary>
		/// Returns false when locked, when this weapon's reload timer runs, when data is missing or
		/// when maxed; otherwise the current level's requirement decides.
		/// </summary>
		public override bool CanUpgrade (){
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			WeaponSaveData wsd = User.GetWeaponSaveData (User.SelectedWeaponType);

			UpgradeProperties p = GetProperties ();

            if (p.IsLocked())
            {
                return false;
            }

			if(p.timerProperties != null){
				return false;
			}
			
			if (wd != null && wsd != null && !p.IsMaxed ()) {
				return wd.cooldownUpgradeRequirement [p.level].IsProgressCompleted ();
			}
			
			return false;
		}
		
		/// <summary>
		/// Same pay-then-timer flow as the vehicle strategies, keyed by the selected weapon type
		/// and the weapon_reload category; cooldownLevel is not changed here.
		/// </summary>
		public override IEnumerator Upgrade (){
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			WeaponSaveData wsd = User.GetWeaponSaveData (User.SelectedWeaponType);
			
			TimerSaveData tsdInProgress = User.GetTimerSaveDataByCategory (eTimerType.weapon_reload);
			
			if (null == tsdInProgress) {
				
				if (wd.cooldownUpgradeRequirement.Count > wsd.cooldownLevel) {
					
					ItemRequirement req = wd.cooldownUpgradeRequirement [wsd.cooldownLevel];
					
					if (req.IsProgressCompleted ()) {

						wd.cooldownUpgradeRequirement [wsd.cooldownLevel].PayRequirement ();
						
						TimerSaveData tsd = new TimerSaveData (eTimerType.weapon_reload, (int)User.SelectedWeaponType, 0, wd.cooldownUpgradeTimes [wsd.cooldownLevel], DateTime.Now.AddSeconds (wd.cooldownUpgradeTimes [wsd.cooldownLevel]).Ticks, true);
						User.AddTimer (tsd, true);

                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
						
						Dictionary<string,object> eventValues = new Dictionary<string, object>
						{
							{"Type","Cooldown"},
							{"WeaponID",User.SelectedWeaponType.ToString()},
							{"Tier",((int)User.LastSelectedTier).ToString()},
							{"UserLevel",User.LastSelectedLevelId},
							{"Level",wsd.cooldownLevel},
							{"Placement", SceneManager.GetActiveScene().buildIndex == 1 ? "Garage" : "StartScreen"}
						};

						PluginManager.analytics.TrackEvent(eEvent.Upgrade, eventValues);
					}else{
						SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
						
						yield return GUI_2D.Instance.StartCoroutine(req.ShowWarining());
					}	
				}
			} else {
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(tsdInProgress));
			}
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// Damage strategy for the selected weapon: unitless values with a "+" gain, and damage mission
	/// requirements above the current value recommended.
	/// </summary>
	class UpgradeLogic_Damage : UpgradeLogic
	{
		public override UpgradeProperties GetProperties (){
			UpgradeProperties p = new UpgradeProperties ();
			
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			WeaponSaveData wsd = User.GetWeaponSaveData (User.SelectedWeaponType);
			
			p.type = eUpgradeType.weapon_damage;
			
			if (wd == null || wsd == null) {
				return p;
			}
			p.level = wsd.damageLevel;
			p.maxLevel = wd.damageUpgradeValues.Count - 1;
			p.value = string.Format ("{0}", wd.damageUpgradeValues [p.level]);
			
			p.recommendation_value = 0f;
			if (!p.IsMaxed ()) {
				p.nextValue = string.Format ("{0}", wd.damageUpgradeValues [p.level + 1]);
				p.upgradeValue = string.Format ("+{0}", wd.damageUpgradeValues [p.level + 1] - wd.damageUpgradeValues [p.level]);
			}
			p.rtBronze = RewardType.token_weapon_upgrade_bronze;
			p.rtSilver = RewardType.token_weapon_upgrade_silver;
			p.rtGold = RewardType.token_weapon_upgrade_gold;
			p.upgradeRequirement = wd.damageUpgradeRequirement[p.level];
			p.upgradeDuration = wd.damageUpgradeTimes[p.level];
			
			TimerSaveData tsd = User.GetTimerSaveData (eTimerType.weapon_damage);
			
			if (null != tsd && tsd.id == (int)User.SelectedWeaponType) {
				p.timerProperties = new TimerProperties ();
				p.timerProperties.type = tsd.type;
				p.timerProperties.level = p.level;
				p.timerProperties.value_old = string.Format ("{0}", wd.damageUpgradeValues [p.level]);
				p.timerProperties.value_new = string.Format ("+{0}", wd.damageUpgradeValues [p.level+1] - wd.damageUpgradeValues [p.level]);
				p.timerProperties.time = tsd.EndDate;
				p.timerProperties.maxCountdown = tsd.maxTime;
				p.timerProperties.maxLevel = p.maxLevel;
			}
			
			if(null != GUI_2D.Instance.Get<GUI_StartGame>() || GUI_2D.Instance.IsMapShowed){
				List<MissionRequirement> pm = GUI_Map_InfoPanel_Base.CompRecommendations.reqs.FindAll(delegate(MissionRequirement r) {
					return r.rType == RequirementType.damage;
				});
				
				foreach(MissionRequirement m in pm){
					// Keeps the largest damage requirement above the current value, e.g. 40 when
					// requirements are 30 and 40 and the weapon deals 25.
					if(m != null && m.hasRequirement && m.param > wd.damageUpgradeValues[p.level] && p.recommendation_value < m.param){
						p.recommendation_value = m.param;
					}
				}
			}
			
			return p;
		}
		
		public override bool CanUpgrade (){
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			WeaponSaveData wsd = User.GetWeaponSaveData (User.SelectedWeaponType);

			UpgradeProperties p = GetProperties ();

            if (p.IsLocked())
            {
                return false;
            }
			
			if(p.timerProperties != null){
				return false;
			}
			
			if (wd != null && wsd != null && !p.IsMaxed ()) {
				return wd.damageUpgradeRequirement [p.level].IsProgressCompleted ();
			}
			
			return false;
		}
		
		/// <summary>
		/// Pays and starts a weapon_damage timer, shows the requirement warning when unaffordable,
		/// or opens the in-progress popup when a timer of that category exists.
		/// </summary>
		public override IEnumerator Upgrade (){
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			WeaponSaveData wsd = User.GetWeaponSaveData (User.SelectedWeaponType);
			
			TimerSaveData tsdInProgress = User.GetTimerSaveDataByCategory (eTimerType.weapon_damage);
			
			if (null == tsdInProgress) {
				
				if (wd.damageUpgradeRequirement.Count > wsd.damageLevel) {
					
					ItemRequirement req = wd.damageUpgradeRequirement [wsd.damageLevel];
					
					if (req.IsProgressCompleted ()) {

						wd.damageUpgradeRequirement [wsd.damageLevel].PayRequirement ();
						
						TimerSaveData tsd = new TimerSaveData (eTimerType.weapon_damage, (int)User.SelectedWeaponType, 0, wd.damageUpgradeTimes [wsd.damageLevel], DateTime.Now.AddSeconds (wd.damageUpgradeTimes [wsd.damageLevel]).Ticks, true);
						User.AddTimer (tsd, true);

                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);

						Dictionary<string,object> eventValues = new Dictionary<string, object>
						{
							{"Type","Damage"},
							{"WeaponID",User.SelectedWeaponType.ToString()},
							{"Tier",((int)User.LastSelectedTier).ToString()},
							{"UserLevel",User.LastSelectedLevelId.ToString()},
							{"Level",wsd.damageLevel},
							{"Placement", SceneManager.GetActiveScene().buildIndex == 1 ? "Garage" : "StartScreen"}
						};

						PluginManager.analytics.TrackEvent(eEvent.Upgrade, eventValues);

					}else{
						SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
						
						yield return GUI_2D.Instance.StartCoroutine(req.ShowWarining());
					}	
				}
			} else {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
				GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(tsdInProgress));
			}
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// Ammo strategy: instant coin purchase of magazines for the selected weapon's collection, with
	/// no timer and no level progression.
	/// </summary>
	class UpgradeLogic_Ammo : UpgradeLogic{
		public override UpgradeProperties GetProperties(){
			UpgradeProperties p = new UpgradeProperties ();
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			WeaponSaveData wsd = User.GetWeaponSaveData (User.SelectedWeaponType);
			p.type = eUpgradeType.ammo;
			// Default decoration index before the null check, so a missing weapon still shows the
			// rifle object.
			p.weaponCollection = eWeaponCollection.rifle;
			
			if (wd == null || wsd == null) {
				return p;
			}
			
			AmmoDatas ad = AmmoDatas.GetDatas (wd.collection);
			
			bool hasAmmoTutoial = User.ActualTutorialId == MenuTutorial.eID.buyMagazine;
			
			// Fixed 1 of 10, so ammo is never maxed and the bar always reads 0.1; the real cap is
			// checked in CanUpgrade and Upgrade against ammoSlotCount.
			p.level = 1;
			p.maxLevel = 10;
			p.value = string.Format("x{0}", User.GetAmmo(wsd.partType));
			p.upgradeValue = "+1";
			p.upgradeRequirement = new ItemRequirement();
			// Coin-only price of 0 while the magazine tutorial is active, otherwise the weapon's
			// ammo price.
			p.upgradeRequirement.Set ((RewardType.coin), hasAmmoTutoial ? 0 : wd.GetAmmoPrice ());
			
			p.recommendation_value = 0f;
			if(null != GUI_2D.Instance.Get<GUI_StartGame>() || GUI_2D.Instance.IsMapShowed){
				List<MissionRequirement> pm = GUI_Map_InfoPanel_Base.CompRecommendations.reqs.FindAll(delegate(MissionRequirement r) {
					return r.rType == RequirementType.ammo;
				});
				
				foreach(MissionRequirement m in pm){
					// Ammo requirements use param2 as the count; the largest one above the owned
					// count is kept.
					if(m != null && m.hasRequirement && m.param2 > User.GetAmmo(wsd.partType) && p.recommendation_value < m.param2){
						p.recommendation_value = m.param2;
					}
				}
			}
			
			p.weaponCollection = wd.collection;
			
			return p;
		}
		
		/// <summary>
		/// False without weapon data or once the owned ammo has reached ammoSlotCount; otherwise
		/// true when coins cover the price, which is 0 during the magazine tutorial.
		/// </summary>
		public override bool CanUpgrade (){
			bool hasAmmoTutoial = User.ActualTutorialId == MenuTutorial.eID.buyMagazine;
			
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			
			if (wd == null) {
				return false;
			}
			
			if(User.GetAmmo(wd.collection) >= wd.ammoSlotCount){
				return false;
			}
			AmmoDatas ad = AmmoDatas.GetDatas(wd.collection);
			int price = hasAmmoTutoial ? 0 : wd.GetAmmoPrice ();
			
			return User.Params[RewardType.coin] >= price;
		}
		
		/// <summary>
		/// Re-checks the cap and the price at purchase time, then adds ad.plusMagazine, deducts the
		/// coins and flags user data for saving. It also completes the magazine tutorial and moves
		/// on to the next one. When short of coins, it shows a popup for the missing amount
		/// instead.
		/// </summary>
		public override IEnumerator Upgrade(){
			bool hasAmmoTutoial = User.ActualTutorialId == MenuTutorial.eID.buyMagazine;
			
			WeaponDatas wd = WeaponDatas.GetDatas (User.SelectedWeaponType);
			AmmoDatas ad = AmmoDatas.GetDatas(wd.collection);
			int price = hasAmmoTutoial ? 0 : wd.GetAmmoPrice ();
			
			if (User.GetAmmo(wd.collection) >= wd.ammoSlotCount) {
				yield break;
			}
			
			if (User.Params [RewardType.coin] >= price) {

                // ps_upgrade_coins_ammo is used without a null check, so the caller must assign
                // it, as OnUpgrade does.
                ps_upgrade_coins_ammo.Play(true);
				User.AddAmmo(wd.collection, ad.plusMagazine);
				User.Params[RewardType.coin] -= price;
				// Balance is changed directly in User.Params, so listeners are notified by hand
				// and saving is flagged afterwards.
				User.OnParamChanged();
				CGame.needToSaveUserData = true;
				
				MenuTutorial.Complete(MenuTutorial.eID.buyMagazine);
				User.ForceCompleteTutorial(MenuTutorial.eID.buyMagazine);
				MenuTutorial.Show(MenuTutorial.eID.playAfterBuyWeapon,0);
				
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);

				// Each of the three tiered ammo achievements gains 1 per purchase.
				AchievementSystem.IncreaseValue(eAchievement.BuyAmmo_Level1, 1);
				AchievementSystem.IncreaseValue(eAchievement.BuyAmmo_Level2, 1);
				AchievementSystem.IncreaseValue(eAchievement.BuyAmmo_Level3, 1);
								
				Dictionary<string,object> eventValues = new Dictionary<string, object>
				{
                    {"WeaponID",User.SelectedWeaponType.ToString()},
					{"Tier",((int)User.LastSelectedTier).ToString()},
					{"UserLevel",User.LastSelectedLevelId},
					{"Placement", SceneManager.GetActiveScene().buildIndex == 1 ? "Garage" : "StartScreen"}
				};

				PluginManager.analytics.TrackEvent(eEvent.BuyAmmo, eventValues);
			}
			else{
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				// Popup receives the shortfall, e.g. price 300 with 120 coins passes 180.
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.coin, price - User.Params[RewardType.coin]));
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Panel for fuel, armor, reload and damage; general2Datas is the ammo panel and timerDatas is
	/// used while a timer runs.
	/// </summary>
	public GeneralData generalDatas;
	public GeneralData general2Datas;
	public TimerData timerDatas;
	public List<UpgradeTypeData> upgradeDatas;
	/// <summary>
	/// Set by Instantiate before Start runs, and every strategy lookup in this component uses it.
	/// </summary>
	[HideInInspector] public eUpgradeType currentType;
	
	public System.Action OnUpgraded;
    public ParticleSystem ps_upgrade_coins_ammo;
	/// <summary>
	/// Last snapshot shown, read by HasRecommendation, by OnUpgrade's lock check and by Update's
	/// countdown.
	/// </summary>
	private UpgradeProperties _properties;
	
	/// <summary>
	/// Clones the shared prefab, optionally parents it, zeroes its local position and sets the
	/// type. Unity runs Start later, before the first Update, so the first Refresh already sees
	/// this type.
	/// </summary>
	public static GUI_Upgrade_Component Instantiate(eUpgradeType type, Transform parent){
		GUI_Upgrade_Component gui = (GUI_Upgrade_Component)GameObject.Instantiate(GUI_2D.Instance.guiUpgradeComponentPrefab);
		if(null != parent){
			gui.transform.parent = parent;
		}
		gui.transform.localPosition = Vector3.zero;
		gui.currentType = type;
		return gui;
	}
	
	void Start()
	{
		Refresh();
	}

	/// <summary>
	/// Builds a fresh strategy and snapshot on each call, so any save-data change shows on the next
	/// refresh.
	/// </summary>
	public void Refresh()
	{
		Refresh(UpgradeLogic.Get(currentType).GetProperties());
	}
	
	public void PlayHighLight()
	{
		generalDatas.PlayHighLight();
		general2Datas.PlayHighLight();
	}
	
	public void StopHighlight()
	{		
		generalDatas.StopHighLight();
		general2Datas.StopHighLight();
	}

	/// <summary>
	/// Reflects the last refresh only; it stays stale until Refresh runs again.
	/// </summary>
	public bool HasRecommendation()
	{
		if (_properties != null && _properties.recommendation_value != 0f) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Hides all three panels and shows exactly one. A running timer takes priority, ammo uses
	/// general2Datas, and all other types use generalDatas.
	/// </summary>
	void Refresh(UpgradeProperties properties)
	{
		_properties = properties;
		
		generalDatas.go.SetActive(false);
		general2Datas.go.SetActive(false);
		timerDatas.go.SetActive(false);
		
		if (properties.IsTimer()) {
			timerDatas.go.SetActive(true);
			timerDatas.Refresh(properties.timerProperties);
			timerDatas.PlayHighLight();
		}
		else if (properties.type == eUpgradeType.ammo) {
			general2Datas.go.SetActive(true);
			general2Datas.Refresh(properties);
		}
		else {
			generalDatas.go.SetActive(true);
			generalDatas.Refresh(properties);
		}

		// Only the matching type's decoration stays active; for ammo, just the child whose index
		// equals the weapon collection is shown.
		upgradeDatas.ForEach(delegate(UpgradeTypeData data) {
			data.go.SetActive(data.type == properties.type);
			if (data.type == properties.type && properties.type == eUpgradeType.ammo) {
				for (int i = 0; i < data.gos.Count; i++) {
					if (data.gos[i] != null)
						data.gos[i].SetActive(i == (int)properties.weaponCollection);
				}
			}
		});

		// Writes the countdown at once so the label is not blank until the next Update.
		if (_properties != null && _properties.timerProperties != null) {
			timerDatas.lbl_time.SetText(Util.GetFormattedTime3((int) _properties.timerProperties.GetRechargeCountdown()));
		}
	}
	
	/// <summary>
	/// When upgradable and asked to show, the check waits a random 0 to 5 s and is repeated at that
	/// point, since state may change in between. Any other case stops the highlights at once.
	/// </summary>
	public void UpdateHighight(bool show){
		if(CanUpgrade() && show){
			Util.CallWithDelay(UnityEngine.Random.Range(0,5f),delegate(){
				if(CanUpgrade()){
					PlayHighLight();
				}else{
					StopHighlight();
				}
			});
		}else{
			StopHighlight();
		}
	}

	/// <summary>
	/// Input is polled: a tap on either upgrade button or the speed-up button starts a coroutine on
	/// the GUI_2D instance, so it keeps running if this object is destroyed.
	/// </summary>
	void Update()
	{
		if (GUI_2D.Instance.tappedObject == generalDatas.btn_upgrade || GUI_2D.Instance.tappedObject == general2Datas.btn_upgrade) {
			GUI_2D.Instance.StartCoroutine(OnUpgrade());
		}
		if (GUI_2D.Instance.tappedObject == timerDatas.btn_speedup) {
			GUI_2D.Instance.StartCoroutine(OnSpeedUpUpgrade());
		}

		if (_properties != null && _properties.timerProperties != null && !User.ForceForbidUpdateTimers) {
			timerDatas.lbl_time.SetText(Util.GetFormattedTime3((int) _properties.timerProperties.GetRechargeCountdown()));
			
			// Remaining fraction, e.g. 60 s left of 240 gives 0.25. The bar gets the clamped
			// value, while the texture scale uses it unclamped.
			float perc = (float)_properties.timerProperties.GetRechargeCountdown () / _properties.timerProperties.maxCountdown;
			
			timerDatas.pb.SetProgress(Mathf.Clamp01(perc));
			
			timerDatas.pb_renderer.material.mainTextureScale = new Vector2(perc,1);
		}
	}

	public bool CanUpgrade()
	{
		return UpgradeLogic.Get (currentType).CanUpgrade ();
	}

	/// <summary>
	/// Stops when locked, or maps the type to its timer category and shows the in-progress popup if
	/// one exists. Otherwise it closes the menu highlight, runs the strategy's Upgrade and
	/// refreshes from that same strategy. OnUpgraded fires whether or not anything was bought.
	/// </summary>
	public IEnumerator OnUpgrade()
	{
		if (_properties != null && _properties.IsLocked()) {
			yield break;
		}
		
		// Ammo has no case, so it is looked up with the eTimerType.car default.
		eTimerType tt = eTimerType.car;
		
		switch(currentType){
		case eUpgradeType.car_fuel:
			tt = eTimerType.car_fuel;
			break;
		case eUpgradeType.car_armor:
			tt = eTimerType.car_armor;
			break;
		case eUpgradeType.weapon_damage:
			tt = eTimerType.weapon_damage;
			break;
		case eUpgradeType.weapon_reload:
			tt = eTimerType.weapon_reload;
			break;
		default: break;
		}
		
		TimerSaveData tsdInProgress = User.GetTimerSaveDataByCategory (tt);
		
		if (null != tsdInProgress) {
			yield return GUI_2D.Instance.StartCoroutine (GUI_2D.Instance.ShowIE<GUI_TimerInProgress> (tsdInProgress,true));

		} else {

			UpgradeLogic ul = UpgradeLogic.Get (currentType);
            ul.UpgradeIE = OnUpgrade;
            // Only the ammo strategy plays this particle system, but it is assigned here for every
            // type.
            ul.ps_upgrade_coins_ammo = ps_upgrade_coins_ammo;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());

			yield return GUI_2D.Instance.StartCoroutine (ul.Upgrade ());
			
			// -==== MIGHT BE DESTROYED
			if (this != null && gameObject != null) {
				Refresh (ul.GetProperties ());
				
				if (null != OnUpgraded) {
					OnUpgraded ();
				}
			}
		}
	}

    /// <summary>
    /// Closes the menu highlight and opens the in-progress popup without waiting for it. The timer
    /// is looked up through the category stored by timerDatas.Refresh, so that panel must have been
    /// refreshed first.
    /// </summary>
    public IEnumerator OnSpeedUpUpgrade()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

        TimerSaveData tsdInProgress = User.GetTimerSaveDataByCategory(timerDatas.Properties.type);

        GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(tsdInProgress,true));

        yield break;
    }
}
