using UnityEngine;
using System.Collections;

public class RoadObject_ZombieFat : RoadObject {

	public LmUpdater      lmUpdater;
    public RandomMaterial rm;

	public Animation actor;
	public Transform bip0;
	public SoftShadow_Zombie shadow = null;
	public ZombieRandomizer randomizer;
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public GameObject jumpTarget;
    public AnimationCurve jumpHeightCurve;
    public float jumpHeightScale = 10f;
    public float jumpSpeed = 1f;

	protected float speed;
	protected Vector3 walkDir;
	protected Vector3 walkVel;
	protected bool  ragdollMode;
	protected bool  isExploded;
	protected float attackRadius;
	protected int   attackState;
	protected bool  willAttack;
	protected bool  die_animation;
	protected Rigidbody     rb;

	public Rigidbody[] rd_bodies = new Rigidbody[0];
	public Collider[] rd_colliders = new Collider[0];
	protected Vector3[] localPos = new Vector3[0];
	protected Vector3[] snapshotPos = new Vector3[0];
	protected Quaternion[] snapshotRot = new Quaternion[0];
    protected bool hasRagDollMode = true;
    protected int hangingState = -1;
	protected float lastZPos = -1;
	protected ParticleSystem beastModeParticle;

	protected int roarState;

    protected bool needActor = false;

	protected Transform vhcTr;

    BoxCollider turretModeCollider = null;

	private float attackStateTime;
	private float attackRoarDuration;
	protected bool screamed;

	protected void SetSnapshot() {
		SkinnedMeshRenderer r = actor.GetComponentInChildren<SkinnedMeshRenderer>();
		snapshotPos = new Vector3[r.bones.Length];
		snapshotRot = new Quaternion[r.bones.Length];
		for(int i = 0 ; i < r.bones.Length ; i ++) {
			snapshotPos[i] = r.bones[i].localPosition;
			snapshotRot[i] = r.bones[i].localRotation;
		}
	}

	protected void GetSnapshot() {
	}


	protected override void Init () {
        base.Init();

		targetOPos = jumpTarget.transform.localPosition;
	}

	private Vector3 targetOPos;

	public override void PreWarm () {
		base.PreWarm ();

        foreach (Rigidbody rd in rd_bodies) {
            rd.isKinematic = false;
        }
        bip0.gameObject.SetActive(false);
        rb = GetComponent<Rigidbody>();
        actor.enabled = false;
		lastRagdollTime = 0;
		Rigidbody[] rds = transform.GetComponentsInChildren<Rigidbody>(true);
		foreach(Rigidbody rd in rds) {
			rd.mass *= 4f;
		}

		beastModeParticle = (ParticleSystem)Instantiate(Resources.Load<ParticleSystem>("VFX_Zombie_BeastMode"));
		beastModeParticle.transform.parent = skinnedMeshRenderer.transform;
		beastModeParticle.transform.localPosition = Vector3.zero;
	}

	public override void Activate () {
		if(snapshotRot.Length == 0) {
			SetSnapshot();
		} else {
			GetSnapshot();
		}

		vhcTr = GameLogic.Instance.vehicle.transform;
		isSpotted = false;
		base.Activate();
		willAttack = true;
		walkDir = tr.forward;
		RagdollMode(false, 0);
		
		bip0.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		bip0.localEulerAngles = new Vector3(-90.0f, 90.0f, 0.0f);
		hangingState = -1;
		resetLastZ();

		if(shadow != null) {
			shadow.CalcShadow(bip0.position, true);
		}
		
		isExploded = false;
		die_animation = false;
		speed = 0;
		attackRadius = 250.0f;
        if(GameLogic.Instance.gameMode.IsTurretMode) {
            attackRadius = 80.0f;
        }
		bip0.transform.localPosition = new Vector3(bip0.transform.localPosition.x,0.7f, bip0.transform.localPosition.z);
		actor.enabled = true;
		roarState = 0;
		SetRandomAnimation();
		bip0.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        Util.CallWithDelay(0.5f, () => {
            if (!isSpotted && !needActor)
            {
                actor.enabled = false;
            }
            needActor = false;
        });
		screamed = false;
		isActive = true;

		rm.Init();
		lmUpdater.SetLM(true);
        if (this.turretModeCollider == null && GameLogic.Instance.gameMode.IsTurretMode)
        {
            BoxCollider c = GetComponent<BoxCollider>();
            this.turretModeCollider = this.gameObject.AddComponent<BoxCollider>();
            this.turretModeCollider.center = c.center;
            this.turretModeCollider.size = c.size;
            this.turretModeCollider.isTrigger = true;
        }

		jumpTarget.SetActive(false);
	}

