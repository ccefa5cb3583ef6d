/*
 * A road obstacle that, once spotted, runs toward the player along negative z and explodes when
 * the vehicle or a bullet hits it. The explosion pushes the vehicle and nearby road objects.
 * Bullet hits enter through OnHitByBullet, which applies damage and, when that leaves isHit set,
 * reports missions, beast-mode progress and achievements before calling OnHit. Vehicle contact
 * calls OnHit directly. OnExploded sets isHit and passes explosion_force to OnHit, a type that
 * neither the vehicle branch nor the bullet branch acts on. FixedUpdate moves the striker and its
 * leg shadows while it is spotted, and plays a single shout once the vehicle comes within 60
 * units.
 */
using UnityEngine;

public class RoadObject_ZombieStriker : RoadObject {
	
	public Animation actor;
	public SkinnedMeshRenderer smr;
	public AudioSource audio;
	
	/// <summary>
	/// Both values are handed to the vehicle's OnExplosion and to ExplodeObjectsInRadius on every
	/// vehicle or bullet kill.
	/// </summary>
	float	
		explosionForce = 30f,
		explosionRadius = 80f;

	float speed  = 40f;

	/// <summary>
	/// Activate resets this flag, so a reused striker can shout again.
	/// </summary>
	private bool shouted = false;

	public LmUpdater lmUpdater;

	private Rigidbody rb;

	public SoftShadow_Striker shadow;
		
	public override void Activate ()
	{
		base.Activate ();
		
		// A striker without an Animation gets a random yaw. An animated one starts at identity,
		// because FixedUpdate keeps its rotation at identity while it runs.
		tr.rotation = (actor == null)?Quaternion.Euler(0,Random.Range(0f,360f),0):Quaternion.identity;
		// The rigidbody is fetched here and used by FixedUpdate, so Activate must run before the
		// striker is spotted.
		rb = GetComponent<Rigidbody> ();
		shouted = false;

	    lmUpdater.SetLM(true);

	}

	public override void OnSpotted ()
	{
		base.OnSpotted ();
		if(actor != null) actor.enabled = true;

		if( User.IsSoundEnabled )
		{
			audio.Play();		
		}
	}
	
