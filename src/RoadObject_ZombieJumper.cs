/*
 * Runs a zombie that stands idle facing the vehicle, jumps onto a free side slot when the vehicle
 * passes close, and then hangs there, pulling the vehicle and swiping at it until it is killed and
 * thrown off as a ragdoll. The int state drives UpdateObject: 0 runs CheckDistance, which calls
 * SetState(1); that starts the AttachJumperToVehicle coroutine, which ends in SetState(2), after
 * which PullTarget runs every frame. OnHit, OnExploded and DoDamage share state, dest, isAttached
 * and abortPull to decide hit reactions and scoring. When the jumper dies, or Deactivate is
 * called, RemoveJumperFromVehicle frees the slot.
 */
using UnityEngine;
using System.Collections;

public class RoadObject_ZombieJumper : RoadObject_ZombieNormal
{
	/// <summary>
	/// Values used here: 0 idle and watching the vehicle, 1 jumping on, 2 hanging and pulling, 10
	/// detached; UpdateObject acts only on 0 and 2.
	/// </summary>
	int		state = 0;   // 0=nothing
	/// <summary>
	/// Slot returned by AttachZombie; non-null means the jumper is hanging on the vehicle, which
	/// OnHit uses to count a scrape-off and launch the ragdoll.
	/// </summary>
	ZombieSlot dest;
	Vector3 runDir = Vector3.zero;
	float 	jumpSpeed = 10.0f;
	float	runSpeed;
	Vector3 startPos = Vector3.zero;
	float 	startTime;
	float 	jumpT;

	
	/// <summary>
	/// Countdown to the next pull attempt in PullTarget; SetState(2) resets it to 1–2 s and each
	/// pull resets it to 2.5–4 s.
	/// </summary>
	float	pullTime = 1.5f;
	
	/// <summary>
	/// Time.time before which idle Attack01 swipes are held back; set to 2 s after a pull starts
	/// and zeroed by a hit.
	/// </summary>
	float   pullAnimEndTime;
	/// <summary>
	/// Set by SetState(2) for the random instant kill; makes OnHit skip the vehicle-hit filters and
	/// apply 10000 damage, then it is cleared.
	/// </summary>
	bool	forceKill;
	AudioSource as2;

	/// <summary>
	/// Set when a jump starts and cleared only in Deactivate, so a jumper whose attach failed never
	/// tries again.
	/// </summary>
	public	bool isAttached;
	/// <summary>
	/// Read by PullTargetAfterDelay after its wait, so a hit during that time cancels the pull
	/// impulse.
	/// </summary>
	bool    abortPull;
    
	
	
	

	public RoadObject_ZombieJumper()
	{
	}
    
	//*F*
	public override void CreateZombieMarker()
	{
		// While hanging no marker is wanted; SetState(2) has already removed it.
		if (state == 2)
			return;

		base.CreateZombieMarker();
	}
    
    
	
	//*F*
	protected override void SetRandomAnimation()
	{
		float r = Random.value;
		float height = 2.5f;

		// Random start offset stops idle jumpers from animating in step; the 0.1 s margin keeps it
		// inside the clip.
		actor ["zombie_idle"].time = Random.Range (0.0f, actor ["zombie_idle"].length - 0.1f);
		actor.Play("zombie_idle");
		// Zero speed makes walkVel zero, so LateUpdate never moves an idle jumper.
		speed = 0.0f;

		if (collider is BoxCollider) {					// fit colider to character
			BoxCollider c = (BoxCollider)collider;
			// Height 2.5 with the center at half height puts the box's bottom at the pivot.
			c.size = new Vector3 (c.size.x, height, c.size.z);
			c.center = new Vector3 (c.center.x, height/2, c.center.z);
		}

		walkVel = walkDir * speed;

		state = 0;

		if (speed > 0.0f && shadow != null)
			shadow.CalcShadow (bip0.position, true);
	}