	public override void OnSpotted ()
	{
		base.OnSpotted ();
		if (isHit) {
			return;
		}

		foreach (Collider cl in rd_colliders) {
			cl.enabled = ragdollMode;
		}
		actor.enabled = true;
		if (shadow != null) {
			if (User.Quality == eQuality.ultra && SystemInfo.supportsShadows) {
			} else {
				shadow.gameObject.SetActive (true);
				shadow.CalcShadow (bip0.position, true);
			}
		}
    }

	public void SetBeastMode(float intensity) {
		skinnedMeshRenderer.sharedMaterial.color = Color.Lerp(new Color(0.5f,0.5f,0.5f,1), Color.red, intensity);
		if(intensity >= 1f) {
			beastModeParticle.Play();
		}
		if(intensity <= 0f) {
			beastModeParticle.Stop();
		}
	}

	public override void UpdateObject ()
	{
		base.UpdateObject ();

		if (health_bar != null) {
            this.health_bar.transform.position = new Vector3(bip0.position.x, bip0.position.y + 2.55f, bip0.position.z);
        }

		if (isHit && shadow != null) {
			shadow.CalcShadow (bip0.position, false);
		}

		if (ragdollMode) {
			zPos = bip0.transform.position.z;
		}
		
		if (isHit) {
			return;
		}
		if(GameLogic.Instance.State == GameLogic.eState.inprogress) {
			float vPos =GameLogic.Instance.vehicle.transform.position.z;
			float tPos = jumpTarget.transform.position.z;
			if(tPos - vPos <= GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed * jumpSpeed) {
				Jump();
			}
		}
	}

	bool hasJumped = false;
	void Jump() {
		if(hasJumped) return;
		hasJumped = true;
		StartCoroutine(Jump_Co());
	}

	IEnumerator Jump_Co() {
		float t = 0;
		jumpTarget.SetActive(true);
		Vector3 fromPos = transform.position;
		Vector3 toPos = jumpTarget.transform.position;
		targetOPos = jumpTarget.transform.localPosition;
		jumpTarget.transform.parent = GameLogic.Instance.transform;
		SoundManager.Instance.PlayRandom3D( SoundManager.eSoundClip3D.fx_Game_Crusher_Voice_Scream_01, transform.position+Vector3.up, 4, 1);
		actor.CrossFade("Jump", 0.25f);
		while(t < 1.0f) {
			Vector3 nextPos = Vector3.Lerp(fromPos, toPos, t);
			nextPos.y = jumpHeightCurve.Evaluate(t)*jumpHeightScale;
			transform.position = nextPos;
			yield return 0;
			t += Time.deltaTime*jumpSpeed;
		}
		SoundManager.Instance.PlayRandom3D( SoundManager.eSoundClip3D.fx_Game_Hit_Barrier_01, transform.position, 3, 1);
		transform.position = toPos;
		jumpTarget.transform.parent = transform;
		jumpTarget.transform.localPosition = targetOPos;

		jumpTarget.SetActive(false);
		RagdollMode(true, 2);
	}

	protected float lastZPosUpdated = 0;
	protected void resetLastZ()
    {
		lastZPos = -1;
		lastZPosUpdated = 0;
	}

	protected int ragdollModeNum;

	private static float lastRagdollTime = 0;
	void FixedUpdate() {
		if(hasRagDollMode) {
			if(lastZPosUpdated > 0.3f) {
				if(System.Math.Abs(lastZPos - bip0.transform.position.z) < 1f && hangingState <= 0 ) {
					return;
				}
				lastZPos = bip0.position.z;
				lastZPosUpdated = 0f;
			} else {
				lastZPosUpdated+=Time.fixedDeltaTime;
			}

			Vector3 v = bip0.GetComponent<Rigidbody>().velocity;
			v.x = Mathf.Clamp(v.x, -5f, 5f);
			v.y = Mathf.Min(v.y, 5f);
			bip0.GetComponent<Rigidbody>().velocity = v;
		}

		if(zombieMarker != null) {
			zombieMarker.transform.position = new Vector3(zombieMarker.transform.position.x, bip0.position.y - 0.5f, zombieMarker.transform.position.z);
		}
	}

