/*
 * Lazily created singleton that turns gameplay events into bonus scores. Some event methods add to
 * counters (kills, slices, shots, jumps, distance) and others award a bonus at once. Kill and
 * slice counters are flushed by Update after a 0.2 s quiet gap, so Update must be called every
 * frame. Shot and jump counters are flushed only when OnShootOver or OnJumpOver is called.
 * AddScore maps each bonus type to points, a localized label and achievement progress, adds the
 * points to GameLogic, and shows the label on the HUD unless the game is in turret mode.
 */
using UnityEngine;

public class ScoreManager {
	private static ScoreManager _instance;
	/// <summary>
	/// Created on first access and kept for the rest of the run; counters are reset only by their
	/// flush methods.
	/// </summary>
	public static ScoreManager Instance 
	{
		get 
		{
			if(_instance == null ) 
			{
				_instance = new ScoreManager();
			}
			return _instance;
		}
	}

	public enum eType
	{
		zombie_kill_combo,
		zombie_shoot_combo,
		zombie_jump_combo,
		zombie_slice_combo,
		no_collision,
		headshot,
		overtime_fuel_pickup,
		lastarmor_armor_pickup,
		score_combo,
		overtime_beast,
	}
	
	
	/// <summary>
	/// param is the combo count, and fixed-reward types pass 0. For example, 6 kills give 6 * 250 =
	/// 1500 points and 2 jump kills give 1000.
	/// </summary>
	void AddScore(eType type, int param)
	{
		int score = 0;
		string extraString = string.Empty;
		switch(type)
		{
		case eType.zombie_kill_combo : 
			GameLogic.Instance.AddAchievementProgress(eAchievement.MultiKill_Level1,1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.MultiKill_Level2,1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.MultiKill_Level3,1);
				score = param * 250;
				extraString = Localization.Localize("HUD_extra_score_multi_kill");
				break;
		case eType.zombie_shoot_combo : 
				score = param * 250;
				extraString = Localization.Localize("HUD_extra_score_shaprshooter");
				break;
		case eType.zombie_jump_combo : 
		
				GameLogic.Instance.AddAchievementProgress(eAchievement.JumpToZombies_Level1,1);
				GameLogic.Instance.AddAchievementProgress(eAchievement.JumpToZombies_Level2,1);
				GameLogic.Instance.AddAchievementProgress(eAchievement.JumpToZombies_Level3,1);
				score = param * 500;
				extraString = Localization.Localize("HUD_extra_score_smash");
				break;
		case eType.zombie_slice_combo : 	score= param * 250;
				extraString = Localization.Localize("HUD_extra_score_slice");
				break;
		case eType.no_collision : 
				score = 1000;
				extraString = Localization.Localize("HUD_extra_score_safe");
				break;
		case eType.headshot : 
			
				GameLogic.Instance.AddAchievementProgress(eAchievement.HeadShot_Level1,1);
				GameLogic.Instance.AddAchievementProgress(eAchievement.HeadShot_Level2,1);
				GameLogic.Instance.AddAchievementProgress(eAchievement.HeadShot_Level3,1);
				score= 500;
				extraString = Localization.Localize("HUD_extra_score_headshot");
				break;
		case eType.overtime_fuel_pickup : 
			GameLogic.Instance.AddAchievementProgress(eAchievement.LuckyRide_Level1,1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.LuckyRide_Level2,1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.LuckyRide_Level3,1);
				score= 2500;
				extraString = Localization.Localize("HUD_extra_score_lucky");
				break;
		case eType.overtime_beast : 
				
				GameLogic.Instance.AddAchievementProgress(eAchievement.Overburst_Level1,1);
				GameLogic.Instance.AddAchievementProgress(eAchievement.Overburst_Level2,1);
				GameLogic.Instance.AddAchievementProgress(eAchievement.Overburst_Level3,1);
				score= 2500;
				extraString = Localization.Localize("HUD_extra_score_outbrust");
				break;
		case eType.lastarmor_armor_pickup : 
				score= 2500;
				extraString = Localization.Localize("HUD_extra_score_armored");
				break;
		// Tiers are checked from highest to lowest. A combo of 35 gives 5000 with the mega label,
		// and a combo below 10 leaves the score at 0 and the label empty.
		case eType.score_combo : 
//				10 Nice Combo! Reward: 1,000 points
//				20 Super Combo! Reward: 3,000 points
//				30 Mega Combo! Reward: 5,000 points
//				40 Ultra Combo! Reward: 10,000 points
//				50 Epic Combo! Reward: 15,000 points

				{if(param >= 50) 
					{
					extraString = Localization.Localize("HUD_extra_score_epic_combo");
					score= 15000;
					}
				else if(param >= 40) 
					{
					extraString = Localization.Localize("HUD_extra_score_ultra_combo");
					score= 10000;
					} 
				else if(param >= 30) 
					{
					extraString = Localization.Localize("HUD_extra_score_mega_combo");
					score= 5000;
					} 
				else if(param >= 20) 
					{
					extraString = Localization.Localize("HUD_extra_score_super_combo");
					score= 3000;
					} 
				else if(param >= 10) 
					{
					extraString = Localization.Localize("HUD_extra_score_nice_combo");
					score= 1000;}
				}
				break;
				


		}
		
		GameLogic.Instance.AddScore(score);
		// ScoreManager is not a MonoBehaviour, so the HUD coroutine is started on CGame.
		if(!GameLogic.Instance.gameMode.IsTurretMode)
			CGame.Instance.StartCoroutine (GameLogic.Instance.hud.ShowExtraScore(extraString,param,score));
	}

	
	
	
	public const float		DISTANCE_MUL = 10f;		// 거리 1당 점수
	public const float		COMBO_MUL = 200f;		// 콤보 1당 점수