	//*F*
	public override void OnHit( eCollisionObject oType, Vector3 hitPosition )
	{
		if (ragdollMode || die_animation)
			return;
		
		if (!forceKill)
		{
			if (oType == eCollisionObject.vehicle || oType == eCollisionObject.part_slicer)
			{
				// Vehicle or slicer hits where the jumper is more beside the vehicle than ahead of
				// it are ignored, e.g. dx 4, dz 1, so brushing the flank does nothing.
				if (Mathf.Abs(GameLogic.Instance.vehicle.transform.position.z - transform.position.z) < Mathf.Abs(GameLogic.Instance.vehicle.transform.position.x - transform.position.x))
				{
					return;
				}
			}
            
			if (oType == eCollisionObject.vehicle || oType == eCollisionObject.part_slicer)
			{
				// While jumping on or hanging, the vehicle's body and slicer don't hurt it.
				if (state == 2 || state == 1)
				{
					return;
				}            
			}
		}
        
		if (oType == eCollisionObject.explosion_force && state == 2)  // when pulling and explode then we can remove
		{
			 MissionSystem.OnEvent(Mission.eType.ScrapeOffZombies, 1.0f);
             GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level1, 1.0f);
             GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level2, 1.0f);
             GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level3, 1.0f);
		}

		
        
		// The reaction runs for any hit but a standing object, and for any hit while the jumper
		// has a slot.
		if (oType != eCollisionObject.standingObject || dest != null)
        {
            if (oType != eCollisionObject.zombieNormal && 
                oType != eCollisionObject.zombie && 
                oType != eCollisionObject.vehicle && 
                isAttached)
            {
                abortPull = true;
                pullAnimEndTime = 0.0f;

                // Level scaling: zombieHP 0.5 gives 150 damage while pulling.
                float hp = 1.0f + MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId).zombieHP;

                if (state == 2)			// if pulling
                    DoDamage(100.0f * hp);

                ParticleManager.Instance.MakeParticle(eParticle.ZombieHit, transform.position, Quaternion.identity);

                AudioSource s = SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Hit_Splash_Zombie_01, transform.position, 1);

                if (as2 == null)
                    as2 = SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Jumper_Voice_Hit_01, transform.position, 3, 1);

                if (s != null)
                    s.transform.parent = transform;

                if (as2 != null)
                    as2.transform.parent = transform;

				// Half the time a generic hit, otherwise a side hit picked by which side of the
				// vehicle it hangs on; both return to Hanging.
				if (Random.value < 0.5f) 
				{
					actor.CrossFade("Hit01", 0.1f);
					actor.CrossFadeQueued("Hanging", 0.1f);
				}
				else 
				{
					if (transform.position.x < GameLogic.Instance.vehicle.transform.position.x)
						actor.CrossFade("HitLeft", 0.1f);
					else
						actor.CrossFade("HitRight", 0.1f);
					actor.CrossFadeQueued("Hanging", 0.1f);
				}
            }
        }

		
		
		
		if (forceKill)		// destroy everything if forced killed
			DoDamage(10000);

		

		if (health <= 0.0f)
		{
			// Ends the screaming loop and any pending PullTargetAfterDelay.
			StopAllCoroutines();

			bool asJumper = false;

			// Only a jumper that has a slot counts as scraped off and is detached.
			if (dest != null)
			{
				MissionSystem.OnEvent(Mission.eType.ScrapeOffZombies, 1.0f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level1, 1.0f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level2, 1.0f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level3, 1.0f);
            
				asJumper = true;
				RemoveJumperFromVehicle();
			}
			
			dest = null;

			if (actor != null)	// disable actor if has
				actor.enabled = false;              
			
			
			if (asJumper)
			{
				// Upward impulse scales with vehicle forward speed, e.g. z velocity 20 gives 200,
				// on top of the forward push from RemoveJumperFromVehicle.
				RagdollMode(true, 0);
                bip0.GetComponent<Rigidbody>().AddForce(Vector3.up * 10.0f * GameLogic.Instance.vehicle.vehiclePhysics.velocity.z, ForceMode.Impulse);
			}
		}
		
		// Cleared so later ordinary hits go through the filters again.
		forceKill = false;
        
		base.OnHit(oType, hitPosition);
	}
	
	//*F*
	public override void DoDamage(float damage)
	{
		base.DoDamage(damage);
        if (health <= 0.0f)
		{
			// Any lethal damage counts against the DontKillGrabberZombies mission.
			MissionSystem.OnEvent(Mission.eType.DontKillGrabberZombies, -1);
		}
	}
    
	//*F*
	public override void OnExploded(Vector3 dir, float force, bool asShoot)
	{
		if (state == 2)         // if hanging under the vehicle then we use it as looting
		{
			MissionSystem.OnEvent(Mission.eType.ScrapeOffZombies, 1.0f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level1, 1.0f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level2, 1.0f);
            GameLogic.Instance.AddAchievementProgress(eAchievement.ScrapeOffGrabber_Level3, 1.0f);
		}
        
		base.OnExploded(dir, force, asShoot);

		// Shoot missions count only when isExploded is still false after the base handler ran.
		if(!isExploded)
		{
			MissionSystem.OnEvent(Mission.eType.ShootXZombies, 1.0f);	// count as a zombie kill if it was shoot
			MissionSystem.OnEvent(Mission.eType.ShootXJumpers, 1.0f);	// count as a zombie kill if it was shoot
		}

		// Lethal damage whatever the health, which also applies the DontKillGrabberZombies
		// decrement.
		DoDamage(9999999);
	}
    
	//*F*
	void LateUpdate()
	{
		if (die_animation)
			return;
        
		if (!hasRagDollMode)
		{
			if (speed > 0.0f && isSpotted)
				rb.MovePosition (rb.position + walkVel * Time.deltaTime);
			
			
			if (attackState > 0)
			{
				if (GameLogic.Instance != null && GameLogic.Instance.vehicle != null)
				{
					// Turns toward the vehicle only while more than 20 units ahead of it in z.
					if (transform.position.z - GameLogic.Instance.vehicle.transform.position.z > 20.0f)
					{
						// | walk towards the player
						rb.MoveRotation (Quaternion.Lerp (rb.rotation, 
				                                      Quaternion.LookRotation (GameLogic.Instance.vehicle.transform.position - rb.position), Time.deltaTime * 5.0f));
						
						if (shadow != null)
							shadow.CalcShadow(bip0.position, true);
					}
				}
			}
		}
        
		if (roarState == 0)
		{
			// On the first frame within 50 z units of the vehicle, it roars once and enters attack
			// state; roarState 1 prevents repeats.
			if (Mathf.Abs(transform.position.z - GameLogic.Instance.vehicle.transform.position.z) < 50.0f)
			{
				roarState = 1;
				attackState = 1;
				screamed = true;
                                
				AudioSource s = SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_zombievoices_02, transform.position, 11, 1);
                
				if (s != null)
					s.transform.parent = transform;				
			}
		}		
		
	}

	//*F*
	bool CanJumpToVehicle()
	{
		// Jumping is allowed only while the game is in progress and the vehicle is not in beast
		// mode.
		return GameLogic.Instance != null && 
				GameLogic.Instance.State == GameLogic.eState.inprogress && 
				GameLogic.Instance.vehicle != null &&
				!GameLogic.Instance.vehicle.vehiclePhysics.IsInBeastMode;
	}

	//*F*
	public override void UpdateObject()
	{
		// While hanging, zPos follows the slot so the base logic uses the vehicle's position.
		zPos = (dest == null) ? transform.position.z : dest.transform.position.z;
		base.UpdateObject();
	
		lastDamageTime = Time.time;

		if (state == 0 && runSpeed == 0.0f && GameLogic.Instance != null && GameLogic.Instance.vehicle != null)
		{
			// An idle, non-running jumper turns to face the vehicle each frame.
			transform.LookAt (GameLogic.Instance.vehicle.transform);
			shadow.CalcShadow (transform.position, true);
		}

		switch (state)
		{
			case 0: 
				CheckDistance();
				break;

			case 2:
				PullTarget();
				shadow.CalcShadow (transform.position, true);
				break;
		}
	}

	void CheckDistance()
	{
		if (GameLogic.Instance == null || !CanJumpToVehicle())
			return;

		Vector3 p = transform.position;
		Vector3 vPos = GameLogic.Instance.vehicle.transform.position;
		Vector3 dir = vPos - p;
		float len = dir.magnitude;

		float x = Mathf.Abs (p.x - vPos.x);
		float z = p.z - vPos.z;

		// Flight time estimate at 40 units per second, e.g. 20 units away gives a 0.5 s
		// prediction; runDir is flattened to the horizontal.
		float time = len / 40.0f;
		Vector3 predPos = GameLogic.Instance.vehicle.vehiclePhysics.GetPredictedPosition (time);

		runDir = (predPos - tr.position).normalized;
		runDir.y = 0.0f;

		// Jump window is 3–10 units to the side and 2–20 ahead in z: x 5, z 10 jumps; x 2 is too
		// close.
		if (x < 10.0f && x > 3.0f && z < 20.0f && z > 2.0f && !isAttached)
		{
			bool isLeft = transform.position.x < GameLogic.Instance.vehicle.transform.position.x;
		
			if (GameLogic.Instance.vehicle.vehicleModel.HasZombieSlot (isLeft))
			{
				isAttached = true;
				SetState( 1 );                    // jump to vehicle
			}
		}		
	}
    
    
    
	
	//*F*
	IEnumerator IE_CrazyScreaming()
	{
		AudioSource aS = SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Jumper_Voice_Crazy_01, transform.position, 4, 1);
        
		if (aS != null)
		{
			aS.transform.parent = transform;
			// Repeats after the clip plus a 2–5 s pause; the loop ends if no source is returned or
			// coroutines are stopped.
			yield return new WaitForSeconds(aS.clip.length + Random.Range(2.0f, 5.0f));
            
			StartCoroutine(IE_CrazyScreaming());
		}
	}
	
	

	//*F*
	IEnumerator AttachJumperToVehicle()		// jump to vehicle
	{
		speed = 0.0f;
		actor.CrossFade("Jump", 0.1f);
		yield return new WaitForSeconds(0.2f);
		
		// Attaches 0.2 s into the jump, on the side given by the jumper's x position.
		dest = GameLogic.Instance.vehicle.vehicleModel.AttachZombie(this, transform.position.x < GameLogic.Instance.vehicle.transform.position.x);

		if (dest != null)
		{
			Util.CallWithDelay(0.2f, delegate {
	            
				Debug.Log("felugrott");
				actor.CrossFadeQueued("Hanging", 0.1f);
				SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Jumper_Attack_01, transform.position, 4, 1);
				
				if (Random.value < 1.0f)
					StartCoroutine(IE_CrazyScreaming());
			});
	
			float t = 0.0f;
			
			// t grows by deltaTime and each frame eases the local pose toward zero, reaching it
			// exactly at t = 1, about one second.
			while ( t < 1.0f )
			{
				t += Time.deltaTime * 1.0f;
				t = Mathf.Clamp01(t);
				
				transform.localPosition = Vector3.Lerp (transform.localPosition, Vector3.zero, t);
				transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.identity, t);
				
				shadow.CalcShadow (transform.position, true);
				
				yield return 0;
			}

			// The first successful attach shows the jumper tutorial.
			if (!User.IsCompletedTutorial(MenuTutorial.eID.jumpeZombie))
			{
				User.ActualTutorialId = MenuTutorial.eID.jumpeZombie;
				MenuTutorial.ActualTutorialIdx = 0;
				MenuTutorial.Show(MenuTutorial.eID.jumpeZombie);
			}

			SetState( 2 );
		}
		else
		{
			// No slot: back to idle, but isAttached stays true, so CheckDistance won't try again.
			SetState( 0 );
		}
	}
	
	

	// | Pull the target
	//*F*
	void PullTarget()
	{
		pullTime -= Time.deltaTime;
		
		// A pull needs the countdown to have expired, no hit animation playing, and over 1 s since
		// the vehicle's last pull, which limits all jumpers on one vehicle.
		if (pullTime <= 0.0f && !actor.IsPlaying("Hit01") && !actor.IsPlaying("HitLeft") && !actor.IsPlaying("HitRight") && Time.time - GameLogic.Instance.vehicle.vehiclePhysics.GetLastPullTime() > 1.0f)
		{
			GameLogic.Instance.vehicle.vehiclePhysics.SetPullTime();
			
			actor.CrossFade("Pulling", 0.1f);
			actor.CrossFadeQueued("Hanging", 0.1f);
			
			pullAnimEndTime = Time.time + 2.0f;
			pullTime = Random.Range(2.5f, 4.0f);
			abortPull = false;
			
			// The impulse lands 1.05 s later, in time with the animation, unless a hit sets
			// abortPull first.
			StartCoroutine(PullTargetAfterDelay(1.05f));            // animation time between pulling
		}
		else
		{
			// Repeat below 0.05 opens a short window about every 0.5 s of countdown (e.g. pullTime
			// 2.03), with a 70% chance of a swipe.
			if (Time.time > pullAnimEndTime && Mathf.Repeat(pullTime, 0.5f) < 0.05f && Random.value < 0.7f && !actor.IsPlaying("Attack01") && !actor.IsPlaying("Hit01") && !actor.IsPlaying("HitLeft") && !actor.IsPlaying("HitRight"))
			{
				actor.CrossFade("Attack01", 0.1f);
				actor.CrossFadeQueued("Hanging", 0.1f);
				
				// When he attack the truck, it has an impact into the truck
				Util.CallWithDelay(actor["Attack01"].length - 0.2f, delegate {
                    
					SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Jumper_Attack_01, transform.position, 4, 1);
				});
				
				// The shake is applied at once; only the sound waits until near the end of the
				// swipe.
				GameLogic.Instance.vehicle.vehiclePhysics.JumperShake(0.5f);
			}
		}		
	}
    
	//*F*
	IEnumerator PullTargetAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
        
		if (abortPull)
			yield break;
        
		GameLogic.Instance.vehicle.vehiclePhysics.OnZombiePull( this );
	}
		
	//*F*
	void SetState( int s )
    {
		state = s;

		switch (state)
		{
			case 1:
				StartCoroutine(AttachJumperToVehicle());	// jump to vehicle
				break;

			case 2:
				// With the vehicle's chance, after the tutorial is done, the jumper dies on
				// landing; OnHit as a slicer with forceKill skips the filters.
				if (Random.value <= GameLogic.Instance.vehicle._killJumperZombieChance && User.IsCompletedTutorial(MenuTutorial.eID.jumpeZombie)) 
				{
					forceKill = true;
					OnHit( eCollisionObject.part_slicer, transform.position );
				} 
				else 
				{
					actor.CrossFade("Hanging", 0.1f);
					
					// The first pull comes sooner than later ones.
					pullTime = Random.Range(1.0f, 2.0f);
					
					RemoveZombieMarker();
				}

				break;
		}
    }
    
	//*F*
	void RemoveJumperFromVehicle()
	{
		if (dest != null)
		{
			GameLogic.Instance.vehicle.vehicleModel.DetachZombie(this);
            
			dest = null;
			// State 10 matches no case in UpdateObject, so idle and pull logic stop.
			state = 10;
			
			SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Zombie_01, transform.position, 8, 1);
			
			RagdollMode(true, 0);
			
			// Forward push of 120 times the vehicle's z velocity throws the body along the
			// vehicle's path.
			bip0.GetComponent<Rigidbody>().AddForce(Vector3.forward * 120.0f * GameLogic.Instance.vehicle.vehiclePhysics.velocity.z, ForceMode.Impulse);
		}
	}
    
	//*F*
	public override void Deactivate()
	{
		// Frees the slot before base deactivation and clears isAttached so a reused jumper can
		// jump again.
		RemoveJumperFromVehicle();
		isAttached = false;
		base.Deactivate();
	}
}