	private void LateUpdate() {
		if (die_animation)
			return;
		if (hangingState > 0)
			return;

		if(!hasRagDollMode) {
			if (speed > 0 && isSpotted) {
				rb.MovePosition(rb.position + walkVel * Time.deltaTime);
			}

			if (attackState > 0 && GameLogic.Instance != null && GameLogic.Instance.vehicle != null) {
				if (rb.position.z - GameLogic.Instance.vehicle.transform.position.z > 15.0f) {
					rb.MoveRotation(Quaternion.Lerp(rb.rotation, Quaternion.LookRotation(GameLogic.Instance.vehicle.transform.position-rb.position), Time.deltaTime * 5.0f));
					if(shadow != null) {
						shadow.CalcShadow(bip0.position, true);
					}
				}
			}
		}

		if (roarState == 0) {
			float dist = this.transform.position.z - GameLogic.Instance.vehicle.transform.position.z;
			if (dist < 20 && dist > 0) {
				bool scream = UnityEngine.Random.value > 0.8f;
				roarState = (scream) ? 1:2;
			}
		}
    }

    protected virtual void SetRandomAnimation() {
		float maxHeight = 4.5f;
		float r = UnityEngine.Random.value;
		if (r < 0.0f) {
			this.actor["walking_02"].time = UnityEngine.Random.Range(0.0f, this.actor["walking_02"].length - 0.1f);
			this.actor.Play("walking_02");
			this.speed = 1;
		} else if (r < 0.0f) {
			this.actor["walking_01"].time = UnityEngine.Random.Range(0.0f, this.actor["walking_01"].length - 0.1f);
			this.actor.Play("walking_01");
			this.speed = 1;
		} else {
			this.actor["Idle"].time = UnityEngine.Random.Range(0.0f, this.actor["Idle"].length - 0.5f);
			this.actor.Play("Idle");
			this.speed = 0;
		}

		if (this.collider is BoxCollider) {
			BoxCollider c = (BoxCollider)this.collider;			
			c.size = new Vector3(c.size.x, maxHeight, c.size.z);
			c.center = new Vector3(c.center.x, maxHeight / 2.0f, c.center.z);
		}
		
		this.walkVel = this.walkDir * this.speed;
		if (this.speed > 0 && this.shadow != null) {
			this.shadow.CalcShadow(this.bip0.position, true);
		}
	}

	protected void ResetZombieAfterRagdoll() {
		tr.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
		
		bip0.localPosition = new Vector3(0.0f, 1.7f, 0.0f);
		bip0.localEulerAngles = new Vector3(-90.0f, 90.0f, 0.0f);
		bip0.transform.localPosition = new Vector3(bip0.transform.localPosition.x,0.7f, bip0.transform.localPosition.z);
	}

    protected void PlaySmallVehicleCollisionEffect() {
		ParticleManager.Instance.MakeParticle(eParticle.ZombiHitSmall, this.transform.position, Quaternion.identity);
    }

    protected void PlayBigVehicleCollisionEffect() {
		ParticleManager.Instance.MakeParticle(eParticle.ZombieHit, this.transform.position, Quaternion.identity);
    }

    public override void OnHit(eCollisionObject oType, Vector3 hitPosition)
    {
        if (ragdollMode || die_animation)
            return;

		if (oType == eCollisionObject.defaultObject 
		    || oType == eCollisionObject.fatzombie 
		    || oType == eCollisionObject.standingObject)        // ignore collision
        {
			return;
		}

		bool useMarker = useZombieMarker > 0;
		if(oType == eCollisionObject.vehicle
		   || oType == eCollisionObject.vehicle
		   || oType == eCollisionObject.part_slicer
		   || oType == eCollisionObject.explosion_force
		   ) {
			base.OnHit (oType, hitPosition);
		}
		switch (oType) {
			case eCollisionObject.vehicle:
			case eCollisionObject.standingObject:
				break;
			default:
				if(ragdollMode && GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed > 20) {
					SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Zombie_01, this.transform.position, 8, 1);
					if(oType != eCollisionObject.part_slicer && oType != eCollisionObject.bullet
					   && (oType != eCollisionObject.explosion_force || UnityEngine.Random.value < 0.3)
					   ) {
						ParticleManager.Instance.MakeParticle(eParticle.ZombieHit,this.transform.position, Quaternion.identity);
					}
				}
				break;
		}

