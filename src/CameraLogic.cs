/*
 * Drives the main game camera from the vehicle. Update switches between follow and beast follow,
 * decays timers and sets radial blur. FixedUpdate reads the target position and speed, then moves,
 * rotates and zooms the camera. The private type field selects the behaviour, and the public
 * callbacks switch it (fixed views, game over, revive). Shakes go to an EZCameraShake shaker whose
 * per-type settings sit in shakeInstances, indexed by eShakeType. SetVehicle must run first,
 * because both update loops return while vehicle is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraLogic : MonoBehaviour {
	
    public static CameraLogic Instance;
	public enum eType {follow, follow_beast, follow_gameover_armor, follow_gameover_fuel, fix, fix_followlook, follow_fix, weapon}
	private eType type;

    public Light sceneLight;
    public Vehicle vehicle;
    
    private Transform tr;
    private float speed;
    
    private float fov = 40f;

    private Vector3 randomDir = Vector3.zero;
    private Vector3 randomDirNeed = Vector3.zero;
    private float randomDirForce = 1f;
    private float randomPosUpdateTime;
    
    private float randomZMove;
    private float randomZMoveUpdateTime;


    private float shake_intensity;
	public HitCameraEffect roadObjectHit_effect;
	private Vector3 shake_direction = Vector3.zero;
    
    private Vector3 explosionDir = Vector3.zero;
    /// <summary>
    /// Strength of the strongest recent blast. OnExplosion ignores weaker blasts until Update
    /// decays this by one unit per second.
    /// </summary>
    private float explosionForce = 0.003f;

	private float camChangeTime;
	private float camChangeSpeed;

    private float shiftingForce;
    private float shiftingTime;

	private Vector3 vhcCamOffsetGameOver;

	/// <summary>
	/// Vertical clamp applied to posNeed only in follow and follow_beast. SetHeightClamp changes
	/// it, for example from CameraTrigger volumes.
	/// </summary>
	private float minHeight = 0f;
	private float maxHeight = 100f;

	/// <summary>
	/// These values are used as indices into shakeInstances, so the list order must match the
	/// numbers.
	/// </summary>
	public enum eShakeType
	{ 
		Explosion = 0,
		TargetLand = 1,
		TargetHit = 2,
		CarPass = 3,
		BeastModeStart = 4,
		TurretRifleFire = 5,
		BeastModeLoop = 6,
	};

	public EZCameraShake.CameraShaker shaker;
	public List<EZCameraShake.CameraShakeParams> shakeInstances;

    /// <summary>
    /// Names each shakeInstances entry after the eShakeType at its index. Entries past the last
    /// enum value get the bare number as their name.
    /// </summary>
    void OnValidate()
    {
		for (int i = 0; i < shakeInstances.Count; ++i)
		{
			shakeInstances[i].name = ((eShakeType)i).ToString ();
		}	
    }

	/// <summary>
	/// intensity blends between the entry's min and max magnitude and roughness. Mathf.Lerp clamps
	/// it to 0..1, so larger values give the max. One-shot shakes fade out on their own, while loop
	/// starts a sustained shake that runs until ShakeStop.
	/// </summary>
	private void Shake(eShakeType type, float intensity, bool loop = false)
	{
		int i = (int)type;

		if (!loop)
			shaker.ShakeOnce(Mathf.Lerp(shakeInstances[i].minMagnitude, shakeInstances[i].maxMagnitude, intensity), Mathf.Lerp(shakeInstances[i].minRoughness, shakeInstances[i].maxRoughness, intensity), shakeInstances[i].fadeInDuration, shakeInstances[i].fadeOutDuration, shakeInstances[i].PositionInfluence, shakeInstances[i].RotationInfluence);
		else
			shaker.StartShake(Mathf.Lerp(shakeInstances[i].minMagnitude, shakeInstances[i].maxMagnitude, intensity), Mathf.Lerp(shakeInstances[i].minRoughness, shakeInstances[i].maxRoughness, intensity), shakeInstances[i].fadeInDuration, shakeInstances[i].PositionInfluence, shakeInstances[i].RotationInfluence);
	}

	/// <summary>
	/// Calls the shaker's Stop whatever type is passed.
	/// </summary>
	private void ShakeStop(eShakeType type)
	{
		shaker.Stop();
	}

    public void OnExplosion(Vector3 explPos)
    {
        // Force is 10 divided by the distance, with the distance floored at 3. It peaks near 3.33,
        // and a blast 20 units away gives 0.5.
        Vector3 dist = explPos - pos;
        float force = 10f / Mathf.Max(dist.magnitude, 3f);
        if (force < explosionForce)
            return;

        explosionForce = force;
        
        dist.Normalize();
        // Pushes the normalized x out to at least magnitude 1 on its own side. A blast exactly
        // ahead (x = 0) counts as coming from the right.
        if (dist.x < 0f)
            dist.x = Mathf.Min(dist.x, -1f);
        else
            dist.x = Mathf.Max(dist.x, 1f);
        
        explosionDir.x = UnityEngine.Random.Range(-0.03f, 0.03f) + dist.x * UnityEngine.Random.Range(0.02f, 0.05f);
        explosionDir.y = Mathf.Clamp(UnityEngine.Random.Range(-0.02f, 0.02f) * dist.y, -0.03f, 0.03f);
        explosionDir.z = UnityEngine.Random.Range(-0.2f, 0.2f) + dist.z * 0.15f;
        
        
        float explosion_radius = EffectParameters.EXPLOSION_CAM_SHAKE_maxDistance;
        float explDistance = Vector3.Distance(explPos, pos);
        // Intensity is 1 at the blast and falls linearly to 0 at the maximum shake distance.
        // Beyond that it turns negative, which Lerp clamps to the minimum shake.
        Shake(eShakeType.Explosion, 1f - explDistance / explosion_radius);
    }

    public void OnStartBeastMode()
    {
		roadObjectHit_effect.PlayEffect ();
		Shake (eShakeType.BeastModeLoop, 1f, true);
    }

    public void OnEndBeastMode()
    {
		ShakeStop (eShakeType.BeastModeLoop);
    }

    public void OnTargetLanded(float force)
    {
        // Scaled by 0.04, so a landing force of 25 gives full intensity.
        Shake(eShakeType.TargetLand, force * 0.04f);
    }

	public void OnRoadObstacleHit(float hitStrength)
	{
		roadObjectHit_effect.PlayEffect ();
		Shake (eShakeType.TargetHit, hitStrength);
	}

	public void OnTurretRifleFire(float strength)
	{
		Shake (eShakeType.TurretRifleFire, strength);
	}

	/// <summary>
	/// Saves the current offset so OnRevive can blend back to it.
	/// </summary>
	public void OnGameOverDie_NoArmor()
	{
		type = eType.follow_gameover_armor;
		reviveCamOffset = vhcCamOffset;
	}

	/// <summary>
	/// A camChangeSpeed of 0.3 stretches the MoveToPos blend to about 3.3 seconds. Integer Range(0,
	/// 2) picks framing 0 or 1.
	/// </summary>
	public void OnGameOverDie_NoFuel()
	{
		type = eType.follow_gameover_fuel;
		camChangeTime = Time.time;
		camChangeSpeed = 0.3f;

		reviveCamOffset = vhcCamOffset;
		randomFuelCamera = UnityEngine.Random.Range(0, 2);
	}

	Vector3 reviveCamOffset;
	public void OnRevive()
	{
		type = eType.follow;
		StartCoroutine(Revive_Co());
	}

	/// <summary>
	/// Blends vhcCamOffset to the offset saved at game over across about two seconds, since t grows
	/// by half the frame time. It then sets the offset exactly so the result does not fall short of
	/// it.
	/// </summary>
	private IEnumerator Revive_Co()
	{
		Vector3 from = vhcCamOffset;
		Vector3 to = reviveCamOffset;

		float t = 0f;
		while (t < 1f)
		{
			vhcCamOffset = Vector3.Lerp(from, to, t);

			yield return 0;

			t += Time.deltaTime * 0.5f;
		}

		vhcCamOffset = to;
	}

	public void SetHeightClamp(float min = 0f, float max = 100f)
	{
		minHeight = min;
		maxHeight = max;
	}

	/// <summary>
	/// Subscribed in SetVehicle. Negative directions are ignored; other directions restart the sine
	/// pulse that Update computes from shiftingTime.
	/// </summary>
	private void OnShifting(int dir)
	{
		if (dir < 0)
			return;

        this.shiftingTime = Time.time;
	}

	private Animation animComp;
	private List<string> animNames = new List<string>();
	/// <summary>
	/// Caches the clip names of the Animation component on first use. An out-of-range index falls
	/// back to the first clip. animTime is not read.
	/// </summary>
	public void PlayTutorialMonologue(int animIdx, float animTime)
	{
		if (animNames.Count == 0)
		{
			foreach (AnimationState anim in animComp)
				animNames.Add (anim.name);
		}

		if (animNames.Count == 0)
			return;

		if (animIdx < 0 || animIdx >= animNames.Count)
			animIdx = 0;

		animComp.enabled = true;
		animComp.Play (animNames [animIdx]);
	}

	public void StopMissionMonologue()
	{
		animComp.Stop ();
		animComp.enabled = false;
	}

	private Vector3 fixedPos;
	private Vector3 fixedAngle;
	private float fixedFov;
	private float timeFixedChangedToFollow;
	/// <summary>
	/// Stores the pose that UpdatePosition, UpdateRotation and UpdateFov ease toward. With instant
	/// the camera jumps there at once, so no blend is visible. Radial blur is cleared either way,
	/// but Update sets it again on its next run if t is a follow type.
	/// </summary>
	public void SetFixed(eType t, Vector3 p, Vector3 a, float f, bool instant = true)
	{
		type = t;
		fixedPos = p;
		fixedAngle = a;
		fixedFov = f;

		if (instant)
		{
			pos = p;
			angles = a;
			fov = f;
			tr.position = pos;
			tr.eulerAngles = angles;

			if (Camera.main != null)
			{
				Camera.main.fieldOfView = fov;
			}
		}

		if (postEffect != null)
			postEffect.SetRadialBlurIntensity (0f);
	}

	/// <summary>
	/// Zeroing timeFixedChangedToFollow makes MoveToPos start from no movement and ramp to full
	/// speed over two seconds.
	/// </summary>
	public void ResetFixed()
	{
		type = eType.follow;
		timeFixedChangedToFollow = 0f;
	}	

    private Vector3 origiPos = Vector3.zero;
    private Quaternion origiRot = Quaternion.identity;
    
    /// <summary>
    /// Passing null clears the vehicle and halts both update loops. Otherwise the camera subscribes
    /// to shifting, copies the vehicle's offset and pitch, and targets the vehicle. Each call adds
    /// the handler again.
    /// </summary>
    public void SetVehicle(Vehicle vhc)
    {
        vehicle = vhc;
		if (vhc == null)
			return;

        vehicle.OnShifting += OnShifting;
		vhcCamOffset = vehicle.cameraOffset;
        vhcCamAngle = new Vector3(vehicle.cameraAngle, 0f, 0f);
		target = vhc.gameObject;
    }
    
    
    /// <summary>
    /// Camera.main must exist here. The starting transform is kept for ResetAfterStory.
    /// </summary>
    void Awake()
    {
        Instance = this;
        
        tr = transform;
		animComp = gameObject.GetComponent<Animation>();

		postEffect = Camera.main.GetComponent<ZZPostEffect> ();

        origiPos = tr.position;
        origiRot = tr.rotation;
    }


	/// <summary>
	/// Used by the follow types for y and z relative to the target, while x follows a fraction of
	/// the target's x instead.
	/// </summary>
	public Vector3 vhcCamOffset = new Vector3(0, 5.3f, -9f);
    public Vector3 vhcCamAngle = new Vector3(18f, 0f, 0f);
    public Vector3 vhcCamAngleWhenStopped = new Vector3(15f, 0f, 0f);
    public Vector3 vhcCamAngleBeast = new Vector3(14f, 0f, 0f);

	public ParticleSystem beastModeStartParticle;
    
	private Vector3 pos = Vector3.zero;
	private Vector3 angles = Vector3.zero;

    private ZZPostEffect postEffect;

    private float randomZRot;
    private float randomZRotNeed;
    private float randomZRotTime;

    int randomFuelCamera = 0;

    private bool beast;
    
    void Update()
    {
		if (type == eType.weapon)
            return;
		if (vehicle == null)
			return;
        
        beast = vehicle.vehiclePhysics.IsInBeastMode;
        // Reacts only when the beast state and the type disagree. Beast mode forces any non-weapon
        // type, including fixed and game-over views, into follow_beast. Ending it always returns
        // to follow. camChangeTime restarts the MoveToPos blend.
        if ((beast && type != eType.follow_beast) || (!beast && type == eType.follow_beast))
        {
            type = beast ? eType.follow_beast : eType.follow;
            camChangeTime = Time.time;
            camChangeSpeed = 1f;
        }

        if (explosionForce > 0f)
            explosionForce = Mathf.Max(explosionForce - Time.deltaTime, 0f);
        
        if (shake_intensity > 0f)
            shake_intensity = Mathf.Max(shake_intensity - Time.deltaTime, 0f);
        
        shiftingForce = Mathf.Sin(Mathf.Min((Time.time - shiftingTime) * 1f, 1f) * Mathf.PI);
        
        randomPosUpdateTime -= Time.deltaTime;
        if (randomPosUpdateTime < 0f)
        {
            randomPosUpdateTime = UnityEngine.Random.Range(0.2f, 0.5f);
            randomDirNeed = UnityEngine.Random.insideUnitSphere;
            randomDirNeed.y *= 0.5f;
            randomDirForce = UnityEngine.Random.Range(7f, 10f);
        }
        randomDir += (randomDirNeed - randomDir).normalized * Time.deltaTime * 0.25f;
        
        randomZMoveUpdateTime -= Time.deltaTime;
        if (randomZMoveUpdateTime < 0f)
        {
            randomZMoveUpdateTime = UnityEngine.Random.Range(0.5f, 1f);
            randomZMove = UnityEngine.Random.Range(-5f, 5f);
        }
        randomZRotTime -= Time.deltaTime;
        if (randomZRotTime < 0f)
        {
            randomZRotTime = UnityEngine.Random.Range(5f, 10f);
            randomZRotNeed = UnityEngine.Random.Range(-5f, 5f);
        }
        randomZRot += (randomZRotNeed - randomZRot) * Time.deltaTime * 0.5f;



		// Called every frame while the target is within 6 units of the fixed point, so one-shot
		// shakes overlap. Intensity is 1.5 at distance 0 and 0.75 at 3.
		if (type == eType.fix || type == eType.fix_followlook)
		{
			float dist = Vector3.Distance (tPos, fixedPos);
			if (dist < 6f)
			{
				Shake (eShakeType.CarPass, (1f - dist / (6f)) * 1.5f);
			}
		}

        if (type == eType.follow || type == eType.follow_beast || type == eType.follow_fix || type == eType.follow_gameover_armor)
        {
            if (postEffect != null)
            {
                // Blur is 0 up to speed 20 and reaches 1 at 50, so speed 35 gives 0.5. Speed and
                // tPos come from the last FixedUpdate.
                postEffect.SetRadialBlurIntensity(Mathf.Clamp01((speed - 20f) / 30f));
                postEffect.SetRadialBlurCenter(Vector3.forward * (tPos.z + 200f));
            }
        }
        else
        {
            if (postEffect != null)
                postEffect.SetRadialBlurIntensity(0);
        }
    }
    
    
    private GameObject target; 
    public void SetTarget(GameObject targ) {   target = targ; }
    
	private Vector3 tPos;
    void FixedUpdate()
    {
		if (type == eType.weapon)
            return;
		if (vehicle == null)
            return;

        // target must be set here, which SetVehicle or SetTarget does.
        tPos = target.transform.position;
		
        speed = vehicle.vehiclePhysics.Speed;
        
        posNeed = Vector3.zero;
		if (type != eType.weapon)
		{
			UpdatePosition ();
			UpdateRotation ();
		}
		UpdateFov ();

    }

    
	private Vector3 posNeed;
	private Vector3 camRelativePos;

    private float fuelTime = 0f;
	/// <summary>
	/// Builds posNeed by type and clamps it, eases pos toward it through MoveToPos, then writes the
	/// transform. Armour game over instead replaces pos outright.
	/// </summary>
	private void UpdatePosition()
    {
        if (type == eType.fix || type == eType.fix_followlook)
        {
            posNeed = fixedPos;
        }
        else
        {
            camRelativePos = vhcCamOffset;
            
            // At 65% of the target's x the camera sits nearer x = 0 than the target does.
            posNeed.x = tPos.x * 0.65f;
            if (type == eType.follow_beast)
            {
                posNeed.y = 4f + tPos.y;
                // Beast mode sits 25% further back than the offset and a flat 4 above the target.
                // Each degree of fov above 30 moves it 0.1 forward: offset z -9 with fov 40 gives
                // tPos.z - 11.25 + 1.
                posNeed.z = camRelativePos.z * 1.25f + tPos.z + (fov - 30f) *0.1f;
            }
            else if (type == eType.follow_fix)
            {
                // fixedPos is an offset from the target here, not a world position.
                posNeed.x = fixedPos.x + tPos.x;
                posNeed.y = fixedPos.y + tPos.y;
                posNeed.z = fixedPos.z + tPos.z;
            }
            else
            {
                if (vehicle.vehiclePhysics.IsGrounded)
                {
                    posNeed.y = camRelativePos.y + tPos.y;
					// While grounded, the camera also drops back one unit per unit of the torque
					// value that vehicleSound reports.
					posNeed.z = camRelativePos.z + tPos.z + (fov - 30f) * 0.1f - GameLogic.Instance.vehicle.vehicleSound.GetTorque() * 1f;
                }
                else
                {
					// In the air, x moves toward x = 0 by 5% of the target's height, and y follows
					// only 80% of that height, damping jumps.
					posNeed.x = tPos.x * 0.75f + (tPos.y * 0.05f) * Mathf.Sign(-vehicle.transform.position.x);    

					posNeed.y = camRelativePos.y + tPos.y * 0.8f;
					posNeed.z = camRelativePos.z + tPos.z + (fov - 30f) * 0.1f;
                }


				if (type == eType.follow_gameover_fuel)
				{
					// Grows 0.25 per second, so framing 1 completes in 4 seconds and framing 0 in
					// about 3.3. It resets to 0 whenever the type is not follow_gameover_fuel.
					fuelTime += Time.deltaTime * 0.25f;

					switch (randomFuelCamera)
					{
						case 0:
							posNeed = Vector3.Slerp(posNeed, new Vector3(tPos.x, 0f, tPos.z) + new Vector3(-2.2f, .2f, -9.3f), Mathf.Clamp01(fuelTime * 1.2f));
							break;
						case 1:
							posNeed = Vector3.Slerp(posNeed, new Vector3(tPos.x, 0f, tPos.z) + new Vector3(-4f, .67f, -3.4f), Mathf.Clamp01(fuelTime));
							break;
					}

				}
				else
					fuelTime = 0f;
            }
        }
        
        if (type == eType.follow || type == eType.follow_beast)
            posNeed.y = Mathf.Clamp(posNeed.y, minHeight, maxHeight);
        
		if (type == eType.follow_gameover_armor)
		{
			Vector2 curRoadWidth = vehicle.vehiclePhysics.GetCurrentRoadWidth();
			// The returned vector is used as a min and max x range.
			posNeed.x = Mathf.Clamp(posNeed.x, curRoadWidth.x, curRoadWidth.y);
		}

		// Keeps the goal at least 0.15 above y = 0, except in the fuel framing, whose goal lies
		// near ground level.
		if (type != eType.follow_gameover_fuel)
			posNeed.y = Mathf.Max(posNeed.y, 0.15f);

		// Follow speed grows with vehicle speed: 3 at rest, 5 at speed 40.
		MoveToPos(3f + speed * 0.05f);

        if (beast)
            pos += UnityEngine.Random.insideUnitSphere * 3f * Time.fixedDeltaTime;

		if (type != eType.follow_gameover_fuel)
			pos.y = Mathf.Max(pos.y, 0.15f);

		if (type == eType.follow_gameover_armor)
		{
			// Ignores the eased result. Mirrors the vehicle across x = 0 at least 10 units out,
			// then clamps x to ±5. For example, vehicle x 3 becomes -10, then -5. Sets y 1.5 above
			// the ground hit below, or to 1.5 if the ray hits nothing and hit.point stays zero.
			// Backs off 6 units in z.
			pos = vehicle.transform.position;
			if (Mathf.Abs(pos.x) < 10f)
				pos.x = 10f * -Mathf.Sign(pos.x);
			else
				pos.x *= -1f;

			Ray ray = new Ray(pos + Vector3.up * 2f, Vector3.down);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);

			pos.x = Mathf.Clamp(pos.x, -5f, 5f);
			pos.y = hit.point.y + 1.5f;
			pos.z -= 6f;
		}

		tr.position = pos;
    }
    
	/// <summary>
	/// t falls from 1 at camChangeTime to 0 after 1/camChangeSpeed seconds, easing the x, y, z
	/// weights from 1.3, 0.6, 0.6 to 2.3, 0.7, 1. timeMove ramps from 0 to 1 over two seconds after
	/// ResetFixed.
	/// </summary>
	private void MoveToPos(float speed)
    {
        float t = 1f-Mathf.Min((Time.time - camChangeTime) * camChangeSpeed, 1f);
        
        float xMove = 2.3f - t;
        float yMove = 0.7f - t * 0.1f;
        float zMove = 1f - t * 0.4f;

		timeFixedChangedToFollow += Time.deltaTime;
		float timeMove = Mathf.Clamp01 (timeFixedChangedToFollow * 0.5f);

        // Each axis closes a fraction of its gap per step. For z at speed 3 with fixedDeltaTime
        // 0.02 and both weights at 1, that is 0.02 × 3 × 5 = 30%. x also scales with the vehicle's
        // turnSpeed.
        pos.x += (posNeed.x - pos.x) * Time.fixedDeltaTime * timeMove * speed * vehicle.vehiclePhysics.vParamsSealedModified.turnSpeed * xMove;
        pos.y += (posNeed.y - pos.y) * Time.fixedDeltaTime * timeMove * speed * yMove;
        pos.z += (posNeed.z - pos.z) * Time.fixedDeltaTime * timeMove * speed * 5f * zMove;
    }



	/// <summary>
	/// Armour game over aims 1.5 units ahead of the target and leaves angles untouched. Every other
	/// type eases angles toward its goal by twice the fixed step.
	/// </summary>
	private void UpdateRotation()
    {
        Vector3 anglesNeed = Vector3.zero;

		if (type == eType.follow_gameover_armor)
		{
			if (type == eType.follow_gameover_armor)
			{
				Vector3 p = target.transform.position;
				p.z += 1.5f;
				tr.LookAt (p);
			}
		}
		else
		{
			if (type == eType.follow_beast)
				anglesNeed = vhcCamAngleBeast;
			else if (type == eType.fix || type == eType.follow_fix)
				anglesNeed = fixedAngle;
			else if (type == eType.fix_followlook)
				anglesNeed = Quaternion.LookRotation (tPos - fixedPos).eulerAngles;
			else
			{
				// Pitch blends from the stopped angle at speed 0 to vhcCamAngle at speed 40 and
				// above. For example, 15° and 18° at speed 20 give 16.5°.
				anglesNeed = Vector3.Lerp (vhcCamAngleWhenStopped, vhcCamAngle, Mathf.Clamp01 (speed / 40));
			}

			angles = Quaternion.Slerp (Quaternion.Euler (angles), Quaternion.Euler (anglesNeed), Time.fixedDeltaTime * 2f).eulerAngles;


			// The fuel framing overrides the eased angles, blending from the angles recorded
			// before game over to a fixed pose as fuelTime reaches 1. lastFuelAngles updates every
			// step outside this type, except under armour game over.
			if (type == eType.follow_gameover_fuel)
			{
				switch (randomFuelCamera)
				{
					case 0:
						angles = Quaternion.Lerp(Quaternion.Euler(lastFuelAngles), Quaternion.Euler(new Vector3(-15f, 11f, -12f)), Mathf.Clamp01(fuelTime)).eulerAngles;
						break;
					case 1:
						angles = Quaternion.Lerp(Quaternion.Euler(lastFuelAngles), Quaternion.Euler(new Vector3(354f, 44f, 0f)), Mathf.Clamp01(fuelTime)).eulerAngles;
						break;
				}

			}
			else
				lastFuelAngles = angles;
				
			tr.eulerAngles = angles;
		}
    }

	Vector3 lastFuelAngles;
	
    private float fovNeed;
	private float inAirFovChange;
	private void UpdateFov()
	{
		if (type == eType.fix || type == eType.follow_fix || type == eType.fix_followlook)
		{
			fovNeed = fixedFov;
		}
		else if (type == eType.follow_gameover_armor)
		{
			fovNeed = 60f;
		}
		else if (type == eType.follow_gameover_fuel)
		{
			fovNeed = 40f;
		}
		else
		{
			// Spans 35 at rest to 45 at speed 80, clamped beyond. In the air fov widens by one
			// degree per second, capped at +10, and snaps back to 0 extra on landing.
			fovNeed = Mathf.Lerp(35f, 45f, speed / 80f);

			if (!vehicle.vehiclePhysics.IsGrounded)
			{
				inAirFovChange += Time.deltaTime;
				if (inAirFovChange > 10f)
					inAirFovChange = 10f;

				fovNeed += inAirFovChange;
			}
			else
			{
				inAirFovChange = 0f;
			}
		}
		
		// Eases toward the goal; UpdatePosition reads this fov for its z shift.
		fov += (fovNeed - fov) * Time.fixedDeltaTime * 2f;

		if (Camera.main != null)
		{
			Camera.main.fieldOfView = fov;
		}

	}

    /// <summary>
    /// Restores follow mode and the transform captured in Awake. The next FixedUpdate moves the
    /// camera again if a vehicle is set.
    /// </summary>
    public void ResetAfterStory()
    {
        ResetFixed();

		if (postEffect != null)
        	postEffect.Enable_SimpleOverlay = false;
		
		tr.position = origiPos;
        tr.localRotation = origiRot;
    }
    
}