	#region IDamageable implementation
	public override void OnHitByBullet (float damage)
	{
		// A dead striker ignores further bullets, so a kill is not counted twice.
		if(health <= 0f) return;
		
		DoDamage(damage);
		// isHit is read after DoDamage, so the kill reporting below runs only when the damage has
		// set it.
		if(isHit)
		{
			// Left or right is judged by world x: a negative x counts as the left side.
			if( transform.position.x < 0 ) 
			{
				MissionSystem.OnEvent(Mission.eType.KillXzombiesLeftSide,1f);
				MissionSystem.OnEvent(Mission.eType.DontKillZombiesLeftSide,-1f);
			}
			else 
			{
				MissionSystem.OnEvent(Mission.eType.KillXzombiesRightSide,1f);
				MissionSystem.OnEvent(Mission.eType.DontKillZombiesRightSide,-1f);
			}
			OnHit(eCollisionObject.bullet,transform.position);
			
			// beast mode
			Weapon weapon =  GameLogic.Instance.vehicle.GetEquipedWeapon();
			VehiclePhysics vPhysics = GameLogic.Instance.vehicle.vehiclePhysics;
			// Progress is scaled by the weapon bonus. For example, a BeastModePlus of 20 gives the
			// base value times 1.2.
			if(!vPhysics.IsInBeastMode)
				vPhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_SHOT_ZOMBI_STRIKER * (1f+ weapon.BeastModePlus/100f),this.transform.position);
			
			MissionSystem.OnEvent(Mission.eType.ShootXZombies,1);
			MissionSystem.OnEvent(Mission.eType.ShootXStriker,1);
			
			GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level2);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level3);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level2);
			GameLogic.Instance.AddAchievementProgress(eAchievement.Shoot_Zombie_Level3);
			GameLogic.Instance.AddAchievementProgress(eAchievement.KillStriker_Level1);
			GameLogic.Instance.AddAchievementProgress(eAchievement.KillStriker_Level2);
			GameLogic.Instance.AddAchievementProgress(eAchievement.KillStriker_Level3);
		}
	}
	#endregion
	public override void OnHit (eCollisionObject oType,Vector3 hitPosition)
	{
		// The marker is read first, before base.OnHit and Deactivate run.
		bool hasMark = useZombieMarker > 0;
		
		if(oType == eCollisionObject.vehicle) 
		{
			if(transform.position.x < 0)
			{
				MissionSystem.OnEvent(Mission.eType.KillXzombiesLeftSide,1f);
				MissionSystem.OnEvent(Mission.eType.DontKillZombiesLeftSide,-1f);
			}
			else 
			{
				MissionSystem.OnEvent(Mission.eType.KillXzombiesRightSide,1f);
				MissionSystem.OnEvent(Mission.eType.DontKillZombiesRightSide,-1f);
			}
			
			Vector3 pos = tr.position;
			
			GameLogic.Instance.vehicle.OnCollideRoadObject(type);
						
			GameLogic.Instance.vehicle.vehiclePhysics.OnExplosion(pos,explosionRadius,explosionForce);
			VehiclePhysics vp = GameLogic.Instance.vehicle.vehiclePhysics;
			// If the vehicle is airborne when it hits the striker, a jump kill is counted;
			// ScoreManager scores it in OnJumpOver.
			if(vp != null && !vp.IsGrounded)
			{
				ScoreManager.Instance.OnZombieJumped();
			}
		}
		
		if(oType == eCollisionObject.bullet) 
		{
			GameLogic.Instance.vehicle.vehiclePhysics.OnExplosion(tr.position,explosionRadius,explosionForce);
			ScoreManager.Instance.OnZombieShot();
			// About 10% of bullet kills also award a headshot bonus.
			if(Random.value < 0.1f)
			{
				ScoreManager.Instance.OnZombieHeadshot();
			}
		}
		
		// This shared tail runs for both kinds of kill: effects, area explosion, deactivation and
		// kill counters.
		if(oType == eCollisionObject.vehicle || oType == eCollisionObject.bullet)
		{
			base.OnHit(oType,hitPosition);
			
			ParticleManager.Instance.MakeParticle(eParticle.StrikerExplosion,tr.position,Quaternion.identity);
			SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Explosion_Striker_01,transform.position,4);
			CameraLogic.Instance.OnExplosion(tr.position);
			CameraBlood.instance.PlayLotsOfBloodShot();
		
			// The last argument is true for bullet kills, so objects caught in the blast can be
			// counted as shot.
			RoadObjectGenerator.Instance.ExplodeObjectsInRadius(tr.position,explosionRadius,explosionForce,true,oType==eCollisionObject.bullet);
			if(actor != null) actor.enabled = false;	
			
			Deactivate();
			
			MissionSystem.OnEvent(Mission.eType.AvoidAllStrikers,-1);
			GameLogic.Instance.AddKill(1);
			if(hasMark) MissionSystem.OnEvent(Mission.eType.KillSomeMarkedZombies,1f);
			ScoreManager.Instance.OnZombieKilled();
		}
	}
	
	/// <summary>
	/// Called by the animation collider. Standing and default objects blend hit2 and zombies blend
	/// hit1; other types, including the vehicle, play nothing.
	/// </summary>
	public void OnHitAnimation(eCollisionObject oType)
	{
		if(actor != null ) 
		{
			switch(oType)
			{
				case eCollisionObject.standingObject:
				case eCollisionObject.defaultObject:
						actor.Blend("hit2",10);
				break;
				
				case eCollisionObject.zombie:
						actor.Blend("hit1",10);
				break;
			}
		}
	}
	
	public override void OnExploded (Vector3 dir, float force, bool asShoot)
	{
		// Guards against a chain explosion processing the same striker twice.
		if(isHit) return;

		isHit = true;

		OnHit(eCollisionObject.explosion_force,transform.position);
		
		if(asShoot) 
		{
			MissionSystem.OnEvent(Mission.eType.ShootXZombies,1f);
			MissionSystem.OnEvent(Mission.eType.ShootXStriker,1f);
		}
	}

	void FixedUpdate()
	{
		if(isSpotted)
		{
			if(actor != null)
			{
                // Velocity is set again on each physics step and rotation is held at identity, so
                // collisions cannot slow or turn the striker. For example, a speed of 40 means 40
                // units per second toward the player.
                rb.velocity = Vector3.back * this.speed;
                rb.rotation = Quaternion.identity;
	            actor.enabled = true;

				
				shadow.CalcShadow();
			}
		}
	
		// Only an active striker within 60 units shouts, and only once per activation.
		if( isActive && !shouted && Vector3.Distance(GameLogic.Instance.vehicle.transform.position,transform.position) < 60f )
		{
			shouted = true;
			if( User.IsSoundEnabled && Random.value < 0.7f )
			{
				// The shout is parented to the striker, so the sound moves with it.
				AudioSource actor = SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_zombiestrikershouts_01,transform.position,4);
				actor.transform.parent = this.transform;

			}
		}
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
		// Stops the sound that OnSpotted started.
		audio.Stop();
	}
}