		switch (oType) {
            case eCollisionObject.part_slicer:
			    if (GameLogic.Instance.vehicle.anim_slicer != null && GameLogic.Instance.vehicle.anim_slicer.AttachZombie(this) && GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed > 20) {
					actor.Play("zombieslicing");
					if (hasRagDollMode) {
						MissionSystem.OnEvent(Mission.eType.SawZombies, 1.0f, true, false);
						GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level1, 1f);
						GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level2, 1f);
						GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level3, 1f);
					}

					die_animation = true;
							Util.CallWithDelay(actor.GetClip("zombieslicing").length, () => {
							this.transform.parent = RoadObjectGenerator.Instance.transform;
							RagdollMode(true, 1);
							die_animation = false;
						});
				} else {
					if (GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed > 20) {
						RagdollMode(true, 1);
						SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Slice_Zombie_01, this.transform.position, 4, 1);
						int i = 0;
						foreach (Rigidbody item in this.rd_bodies) {
							if (i++ > 5)
								item.AddForce(0, 0, UnityEngine.Random.Range(5000, 5000), ForceMode.Impulse);
							else
								item.AddForce(0, 0, UnityEngine.Random.Range(3000, 3000), ForceMode.Impulse);
						}
					} else {
						RagdollMode(true, 0);
					}
					if (this.transform.position.x > GameLogic.Instance.vehicle.transform.position.x) {
						ParticleManager.Instance.MakeParticle(eParticle.ZombieSlice_right, this.transform.position, Quaternion.identity);
					} else {
						ParticleManager.Instance.MakeParticle(eParticle.ZombieSlice_left, this.transform.position, Quaternion.identity);
					}
				}
				break;
		    case eCollisionObject.standingObject:
			    break;
            case eCollisionObject.striker:
                RagdollMode(true, 2);
                bip0.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(0.3f, 0.7f), UnityEngine.Random.Range(0f, 0.2f), UnityEngine.Random.Range(0.2f, 0.5f)) * bip0.GetComponent<Rigidbody>().mass * 7500, ForceMode.Force);
                break;
            case eCollisionObject.vehicle:
				#if UNITY_IOS
				Handheld.Vibrate();
				#endif
                SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Zombie_01, this.transform.position, 8, 1);
                if(GameLogic.Instance.vehicle.vehiclePhysics.Speed > 45) {
                	PlaySmallVehicleCollisionEffect();
            	}
				RagdollMode(true, 0);
				bip0.GetComponent<Rigidbody>().AddForce(Vector3.forward * UnityEngine.Random.Range(150f, 400f) * GameLogic.Instance.vehicle.vehiclePhysics.velocity.z, ForceMode.Impulse);
				break;
		    case eCollisionObject.bullet:
			    RagdollMode(true, 0);
				bip0.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-0.2f, 0.25f),UnityEngine.Random.Range(0.5f, 0.75f), UnityEngine.Random.Range(2f, 3f)) * 10000, ForceMode.Impulse);
                break;
			default:
				break;
		}
		
		if (oType == eCollisionObject.explosion_force) {
			if(useMarker) {
				MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies, 1, true, false);
			}
			GameLogic.Instance.AddKill( 1 );
			
			VehiclePhysics phy = GameLogic.Instance.vehicle.vehiclePhysics;
			if (phy != null && !phy.IsGrounded )
			{
				ScoreManager.Instance.OnZombieJumped();
			}
			else
			{
				ScoreManager.Instance.OnZombieKilled();
			}
		}
		if(oType == eCollisionObject.vehicle) {
			GameLogic.Instance.vehicle.OnCollideRoadObject(type);
		}
		if(oType == eCollisionObject.vehicle || 
			((oType == eCollisionObject.bullet || oType == eCollisionObject.explosion_force) && health <= 0)
			) {
			MissionSystem.OnEvent(Mission.eType.AvoidAllFatZombies, -1f, true, false);
		}
	}

    public override void OnHitByBullet(float damage)
    {
        if (health <= 0)
            return;
		bool useMarker = useZombieMarker > 0;
        DoDamage(damage);
		if (health < 0)
			health = 0;
		if (health <= 0)
		{
		  ZParticle p = ParticleManager.Instance.CreateParticle(eParticle.Zombie_Shot, this.transform.position - Vector3.forward * 5, Quaternion.identity);
		  if (p != null)
			p.pSystem.transform.localScale *= 2.5f;
		} else {
			ParticleManager.Instance.MakeParticle(eParticle.ZombiHitSmall, this.transform.position, Quaternion.identity);
		}
		if (isHit)
		{
		  OnHit(eCollisionObject.bullet, this.transform.position);
		  MissionSystem.OnEvent(Mission.eType.ShootXZombies, 1.0f, true, false);
		  MissionSystem.OnEvent(Mission.eType.ShootXFatZombies, 1.0f, true, false);

		  if (GameLogic.Instance != null) {
			GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level1, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level2, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level3, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level1, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level2, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level3, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.KillCrusher_Level1, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.KillCrusher_Level2, 1f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.KillCrusher_Level3, 1f);
		  }

		  if(useMarker) {
		  	MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies, 1, true, false);
		  }
		  GameLogic.Instance.AddKill( 1 );

		  ScoreManager.Instance.OnZombieShot();
		  if (UnityEngine.Random.value < 0.1f)
		  {
			ScoreManager.Instance.OnZombieHeadshot();
		  }

          // beastmode score rates
          Weapon w = GameLogic.Instance.vehicle.GetEquipedWeapon();
		  VehiclePhysics phy = GameLogic.Instance.vehicle.vehiclePhysics;
		  if (!phy.IsInBeastMode)    // don't count if in beastmode
			phy.AddBeastModeProgress((GameDatas.GL_ADDBEASTMODE_SHOT_ZOMBI_NORMAL * (1.0f + w.BeastModePlus / 100f)), this.transform.position, false);
		}
	}

	public override void OnExploded (Vector3 dir, float force, bool asShoot)
	{
		bool useMarker = useZombieMarker > 0;
		base.OnHit(eCollisionObject.explosion_force, this.transform.position);
                ParticleManager.Instance.MakeParticle(eParticle.ZombieHit,this.transform.position, Quaternion.identity);
		RagdollMode(true, 2);
		if (!isExploded) {
			isExploded = true;
			bip0.GetComponent<Rigidbody>().AddForce(dir * force * bip0.GetComponent<Rigidbody>().mass * 20.0f, ForceMode.Impulse);
			MissionSystem.OnEvent (Mission.eType.KillZombiesWithExplosives, 1.0f, true, false);
			GameLogic.Instance.AddKill( 1 );
			if(useMarker) {
				MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies, 1, true, false);
			}
			if (asShoot)
			{
			  // count shot zombies as well
			  MissionSystem.OnEvent(Mission.eType.ShootXZombies, 1.0f, true, false);
			  MissionSystem.OnEvent(Mission.eType.ShootXFatZombies, 1.0f, true, false);
			}

			VehiclePhysics phy = GameLogic.Instance.vehicle.vehiclePhysics;
			if (!phy.IsInBeastMode)    // don't count if in beastmode
			  phy.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_EXPLODED_ZOMBIE_NORMAL, this.transform.position, false);
		}
	}

	private IEnumerator IE_Explode(Vector3 force) {
		Vector3 modForce = force * 0.1f;
		for(int i = 0 ; i < 10 ; i ++) {
			rd_bodies[0].AddForce(modForce, ForceMode.Impulse);
			yield return new WaitForEndOfFrame();
		}
	}

	public override void Deactivate() {
		if (!isActive)
			return;

		RagdollMode (false, 0);
		foreach (Rigidbody rd in rd_bodies) {
			rd.Sleep ();
		}
		this.actor.enabled = false;
		this.attackState = 0;
		this.willAttack = false;
		DisableSoftShadow ();
		
		jumpTarget.transform.parent = transform;
		jumpTarget.transform.localPosition = targetOPos;
		hasJumped = false;
		jumpTarget.SetActive(false);
		base.Deactivate ();
	}

	protected void DisableSoftShadow() {
		if (shadow != null)
			shadow.gameObject.SetActive(false);
	}

	protected void RagdollMode(bool enable, int mode) {
		if(enable) {
			lastRagdollTime = Time.time;
		}
		ragdollModeNum = mode;
		if(enable) {
			DisableSoftShadow();
		}

		if(hasRagDollMode == enable) return;
		
		if(enable) {
			localPos = new Vector3[rd_bodies.Length];
			for(int i = 0 ; i < rd_bodies.Length ; i ++) {
				localPos[i] = rd_bodies[i].transform.localPosition;
			}
		}

		hasRagDollMode = enable;
		ragdollMode = enable;
		actor.enabled = !enable;

		if(enable && mode == 1) {
			randomizer.SliceHorizontal();
			ScoreManager.Instance.OnZombieSliced();
			MissionSystem.OnEvent(Mission.eType.SawZombies, 1.0f, true, false);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level1, 1.0f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level2, 1.0f);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Saw_Zombie_Level3, 1.0f);
		}
		if(enable && mode == 2) {
			randomizer.RandomHit();
		}
		if(enable == false) {
			randomizer.ReInit();
		}

		bip0.gameObject.SetActive(enable);

		if(isSpotted) {// if ragdoll mode first, set collide when start spotted mode.
			foreach (Collider cl in rd_colliders) {
				cl.enabled = ragdollMode;
			}
		}
		collider.enabled = !enable;
	}

	public void TurnAnimMode() {
		needActor = true;
		actor.enabled = true;
	}
}
