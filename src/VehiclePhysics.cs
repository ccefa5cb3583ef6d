/*
 * Drives the player car along a road bounded by roadLeft and roadRight. Each frame Update advances
 * speed and the beast-mode meter, then reads steering from tilt or the control manager through
 * SetInput, and eases the impulse, zombie-pull and landing-impact values. While the car is awake,
 * FixedUpdate turns that state into rigidbody velocity and rotation through ApplyMotion and then
 * ApplyRotation. LateUpdate raycasts for ground and handles takeoff and landing. Init must run
 * first because it caches the rigidbody, model and parameters. The rest handles the car's
 * lifecycle (Wakeup, Sleep, OutOfFuel, OutOfArmor, Revive), beast mode (AddBeastModeProgress,
 * StartBeastMode, draining in UpdateBeastModeProgress) and post-effect coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VehiclePhysics : MonoBehaviour
{
	/// <summary>
	/// Filled in Init from the vehicle's stock physics parameters, with turnSpeed, maxTurnAngle,
	/// hitSlowdown, drifting and beastModeFill then overwritten. ApplyRotation, Slowdown,
	/// UpdateSteeringWheel and AddBeastModeProgress read it.
	/// </summary>
	public VehicleParametersSealed vParamsSealedModified;

	bool isStearingEnabled = true;
	public bool isGrounded = true;
	public bool isInputEnabled = true;

	public Vector3 velocity;

	private Vector3 forceOnBody = Vector3.zero;

	/// <summary>
	/// Lateral road bounds in world x, -9 to 9 by default. SetInput, ApplyMotion and Revive use
	/// them, and the side tests there assume roadLeft &lt; 0 &lt; roadRight.
	/// </summary>
	float roadLeft = -9.0f;
	float roadRight = 9.0f;

	/// <summary>
	/// Raw accelerometer x readings smaller than this count as no tilt in TiltInput1.
	/// </summary>
	float tiltThreshold = 0.06f;
	float steerInput;

	public float currentSpeed = 0;
	Vector3 moveDir;
	Vector3 groundAngles = Vector3.zero;
	float currentSteering;

	Vector3 currentRotation;
	Vector3 currentRotation_body;

	bool isAwake;
	bool isInBeastMode;
	public bool isOutOfFuel;
	public bool isOutOfArmor;

	float beastModeProgress;
	float lastBeastModeEndTime;

	public bool IsBeastModeEnabled;
	public bool IsWeaponEnabled;

	[System.NonSerialized] public bool IsInverseControl = false;

	private bool isInGarage = false;

	public bool IsInBeastMode
	{
		get
		{
			return isInBeastMode;
		}
	}
	public float BeastModeProgress
	{
		get
		{
			return beastModeProgress;
		}
	}
	public float LastBeastModeEndTime
	{
		get
		{
			return lastBeastModeEndTime;
		}
	}
	public float Speed
	{
		get
		{
			return currentSpeed;
		}
	}
	public bool IsGrounded
	{
		get
		{
			return isGrounded;
		}
	}
	/// <summary>
	/// Returns jumpForce. It is positive just after leaving a ramp, falls while airborne, and is
	/// reset to 0 on landing.
	/// </summary>
	public float Gravity
	{
		get
		{
			return jumpForce;
		}
	}

	public void SetCurrentRoadWidth(float roadLeft, float roadRight)
	{
		this.roadLeft = roadLeft;
		this.roadRight = roadRight;
	}
	public void SetCurrentRoadWidth()
	{
		this.roadLeft = -9.0f;
		this.roadRight = 9.0f;
	}
	public Vector2 GetCurrentRoadWidth()
	{
		return new Vector2(this.roadLeft, this.roadRight);
	}

	Transform tr;
	Rigidbody rb;
	Vehicle vehicle;
	VehicleModel model;
	VehicleParameters vParams;

	/// <summary>
	/// Must be called before Wakeup and before the first FixedUpdate, which returns while vehicle
	/// is null. Handling is clamped to 0..1 and lerps each min/max pair, so handling 0.5 with
	/// turnSpeedMin 1 and turnSpeedMax 3 gives turnSpeed 2. hitSlowdown is base × (1 − resist) × (1
	/// − HitResist/100): resist 0.2 with HitResist 25 leaves 0.8 × 0.75 = 0.6 of the base.
	/// </summary>
	public void Init(Vehicle vehicle, bool inGarage)
	{
		isInGarage = inGarage;
		tr = transform;
		rb = GetComponent<Rigidbody>();
		this.vehicle = vehicle;
		model = this.vehicle.vehicleModel;
		vParams = vehicle.Parameters;
		beastModeProgress = 0;

		Debug.Log(vParams.ToString());
		vParamsSealedModified = vehicle.Datas.stockPhysicsParameter;
		vParamsSealedModified.turnSpeed = Mathf.Lerp(vehicle.Datas.stockPhysicsParameter.turnSpeedMin, vehicle.Datas.stockPhysicsParameter.turnSpeedMax, Mathf.Clamp01(vParams.handling));
		vParamsSealedModified.maxTurnAngle = Mathf.Lerp(vehicle.Datas.stockPhysicsParameter.maxTurnAngleMin, vehicle.Datas.stockPhysicsParameter.maxTurnAngleMax, Mathf.Clamp01(vParams.handling));
		vParamsSealedModified.hitSlowdown = vParams.hitSlowdown * Mathf.Clamp01(1f - vParams.resist) * Mathf.Clamp01((1f - vParams.GetAbilityMultiplier(eVehicleAbilities.HitResist) / 100f));
		vParamsSealedModified.drifting = Mathf.Lerp(vehicle.Datas.stockPhysicsParameter.driftMin, vehicle.Datas.stockPhysicsParameter.driftMax, Mathf.Clamp01(vParams.handling));
		vParamsSealedModified.beastModeFill = vParams.GetAbilityMultiplier(eVehicleAbilities.BeastmodeSpeed) / 100f;

		// Beast mode unlocks once the mission level in the unlock tier reaches the unlock level,
		// and the current game mode must also allow it.
		IsBeastModeEnabled = User.ActualMissionLevel[GameDatas.BEASTMODE_UNLOCKLEVEL.tier] >= GameDatas.BEASTMODE_UNLOCKLEVEL.levelID;
		if (GameLogic.Instance != null)
		{
			IsBeastModeEnabled &= GameLogic.Instance.gameMode.IsBeastModeEnabled;
		}

		IsWeaponEnabled = vehicle.HasWeapon();
	}

	/// <summary>
	/// SetBeastMode(false) stamps lastBeastModeEndTime only if beast mode was active.
	/// </summary>
	public void Sleep()
	{
		isAwake = false;
		currentSpeed = 0;
		rb.velocity = Vector3.zero;

		SetBeastMode(false);
		vehicle.vehicleEffects.EnableWheelSmokes(false);
		vehicle.vehicleSound.StopEngine();
	}
	/// <summary>
	/// Angular velocity is capped at 0.3 because ApplyRotation sets the rotation directly through
	/// MoveRotation. The one-unit forward velocity is overwritten by the next ApplyMotion.
	/// </summary>
	public void Wakeup()
	{
		isAwake = true;
		rb.maxAngularVelocity = 0.3f;
		rb.useGravity = true;
		rb.centerOfMass = Vector3.zero;

		rb.velocity = Vector3.forward;
		vehicle.vehicleEffects.EnableWheelSmokes(true);
		vehicle.vehicleSound.StartEngine();
	}
	public void SetInstanceSpeed(float spd)
	{
		currentSpeed = spd;
	}
	public void SetMaxSpeed(float spd)
	{
		vParams.speed = spd;
	}
	public void EnableStearing(bool enable)
	{
		isStearingEnabled = enable;
	}
	/// <summary>
	/// The effect and camera calls run on every call, even when the state does not change. Only a
	/// change from on to off records the end time that CanLoseLife uses.
	/// </summary>
	public void SetBeastMode(bool isBeastmode)
	{
		if (isBeastmode)
		{
			vehicle.vehicleEffects.Play(VehicleEffects.eVehicleEffect.Nitro);
			CameraLogic.Instance.OnStartBeastMode();
		}
		else
		{
			vehicle.vehicleEffects.Stop(VehicleEffects.eVehicleEffect.Nitro);
			CameraLogic.Instance.OnEndBeastMode();
		}
		if (isInBeastMode && !isBeastmode)
		{
			lastBeastModeEndTime = Time.time;
		}
		isInBeastMode = isBeastmode;
	}
	/// <summary>
	/// Gives eBeastModeEndTimeMax seconds of grace after beast mode. If it ended at 10 s, lives can
	/// be lost only once Time.time passes 11 s.
	/// </summary>
	public bool CanLoseLife()
	{
		return !isInBeastMode && Time.time > lastBeastModeEndTime + eBeastModeEndTimeMax;
	}

	/// <summary>
	/// Acts only once the car is no longer awake, that is, after it has been handed to physics. It
	/// is ignored when the car already moves faster than 30.
	/// </summary>
	public void OnExploded(Vector3 dir, float force)
	{
		if (isAwake)
			return;
		if (rb.velocity.magnitude > 30f)
			return;
		rb.AddForce(dir * force * 5f, ForceMode.VelocityChange);
		rb.AddTorque(new Vector3(Random.Range(0f, 10f) * Mathf.Sign(Random.value - 0.5f), Random.Range(-20f, 20f), Random.Range(0f, 30f)) * force * 3000f, ForceMode.VelocityChange);
	}

	/// <summary>
	/// isAwake stays true, so ApplyMotion keeps driving the car while UpdateSpeed coasts
	/// currentSpeed down by 25 per second to 0.
	/// </summary>
	public void OutOfFuel(bool needChangeCam = true)
	{
		vehicle.vehicleEffects.EmitSkidMarks(false);
		SetDrifting(false);

		isOutOfFuel = true;
		
		vehicle.vehicleSound.StopEngine();
		vehicle.vehicleSound.Skidding(false);
		
		vehicle.vehicleEffects.EnableWheelSmokes(false);
		
		CameraLogic.Instance.OnGameOverDie_NoFuel();
		RoadObjectGenerator.Instance.OnDie();
		GameLogic.Instance.roadGenerator.EnableVehicleBlocker();
	}
	/// <summary>
	/// Clearing isAwake hands the car to the physics engine. The raised centre of mass, angular
	/// limit of 30 and low angular drag let it tumble. Rotation is reset before the random torque
	/// so the spin starts from upright. Bullet time is skipped in turret mode.
	/// </summary>
	public void OutOfArmor()
	{
		vehicle.vehicleEffects.EmitSkidMarks(false);
		SetDrifting(false);

		isAwake = false;
		SetBeastMode(false);

		isOutOfArmor = true;
		rb.useGravity = true;
		rb.maxAngularVelocity = 30;
		rb.angularDrag = 0.3f;
		rb.centerOfMass = new Vector3(0, 1f, 0);
		tr.rotation = Quaternion.identity;
		model.body.localRotation = Quaternion.identity;

		StartCoroutine(OutOfArmor_Co());

		ParticleManager.Instance.MakeParticle(eParticle.Explosion, tr.position, tr.rotation);

		vehicle.SetOnFire(true);
		SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Fire_Big_01, transform.position, 3);

		rb.AddTorque(Quaternion.Euler(Random.Range(0, 30f), Random.Range(-70, 70f), Random.Range(-30f, 30f)) * Vector3.forward * 10f * rb.mass, ForceMode.VelocityChange);
		vehicle.vehicleSound.StopEngine();
		vehicle.vehicleEffects.EnableWheelSmokes(false);
		vehicle.vehicleSound.Skidding(false);

		GameLogic.Instance.vehicle.StopWeapons();

		CameraLogic.Instance.OnGameOverDie_NoArmor();

		vehicle.vehicleEffects.StartFireGround();
		
		if (!GameLogic.Instance.gameMode.IsTurretMode)
		{
			StartCoroutine(Util.BulletTime(0.3f, 1f));
		}

		RoadObjectGenerator.Instance.OnDie();

		GameLogic.Instance.roadGenerator.EnableVehicleBlocker();
	}

	IEnumerator OutOfArmor_Co()
	{
		// Waiting until the end of the frame applies this second torque and explosion after the
		// torque that OutOfArmor added immediately.
		yield return new WaitForEndOfFrame();
		rb.AddTorque(new Vector3(0, 30, ((Random.value - 0.5f) * 10f)) * rb.mass, ForceMode.VelocityChange);
		// Force is divided by (upward speed + 1), with downward speed counted as 0, so an already
		// rising car gets less push. vy 0 gives 100000, and vy 9 gives 10000.
		rb.AddExplosionForce(100000 / (Mathf.Max(rb.velocity.y, 0f) + 1f), rb.position + new Vector3(Random.Range(-1f, 1f), -1, -3), (100f), 0.2f, ForceMode.VelocityChange);
	}

	/// <summary>
	/// Repeats the ragdoll rigidbody setup from OutOfArmor, throws the car with a random explosion
	/// below it, and explodes road objects within radius 30.
	/// </summary>
	public void ExtraExplosionAfterDie()
	{
		isAwake = false;
		
		rb.useGravity = true;
		rb.maxAngularVelocity = 30;
		rb.angularDrag = 0.3f;
		rb.centerOfMass = new Vector3(0, 1f, 0);

		rb.AddExplosionForce(Random.Range(80000f, 120000f), rb.position + new Vector3(Random.Range(-2f, 2f), -2f, Random.Range(0f, 1f)), (100f), 0.3f, ForceMode.VelocityChange);
		rb.AddTorque(Quaternion.Euler(Random.Range(-30, 30f), Random.Range(-70, 70f), Random.Range(-30f, 30f)) * Vector3.forward * 10f * rb.mass, ForceMode.VelocityChange);
		GameLogic.Instance.roadObjectGenerator.ExplodeObjectsInRadius(transform.position, 30f, 50f, false, false);

		ParticleManager.Instance.MakeParticle(eParticle.MyCarExplosion, tr.position, tr.rotation);
		
		vehicle.SetOnFire(true);
		SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Explosion_Car_01, transform.position, 4, 1);
		SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Fire_Big_01, transform.position, 3);
	}

	public void Revive()
	{
		// Captured before the flags are cleared, because the later position reset depends on how
		// the car died.
		bool wasOutOfFuel = isOutOfFuel;

		isOutOfFuel = false;
		isOutOfArmor = false;
		
		Wakeup();

		impulseForce = 0;
		impulseVel = Vector3.zero;

		// Restarts at half the boosted top speed. Speed 50 with a bonus of 1.2 gives 30.
		currentSpeed = vParams.speed * 0.5f * VIPSystem.Instance.MaxSpeedBonus;

		rb.velocity = Vector3.forward * currentSpeed;
		rb.angularVelocity = Vector3.zero;
		tr.rotation = Quaternion.identity;
		model.body.localRotation = Quaternion.identity;
		model.FixBrokenWheels();

		// no fire, no smoke
		vehicle.SetOnFire(false);
		vehicle.vehicleEffects.SetEngineSmoke(false);

		vehicle.vehicleSound.UnMuteMusic();

		// Only an armor death resets position: x is clamped back inside the road and the car is
		// dropped to y 0.2. A fuel-out car stays where it stopped.
		if(!wasOutOfFuel)
			tr.position = new Vector3(Mathf.Clamp(tr.position.x, roadLeft, roadRight), 0.2f, tr.position.z);
		CameraLogic.Instance.OnRevive();

		SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Revive, tr.position, 1);

		GameLogic.Instance.AddAchievementProgress(eAchievement.Revive_Level1, 1f);
		GameLogic.Instance.AddAchievementProgress(eAchievement.Revive_Level2, 1f);
		GameLogic.Instance.AddAchievementProgress(eAchievement.Revive_Level3, 1f);

		vehicle.vehicleEffects.EnableWheelSmokes(true);
		vehicle.vehicleSound.StartEngine();
	}

	/// <summary>
	/// Maps sensitivity s to 0.4 + 0.6s, so 0.5 gives 0.7 and a boost of 10.5. The dead zone is
	/// tested on the raw reading: 0.05 gives 0, while 0.08 gives 0.84. The result is clamped to
	/// -1..1 before SetInput.
	/// </summary>
	void TiltInput1()
	{
		float tiltSensitivity = User.TiltSensitivity;
		tiltSensitivity = 0.4f + 0.6f*User.TiltSensitivity;
		float tiltBoost = 15f*tiltSensitivity;
		float val = Input.acceleration.x;
		bool isNeutralZone = Mathf.Abs(val) < tiltThreshold;
		val *= tiltBoost;
		if (val < -1f)
			val = -1f;
		if (val > 1f)
			val = 1f;
		if (isNeutralZone)
		{
			val = 0f;
		}
		SetInput(val);
	}

	/// <summary>
	/// Treats tilt as a target x in -10..10 and steers toward it, with strength growing with the
	/// gap and saturating at 5 units. Sensitivity 0.1 and tilt 0.3 give target 3. A car at x 0 then
	/// gets stage 3/20 × 4 = 0.6 and steers 0.6 right.
	/// </summary>
	void TiltInput2()
	{
		float tiltSensitivity = User.TiltSensitivity * 10f;
		float tiltBoost = 10f;
		float val = Input.acceleration.x;
		val *= tiltSensitivity * tiltBoost;
		if (val < -1f*tiltBoost)
			val = -1f*tiltBoost;
		if (val > 1f*tiltBoost)
			val = 1f*tiltBoost;

		float curX = transform.position.x;
		float stage = Mathf.Abs(curX - val) / (tiltBoost * 2f); // 0 ~ 1
		stage *= 4f;
		stage = Mathf.Min(stage, 1f);

		if (val < curX)
		{
			val = Mathf.Lerp(0f, -1f, stage);
		}
		else
		{
			val = Mathf.Lerp(0f, 1f, stage);
		}
		SetInput(val);
	}

	void Update()
	{
		// A timeScale of 0 means paused, so nothing advances.
		if (Time.timeScale == 0f)
			return;

		// Speed is updated before input, so SetInput's body-roll term uses this frame's
		// currentSpeed.
		UpdateSpeed();
		UpdateBeastModeProgress();

		if (isAwake && isInputEnabled)
		{
			if (User.Control == eControl.tilt)
			{
				TiltInput1();
			}
			else
			{
				SetInput(ControlManager.GetCarInput());
			}
		}
		// The pull demand decays at rate 4 and the applied pull chases it at rate 3, so a pull
		// ramps in and fades out instead of snapping.
		zombiePullForceNeed -= zombiePullForceNeed * Time.deltaTime * 4;
		zombiePullForce += (zombiePullForceNeed - zombiePullForce) * Time.deltaTime * 3;

		// impulseForce runs down by 10 per second to 0. impulseVel gathers it along impulseDir and
		// is damped at rate 20, and ApplyRotation yaws the car by impulseVel.x.
		if (impulseForce > 0)
		{
			impulseForce = Mathf.Max(impulseForce - Time.deltaTime * 10f, 0);
		}
		impulseVel += impulseDir * impulseForce * Time.deltaTime * 20f;
		impulseVel -= impulseVel * Time.deltaTime * 20f;

		// landingImpact decays quickly and landingImpactForce follows it more smoothly.
		// ApplyMotion and ApplyRotation add small yaw terms from it.
		landingImpact -= landingImpact * Time.deltaTime * 15;
		landingImpactForce += (landingImpact - landingImpactForce) * Time.deltaTime * 10;

		if (Input.GetKeyDown(KeyCode.G))
		{
			JumperShake(0);
		}
		// Missions count seconds spent on each side of x = 0.
		if (transform.position.x < 0f)
			MissionSystem.OnEvent(Mission.eType.StayLeftSideForXSeconds, Time.deltaTime);
		else
			MissionSystem.OnEvent(Mission.eType.StayRightSideForXSeconds, Time.deltaTime);
	}

	/// <summary>
	/// Pitch offset in degrees. It is set at takeoff from speed and ramp angle, and reduced by
	/// jumpForceAcc each physics step while airborne. Its negative value at landing measures the
	/// impact.
	/// </summary>
	private float jumpForce = 0f;
	private float jumpForceAcc = 0f;
	private float landingImpact = 0f;
	private float landingImpactForce = 0f;

	/// <summary>
	/// Grace time in seconds after beast mode ends during which CanLoseLife stays false.
	/// </summary>
	private const float eBeastModeEndTimeMax = 1f;

	private float jumpAngle;
	private float jumpStartTime;

	Vector3 impulseVel;
	Vector3 impulseDir;
	float impulseForce;

	float zombiePullForce;
	float zombiePullForceNeed;
	float oBloomThreshold;
	float oBloomIntensity;

	/// <summary>
	/// While awake, the code sets velocity and rotation itself. Otherwise physics moves the car,
	/// with upward speed capped at 10 so death forces cannot throw it too high.
	/// </summary>
	void FixedUpdate()
	{
		if (Time.timeScale == 0f)
			return;

		if (vehicle == null)
			return;

		if(isAwake)
		{
			ApplyMotion();
			ApplyRotation();
		}
		else
		{
			if(rb.velocity.y > 10f)
			{
				Vector3 vel = rb.velocity;
				vel.y = 10f;
				rb.velocity = vel;
			}
		}
	}

	/// <summary>
	/// Casts 1.5 units from a point 1 up and 2 ahead in the car's frame, with layer mask 1024. The
	/// direction is forward tilted by the ground angles and then turned 90° about x, which is
	/// straight down on flat ground.
	/// </summary>
	void LateUpdate()
	{
		RaycastHit hit;
		hit = new RaycastHit();
		Physics.Raycast(transform.position + transform.rotation*new Vector3(0, 1, 2), Quaternion.Euler(90, 0, 0) * Quaternion.Euler(groundAngles) * Vector3.forward, out hit, 1.5f, 1024);

		if(hit.collider != null)
		{
			if(!isGrounded)
			{
				isGrounded = true;

				// Impact scales the final negative jumpForce by speed over 60. jumpForce −6 at
				// speed 60 gives 6, which is above 2.5 and counts as a jump landing.
				float impact = (-jumpForce * ((currentSpeed / 60f)));
				if(impact > 2.5f)
				{
					MissionSystem.OnEvent(Mission.eType.Jump, 1f, true);
					GameLogic.Instance.AddAchievementProgress(eAchievement.Jump_Level1, 1f);
					GameLogic.Instance.AddAchievementProgress(eAchievement.Jump_Level2, 1f);
					GameLogic.Instance.AddAchievementProgress(eAchievement.Jump_Level3, 1f);

					SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Car_Ramp_Down_01, transform.position, 1);
					CameraLogic.Instance.OnTargetLanded(impact * 0.6f);
					vehicle.RemoveHangingZombie();
					AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_AFTERJUMP, transform.position);

					if(jumpForce <= -5f)
					{
						ParticleManager.Instance.MakeParticle(eParticle.CarLanding, tr.position + Vector3.back, tr.rotation);
					}

					ScoreManager.Instance.OnJumpOver();
				}
				else if(GameLogic.Instance.State == GameLogic.eState.inprogress)
				{
					SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Car_01, transform.position, 6, 1);
				}
				else
				{
					SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Crash_Car_01, transform.position, 4, 1);
				}

				jumpForce = 0f;
				jumpForceAcc = 0f;


				if(isAwake && !isOutOfFuel)
					vehicle.vehicleEffects.EnableWheelSmokes(true);
			}

			// Ground angles come from the hit collider's transform rotation, not from the hit
			// normal. jumpAngle folds angles above 180, so 350 becomes 10.
			groundAngles = hit.collider.transform.eulerAngles;
			jumpAngle = groundAngles.x;
			if(jumpAngle > 180f) jumpAngle = 360f - jumpAngle;

			if(vehicle.vehicleEffects != null)
				vehicle.vehicleEffects.SetSoftShadow(hit.point.y, rb.position.y - hit.point.y, groundAngles.x);
		}
		else
		{
			if(isGrounded)
			{
				isGrounded = false;

				float angleTemp = groundAngles.x;

				if(angleTemp > 180f) angleTemp = 360f - groundAngles.x;

				// Takeoff pitch is clamp(speed, 0, 60) × |ramp angle| × 0.006. Speed 50 off a 20°
				// ramp gives 6.
				jumpForce = Mathf.Clamp(currentSpeed, 0f, 60f) * Mathf.Abs(angleTemp) * 0.006f;

				jumpAngle = groundAngles.x;
				if(jumpAngle > 180f) jumpAngle = 360f - jumpAngle;

				jumpForceAcc = 0f;


				vehicle.vehicleEffects.EnableWheelSmokes(false);
			}

			// The ground angles are zeroed while airborne, so ApplyMotion's pitch comes only from
			// jumpForce.
			groundAngles = Vector3.zero;
			
			if(vehicle.vehicleEffects != null)
				vehicle.vehicleEffects.SetSoftShadow(-10000, rb.position.y, groundAngles.x);
		}
	}

	
	/// <summary>
	/// Distance of the explosion whose screen effect is running, or MaxValue when none is. A nearer
	/// new explosion lowers it, which makes the running coroutine for a farther one exit.
	/// </summary>
	float explosionEffectDistance = float.MaxValue;

	public void OnExplosion(Vector3 pos, float radius = 0f, float force = 0f)
	{
		if (IsInBeastMode)
			return;
		StartCoroutine(ExplosionEffect(pos));
	}

	/// <summary>
	/// Intensity falls linearly from 1 at distance 0 to 0 at 100 or more. Distance 40 gives 0.6, so
	/// bloom threshold 0.26 and intensity 1.04, which then fade back over about 1.2 s. The original
	/// bloom values are saved only when no effect is running, so a takeover restores the true
	/// originals.
	/// </summary>
	IEnumerator ExplosionEffect(Vector3 ePos)
	{
		float dist = Vector3.Distance(transform.position, ePos);
		if (dist > explosionEffectDistance)
			yield break;

		float intensity = Mathf.Max(0f, 1f - dist/100f);
		ZZPostEffect.instance.ChangeLUTTexture(GameLogic.Instance.explosionLUT, Mathf.Lerp(0.8f, 1.0f, intensity), 0);
		ZZPostEffect.instance.ChangeLUTTexture(GameLogic.Instance.ingameMainLUT, 1f, 1.2f);
		if (explosionEffectDistance == float.MaxValue)
		{
			oBloomThreshold = ZZPostEffect.instance.Bloom_Threshold;
			oBloomIntensity = ZZPostEffect.instance.Bloom_Intensity;
		}
		float dBloomThreshold = Mathf.Lerp(0.35f, 0.2f, intensity);
		float dBloomIntensity = Mathf.Lerp(0.8f, 1.2f, intensity);
		explosionEffectDistance = dist;
		float t = 0;
		while (t < 1.0f)
		{
			if (dist > explosionEffectDistance)
				yield break;
			ZZPostEffect.instance.Bloom_Threshold = Mathf.Lerp(dBloomThreshold, oBloomThreshold, t);
			ZZPostEffect.instance.Bloom_Intensity = Mathf.Lerp(dBloomIntensity, oBloomIntensity, t);
			t += Time.deltaTime * (0.7f / 0.84f);
			yield return 0;
		}


		ZZPostEffect.instance.Bloom_Threshold = oBloomThreshold;
		ZZPostEffect.instance.Bloom_Intensity = oBloomIntensity;

		explosionEffectDistance = float.MaxValue;
		yield break;
	}

	/// <summary>
	/// Pushes toward the jumper's side with 300 × 1000 / mass, so a 1500-mass car gets 200. Pulls
	/// add up in zombiePullForceNeed, which Update then decays.
	/// </summary>
	public void OnZombiePull(RoadObject_ZombieJumper jumper)
	{
		float s = Mathf.Sign(jumper.transform.position.x - transform.position.x);
		float pullForce = s * 300 * (1000f / rb.mass);
		zombiePullForceNeed += pullForce;
	}

	private float lastPullTime = 0;
	public float GetLastPullTime()
	{
		return lastPullTime;
	}
	public void SetPullTime()
	{
		lastPullTime = Time.time;
	}

	private float maxSteerTime = 0;
	/// <summary>
	/// Runs from Update with the raw steer in -1..1. A change larger than 0.2 starts a drift, and a
	/// sign flip forces a restart even mid-drift (Mathf.Sign(0) is 1). The value is then shaped by
	/// the road edges before it feeds skid effects, body roll and the wheel angle.
	/// </summary>
	public void SetInput(float steer)
	{
		if(isStearingEnabled == false)
			return;

		if (IsInverseControl)
			steer = -steer;

		float delta = Mathf.Abs(steerInput - steer);

		if(delta > 0.2f)
		{
			SetDrifting(true, Mathf.Sign(steerInput) != Mathf.Sign(steer));
		}

		steerInput = steer;

		float dist = 0;
		if(tr.position.x < 0f)
		{
			dist = Mathf.Abs(roadLeft - tr.position.x);
		}
		else
		{
			dist = Mathf.Abs(roadRight - tr.position.x);
		}
		if(steerInput != 0f)
		{
			if(Mathf.Sign(steerInput) == Mathf.Sign(tr.position.x) && dist < 3)
			{
				steerInput *= (1f - Mathf.Clamp01(Mathf.Abs(velocity.x*0.25f)/dist));
			}
		}
		if(steerInput < 0f)
		{
			if(tr.position.x < roadLeft + 0.5f)
			{
				steerInput = 0f;
			}
		}
		if(steerInput > 0f)
		{
			if(tr.position.x > roadRight - 0.5f)
				steerInput = 0f;
		}
		// More than one unit beyond either edge, full steering back toward the road replaces the
		// input.
		if(tr.position.x < roadLeft - 1f)
		{
			steerInput = 1f;
		}
		if(tr.position.x > roadRight + 1f)
		{
			steerInput = -1f;
		}
		// maxSteerTime counts up in seconds of hard steering (|steer| ≥ 0.8) and down for gentle
		// steering. It resets to 0 when the sign flips. Skids start after 0.8 s of hard steering
		// on the ground, and stop after 0.2 s of gentle steering or once airborne.
		float so = Mathf.Abs(steerInput);
		if(so >= 0.8f)
		{
			if(maxSteerTime < 0)
				maxSteerTime = 0;

			maxSteerTime += Time.deltaTime;
		}
		else
		{
			if(maxSteerTime > 0)
				maxSteerTime = 0;

			maxSteerTime -= Time.deltaTime;

			if(maxSteerTime < -0.2f || isGrounded == false)
			{
				vehicle.vehicleEffects.EmitSkidMarks(false);
				
				vehicle.vehicleSound.Skidding(false);

				SetDrifting(false);
			}
		}

		if(maxSteerTime > 0.8f && isGrounded)
		{
			vehicle.vehicleEffects.EmitSkidMarks(true);
			if(!isOutOfFuel && !isOutOfArmor)
				vehicle.vehicleSound.Skidding(true);
		}

		// Lateral body force eases toward steer × speed × 0.15 and drives body roll in
		// ApplyRotation.
		if(isGrounded)
			forceOnBody.x += (steerInput * currentSpeed * 0.15f - forceOnBody.x) * Time.deltaTime * 10;
		UpdateSteeringWheel(steerInput);
		if(!isGrounded)
		{
			vehicle.vehicleEffects.EmitSkidMarks(false);
			vehicle.vehicleSound.Skidding(false);
			SetDrifting(false, false);
		}
	}

	/// <summary>
	/// Adds up slowdown amounts and plays one hit sound per 2.5 of them.
	/// </summary>
	float slowdown_sound = 0;

	public void Slowdown(RoadObject.eRoadObjectType roType, float percent)
	{
		// With percent 1, hitSlowdown 0.1 and CollisionReductionBonus 1, val is 0.1. At speed 60
		// with a floor of 25, speed drops to 54. Speed is never pushed below half the boosted top
		// speed.
		float val = percent * vParamsSealedModified.hitSlowdown * (2f - VIPSystem.Instance.CollisionReductionBonus);

		slowdown_sound += val;
		if(slowdown_sound > 2.5f)
		{
			slowdown_sound -= 2.5f;
			vehicle.vehicleSound.CarHit(20);
		}

		if(currentSpeed > 20f)
		{
			// Relies on enum order. Types outside zombie_normal..MAX_ZOMBIE, plus fat zombies,
			// shake the camera.
			if( ((int)roType < (int)RoadObject.eRoadObjectType.zombie_normal || (int)roType > (int)RoadObject.eRoadObjectType.MAX_ZOMBIE) ||
				(roType == RoadObject.eRoadObjectType.zombie_fat) )
			{
				CameraLogic.Instance.OnRoadObstacleHit(val * (currentSpeed - 20) / 50 * 4f);
			}
		}

		if(currentSpeed > vParams.speed * 0.5f * VIPSystem.Instance.MaxSpeedBonus)
		{
			currentSpeed = Mathf.Max(currentSpeed * (1f - val), vParams.speed * 0.5f * VIPSystem.Instance.MaxSpeedBonus);
		}
	}

	Vector3 tempVel;
	float lastSpeed;
	float forceOnBodyZNeed = 0;
	float zombieForce;
	bool isDrifting;
	float driftingTime;
	float driftScale;
	float driftScaleNeed;
	float delta0, delta1;

	/// <summary>
	/// Skipped in the garage. Awake cars accelerate, six times faster in beast mode. Fuel-out cars
	/// coast down, and dead cars take the rigidbody's speed.
	/// </summary>
	void UpdateSpeed()
	{
		if (isInGarage)
			return;

		if (isAwake && !isOutOfFuel)
			currentSpeed += vParams.acceleration * Time.deltaTime * (isInBeastMode ? 6f : 1f);
		else if (isOutOfFuel)
			currentSpeed = Mathf.Max(currentSpeed - 25f * Time.deltaTime, 0f);
		else
			currentSpeed = rb.velocity.magnitude;

		// Beast mode allows 1.5 × top speed. Above the cap, speed is pulled back by (excess over
		// normal top) × fixedDeltaTime × 30, clamped to lie between fixedDeltaTime and that
		// excess. Top 50, speed 80 and step 0.02 give 18, leaving 62.
		if (currentSpeed > vParams.speed * (isInBeastMode ? 1.5f : 1f) * VIPSystem.Instance.MaxSpeedBonus)
			currentSpeed -= Mathf.Clamp((currentSpeed - vParams.speed * VIPSystem.Instance.MaxSpeedBonus) *
				Time.fixedDeltaTime * 30f, Time.fixedDeltaTime, currentSpeed - vParams.speed * VIPSystem.Instance.MaxSpeedBonus);
	
		if (!isInBeastMode)
			currentSpeed = Mathf.Min(currentSpeed, vParams.speed * VIPSystem.Instance.MaxSpeedBonus);

		// The speed change rate, clamped to ±15, eases into forceOnBody.z, which pitches the body
		// in ApplyRotation.
		if (Time.deltaTime > 0f)
			forceOnBodyZNeed = (currentSpeed - lastSpeed) / Time.deltaTime;

		if (Mathf.Abs(forceOnBodyZNeed) > 15f)
			forceOnBodyZNeed = Mathf.Sign(forceOnBodyZNeed) * 15f;
		forceOnBody.z += (forceOnBodyZNeed - forceOnBody.z) * (Time.deltaTime);

		lastSpeed = currentSpeed;
	}

	/// <summary>
	/// Triples beast-meter gains while set.
	/// </summary>
	private bool beastmodeTutorial = false;
	public void SetBestmodeTutorial(bool b)
	{
		beastmodeTutorial = b;
	}

	/// <summary>
	/// Does nothing unless beast mode is enabled, the game is in progress (or force is set) and it
	/// is not turret mode. Gains are scaled by the fill ability and the VIP bonus. Below tier-1
	/// level 13 there is an extra 1 + 0.65(1 − (L − 5)/7), which is 1.65 at L 5 and 1.0 at L 12.
	/// The meter is clamped to 0..100, and reaching exactly 100 triggers the HUD's beast-mode
	/// coroutine.
	/// </summary>
	public void AddBeastModeProgress(float plusProgress, Vector3 pos, bool force = false)
	{
		if (!IsBeastModeEnabled)
			return;

		plusProgress *= (1f + vParamsSealedModified.beastModeFill * VIPSystem.Instance.BeastModeFillBonus);

		if (GameLogic.Instance != null)
		{
			if (GameLogic.Instance.State != GameLogic.eState.inprogress && !force)
				return;
			if (GameLogic.Instance.gameMode != null)
			{
				if (GameLogic.Instance.gameMode.IsTurretMode)
					return;
			}
		}
		
		float multiplier = 1f;
		if (isInBeastMode)
			multiplier *= 1f;
		if (beastmodeTutorial)
			multiplier *= 3f;
		else // very easy mode
		{
			if (User.ActualMissionLevel[eTier.tier1] < 13)
				multiplier *= 1f + 0.65f*(1f - (User.ActualMissionLevel[eTier.tier1] - 5f)/7f);
		}

		beastModeProgress += plusProgress * multiplier;

		beastModeProgress = Mathf.Clamp(beastModeProgress, 0f, 100f);

		if (GameLogic.Instance.hud != null)
			GameLogic.Instance.hud.PlayBeastModeAddEffect(beastModeProgress, pos);

		if (beastModeProgress == 100f && GameLogic.Instance.hud != null)
			GUI_2D.Instance.StartCoroutine(GameLogic.Instance.hud.OnBeastMode(true));
	}

	/// <summary>
	/// Drains 100 over beastmode × _extraBeastModeTimeMultiplier seconds. Values 8 and 1.25 give 10
	/// per second. At 0 it ends beast mode and runs the game's end sequence.
	/// </summary>
	private void UpdateBeastModeProgress()
	{
		if (isInBeastMode)
		{
			beastModeProgress -= (100f / (vParams.beastmode * vehicle._extraBeastModeTimeMultiplier)) * Time.deltaTime;

			MissionSystem.OnEvent(Mission.eType.BeastModeTime, Time.deltaTime);

			GameLogic.Instance.OnBeastMode(beastModeProgress / 100f);

			if (beastModeProgress <= 0f)
			{
				beastModeProgress = 0f;
				SetBeastMode(false);
				StartCoroutine(GameLogic.Instance.OnEndBeastMode());
			}
		}
	}

	/// <summary>
	/// Needs some meter unless forced, and forcing fills it to 100. isInBeastMode is set before
	/// SetBeastMode, so no end time is stamped here. BeastModeEffect1 keeps pulsing until the flag
	/// clears.
	/// </summary>
	public void StartBeastMode(bool forceMode = false)
	{
		if (beastModeProgress > 0f || forceMode)
		{
			isInBeastMode = true;
			User.IsBeastmodeWatched = true;
			if (forceMode)
				beastModeProgress = 100f;

			MissionSystem.OnEvent(Mission.eType.BeastModeXTimes, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.BeastMode_Level1, 1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.BeastMode_Level2, 1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.BeastMode_Level3, 1);

			StartCoroutine(GameLogic.Instance.hud.ShowBeastModeActivated());

			SetBeastMode(true);

			model.RemoveJumpers(true);
			CameraLogic.Instance.OnStartBeastMode();
			StartCoroutine(GameLogic.Instance.OnStartBeastMode());
			StartCoroutine(BeastModeEffect1());

			GameLogic.Instance.beastModeCount++;
		}
	}

	/// <summary>
	/// Returns at once if the post effect is off. Otherwise it saves the bloom and
	/// colour-correction settings, blends the beast look in over 0.2 s, disables bloom and colour
	/// correction, and pulses the overlay while beast mode lasts. It then re-enables them and fades
	/// back over 1 s.
	/// </summary>
	IEnumerator BeastModeEffect()
	{
		if (!ZZPostEffect.instance.enabled)
			yield break;
		bool bloomEnabled = ZZPostEffect.instance.Enable_Bloom;
		bool colorCorrectionEnabled = ZZPostEffect.instance.Enable_ColorCorrection;
		float oCCC = ZZPostEffect.instance.ColorCorrection_Contribution;
		float oBI = ZZPostEffect.instance.Bloom_Intensity;
		float oBT = ZZPostEffect.instance.Bloom_Threshold;
		Pool p = RoadObjectGenerator.Instance.GetPool()[RoadObject.eRoadObjectType.zombie_normal];
		ZZPostEffect.instance.Enable_Beast = true;
		float t = 0;

		while (t < 1f)
		{
			ZZPostEffect.instance.Beast_Blend = t;
			ZZPostEffect.instance.ColorCorrection_Contribution = Mathf.Lerp(oCCC, 0f, t);
			ZZPostEffect.instance.Bloom_Intensity = Mathf.Lerp(oBI, 0f, t);
			ZZPostEffect.instance.Bloom_Threshold = Mathf.Lerp(oBT, 1.5f, t);
			t += Time.deltaTime * 5;

			yield return 0;
		}

		ZZPostEffect.instance.Beast_Blend = 1f;

		ZZPostEffect.instance.Enable_Bloom = false;
		ZZPostEffect.instance.Enable_ColorCorrection = false;

		ZZPostEffect.instance.ShowOverlay(true, false, 2f, 0f, GameLogic.Instance.beastModeOverlay);

		const float tIntensityO = 0.55f; // 이걸 조정하면 된다!
		const float cIntensityO = 0f;
		float tIntensity = tIntensityO;
		float cIntensity = cIntensityO;
		const float tOpacityO = 1f;
		const float cOpacityO = 0f;
		float tOpacity = tOpacityO;
		float cOpacity = cOpacityO;
		t = 0;
		int iterations = 0;

		while (isInBeastMode)
		{
			ZZPostEffect.instance.SimpleOverlay_Intensity = Mathf.Lerp(cIntensity, tIntensity, t);
			ZZPostEffect.instance.SimpleOverlay_Opacity = Mathf.Lerp(cOpacity, tOpacity, t);
			if (iterations % 2 == 0)
			{
				t += Time.deltaTime * 2.2f;
			}
			else
			{
				t += Time.deltaTime * 8f;
			}
			if (t >= 1f)
			{
				if (iterations % 2 == 0)
				{
					t = 0f;
					cIntensity = tIntensity;
					tIntensity = Random.Range(0.7f, 1f*0.7f);
					cOpacity = tOpacity;
					tOpacity = Random.Range(0.85f*tOpacityO, 1f*tOpacityO);
				}
				else
				{
					t = 0f;
					cIntensity = tIntensity;
					tIntensity = Random.Range(0.5f, 1f*0.5f);
					cOpacity = tOpacity;
					tOpacity = Random.Range(0.5f*tOpacityO, 0.7f*tOpacityO);
				}

				iterations++;
			}

			yield return 0;
		}

		t = 0;
		tIntensity = 0f; // fade out 할 때 쓰이는 intensity
		tOpacity = 0f; // fade out 할 때 쓰이는 opacity
		ZZPostEffect.instance.Enable_Bloom = bloomEnabled;
		ZZPostEffect.instance.Enable_ColorCorrection = colorCorrectionEnabled;
		while (t < 1f)
		{
			ZZPostEffect.instance.SimpleOverlay_Intensity = Mathf.Lerp(cIntensity, tIntensity, t);
			ZZPostEffect.instance.SimpleOverlay_Opacity = Mathf.Lerp(cOpacity, tOpacity, t);
			ZZPostEffect.instance.Beast_Blend = 1f - t;
			ZZPostEffect.instance.ColorCorrection_Contribution = Mathf.Lerp(oCCC, 0f, 1f - t);
			ZZPostEffect.instance.Bloom_Intensity = Mathf.Lerp(oBI, 0f, 1f - t);
			ZZPostEffect.instance.Bloom_Threshold = Mathf.Lerp(oBT, 1.5f, 1f - t);
			t += Time.deltaTime;
			yield return 0;
		}
		ZZPostEffect.instance.ColorCorrection_Contribution = oCCC;
		ZZPostEffect.instance.Bloom_Intensity = oBI;

		ZZPostEffect.instance.ShowOverlay(false, false, 1f, 0f, GameLogic.Instance.beastModeOverlay);
		ZZPostEffect.instance.Enable_Beast = false;
	}

	/// <summary>
	/// Overlay-only pulse. After the first 0.5 s fade-in, it alternates a 1 s rise to intensity
	/// 0.7–0.8 with a 0.5 s fall to 0.45–0.55, drawing new random targets at each turn. When beast
	/// mode ends it fades from the current values to 0 over 1 s and hides the overlay.
	/// </summary>
	IEnumerator BeastModeEffect1()
	{
		ZZPostEffect.instance.ShowOverlay(true, false, 2f, 0f, GameLogic.Instance.beastModeOverlay);

		const float tIntensityO = 0.55f; // 이걸 조정하면 된다!
		const float cIntensityO = 0f;
		float tIntensity = tIntensityO;
		float cIntensity = cIntensityO;
		const float tOpacityO = 1f;
		const float cOpacityO = 0f;
		float tOpacity = tOpacityO;
		float cOpacity = cOpacityO;
		float t = 0;
		int iterations = 0;

		while (isInBeastMode)
		{
			ZZPostEffect.instance.SimpleOverlay_Intensity = Mathf.Lerp(cIntensity, tIntensity, t);
			ZZPostEffect.instance.SimpleOverlay_Opacity = Mathf.Lerp(cOpacity, tOpacity, t);
			if (iterations % 2 == 0)
			{
				t += Time.deltaTime * 2f;
			}
			else
			{
				t += Time.deltaTime * 1f;
			}
			if (t >= 1f)
			{
				if (iterations % 2 == 0)
				{
					t = 0f;
					cIntensity = tIntensity;
					tIntensity = Random.Range(0.7f, 0.8f);
					cOpacity = tOpacity;
					tOpacity = Random.Range(0.85f*tOpacityO, 1f*tOpacityO);
				}
				else
				{
					t = 0f;
					cIntensity = tIntensity;
					tIntensity = Random.Range(0.45f, 0.55f);
					cOpacity = tOpacity;
					tOpacity = Random.Range(0.5f*tOpacityO, 0.7f*tOpacityO);
				}

				iterations++;
			}

			yield return 0;
		}

		t = 0;
		tIntensity = 0f; // fade out 할 때 쓰이는 intensity
		tOpacity = 0f; // fade out 할 때 쓰이는 opacity
		while (t < 1f)
		{
			ZZPostEffect.instance.SimpleOverlay_Intensity = Mathf.Lerp(cIntensity, tIntensity, t);
			ZZPostEffect.instance.SimpleOverlay_Opacity = Mathf.Lerp(cOpacity, tOpacity, t);
			t += Time.deltaTime;
			yield return 0;
		}

		ZZPostEffect.instance.ShowOverlay(false, false, 1f, 0f, GameLogic.Instance.beastModeOverlay);
	}

	/// <summary>
	/// Extrapolates in a straight line along ground yaw plus steering and zombieForce, ignoring
	/// pitch. Speed is scaled by 1 + |groundAngles.x| × 0.0015, so a 20° ramp gives 1.03.
	/// </summary>
	public Vector3 GetPredictedPosition(float sec)
	{
		Vector3 velDir = (Quaternion.Euler(0, groundAngles.y + currentSteering + zombieForce, groundAngles.z) * Vector3.forward).normalized;
		
		Vector3 vel = velDir * (currentSpeed * (1f + Mathf.Abs(groundAngles.x * 0.0015f)));
		
		return tr.position + vel * sec;
	}

	/// <summary>
	/// Euler scratch vector shared by ApplyMotion and ApplyRotation, which each set all three parts
	/// before use.
	/// </summary>
	Vector3 angles = Vector3.zero;

	/// <summary>
	/// A repeated state is ignored unless forced. Starting resets driftingTime, so ApplyRotation's
	/// sine pulse begins again.
	/// </summary>
	void SetDrifting(bool b, bool force = false)
	{
		if (isDrifting == b && !force)
			return;
		
		isDrifting = b;
		if (isDrifting)
		{
			driftingTime = 0;
		}
	}

	/// <summary>
	/// While airborne, jumpForceAcc grows by 35 per second and pulls jumpForce down. After 1 s,
	/// pitch has dropped about 17.5° and velocity gains a downward 0.35 × acc. Zombie pull is
	/// ignored in the air.
	/// </summary>
	void ApplyMotion()
	{
		float pullForce;
		if(!isGrounded)
		{
			jumpForceAcc += 35f * Time.fixedDeltaTime;
			jumpForce -= jumpForceAcc * Time.fixedDeltaTime;

			pullForce = 0;
		}
		else
		{
			jumpForce = 0f;
			pullForce = zombiePullForce;
		}
		
		angles.x = groundAngles.x - jumpForce;
		angles.y = groundAngles.y + currentSteering + pullForce + landingImpactForce*0.1f;
		angles.z = groundAngles.z;

		velocity = (Quaternion.Euler(angles) * Vector3.forward).normalized * currentSpeed + Vector3.down * jumpForceAcc*0.35f;
		velocity.x *= 1.2f;
		float tempX = tr.position.x;
		// dstX is roadRight on the right side and roadLeft on the left, so dist is the gap to that
		// edge. Moving outward within 1 unit with no steer input scales lateral speed by that gap,
		// so 0.5 units away gives half.
		float dstX = Mathf.Sign(tempX) * (tempX >= 0f ? roadRight : -roadLeft);
		float dist = Mathf.Abs(dstX) - Mathf.Abs(tempX);
		if(dist < 1f && Mathf.Sign(tempX) == Mathf.Sign(velocity.x) && steerInput == 0f)
		{
			velocity.x *= dist;
		}
		rb.velocity = velocity;
	}

	void ApplyRotation()
	{
		// Two ramps of up to 0.5 each: speed/30 saturates at 15, and (speed − 20)/20 at 30. Speed
		// 10 gives 0.33, speed 25 gives 0.75, and 30 or more gives 1.
		float turnSpeed = vParamsSealedModified.turnSpeed * (Mathf.Clamp(currentSpeed/30f, 0f, 0.5f) + Mathf.Clamp((currentSpeed - 20f)/20f, 0f, 0.5f));

		if(isGrounded)
		{
			float multiplier = isInBeastMode ? 1.2f : 1f;
			// Steering moves toward steerInput × maxTurnAngle. Under 10° of error the step is
			// proportional to it, and above that it is fixed. The raw error × turnSpeed goes to
			// delta0, which is smoothed into delta1 for drift yaw.
			float steer = steerInput * (vParamsSealedModified.maxTurnAngle*multiplier) - currentSteering;

			delta0 = steer*(turnSpeed);
			if(Mathf.Abs(steer) < 10f)
			{
				steer = Mathf.Sign(steer) * (Mathf.Abs(steer)/10f);
			}
			else
			{
				steer = Mathf.Sign(steer);
			}
			currentSteering += steer*Time.fixedDeltaTime * 50f * turnSpeed;
		}
		else
		{
			float multiplier = isInBeastMode ? 1.2f : 1f;
			float steer = steerInput * (vParamsSealedModified.maxTurnAngle*multiplier*0.5f) - currentSteering;
			delta0 = steer*(turnSpeed);
			if(Mathf.Abs(steer) < 10f)
			{
				steer = Mathf.Sign(steer) * (Mathf.Abs(steer)/10f);
			}
			else
			{
				steer = Mathf.Sign(steer);
			}
			currentSteering += steer*Time.fixedDeltaTime * 20f * turnSpeed;
		}
		delta1 += (delta0 - delta1) * (Time.fixedDeltaTime * 1.5f);

		moveDir = velocity;
		// Below forward speed 2 no rotation is applied, which keeps LookRotation on a
		// forward-facing direction.
		if(moveDir.z < 2f)
		{
			return;
		}
		// The vertical part is dropped so LookRotation gives only heading, and pitch comes from
		// jumpAngle alone.
		moveDir.y *= 0f;

		if(isDrifting)
		{
			driftingTime += Time.fixedDeltaTime * 3f;

			float scaleEnable = driftingTime;
			// The drift pulse follows sin over 0..π, about 1.05 s at 3 per second, and ends there.
			// Its amplitude shrinks with lateral speed: at |vx| 9 the scale is 1.
			driftScaleNeed = Mathf.Sin(scaleEnable) * 5f * vParamsSealedModified.drifting * (10f / (Mathf.Abs(rb.velocity.x) + 1f));
			if(scaleEnable > Mathf.PI)
			{
				SetDrifting(false, false);
			}
		}
		else
		{
			driftScaleNeed *= (1f-Time.fixedDeltaTime);
		}

		driftScale += (driftScaleNeed - driftScale) * Time.fixedDeltaTime * vParamsSealedModified.drifting * 5f;

		// The ramp pitch left over from takeoff decays by a factor of (1 − dt) each step.
		jumpAngle *= (1f-Time.fixedDeltaTime);
		angles.x = -jumpAngle;
		angles.y = impulseVel.x * 2 + landingImpactForce*0.05f + delta1 * vParamsSealedModified.drifting * 0.5f;
		angles.z = -currentSteering*0.1f - zombiePullForce*0.5f;

		Quaternion rot = Quaternion.Euler(angles) * Quaternion.LookRotation(moveDir);

		rb.MoveRotation(rot);

		forceOnBody = Vector3.Lerp(forceOnBody, Vector3.zero, Time.fixedDeltaTime * 3f);

		// Body pitch follows |forceOnBody.z| and roll follows forceOnBody.x minus zombie pull,
		// both scaled by suspension and eased at rate 10.
		currentRotation_body = new Vector3(Mathf.LerpAngle(currentRotation_body.x, -Mathf.Abs(forceOnBody.z) * vParamsSealedModified.suspension, Time.fixedDeltaTime * 10), 0, Mathf.LerpAngle(currentRotation_body.z, forceOnBody.x * vParamsSealedModified.suspension - zombiePullForce, Time.fixedDeltaTime * 10));
		model.body.localEulerAngles = currentRotation_body;
	}



	/// <summary>
	/// Eased toward input × 15 × p, where p shrinks as currentSteering nears maxTurnAngle. With
	/// maxTurnAngle 30 and currentSteering 15, full input targets 7.5.
	/// </summary>
	public float frontWheelSteerAngle;

	public void UpdateSteeringWheel(float value)
	{
		float mag = Mathf.Abs(currentSteering);
		if(mag > 180f)
		{
			mag = 360f - mag;
		}

		float p = 1f - Mathf.Clamp01(mag / vParamsSealedModified.maxTurnAngle);
		frontWheelSteerAngle += (value*15f*p - frontWheelSteerAngle) * Time.deltaTime * 10f;
	}



	/// <summary>
	/// Reacts only while awake, and only to road objects whose type lies strictly between
	/// MIN_ROADBLOCK and MAX_ROADBLOCK. It sums contacts more than 1 unit from the car's position
	/// and divides by the total contact count.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (!isAwake)
			return;
		if (collision.gameObject.GetComponent<RoadObject>() != null)
		{
			RoadObject.eRoadObjectType roType = collision.gameObject.GetComponent<RoadObject>().type;
			if(collision.gameObject.GetComponent<Rigidbody>() != null)
			{
			}

			if((int)roType > (int)RoadObject.eRoadObjectType.MIN_ROADBLOCK && (int)roType < (int)RoadObject.eRoadObjectType.MAX_ROADBLOCK)
			{
				Vector3 hitPoint = Vector3.zero;
				Vector3 hitNormal = Vector3.zero;
				Vector3 rbPos = tr.position;
				
				for(int i = 0 ; i < collision.contacts.Length ; ++i)
				{
					if(Vector3.Distance(collision.contacts[i].point, rbPos) > 1f)
					{
						hitPoint += collision.contacts[i].point;
						hitNormal += collision.contacts[i].normal;
					}
				}

				hitPoint /= (float)collision.contacts.Length;
				hitNormal /= (float)collision.contacts.Length;
			}
		}
	}

	/// <summary>
	/// The string form lets StopCoroutine cancel a running JumperShakeCo, so only one runs at a
	/// time.
	/// </summary>
	public void JumperShake(float delay)
	{
		StopCoroutine("JumperShakeCo");
		StartCoroutine("JumperShakeCo", delay);
	}

	/// <summary>
	/// Waits delay seconds when positive.
	/// </summary>
	IEnumerator JumperShakeCo(float delay)
	{
		if(delay > 0f)
			yield return new WaitForSeconds(delay);
	}
}