	/// <summary>
	/// zombie_jump has no initializer, but as a field it starts at 0.
	/// </summary>
	int
		zombie_kills = 0,
		zombie_slices = 0,
		zombie_shot = 0,
		zombie_jump
	;
	
	float
		last_zombie_kill_time = 0,
		last_zombie_slice_time = 0
	;
	
	float
		no_collision_distance = 0
		;
	
	public void OnZombieKilled()
	{
		// Kills are ignored until the run has covered some distance.
		if(GameLogic.Instance.DistanceReal <= 0) return;

		++zombie_kills;
		
		last_zombie_kill_time = Time.time;
	}
	
	public void OnZombieSliced()
	{
		if(GameLogic.Instance.DistanceReal <= 0) return;
		
		++zombie_slices;
		last_zombie_slice_time = Time.time;
	}
	
	public void Update()
	{
		// A combo ends once 0.2 s pass with no new kill. For example, 5 quick kills score 1250,
		// while 4 are dropped without any score.
		if(zombie_kills > 0 && Time.time > last_zombie_kill_time + 0.2f)
		{
			if(zombie_kills >= 5)
			{
				AddScore(eType.zombie_kill_combo,zombie_kills);
			}
			zombie_kills = 0;
		}
		
		if(zombie_slices > 0 && Time.time > last_zombie_slice_time + 0.2f)
		{
			// Two or more slices within the gap form a combo.
			if(zombie_slices>=2)
			{
				AddScore(eType.zombie_slice_combo,zombie_slices);
			}
			zombie_slices = 0;
		}
	}
	
	public void OnZombieShot()
	{
		zombie_shot ++;
	}
	public void OnZombieHeadshot()
	{
		AddScore(eType.headshot,0);
	}
	
	public void OnShootOver()
	{
		// Five or more shots are needed for the sharpshooter bonus, and the count is cleared
		// either way.
		if(zombie_shot >= 5)
		{
			AddScore(eType.zombie_shoot_combo,zombie_shot);
		}
		zombie_shot = 0;
	}
	
	public void OnZombieJumped()
	{
		++zombie_jump;
	}
	
	public void OnJumpOver()
	{
		if(zombie_jump >= 1)
		{
			AddScore(eType.zombie_jump_combo,zombie_jump);
		}
		zombie_jump = 0;
	}
	
	public void OnDistanceTaken(float dist)
	{
		// 단위가 m
		if(GameLogic.Instance.DistanceReal <= 500) return;
		
		// Distance counts only after the first 500 m. Every 1000 m without a collision awards 1000
		// points, and any distance beyond 1000 m is discarded when the counter resets.
		no_collision_distance += dist;
		if(no_collision_distance > 1000f) // 1km
		{
			AddScore(eType.no_collision,0);
			no_collision_distance = 0;
		}
	}
	
	public void OnCollided()
	{
		// Any collision restarts the safe-distance run from zero.
		no_collision_distance = 0 ; 
	}
	
	public void OnFuelPickupOverTime()
	{
		AddScore(eType.overtime_fuel_pickup,0);
	}
	public void OnBeastPickupOverTime()
	{
		AddScore(eType.overtime_beast,0);
	}
	public void OnLastArmorPickup()
	{
		AddScore(eType.lastarmor_armor_pickup,0);
	}
	public void OnComboLost(int combo , int score)
	{
		// Only combos of 20 or more earn a reward here.
		if(combo >= 20)
		{
			AddScore(eType.score_combo,combo);
		}
	}
}
