/*
 * Runs a single match from setup to results. Init builds the game mode, vehicle, road and
 * road-object generators, HUD and beast-mode sounds, then sets State to waitToStart; StartMission
 * and PlayCinematicIntro then move it to inprogress. Each Update turns the vehicle's z travel into
 * distance, score and fuel drain, passes that progress to the generators, the game mode and
 * MissionSystem, and redraws the HUD. ChangeState handles endings: losing states schedule a revive
 * offer or OnEndGame, and OnEndGame settles missions and achievements, then ShowResultDelayed pays
 * out cash and saves records. Other code reaches the shared match state through the static
 * Instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

// 게임 로직 겸 마스터 상수.
public class GameLogic : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened GameLogic; many members here read
	/// gameMode and vehicle through it rather than through this.
	/// </summary>
	public static GameLogic Instance;
	
	/// <summary>
	/// Update keeps counting time and distance in inprogress, endedArmor and endedFuel, so kills
	/// and scoring can still happen while the vehicle dies.
	/// </summary>
	public enum eState {
		uninitialized,
		waitToStart,
		inprogress,
		paused,
		endedFuel,
		endedArmor,
		enduranceEnded,
		challengeCompleted,
		turretFinished,
		challengeFailed
	}

	/// <summary>
	/// Created by InitVehicle and destroyed in OnDestroy; almost every method dereferences it, so
	/// it must exist before Update runs with a live HUD.
	/// </summary>
	[NonSerialized] public Vehicle vehicle;
	/// <summary>
	/// Cloned from p_GUIhud in Init and kept inactive until PlayCinematicIntro shows it.
	/// </summary>
	[NonSerialized] public GUI_HUD hud;
	

	public GUI_HUD p_GUIhud;
	
	/// <summary>
	/// Overwritten in InitRoadGenerator with the scene's RoadGenerator, so an inspector value is
	/// replaced.
	/// </summary>
	public RoadGenerator roadGenerator;
	/// <summary>
	/// Overwritten in InitRoadObjectGenerator with the scene's instance, in the same way as
	/// roadGenerator.
	/// </summary>
	public RoadObjectGenerator roadObjectGenerator;
	
	[System.NonSerialized] public AudioSource audio_beastmode_start;
	[System.NonSerialized] public AudioSource audio_beastmode_loop;
	[System.NonSerialized] public AudioSource audio_beastmode_loop_heart;
	/// <summary>
	/// Captured from the loop source in Init, so the fade-in in OnStartBeastMode returns to the
	/// clip's authored volume instead of to the default of 1.
	/// </summary>
	private float audio_beastmode_loop_start_volume = 1.0f;
	
	/// <summary>
	/// In this file State is assigned only inside ChangeState, which also runs the entry actions
	/// for each state.
	/// </summary>
	public eState State = eState.uninitialized;
	/// <summary>
	/// Chooses the revive offer: 0 shows the REVIVE_GOLD_1 price and 1 shows REVIVE_GOLD_2; any
	/// other count goes straight to OnEndGame. Revive increments it.
	/// </summary>
	[NonSerialized] public int _reviveCount = 0;
	/// <summary>
	/// Reset to 0 in Init; OnEndGame adds it to per-level PlayerPrefs totals and saves the running
	/// average.
	/// </summary>
	[HideInInspector] public int beastModeCount = 0;

    public GameMode gameMode;

    /// <summary>
    /// False while Init is running and true once it has finished.
    /// </summary>
    protected bool inited = false;
	
	/// <summary>
	/// Set from the vehicle's parameters in InitVehicle; used only as the full value of the HUD
	/// fuel bar.
	/// </summary>
	protected float _maxVehicleFuel = 1f;
	
	/// <summary>
	/// Advanced in Update while the match is in progress or in one of the two death states;
	/// reported as Time and ElapsedTime in the results.
	/// </summary>
	protected float _elapsedTime = 0f;
	protected float _score = 0f;
    protected int _kills = 0;
    protected float _distance = 0;
	/// <summary>
	/// Counted by AddCoinCollected; each coin pays 10 cash in ShowResultDelayed.
	/// </summary>
	protected int _coinsCollected = 0; // 이번 판에 획득한 동전 개수.

	/// <summary>
	/// Current kill chain; it is ended by LoseCombo when COMBO_DEADTIME passes after
	/// lastZombieKilledTime outside beast mode.
	/// </summary>
	protected int zombieKillCombo = 0;
	private float lastZombieKilledTime = 0f;
	protected int _bestKillCombo = 0;
	/// <summary>
	/// Base combo window in seconds; the COMBO_DEADTIME property scales it by the vehicle's
	/// _comboTimer.
	/// </summary>
	public const float _COMBO_DEADTIME = 2f;

    /// <summary>
    /// Progress gathered during the match and handed to AchievementSystem by UpdateAchievements at
    /// game end.
    /// </summary>
    protected Dictionary<eAchievement, float> achievementProgresses = new Dictionary<eAchievement, float>();

    [NonSerialized] public bool IsTurretCompleted;
    
    /// <summary>
    /// Kill counter for the DontKillMoreZombiesThan mission; -1 marks that the limit was reached,
    /// and once it is -1 AddKill stops counting.
    /// </summary>
    protected int missionKilledZombies = 0;

	protected bool isCratePickedUp = false;


	public int ZombieKillCombo {
		get { return zombieKillCombo; }
	}

    public float Score
    {
        get { return _score; }
    }

    public int Kills {
        get { return _kills; }
    }

    public float Distance {
        get { return _distance; }
    }	
	
	/// <summary>
	/// Updates per-tier, per-level play statistics in PlayerPrefs with running averages. Example: 2
	/// plays averaging 100 plus a new score of 400 gives playCount 3 and avgScore (100*2+400)/3 =
	/// 200.
	/// </summary>
	public static void PlayOnLevel(int levelID, int tier, int score, int distance)
	{
        int playCount = PlayerPrefs.GetInt("PlayOnLevel" + tier + "_" + levelID, 0);
        float avgScore = PlayerPrefs.GetFloat("AvgScoreOnLevel" + tier + "_" + levelID, 0);
        int maxScore = PlayerPrefs.GetInt("MaxScoreOnLevel" + tier + "_" + levelID, 0);
        float avgDist = PlayerPrefs.GetFloat("AvgDistOnLevel" + tier + "_" + levelID, 0);
        int maxDist = PlayerPrefs.GetInt("MaxDistOnLevel" + tier + "_" + levelID, 0);

        playCount++;
        // playCount has already been incremented, so playCount - 1 is the number of earlier plays
        // that the stored average covers.
        avgScore = (avgScore * (playCount - 1) + score) / playCount;
        maxScore = Mathf.Max(maxScore, score);
        avgDist = (avgDist * (playCount - 1) + distance) / playCount;
        maxDist = Mathf.Max(maxDist, distance);

        PlayerPrefs.SetInt("PlayOnLevel" + tier + "_" + levelID, playCount);
        PlayerPrefs.SetFloat("AvgScoreOnLevel" + tier + "_" + levelID, avgScore);
        PlayerPrefs.SetInt("MaxScoreOnLevel" + tier + "_" + levelID, maxScore);
        PlayerPrefs.SetFloat("AvgDistOnLevel" + tier + "_" + levelID, avgDist);
        PlayerPrefs.SetInt("MaxDistOnLevel" + tier + "_" + levelID, maxDist);

        // Records the last level and tier played, overwritten on every call.
        PlayerPrefs.SetInt("LastPlayedLevel", levelID);
        PlayerPrefs.SetInt("LastPlayedTier", tier);
    }

	/// <summary>
	/// Reads back the keys that PlayOnLevel and OnEndGame write; averages are truncated to int
	/// except Avg_BeastMode, and a level never played reports zeros.
	/// </summary>
	public static Dictionary<string, object> GetLevelAnalytics(int levelID, int tier)
	{
		Debug.Log("GetLevelID" + tier + "_" + levelID);
		Dictionary<string, object> output = new Dictionary<string, object>();
		output.Add("LevelID", levelID);
		output.Add("Tier", tier);
		output.Add("Play_Count", (int)PlayerPrefs.GetInt("PlayOnLevel" + tier + "_" + levelID, 0));
		output.Add("Avg_Score", (int)PlayerPrefs.GetFloat("AvgScoreOnLevel" + tier + "_" + levelID, 0));
		output.Add("Max_Score", (int)PlayerPrefs.GetInt("MaxScoreOnLevel" + tier + "_" + levelID, 0));
		output.Add("Avg_Distance", (int)PlayerPrefs.GetFloat("AvgDistOnLevel" + tier + "_" + levelID, 0));
		output.Add("Max_Distance", (int)PlayerPrefs.GetInt("MaxDistOnLevel" + tier + "_" + levelID, 0));
		output.Add("Avg_BeastMode", (float)PlayerPrefs.GetFloat("BeastModeCountAvg" + tier + "_" + levelID, 0));
		return output;
	}
	
	/// <summary>
	/// Distance counted for scoring. Outside turret mode the first 220 units are not counted: a
	/// vehicle at z = 500 gives 280, and one at z = 100 gives 0, not a negative value.
	/// </summary>
	public float DistanceReal {
		get { 
			float ret = 0f;
			if (GameLogic.Instance.gameMode.IsTurretMode)
			{
				ret = _distance;
			}
			else
			{
				ret = Mathf.Max(_distance - 220f, 0f); // 시작 지점 빼고.
			}
			return ret;
		}
	}
	
	// 최고 기록을 위한 거.
	public int BestCombo {
		get { return _bestKillCombo; }
	}

	public int CoinsCollected {
		get { return _coinsCollected; }
	}
	
	public float ElapsedTime() {
		return _elapsedTime;
	}
	
	/// <summary>
	/// Sets the singleton and clears leftover achievement progress before any Init.
	/// </summary>
	void Awake() {
		Instance = this;
        achievementProgresses.Clear();
	}

	/// <summary>
	/// _lastDistanceReal and _tempDistance hold the previous DistanceReal and the per-frame gain
	/// that Update uses for score and missions.
	/// </summary>
	private float _lastDistanceReal = 0f;
	private float _tempDistance = 0f;
	private bool isPlayingIntro = false;
	/// <summary>
	/// Set to true when a losing end state begins. The delayed end callbacks check it, so
	/// ReviveAfterDie can cancel a pending OnEndGame by setting it to false.
	/// </summary>
	private bool endgameEnabled = false;

    protected void Update() {
		// Before the start, distance is still tracked so the generators and the game mode see the
		// starting position, but no score or fuel changes happen yet.
		if (State == eState.waitToStart && vehicle != null)
		{
			_distance = Mathf.Abs(vehicle.transform.position.z);
			roadObjectGenerator.SetDistanceTaken(Distance);
			gameMode.OnDistanceTaken(this.DistanceReal);	
			gameMode.OnZombieKilled(this.Kills);		
		}
		if (State == eState.inprogress || State == eState.endedArmor || State == eState.endedFuel) {
			_elapsedTime += Time.deltaTime;
			if (vehicle != null)
			{
				// The delta comes from _distance as it was set on the previous frame, and
				// _distance is refreshed afterwards, so scoring trails the vehicle's movement by
				// one frame.
				_tempDistance = this.DistanceReal - _lastDistanceReal;
				_lastDistanceReal = this.DistanceReal;
				_distance = Mathf.Abs(vehicle.transform.position.z);
				// Only forward progress counts; a frame with no gain or a backward move skips
				// scoring, fuel drain and all mission ticks below.
				if (_tempDistance > 0)
				{
					// 10 points per unit of distance before AddScore applies its multipliers, e.g.
					// a 0.5 unit step gives 5 raw points.
					this.AddScore(_tempDistance * 10);
					MissionSystem.SetIngameParams(new MissionSystem.IngameParams(){distance = this.DistanceReal, inBeastMode = vehicle.vehiclePhysics.IsInBeastMode});
					ScoreManager.Instance.OnDistanceTaken(_tempDistance);
					ScoreManager.Instance.Update();

					// 비트 모드가 아니면 연료 소모
					if(!vehicle.vehiclePhysics.IsInBeastMode && State == eState.inprogress) {
						this.AddFuel(-Time.deltaTime);
					}
					roadGenerator.SetDistanceTaken(Distance);
					roadObjectGenerator.SetDistanceTaken(Distance);
					gameMode.OnDistanceTaken(this.DistanceReal);
					gameMode.OnZombieKilled(this.Kills);
					// These mission events are sent on every frame with forward movement;
					// HaveXArmor receives the current armor value.
					MissionSystem.OnEvent(Mission.eType.Distance, _tempDistance, true, false);
					MissionSystem.OnEvent(Mission.eType.DontLoseArmor, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.DontUseWeapon, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.DontHitZombie, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.BlowUpAllBarrels, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.KillAllZombies, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.KillAllGrabbers, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.KillAllStrikers, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.KillAllFatZombies, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.AvoidAllStrikers, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.AvoidAllFatZombies, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.KillMarkedZombies, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.DestroyMarkedBarrels, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.DestroyMarkedBarriers, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.DontKillZombiesLeftSide, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.DontKillZombiesRightSide, 1f, true, true);
					MissionSystem.OnEvent(Mission.eType.DontKillGrabberZombies, 1f, false, true);
					MissionSystem.OnEvent(Mission.eType.DontKillMoreZombiesThan, 10000000f, false, true);
					MissionSystem.OnEvent(Mission.eType.DontHaveBiggerComboThanX, 10000000f, false, true);
					MissionSystem.OnEvent(Mission.eType.HaveXArmor, vehicle._actualArmor, false, true);
				}
				// Death is checked only in inprogress, so ChangeState is not re-entered. Fuel is
				// tested first, so if fuel and armor reach 0 together the result is endedFuel.
				if (State == eState.inprogress)
				{
					if (vehicle._actualFuel <= 0) {
						MissionSystem.OnEvent(Mission.eType.NoEvent, 1f);
						ChangeState(eState.endedFuel);
					} else if (vehicle._actualArmor <= 0) {
						MissionSystem.OnEvent(Mission.eType.NoEvent, 1f);
						ChangeState(eState.endedArmor);
					}
				}		
			}
			this.UpdateCombo();
		}
		
		// HUD refresh runs every frame while the HUD is active, in any state; fuel and armor bars
		// are set through coroutines started each frame.
		if (hud != null && hud.gameObject.activeInHierarchy)
		{
			hud.SetScore(this.Score);
            hud.SetDistance(this.DistanceReal);
            StartCoroutine(hud.SetFuel(vehicle._actualFuel, _maxVehicleFuel));
			StartCoroutine(hud.SetArmor(vehicle._actualArmor, vehicle.MaxArmor));

			hud.SetCombo(this.zombieKillCombo);
			// Time left in the combo window as a fraction: with a 2 s window and 0.5 s since the
			// last kill it shows 1 - 0.25 = 0.75.
			hud.SetComboProgress(1f - ((Time.time - lastZombieKilledTime) / GameLogic.Instance.COMBO_DEADTIME));
			hud.SetBeastModeProgress(vehicle.vehiclePhysics.BeastModeProgress, vehicle.vehiclePhysics.IsInBeastMode);

			// The low-fuel warning shows only while fuel is above 0 and at most 10.
			hud.SetLowFuelVisible(vehicle._actualFuel <= 10f && vehicle._actualFuel > 0);
			// The low-armor threshold is 20% of max armor but never below 1: max 3 gives 1, max 20
			// gives 4. The warning never shows in challenge mode.
			hud.SetLowArmorVisible(gameMode.LevelMode != eLevelMode.challenge && vehicle._actualArmor <= Mathf.Max(vehicle.MaxArmor * 0.2f, 1f) && vehicle._actualArmor > 0);
			
			// Control hints hide after 4 seconds of counted match time.
			if (_elapsedTime > 4f)
			{
				hud.HideControlComponents();
			}
		}
		
	}
	

	/// <summary>
	/// Tears down what Init created for the scene and turns multitouch back off, since Init enables
	/// it.
	/// </summary>
	void OnDestroy()
	{
        if (hud!=null){
            Destroy(hud.gameObject);
            hud = null;
        }

		if (roadObjectGenerator != null)
		{
			roadObjectGenerator.OnDestroyScene();
		}
		
		if (vehicle != null)
		{
			Destroy(vehicle.gameObject);
		}
		
		Input.multiTouchEnabled = false;
	}
	
	/// <summary>
	/// Beast mode keeps refreshing the kill timestamp, which freezes the combo. Otherwise the combo
	/// ends once the window lapses, although LoseCombo may still refuse within 0.5 s of beast mode
	/// ending.
	/// </summary>
	private void UpdateCombo() {
		if(vehicle.vehiclePhysics.IsInBeastMode)
		{
			lastZombieKilledTime = Time.time;
		}
		else if (zombieKillCombo > 0 && Time.time > (lastZombieKilledTime + GameLogic.Instance.COMBO_DEADTIME))
		{
			LoseCombo();
		}
	}

    /// <summary>
    /// Coroutine that builds a match. gameMode is resolved first because everything below reads it,
    /// and the vehicle is created before the camera, HUD, sounds and markers that reference it.
    /// ChangeState(waitToStart) is ignored with an error log if State is already waitToStart.
    /// </summary>
    public IEnumerator Init() {
		inited = false;
		Input.multiTouchEnabled = true;
        beastModeCount = 0;

        #region GAME MODE
        // Starts the match in MissionSystem before the level is fetched from it.
        MissionSystem.StartMatch();
        
        gameMode = MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId);
        gameMode.RefreshActualLevel();
       	gameMode.OnStart();
       	// Only the challenge level with this exact ID gets a ClearRoadDeadline, parented here.
       	if (gameMode.LevelMode == eLevelMode.challenge && gameMode.levelID == 10006)
		{
			ClearRoadDeadline deadline = (ClearRoadDeadline)GameObject.Instantiate(Resources.Load<ClearRoadDeadline>("ClearRoadDeadline"));
			deadline.transform.parent = this.transform;
		}
        // Because && binds tighter than ||, the story-mode test applies only to AvoidFatZombies;
        // any of the other listed mission types adds a MissionDeadline in every mode.
        if (
			gameMode.LevelMode == eLevelMode.story && 
			MissionSystem.HasMissionType(Mission.eType.AvoidFatZombies)
			|| MissionSystem.HasMissionType(Mission.eType.AvoidAllStrikers)
			|| MissionSystem.HasMissionType(Mission.eType.AvoidAllFatZombies)
			|| MissionSystem.HasMissionType(Mission.eType.AvoidStrikers)
			|| MissionSystem.HasMissionType(Mission.eType.BlowUpAllBarrels)
			|| MissionSystem.HasMissionType(Mission.eType.KillAllZombies)
			|| MissionSystem.HasMissionType(Mission.eType.KillAllGrabbers)
			|| MissionSystem.HasMissionType(Mission.eType.KillAllStrikers)
			|| MissionSystem.HasMissionType(Mission.eType.KillAllFatZombies)
			|| MissionSystem.HasMissionType(Mission.eType.KillMarkedZombies)
			|| MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarrels)
			|| MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarriers)
			)
		{
			MissionDeadline deadline = (MissionDeadline)GameObject.Instantiate(Resources.Load<MissionDeadline>("MissionDeadline"));
			deadline.transform.parent = this.transform;
		}

        if (gameMode.IsTurretMode)
        {
            // Turret mode pre-creates a pool of 10 headshot indicators.
            var pool = (HeadshotIndicatorPool)Instantiate(Resources.Load<HeadshotIndicatorPool>("HeadshotIndicatorPool"));
            pool.Fill(10);
        }
        #endregion

        RefreshEnduranceRecordMarker();
        
        #region MISSION
        Logger.Log("INIT MISSION");
        #endregion

        #region VEHICLE
        InitVehicle();
        if (gameMode.LevelMode == eLevelMode.challenge)
        {
        	// Challenge runs start with 1 armor, so the first armor loss ends them in endedArmor.
        	vehicle._actualArmor = 1;
        }
        if (gameMode.IsTurretMode)
        {
			var turretArena = (TurretArena)GameObject.Instantiate(UnityEngine.Resources.Load<TurretArena>("TurretArena"));
			turretArena.SetTurretModeData(gameMode.turretModeData);
        }
        #endregion
        
        #region ROAD GENERATOR
        InitRoadGenerator();
        #endregion

        #region ROAD OBJECT GENERATOR
        InitRoadObjectGenerator();
        #endregion
		
		#region CAMERA
		CameraLogic.Instance.SetVehicle(vehicle);
		#endregion
		
		// The HUD is set up for the current mode and vehicle, then hidden until the intro
		// finishes; turret mode also hides the score panel.
		hud = (GUI_HUD)Instantiate(p_GUIhud);
		hud.SetBeastModeVisible(gameMode.IsBeastModeEnabled);
		hud.EnableBeastMode(vehicle.vehiclePhysics.IsBeastModeEnabled);
		hud.SetWeaponVisible(vehicle.HasWeapon());
        hud.SetTurretVisible(false);
        hud.gameObject.SetActive(false);
        if (gameMode.IsTurretMode) hud.go_score.SetActive(false);

		#region SOUND
		// The three beast-mode sources are created, stopped at once and attached to the vehicle so
		// they follow it; the loop's authored volume is saved for the fade-in.
		audio_beastmode_start				= SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Beast_Start, this.transform.position, true);
		audio_beastmode_loop				= SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Beast_Loop, this.transform.position, true);
		audio_beastmode_loop_heart			= SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Beast_Heartbeat_01, this.transform.position, true);
		if (audio_beastmode_start != null) {
			audio_beastmode_start.transform.parent = vehicle.transform;
			audio_beastmode_start.Stop();

		}
		if (audio_beastmode_loop_heart != null) {
			audio_beastmode_loop_heart.transform.parent = vehicle.transform;
			audio_beastmode_loop_heart.Stop();

		}
		if (audio_beastmode_loop != null) {
			audio_beastmode_loop_start_volume = audio_beastmode_loop.volume;
			audio_beastmode_loop.transform.parent = vehicle.transform;
			audio_beastmode_loop.Stop();

		}
		#endregion // End of - SOUND -
		
		zombieKillCombo = 0;
		// Starting the timer now means a kill within one combo window after setup already extends
		// a combo.
		lastZombieKilledTime = Time.time;
		
		#region OTHER INIT
		usedWeaponThisRound = false;
		vehicle.InitWeapons();
		// Shows the beast-mode tutorial only if the player's level in the unlock tier has reached
		// the unlock level, beast mode is enabled on this vehicle and the tutorial has not been
		// watched yet.
		vehicle.vehiclePhysics.SetBestmodeTutorial(User.ActualMissionLevel[GameDatas.BEASTMODE_UNLOCKLEVEL.tier] >= GameDatas.BEASTMODE_UNLOCKLEVEL.levelID
		                                                 && vehicle.vehiclePhysics.IsBeastModeEnabled && !User.IsBeastmodeWatched);
		ChangeState(eState.waitToStart);
		LoadLUTs();
		if (hud != null)
		{
			hud.InitLevel(this.gameMode);
		}
		StartCinematic.Instance.InitNew();
		#endregion
		
		// Runs after InitRoadObjectGenerator so the road objects to mark already exist.
		this.SetupZombieMarkersForMissions();
		
		#region GUI PLAN
		if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
		{
			GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
		}
		#endregion

		#region POST EFFECT PLAN
		ZZPostEffect.instance.Enable_SimpleOverlay = false;

		vehicle.vehicleEffects.Stop(VehicleEffects.eVehicleEffect.Nitro);

        CameraLogic.Instance.OnEndBeastMode();
		#endregion

		// Resets the supply-crate flag so a pickup from an earlier match does not carry over.
		isCratePickedUp = false;

		inited = true;
		yield return 0;
	}

	public void PickupSupplyCrate() {
		isCratePickedUp = true;
	}

	public bool HasSupplyCrate() {
		return isCratePickedUp;
	}

	/// <summary>
	/// Adds to any progress already stored for the achievement: calls with 1 and then 3 leave 4.
	/// </summary>
	public void AddAchievementProgress(eAchievement achi, float plus = 1f) {
        if (achievementProgresses.ContainsKey(achi))
        {
            achievementProgresses[achi] += plus;
        }
        else
        {
            achievementProgresses.Add(achi, plus);
        }
    }

    /// <summary>
    /// Sends each buffered total to AchievementSystem; OnEndGame calls this once per match.
    /// </summary>
    public void UpdateAchievements()
    {
        foreach (var item in achievementProgresses)
        {
            AchievementSystem.IncreaseValue(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Marks every road object of roType for the first mission in the list that is active and adds
    /// them to markables. break means the objects are tagged and added once, even if several listed
    /// missions are active.
    /// </summary>
    private void AddMarkedObjects(List<RoadObject> markables, List<Mission.eType> missions, RoadObject.eRoadObjectType roType)
    {
        foreach (var m in missions)
        {
            if (MissionSystem.HasMissionType(m))
            {
                var zs = roadObjectGenerator.GetAllRoadObjects(roType);
                foreach (var z in zs)
                {
                    z.markedMission = m;
                }

                markables.AddRange(zs);
				break;
            }
        }
    }

    /// <summary>
    /// Three passes over road objects. The first resets useZombieMarker to 0 where it is 1, or for
    /// every object if no marked-object mission is active. The second sets 1 on mission targets and
    /// creates the marker pool. The third removes marker visuals from objects left at 0.
    /// </summary>
    public void SetupZombieMarkersForMissions()
    {
        var markables = new List<RoadObject>();

        markables.AddRange(roadObjectGenerator.GetAllRoadObjects());
        var hasZombieMissionMarkerAll = MissionSystem.HasMissionType(Mission.eType.KillMarkedZombies) || MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarrels) ||
								MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarriers) ||
								MissionSystem.HasMissionType(Mission.eType.DestroySomeMarkedBarrels) || MissionSystem.HasMissionType(Mission.eType.KillSomeMarkedZombies);
        
        foreach (var item in markables)
        {
        	// Values other than 0 and 1 are kept only when a marked-object mission is active.
        	if (item.useZombieMarker == 1 || !hasZombieMissionMarkerAll)
        	{
	            item.useZombieMarker = 0;
	        }
        }

        var markTargets = new List<RoadObject>();
		// In story mode each object type is marked for the first of its listed missions that is
		// active.
		if (gameMode.LevelMode == eLevelMode.story)
        {
            AddMarkedObjects(markTargets, new List<Mission.eType>{Mission.eType.HitJumpers, Mission.eType.ShootXJumpers, Mission.eType.KillAllGrabbers}, RoadObject.eRoadObjectType.zombie_jumper);
            AddMarkedObjects(markTargets, new List<Mission.eType>{Mission.eType.ShootXExplosives, Mission.eType.KillZombiesWithExplosives, Mission.eType.HitBarrelsInBeastMode}, RoadObject.eRoadObjectType.barrel);
            AddMarkedObjects(markTargets, new List<Mission.eType>{Mission.eType.ShootXFatZombies, Mission.eType.KillAllFatZombies, Mission.eType.AvoidAllFatZombies}, RoadObject.eRoadObjectType.zombie_fat);
			AddMarkedObjects(markTargets, new List<Mission.eType>{Mission.eType.ShootXStriker, Mission.eType.KillAllStrikers, Mission.eType.AvoidAllStrikers, Mission.eType.AvoidStrikers, Mission.eType.KillZombiesWithExplosives}, RoadObject.eRoadObjectType.zombie_striker);
        }

        // In challenge mode, KillAllZombies marks every normal zombie.
        if (gameMode.LevelMode == eLevelMode.challenge) {
            if(MissionSystem.HasMissionType(Mission.eType.KillAllZombies)) {
                markTargets.AddRange(roadObjectGenerator.GetAllRoadObjects(RoadObject.eRoadObjectType.zombie_normal));
            }
        }

        // The pool is created if there are targets, or if a marked-object mission exists even with
        // no targets marked here.
        if (markTargets.Count > 0)
        {
            foreach (var item in markTargets)
            {
                item.useZombieMarker = 1;
            }
			CreateZombieMarkerPool();
        }
        else if (MissionSystem.HasMissionType(Mission.eType.KillMarkedZombies) || MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarrels) ||
								MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarriers) || MissionSystem.HasMissionType(Mission.eType.KillSomeMarkedZombies)
								|| MissionSystem.HasMissionType(Mission.eType.DestroySomeMarkedBarrels))
        {
           CreateZombieMarkerPool();
        }
        
        foreach (var item in markables)
        {
        	// The marker is removed only where the value ended at 0; targets of this pass and
        	// objects with other values keep theirs.
        	if (item.useZombieMarker == 0)
        	{
	            item.RemoveZombieMarker();
	        }
        }
    }

    /// <summary>
    /// Creates the marker pool at most once per scene, since it returns when the instance already
    /// exists; the pool is filled with 20 markers.
    /// </summary>
    protected void CreateZombieMarkerPool()
    {
        if (ZombieMarkerPool.instance != null)
            return;

        Instantiate(UnityEngine.Resources.Load<ZombieMarkerPool>("ZombieMarkerPool"));
        ZombieMarkerPool.instance.Fill(20);
    }
	
	protected void InitRoadGenerator()
	{
		// The start point comes from the game mode only when it is a Level; other modes start the
		// road at 0.
		roadGenerator = GameObject.FindObjectOfType<RoadGenerator>();
		roadGenerator.enabled = true;
        float startPoint = 0;

        if (gameMode is Level)
        {
            startPoint = ((Level)gameMode).startPoint;
        }

        roadGenerator.Init(gameMode.FixRoadList, startPoint);
		roadGenerator.SetDistanceTaken(0f);
	}
	
	protected void InitRoadObjectGenerator()
	{
		roadObjectGenerator = GameObject.FindObjectOfType<RoadObjectGenerator>();
		roadObjectGenerator.enabled = true;
        // On restart the existing object pool is reused and only Init runs again.
        if (!CGame.Instance.isRestarting)
        {
		    roadObjectGenerator.InitPool();
        }
        roadObjectGenerator.Init();
		roadObjectGenerator.SetDistanceTaken(0f);
	}

	/// <summary>
	/// Replaces any existing vehicle. A mission vehicle with its own save data spawns at z 10;
	/// otherwise the player's selected vehicle spawns at z 30. Both copy inverse control and set
	/// max fuel from the vehicle's parameters.
	/// </summary>
	public void InitVehicle()
	{
		if (vehicle != null) {
			Destroy(vehicle.gameObject);
		}
		if (gameMode.MissionVehicle != null)
		{
			vehicle = (Vehicle)Instantiate(CGame.Instance.storage.GetVehicle(gameMode.MissionVehicle.VehicleId));
			vehicle.Init(false, gameMode.MissionVehicle.SaveData);
			vehicle.transform.localPosition = new Vector3(0f,0f,10f);
			vehicle.vehiclePhysics.IsInverseControl = gameMode.IsInverseControl;
		} else {
			vehicle = (Vehicle)Instantiate(CGame.Instance.storage.GetVehicle(User.SelectedVehicle));
			vehicle.Init(false, User.GetVehicleSaveData(vehicle.vType));
			vehicle.transform.localPosition = new Vector3(0,0,30);
			vehicle.vehiclePhysics.IsInverseControl = gameMode.IsInverseControl;
		}
		SetMaxFuel(vehicle.Parameters.fuel);
	}
	
	/**
	 * Refresh에서 쓰임.
	 */
	public void RefreshVehicle()
	{
		// Re-applies save data to the existing vehicle without recreating it, and resets challenge
		// armor to 1 as Init does.
		if (gameMode != null && vehicle != null)
		{
			if (gameMode.MissionVehicle != null)
			{
				vehicle.Init(false, gameMode.MissionVehicle.SaveData);
			} else {
				vehicle.Init(false, User.GetVehicleSaveData(vehicle.vType));
			}
			if (gameMode.LevelMode == eLevelMode.challenge)
			{
				vehicle._actualArmor = 1;
			}
		}
	}
	
	public void RefreshEnduranceRecordMarker()
	{
		// Casts to GMEndurance only after checking for endurance mode; the marker manager is
		// created once, then given fresh ranks on each call.
		if (gameMode != null && 
			gameMode.LevelMode == eLevelMode.endurance && 
			((GMEndurance)gameMode).isRecordMarkerEnabled)
		{
			if (enduranceRecordMarker == null)
			{
				enduranceRecordMarker = (EnduranceRecordMarkerManager)Instantiate(UnityEngine.Resources.Load<EnduranceRecordMarkerManager>("EnduranceRecordMarkerManager"));
				enduranceRecordMarker.transform.parent = this.transform;
			}
			enduranceRecordMarker.SetRecords(EnduranceManager.Instance.GetRanks(gameMode.levelID));
		}
	}
	

	[HideInInspector] public Texture2D ingameMainLUT;
	[HideInInspector] public Texture2D beastModeLUT;
	[HideInInspector] public Texture2D explosionLUT;
	[HideInInspector] public Texture2D roadObjectHitLUT;
	private string ingameMainLUT_path = "LUTs/Basic";
	private string explosionLUT_path = "LUTs/ExplosionPostEffect";
	private string roadObjectHitLUT_path = "LUTs/RoadObjectHit";
	public 		  Texture2D beastModeOverlay;
	[NonSerialized] public EnduranceRecordMarkerManager enduranceRecordMarker;
	
	public void LoadLUTs()
	{
		// When post effects are disabled, the LUT references are dropped so UnloadUnusedAssets can
		// free the textures.
		if (ZZPostEffect.instance == null) { return; }
		if (ZZPostEffect.instance.enabled)
		{
			ingameMainLUT = Resources.Load<Texture2D>(ingameMainLUT_path);
			explosionLUT = Resources.Load<Texture2D>(explosionLUT_path);
			roadObjectHitLUT = Resources.Load<Texture2D>(roadObjectHitLUT_path);
		}
		else
		{
			ingameMainLUT = null;
			beastModeLUT = null;
			explosionLUT = null;
			roadObjectHitLUT = null;
			Resources.UnloadUnusedAssets();
		}
	}
	
	protected void SetMaxFuel(float max) {
		_maxVehicleFuel = max;
	}
	
	/// <summary>
	/// Closes the start and results screens one after the other, counts the play, then runs the
	/// intro, which starts the match.
	/// </summary>
	public IEnumerator StartMission() {
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_StartGame>());
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Results>());
		GUI_2D.Instance.HideBackgrounds();
		User.PlayCount++;
		yield return GameLogic.Instance.StartCoroutine(GameLogic.Instance.PlayCinematicIntro());
	}
	
	public bool IsPlayingIntro {
		get { return isPlayingIntro; }
	}
	/// <summary>
	/// Turret mode skips the cinematic; in every mode the HUD is shown and State becomes inprogress
	/// only after the intro has finished.
	/// </summary>
	public IEnumerator PlayCinematicIntro() {
		isPlayingIntro = true;
		hud.gameObject.SetActive(false);
        vehicle.vehiclePhysics.Wakeup();
        if (!gameMode.IsTurretMode)
            yield return StartCoroutine(StartCinematic.Instance.Play());
		hud.gameObject.SetActive(true);
		ChangeState(GameLogic.eState.inprogress);
		if (ClearRoadDeadline.instance != null)
		{
			ClearRoadDeadline.instance.EnableVisual();
		}

        if (TurretArena.instance != null)
		{
			TurretArena.instance.StartGame();
		}
		isPlayingIntro = false;
	}
	
	public void ChangeState(eState newstate) {
		// Repeating the current state is logged and ignored, so the entry actions of a state never
		// run twice in a row.
		if(State == newstate) {
			Logger.LogError("WHY?! - " + State);
			return;
		}
		State = newstate;
		
		switch(State) {
		case eState.inprogress:
			PauseBeast(false);
			break;
		// Pausing hides the HUD, opens the pause screen and sets Time.timeScale to 0, which also
		// freezes Update's time-based counters.
		case eState.paused:
			hud.gameObject.SetActive(false);
			
			GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Pause>(new object[0]));
			Time.timeScale = 0f;
			PauseBeast(true);
			break;
		// Fuel death stops the vehicle and clears hangers, then chooses a revive offer or the end
		// of the game. DEBUG_Game.AlwaysShowRevive bypasses every other condition, because ||
		// binds loosest.
		case eState.endedFuel:
			endgameEnabled = true;
			MissionSystem.OnEvent(Mission.eType.Die_OutOfFuel, 1f);
			vehicle.vehiclePhysics.OutOfFuel();
			vehicle.RemoveHangingZombie();
			vehicle.RemoveJumpers();
			vehicle.vehicleEffects.StopCrusherHitParticle();
			
			hud.HideEndOfGameComponents(true, 0);
			if (gameMode.LevelMode == eLevelMode.story && _reviveCount == 0 && User.ActualMissionLevel[GameDatas.REVIVE_UNLOCKLEVEL.tier] > GameDatas.REVIVE_UNLOCKLEVEL.levelID && !gameMode.IsTurretMode || DEBUG_Game.AlwaysShowRevive)
			{
				// The 4 s delay leaves room for ReviveAfterDie; the callback shows the revive
				// screen only if endgameEnabled is still true.
				Util.CallWithDelay(4f, new Action(() => {
					if (endgameEnabled) {
						GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Revive>(new object[]{_reviveCount, GameDatas.REVIVE_GOLD_1, State}));
					}
				}));
			}
			else if (gameMode.LevelMode == eLevelMode.story && _reviveCount == 1 && User.ActualMissionLevel[GameDatas.REVIVE_UNLOCKLEVEL.tier] > GameDatas.REVIVE_UNLOCKLEVEL.levelID && !gameMode.IsTurretMode || DEBUG_Game.AlwaysShowRevive)
			{
				Util.CallWithDelay(4f, new Action(() => {
					if (endgameEnabled) {
						GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Revive>(new object[]{_reviveCount, GameDatas.REVIVE_GOLD_2, State}));
					}
				}));
			}
			else
			{
				Instance.vehicle.vehicleSound.MuteMusicFull();
				// Without a revive offer the game ends after 1 s in turret mode and after 4 s
				// otherwise, unless endgameEnabled has been cleared by then.
				Util.CallWithDelay(gameMode.IsTurretMode ? 1 : 4f, new Action(() => {
					if (endgameEnabled) {
						OnEndGame();
					}
				}));
			}
			PauseBeast(false);
			break;
		// Armor death follows the fuel-death flow with HUD end code 1, and it also tells the
		// turret arena in turret mode.
		case eState.endedArmor:
			endgameEnabled = true;
			MissionSystem.OnEvent(Mission.eType.Die_OutOfArmor, 1f);
			vehicle.vehiclePhysics.OutOfArmor();
			vehicle.RemoveHangingZombie();
			vehicle.RemoveJumpers();
			vehicle.vehicleEffects.StopCrusherHitParticle();
			hud.HideEndOfGameComponents(true, 1);
			if (gameMode.LevelMode == eLevelMode.story && _reviveCount == 0 && User.ActualMissionLevel[GameDatas.REVIVE_UNLOCKLEVEL.tier] > GameDatas.REVIVE_UNLOCKLEVEL.levelID && !gameMode.IsTurretMode || DEBUG_Game.AlwaysShowRevive)
			{
				Util.CallWithDelay(4f, new Action(() => {
					if (endgameEnabled) {
						GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Revive>(new object[]{_reviveCount, GameDatas.REVIVE_GOLD_1, State}));
					}
				}));
			}
			else if (gameMode.LevelMode == eLevelMode.story && _reviveCount == 1 && User.ActualMissionLevel[GameDatas.REVIVE_UNLOCKLEVEL.tier] > GameDatas.REVIVE_UNLOCKLEVEL.levelID && !gameMode.IsTurretMode || DEBUG_Game.AlwaysShowRevive)
			{
				Util.CallWithDelay(4f, new Action(() => {
					if (endgameEnabled) {
						GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Revive>(new object[]{_reviveCount, GameDatas.REVIVE_GOLD_2, State}));
					}
				}));
			}
			else
			{
				Instance.vehicle.vehicleSound.MuteMusicFull();
				Util.CallWithDelay(4f, new Action(() => {
					if (endgameEnabled) {
						OnEndGame();
					}
				}));
			}

            if (gameMode.IsTurretMode)
            {
            	TurretArena.instance.OutOfArmor();
            }
			PauseBeast(false);
			break;
		// Challenge success ends the game after 4 s; this callback does not check endgameEnabled.
		case eState.challengeCompleted:
			vehicle.vehiclePhysics.OutOfFuel();
			vehicle.RemoveHangingZombie();
			hud.HideEndOfGameComponents(true, 3);
			Util.CallWithDelay(4f, new Action(() => {
				OnEndGame();
			}));
			break;
		case eState.enduranceEnded:
			vehicle.vehiclePhysics.OutOfFuel();
			vehicle.RemoveHangingZombie();
			vehicle.RemoveJumpers();
			hud.HideEndOfGameComponents(true, 2);
			// Endurance ends sooner, after 2 s.
			Util.CallWithDelay(2f, new Action(() => {
				OnEndGame();
			}));
			break;
		case eState.turretFinished:
			vehicle.vehiclePhysics.OutOfFuel();
			vehicle.RemoveHangingZombie();
			vehicle.RemoveJumpers();
			// The flag is copied into the results in ShowResultDelayed.
			IsTurretCompleted = true;
			hud.HideEndOfGameComponents(true, 4);
            TurretArena.instance.Finished();
			Util.CallWithDelay(1f, new Action(() => {
				OnEndGame();
			}));
			break;
		// A failed challenge ends after 4 s unless endgameEnabled is cleared first.
		case eState.challengeFailed:
			endgameEnabled = true;
			vehicle.vehiclePhysics.OutOfFuel();
			vehicle.RemoveHangingZombie();
			vehicle.vehicleEffects.StopCrusherHitParticle();
			hud.HideEndOfGameComponents(true, -1);
			Instance.vehicle.vehicleSound.MuteMusicFull();
			Util.CallWithDelay(4f, new Action(() => {
				if (endgameEnabled) {
					OnEndGame();
				}
			}));
			break;
		}
		
	}
	private bool wasBeastStartPlayed = false;
	private bool wasBeastLoopPlayed = false;
	private bool wasBeastHeartPlayed = false;
	
	/// <summary>
	/// Records whether each beast-mode source was playing, then pauses all three; the null check
	/// looks only at the start source.
	/// </summary>
	private void PauseBeast(bool pause) {
		if (audio_beastmode_start != null) {
			wasBeastStartPlayed = audio_beastmode_start.isPlaying;
			wasBeastLoopPlayed = audio_beastmode_loop.isPlaying;
			wasBeastHeartPlayed = audio_beastmode_loop_heart.isPlaying;
			
			audio_beastmode_start.Pause();
			audio_beastmode_loop.Pause();
			audio_beastmode_loop_heart.Pause();
		}
	}
	
	/// <summary>
	/// Changes armor only in inprogress and when the infinite-armor debug flag is off. Any loss
	/// reports LoseArmor capped at the armor that remains, ends the combo and clamps armor at 0;
	/// e.g. 3 armor hit for -5 reports 3 and leaves 0.
	/// </summary>
	public void AddArmor(float param) {
		if (DEBUG_Game.InfiniteArmor) { // 무적.
			return;
		}

		if (State != eState.inprogress) {
			return;
		}
		
		if(param < 0) {
			if (vehicle._actualArmor + param >= 0)
			{
				MissionSystem.OnEvent(Mission.eType.LoseArmor, -param);
			}
			else
			{
				MissionSystem.OnEvent(Mission.eType.LoseArmor, vehicle._actualArmor);
			}
			MissionSystem.OnEvent(Mission.eType.DontLoseArmor, -1f);	
			ScoreManager.Instance.OnCollided();
			this.LoseCombo();
		}
		
		if (vehicle != null) {
			vehicle._actualArmor += param;
			if(vehicle._actualArmor < 0) {
				vehicle._actualArmor = 0;
			}
			if (param < 0)
			{
				// Tears the back bumper by the damage times a random factor between 1 and 5.
				vehicle.vehicleModel.TearBackBumper(-param * UnityEngine.Random.Range(1f,5f));
			}
			
			// Engine smoke uses the same threshold as the HUD low-armor warning but is also off in
			// turret mode.
			if (vehicle._actualArmor <= Mathf.Max(vehicle.MaxArmor * 0.2f, 1f) && vehicle._actualArmor > 0 && gameMode.LevelMode != eLevelMode.challenge && !gameMode.IsTurretMode)
			{
				vehicle.vehicleEffects.SetEngineSmoke(true);
			}
			else
			{
				vehicle.vehicleEffects.SetEngineSmoke(false);
			}
		}
		
		Mission startedHaveXArmor = this.gameMode.GetMission(Mission.eType.HaveXArmor);
		// Once HaveXArmor is started, falling below its target sends a -1 failure event.
		if (startedHaveXArmor != null && startedHaveXArmor.IsStarted() && vehicle._actualArmor < startedHaveXArmor.paramReach)
		{
			MissionSystem.OnEvent(Mission.eType.HaveXArmor, -1f, false, true);
		}
		
		if (vehicle._actualArmor <= 0) {
			vehicle.RemoveStrikerHitFlame();
		}
		
	}
	
	/// <summary>
	/// No effect with the infinite-fuel debug flag, or when the mode has fuel disabled and is not
	/// turret mode. Fuel is not clamped here. Every call ends in ReviveAfterDie, so refueling after
	/// a fuel death can resume the match.
	/// </summary>
	public void AddFuel(float param) {
		if (DEBUG_Game.InfiniteFuel) { // 무한 연료.
			return;
		}

		if (!gameMode.FuelEnabled && !gameMode.IsTurretMode) {
			return;
		}
		if (vehicle != null) {
			vehicle._actualFuel += param;
		}
		if (param < 0)
		{
			MissionSystem.OnEvent(Mission.eType.ConsumeFuel, -param);
		}
		ReviveAfterDie();
	}
	
	/// <summary>
	/// No score is given before the start line is passed. Example: 10 raw points with a vehicle
	/// multiplier of 1.5 and a mode scoreMultiplier of 20 give 10 * 1.5 * 1.2 = 18.
	/// </summary>
	public void AddScore(float add) {
		if (this.DistanceReal <= 0) {
			return;
		}
		
		if (add > 100f) { Debug.Log("ADD SCORE - " + add); }
		
		add *= (vehicle._extraScoreMultiplier * (1f + (this.gameMode.scoreMultiplier / 100f)));
		_score += add;
		MissionSystem.OnEvent(Mission.eType.Score, add);
	}
	
	/// <summary>
	/// Combo window in seconds: a base of 2 with a vehicle _comboTimer of 1.25 gives 2.5 s.
	/// </summary>
	private float COMBO_DEADTIME
	{
		get
		{
			float ret = _COMBO_DEADTIME;
			if (GameLogic.Instance != null && GameLogic.Instance.vehicle != null)
			{
				ret *= GameLogic.Instance.vehicle._comboTimer;
			}
			return ret;
		}
	}
	
	/// <summary>
	/// Registers kills after the start line. In turret mode KillZombies is not reported once armor
	/// is 0. Kills in a death state also count toward the after-death missions and achievements.
	/// </summary>
	public void AddKill(int param = 1) {
		if (this.DistanceReal <= 0) {
			return;
		}
		_kills += param;
		if (vehicle != null && vehicle.bestMoments != null)
		{
			vehicle.bestMoments.AddEvent();
		}
		if (!this.gameMode.IsTurretMode || vehicle._actualArmor > 0)
		{
			MissionSystem.OnEvent(Mission.eType.KillZombies, param);	
		}
		var m = this.gameMode.GetMission(Mission.eType.DontKillMoreZombiesThan);
		// With a limit of 5, the fifth kill sets the counter to -1 and it stays there, so every
		// later event reports -1.
		if (m != null && m.IsStarted() && missionKilledZombies >= 0)
		{
			missionKilledZombies++;
			if (missionKilledZombies >= m.paramReach)
			{
				missionKilledZombies = -1;
			}
		}
		MissionSystem.OnEvent(Mission.eType.DontKillMoreZombiesThan, missionKilledZombies, false);
		
		if (vehicle.vehiclePhysics.IsInBeastMode) {
			MissionSystem.OnEvent(Mission.eType.KillZombiesInBeast, param);	
		}
		
		if (State == eState.endedArmor || State == eState.endedFuel) {
			MissionSystem.OnEvent(Mission.eType.KillZombiesAfterDie, param);
			AddAchievementProgress(eAchievement.KillZombiesAfterDeath_Level1, param);
			AddAchievementProgress(eAchievement.KillZombiesAfterDeath_Level2, param);
			AddAchievementProgress(eAchievement.KillZombiesAfterDeath_Level3, param);

		}
		
		// Combo
		if (Time.time <= (lastZombieKilledTime + this.COMBO_DEADTIME)) {
			zombieKillCombo++;
			
			if(_bestKillCombo < zombieKillCombo) {
				_bestKillCombo = zombieKillCombo;
			}
			MissionSystem.OnEvent(Mission.eType.Combo, zombieKillCombo, false);
			if(zombieKillCombo == 15)
			{
				MissionSystem.OnEvent(Mission.eType.Combo15, 1f);
			}
			if(zombieKillCombo == 20)
			{
				MissionSystem.OnEvent(Mission.eType.Combo20, 1f);
			}
			if(zombieKillCombo == 30)
			{
				MissionSystem.OnEvent(Mission.eType.Combo30, 1f);
			}
			if(zombieKillCombo == 40)
			{
				MissionSystem.OnEvent(Mission.eType.Combo40, 1f);
			}
			if(zombieKillCombo == 50)
			{
				MissionSystem.OnEvent(Mission.eType.Combo50, 1f);
			}
			if(zombieKillCombo == 60)
			{
				MissionSystem.OnEvent(Mission.eType.Combo60, 1f);
			}

			AchievementSystem.SetMaxValue(eAchievement.Reach_Combo_Level1, zombieKillCombo);
			AchievementSystem.SetMaxValue(eAchievement.Reach_Combo_Level2, zombieKillCombo);
			AchievementSystem.SetMaxValue(eAchievement.Reach_Combo_Level3, zombieKillCombo);

			// Beast-mode gain grows with the combo but stops growing at 25: a combo of 30 gives
			// the same gain as 25.
			vehicle.vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_COMBO * Mathf.Min(zombieKillCombo, 25), vehicle.transform.position);
		}
		m = this.gameMode.GetMission(Mission.eType.DontHaveBiggerComboThanX);
		// Reaching the combo limit sends a failure event; the current combo is reported after it
		// either way.
		if (m != null && m.IsStarted() && zombieKillCombo >= m.paramReach)
		{
			MissionSystem.OnEvent(Mission.eType.DontHaveBiggerComboThanX, -1f, false);
		}
		MissionSystem.OnEvent(Mission.eType.DontHaveBiggerComboThanX, zombieKillCombo, false);
		// Restarted after every counted kill, whether or not the combo grew.
		lastZombieKilledTime = Time.time;
		if (this.gameMode.IsTurretMode) { hud.SetKillcount(_kills); }
	}
	
	public void AddCoinCollected() {
		_coinsCollected++;
	}
	
	/// <summary>
	/// Coroutine run once the player accepts a revive. It closes the revive screen, plays a
	/// one-shot effect destroyed after its duration, raises _reviveCount so the next offer uses the
	/// second price, restores the HUD, road objects and vehicle, then resumes inprogress.
	/// </summary>
	public IEnumerator Revive(eState state, int fuel, int armor) {
		MissionSystem.OnEvent(Mission.eType.Revive, 1f);
		CGame.needToSaveUserData = true;
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Revive>());
		ParticleSystem pRevive = (ParticleSystem)GameObject.Instantiate(UnityEngine.Resources.Load<ParticleSystem>("VFX_Revive"));
		pRevive.transform.parent = vehicle.transform;
		pRevive.transform.localPosition = Vector3.zero;
		pRevive.Play();
		GameObject.Destroy(pRevive.gameObject, pRevive.duration);
		_reviveCount++;
		hud.gameObject.SetActive(true);
		hud.HideEndOfGameComponents(false);
		hud.SetBeastModeVisible(gameMode.IsBeastModeEnabled);
		hud.EnableBeastMode(vehicle.vehiclePhysics.IsBeastModeEnabled);
		hud.SetWeaponVisible(vehicle.HasWeapon());
        RoadObjectGenerator.Instance.OnRevive();
		vehicle.Revive(state, fuel, armor);
		// Restarting the timer stops UpdateCombo from ending the combo at once because of time
		// spent dead.
		lastZombieKilledTime = Time.time;
		Instance.ChangeState(eState.inprogress);
	}
	
	/// <summary>
	/// Applies to any state other than inprogress once both fuel and armor are positive again, e.g.
	/// a fuel pickup after endedFuel. Clearing endgameEnabled cancels the delayed OnEndGame.
	/// </summary>
	public void ReviveAfterDie() {
		if (State != eState.inprogress && vehicle != null && vehicle._actualFuel > 0 && vehicle._actualArmor > 0) {
			Instance.ChangeState(eState.inprogress);
			endgameEnabled = false;
			hud.gameObject.SetActive(true);
			hud.HideEndOfGameComponents(false);
			hud.SetBeastModeVisible(gameMode.IsBeastModeEnabled);
			hud.EnableBeastMode(vehicle.vehiclePhysics.IsBeastModeEnabled);
			hud.SetWeaponVisible(vehicle.HasWeapon());
			vehicle.Revive(GameLogic.eState.inprogress, 0, 0);
			lastZombieKilledTime = Time.time;
		}
	}
	
	public void RefreshWeaponAndBeastMode() {
		hud.SetBeastModeVisible(gameMode.IsBeastModeEnabled);
		hud.EnableBeastMode(vehicle.vehiclePhysics.IsBeastModeEnabled);
		hud.SetWeaponVisible(vehicle.HasWeapon());
	}
	
	/// <summary>
	/// Switches the audio snapshot, then starts any source not already playing. The loop fades from
	/// 0 to its saved volume in about 0.67 s, since t rises by 1.5 per second.
	/// </summary>
	public IEnumerator OnStartBeastMode() {
		SoundManager.Instance.TransitionSnapShot(SoundManager.Instance.audioSnapshot_beast, 1f);
		if (audio_beastmode_start != null && !audio_beastmode_start.isPlaying)
		{
			audio_beastmode_start.Play();
		}

		if (audio_beastmode_loop_heart != null && !audio_beastmode_loop_heart.isPlaying)
		{
			audio_beastmode_loop_heart.Play();
		}
		
		if (audio_beastmode_loop != null && !audio_beastmode_loop.isPlaying)
		{
			audio_beastmode_loop.Play();
			float t = 0f;
			while (t < 1f) {
				t += Time.deltaTime * 1.5f;
				audio_beastmode_loop.volume = Mathf.Lerp(0f, audio_beastmode_loop_start_volume, Mathf.Clamp01(t));
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Pitch falls from 2 at progress 0 to 1 at progress 1; 0.5 gives 1.5.
	/// </summary>
	public void OnBeastMode(float progress) {
		if(audio_beastmode_loop != null) {
			audio_beastmode_loop.pitch = Mathf.Lerp(2f, 1f, progress);
		}
	}
	
	/// <summary>
	/// Stops the one-shot and heartbeat sounds at once, and fades the loop from its current volume
	/// to 0 in about 0.67 s before stopping it.
	/// </summary>
	public IEnumerator OnEndBeastMode() {
		SoundManager.Instance.TransitionSnapShot(SoundManager.Instance.audioSnapshot_base, 1.5f);
		if (audio_beastmode_start != null && audio_beastmode_start.isPlaying)
		{
			audio_beastmode_start.Stop();
		}

		if (audio_beastmode_loop_heart != null && audio_beastmode_loop_heart.isPlaying)
		{
			audio_beastmode_loop_heart.Stop();
		}
		
		if (audio_beastmode_loop != null && audio_beastmode_loop.isPlaying)
		{
			float vol = audio_beastmode_loop.volume;
			float t = 0f;
			while (t < 1f) {
				t += Time.deltaTime * 1.5f;
				audio_beastmode_loop.volume = Mathf.Lerp(vol, 0f, Mathf.Clamp01(t));
				yield return 0;
			}
			audio_beastmode_loop.Stop();
		}
	}
	
	/// <summary>
	/// A normal loss within 0.5 s after beast mode ends is ignored. The combo's value is rounded
	/// down to a multiple of 500: a combo of 10 gives 10^1.1 * 200 ≈ 2518, which becomes 2500. A
	/// combo of 1 gives 200, which becomes 0.
	/// </summary>
	public void LoseCombo(bool instant = false) {
		if (Time.time - vehicle.vehiclePhysics.LastBeastModeEndTime < 0.5f && !instant) {
			return;
		}
		
		float scoreLost = Mathf.Pow(zombieKillCombo, 1.1f) * 200f;
		scoreLost -= scoreLost % 500f;
		// Only the instant cash-in at game end adds this score; a normal loss just shows and
		// reports what was lost.
		if (instant) {
			AddScore(scoreLost);
		}
		hud.SetComboLose(zombieKillCombo, (int)scoreLost, !instant);
		ScoreManager.Instance.OnComboLost(zombieKillCombo, (int)scoreLost);
		zombieKillCombo = 0;
		lastZombieKilledTime = Time.time;
	}
	
	public void OnEndGame() {
		// onEnded makes this run once, even if several delayed callbacks call it.
		if (!onEnded) { // 아직 게임오버 안 됨.
			gameMode.OnEndGame();
			if (vehicle._actualArmor <= 0)
			{
				vehicle.vehiclePhysics.ExtraExplosionAfterDie();
			}

			// Converts the remaining combo to score before missions and results read the totals.
			this.LoseCombo(true);
			
			CheckEndGameMissions();
			
			UpdateAchievements();
			
			onEnded = true;
			
			StartCoroutine(ShowResultDelayed());
			
			// The sum and count are keyed by level ID alone, while the average is saved under the
			// tier_level key that GetLevelAnalytics reads; e.g. a sum of 6 over 3 matches gives 2.
			int total = PlayerPrefs.GetInt("BeastModeCountSum" + gameMode.levelID.ToString(),0);
			int count = PlayerPrefs.GetInt("BeastModeCountCount" + gameMode.levelID.ToString(),0);
			total += beastModeCount;
			count += 1;
			
			PlayerPrefs.SetInt("BeastModeCountSum" + gameMode.levelID.ToString(), total);
			PlayerPrefs.SetInt("BeastModeCountCount" + gameMode.levelID.ToString(), count);
			
			float avg = (float)total / (float)count;
			
			PlayerPrefs.SetFloat("BeastModeCountAvg" + (int)User.LastSelectedTier + "_" + User.LastSelectedLevelId, avg);
		}
	}
	
	/// <summary>
	/// Set by OnEndGame; guards against a second end-of-game run.
	/// </summary>
	[NonSerialized] public bool onEnded = false;
	
	private void CheckEndGameMissions()
	{
		// Settles missions that can only be judged at the end of a match.
		MissionSystem.OnEvent(Mission.eType.NoEvent, 1f);
		MissionSystem.OnEvent(Mission.eType.Play, 1f);
		CheckMissionEnded(Mission.eType.DontLoseArmor, 1f, true, false);
		CheckMissionEnded(Mission.eType.DontUseWeapon, 1f, true, false);
		CheckMissionEnded(Mission.eType.DontHitZombie, 1f, true, false);
		CheckMissionEnded(Mission.eType.KillMarkedZombies, 1f, true, false);
		CheckMissionEnded(Mission.eType.DestroyMarkedBarrels, 1f, true, false);
		CheckMissionEnded(Mission.eType.DestroyMarkedBarriers, 1f, true, false);
		CheckMissionEnded(Mission.eType.DontKillZombiesLeftSide, 1f, true, false);
		CheckMissionEnded(Mission.eType.DontKillZombiesRightSide, 1f, true, false);
		var m = this.gameMode.GetMission(Mission.eType.DontKillMoreZombiesThan);
		if (m != null)
		{
			// Reports a large passing value if the kill counter stayed under the limit, and -1 if
			// the limit was reached.
			CheckMissionEnded(Mission.eType.DontKillMoreZombiesThan, (missionKilledZombies >= 0 && missionKilledZombies < m.paramReach ? 100000 : -1), false, false);
		}
		
		CheckMissionEnded(Mission.eType.DontHaveBiggerComboThanX, 1000000f, false, false);
		CheckMissionEnded(Mission.eType.HaveXArmor, vehicle._actualArmor, false, true);
	}
	
	/// <summary>
	/// Sends the event only for a mission of this mode that is both started and ended.
	/// </summary>
	private void CheckMissionEnded(Mission.eType type, float param, bool isAddition, bool checkDistanceReach = false)
	{
		var mission = this.gameMode.GetMission(type);
		if (mission != null && mission.IsStarted() && mission.IsEnded())
		{
			MissionSystem.OnEvent(type, param, isAddition, checkDistanceReach);
		}
	}
	
	/// <summary>
	/// Waits 1 s of scaled time, then saves stats and computes cash. Example outside turret mode
	/// with a cash multiplier of 1: score 10000 gives 50, 50 kills give 150 and 5 coins give 50,
	/// for 250; a vehicle multiplier of 1.2 gives 300.
	/// </summary>
	private IEnumerator ShowResultDelayed() {
		yield return new WaitForSeconds(1f);
		
		hud.gameObject.SetActive(false);
		// Score and distance are truncated to int for the per-level statistics.
		PlayOnLevel(User.LastSelectedLevelId, (int)User.LastSelectedTier, (int)Score, (int)DistanceReal);
		Debug.Log("PlayOnLevel:" + (int)User.LastSelectedTier + "_" + User.LastSelectedLevelId);
		MissionSystem.OnMatchFinished();
		Result results = new Result();
		
		float gmMul = gameMode.GetCashMultiplier();
		int coin_score = gameMode.IsTurretMode? 0 : Mathf.RoundToInt((Score * 0.005f) * gmMul);
		int coin_kills = Mathf.RoundToInt(((gameMode.IsTurretMode) ? (Kills * 10) : (Kills * 3)) * gmMul);
		int coin_collected = CoinsCollected * 10;
		
		int cash = coin_score + coin_kills + coin_collected;
		results.CashReward = (int)(cash * vehicle._extraCashMultiplier);
		// The VIP part is the bonus above 1: CashBonus 1.5 on 300 adds 150.
		results.CashRewardVIP = (int)(results.CashReward * (VIPSystem.Instance.CashBonus - 1f));
		// An active double-cash timer repeats the base plus VIP amount: 300 + 150 adds another
		// 450, for a total of 900.
		results.DoubleCashBonus = User.GetTimerSaveData(eTimerType.double_cash) != null ? results.CashReward + results.CashRewardVIP : 0;
		results.CashRewardWithDoubleCoins = results.CashReward + results.CashRewardVIP + results.DoubleCashBonus;
		results.CashReward_score = coin_score;
		results.CashReward_kills = coin_kills;
		results.CashReward_collected = coin_collected;
		// The part that the vehicle multiplier added: 300 - 250 = 50; a multiplier of 1.2 is shown
		// as a 20 percent bonus.
		results.CashReward_vehicle = results.CashReward - cash;
		results.VehicleCashBonus = Mathf.RoundToInt((vehicle._extraCashMultiplier - 1f) * 100f);
		
		results.GameMode 	= this.gameMode;	
		results.Distance 	= this.DistanceReal;
		results.Combo 		= this.BestCombo;
		results.Kills 		= this.Kills;
		results.Time 		= this._elapsedTime;
		results.Score 		= (int)this.Score;
		results.CoinsCollected = this.CoinsCollected;
		
		results.State = this.State;
		
		results.IsJustCompleted = this.gameMode.IsJustCompleted;
		results.IsTurretCompleted = this.IsTurretCompleted;
		
		results.ElapsedTime = _elapsedTime;
		
		// Best records update only in story mode outside turret mode; the lifetime totals below
		// update in every mode.
		var needToSaveStatistics = (gameMode.LevelMode == eLevelMode.story && !gameMode.IsTurretMode);
		if (needToSaveStatistics && User.BestCash < (results.CashReward + results.CashRewardVIP))
		{
			results.IsBestCash = true;
			User.BestCash = (results.CashReward + results.CashRewardVIP);
		}
		
		results.BestScore = User.BestScore;
		if (needToSaveStatistics && User.BestScore < (int)this.Score)
		{
			results.IsBestScore = true;
			User.BestScore = (int)this.Score;
		}
		
		results.BestScore = User.BestScore;
		if (needToSaveStatistics && User.BestDistance < this.DistanceReal)
		{
			results.IsBestDistance = true;
			User.BestDistance = this.DistanceReal;
		}
		
		results.BestDistance = User.BestDistance;
		if (needToSaveStatistics && User.BestKills < this.Kills)
		{
			results.IsBestKills = true;
			User.BestKills = this.Kills;
		}
		
		results.BestKills = User.BestKills;
		if (needToSaveStatistics && User.BestCombo < this.BestCombo)
		{
			results.IsBestCombo = true;
			User.BestCombo = this.BestCombo;
		}
		
		results.BestCombo = User.BestCombo;
		
		User.TotalDistance += this.DistanceReal;
		User.TotalKills += this.Kills;
		User.IngameTime += this._elapsedTime;
		
		// Saves the equipped weapon's data and remaining magazines back to the user.
		var wpn = vehicle.GetEquipedWeapon();
		if(wpn != null) {
			User.SetWeaponSaveData(wpn.saveData);
			User.SetAmmo(wpn.saveData.partType, wpn.magazines);
		}
		
		// Credits the full reward including VIP and double-cash bonuses, and flags user data for
		// saving.
		User.Params[RewardType.coin] += results.CashRewardWithDoubleCoins;
		User.OnParamChanged();
		CGame.needToSaveUserData = true;
		
		// Picks the results screen by mode; the default branch covers story and turret play.
		switch (gameMode.LevelMode)
		{
		case eLevelMode.challenge:
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Results_Challenge>(new object[]{results}));
			break;
		case eLevelMode.endurance:
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Results_Endurance>(new object[]{results}));
			break;
		default:
			if (gameMode.IsTurretMode)
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Results_Turret>(new object[]{results}));
			else
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Results>(new object[]{results}));
			break;
		}
		
	}
	
	/// <summary>
	/// Reset in Init at the start of every match.
	/// </summary>
	[NonSerialized] public bool usedWeaponThisRound = false;
}
