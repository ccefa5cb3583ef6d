/*
 * Player-aimed turret: each frame it turns from mouse or right-half touch drag, and while the
 * trigger is held it fires a raycast from camParent at most once per fireRate. Hits are routed by
 * RoadObject type to plain damage, critical damage or effects only, and the chance to hit falls
 * off with distance. Every shot spends one round; the last one calls ResetCooldown, and Update
 * then counts the cooldown down and refills the magazine. Init needs saveData set first, and it
 * takes over the main camera by parenting it to camParent and deactivating CameraLogic's object.
 */
using Lean.Touch;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponTurretArena : Weapon
{
    public ParticleSystem barrierHitParticle_prefab;
    public ParticleSystem carHitParticle_prefab;
    public Light spotlight;
    [HideInInspector]
    public float spotlightFireIntensity;

    /// <summary>
    /// Ten instances each, filled in Init; when all of them are active, a new hit effect is
    /// skipped.
    /// </summary>
    private List<ParticleSystem> barrierHitParticlePool;
    private List<ParticleSystem> carHitParticlePool;
    
    private bool isAnimatingFlashLight;

    public ParticleSystem cartridgeCase;
    public Transform camParent;

    public LayerMask targetLayer;

    public float minAngleX = -20f;
    public float maxAngleX = 20f;

    public float minAngleY = -60f;
    public float maxAngleY = 60f;

    private RoadObject target = null;

    /// <summary>
    /// Degrees of pitch or yaw per unit of input delta.
    /// </summary>
    private float rotateSpeed = 0.125f;
    private float pitch = 0f;
    private float yaw = 0f;

    public GameObject model;
    public Animation weaponActor;

    public float maxModelRotationHorizontal = 10f;
    public float maxModelRotationVertical = 10f;
    public float modelRotationRate = 0.1f;

    private float modelRotHorizontal = 0f;
    private float modelRotVertical = 0f;

    /// <summary>
    /// Hit chance is 100 percent up to 30 units and drops linearly to zero at 120 units, which is
    /// 30 plus 90.
    /// </summary>
    private float fullAccuracyRange = 30f;
    private float maxRange = 90f;

    public override void Init()
    {
        base.Init();
        FillBulletPool();    
        FillHitParticlePool();

        Camera.main.transform.parent = camParent;
        CameraLogic.Instance.gameObject.SetActive(false);
        if (GameLogic.Instance != null && GameLogic.Instance.hud != null)
        {
            // The HUD starts at magazineSize, the full magazine that RefreshParameters loads.
            GameLogic.Instance.hud.SetTurretAmmo(this.magazineSize);
        }
    }

    public override bool PullTrigger()
    {
        if (!base.PullTrigger())
            return false;
        // In turret mode the base does not refill ammo, so during a reload, with ammo at 0, the
        // pull is accepted but the muzzle flash does not start.
        if(currentAmmoInMagazine > 0)
            muzzleFlash.Play();
        return true;
    }

    public override void ReleaseTrigger()
    {
        base.ReleaseTrigger();
        muzzleFlash.Stop();
    }

    protected override void FillBulletPool()
    {
        if (bulletPool.Count != 1)
        {
            Debug.Log("Bad Bullet pool for " + this.gameObject.name + "!!!");
            return;
        }

        // One bullet more than the base pool: lifeTime 2 and fireRate 0.15 give 13 plus 1, so 14
        // clones. Unlike the base, a wrong template count stops filling.
        int cp = (int)(bulletPool[0].lifeTime / fireRate)+1;

        for (int i = 0; i < cp; i++)
        {
            Bullet newBullet = Instantiate(bulletPool[0]);
            newBullet.transform.parent = bulletPoolTransform;
            newBullet.gameObject.SetActive(false);
            bulletPool.Add(newBullet);
        }
    }

    private void FillHitParticlePool()
    {
        int capacity = 10;
        barrierHitParticlePool = new List<ParticleSystem>();
        for (int i = 0; i < capacity; i++)
        {
            ParticleSystem newParticle = Instantiate(barrierHitParticle_prefab);
            // Parented under GameLogic, so the particles do not move with the turret's rotation.
            newParticle.transform.parent = GameLogic.Instance.transform;
            newParticle.gameObject.SetActive(false);
            barrierHitParticlePool.Add(newParticle);
        }

        carHitParticlePool = new List<ParticleSystem>();
        for (int i = 0; i < capacity; i++)
        {
            ParticleSystem newParticle = Instantiate(carHitParticle_prefab);
            newParticle.transform.parent = GameLogic.Instance.transform;
            newParticle.gameObject.SetActive(false);
            carHitParticlePool.Add(newParticle);
        }
    }

    public void MakeBarrierHitParticle(Vector3 pos)
    {
        foreach (var p in barrierHitParticlePool)
        {
            if (!p.gameObject.activeInHierarchy)
            {
                p.transform.position = pos;
                p.gameObject.SetActive(true);
                p.Play();
                // Deactivation after 1.5 seconds returns the particle to the pool; the break means
                // only the first free instance is used.
                StartCoroutine(DisableParticle(p, 1.5f));
                break;
            }
        }
    }

    public void MakeCarHitParticle(Vector3 pos)
    {
        foreach (var p in carHitParticlePool)
        {
            if (!p.gameObject.activeInHierarchy)
            {
                p.transform.position = pos;
                p.gameObject.SetActive(true);
                p.Play();
                StartCoroutine(DisableParticle(p, 1.5f));
                break;
            }
        }
    }

    /// <summary>
    /// Hides the particle after the delay so it can be reused.
    /// </summary>
    IEnumerator DisableParticle(ParticleSystem ps, float delay)
    {
        yield return new WaitForSeconds(delay);
        ps.gameObject.SetActive(false);
    }

    //-------------------------------------------------------------------------
    protected override void Update()
	{
        UpdateRotation();
        // While the magazine is empty, shooting is suspended: cooldown drops by frame time, and at
        // zero the magazine refills and the HUD reload animation stops. The HUD ammo count is
        // updated every frame of the reload.
        if (GameLogic.Instance != null && GameLogic.Instance.hud != null && currentAmmoInMagazine <= 0)
        {
            cooldown -= Time.deltaTime;
            if (cooldown <= 0f )
            {
                currentAmmoInMagazine = currentMagazineSize;
                cooldown = 0f;
                if (GameLogic.Instance.hud != null)
                {
                    GameLogic.Instance.hud.StopReloadingAnim();
                }
            }
            GameLogic.Instance.hud.SetTurretAmmo(currentAmmoInMagazine);
            return;
        }
		// Fires at most once per fireRate seconds, so a fireRate shorter than a frame still gives
		// only one shot per frame.
		if ( Time.time - lastFireTime >= fireRate  && isShooting)
		{
            Ray ray = new Ray(camParent.transform.position, camParent.transform.forward);

            RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 1000f, targetLayer.value))
			{
				// Hits on layer 10 spawn a ground impact effect and fire with no target.
				if(hit.collider.gameObject.layer == 10)
				{
                    ParticleManager.Instance.MakeParticle(eParticle.Turret_BulletGroundHit, hit.point, Quaternion.identity);
                    Shoot(null, hit.point);
				}else
				{
					RoadObject road_object = hit.collider.gameObject.GetComponent<RoadObject>();

					if(road_object != null)
					{
                        bool isCriticalHit = false;
                        // The critical flag is computed for every RoadObject but only passed on
                        // for some types below.
                        if (road_object.IsCriticalHit(ray))
                        {
                            isCriticalHit = true;
                        }

                        // zombie_normal and types numbered 202 to 299 receive the critical flag;
                        // other types numbered 1 to 99 take plain hits; all remaining types fire
                        // with no target and take no damage.
                        if (road_object.type == RoadObject.eRoadObjectType.zombie_normal)
							Shoot(road_object, hit.point, isCriticalHit);
						else if((int)road_object.type > 0 && (int)road_object.type < 100)
							Shoot(road_object, hit.point);
                        else if ((int)road_object.type > 201 && (int)road_object.type < 300)
                            Shoot(road_object, hit.point, isCriticalHit);
                        else
							Shoot(null, hit.point);

						// Impact particles depend only on the type, so they appear even when the
						// accuracy roll in Shoot misses.
						if (road_object.type == RoadObject.eRoadObjectType.roadblock_brick)
						    MakeBarrierHitParticle(hit.point);
                        else if (road_object.type == RoadObject.eRoadObjectType.roadblock_bigcar 
                            || road_object.type == RoadObject.eRoadObjectType.explodable_car
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_bus_half_back
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_bus_half_front
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_truck_half_front
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_truck_half_back
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_schoolbus_half_back
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_schoolbus_half_front
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_car
                            || road_object.type == RoadObject.eRoadObjectType.roadblock_explodingcar
                            )
                            MakeCarHitParticle(hit.point);
                    }
					else
					{
                        Shoot(null, hit.point);
					}
				}
			}
            else
            {
                 // A raycast that hits nothing still fires, spending a round and playing the shot
                 // effects.
                 Shoot(null, hit.point);
            }
		}
	}

    private void UpdateRotation()
    {
        // Aiming is frozen while a GUI popup is open.
        if (GUI_2D.Instance.HasPopup() )
            return;

        var mouse_delta_x = Input.GetAxis("Mouse X");
        var mouse_delta_y = -Input.GetAxis("Mouse Y");

        int activeIndex = 0;
        // On touch devices only the first finger on the right half of the screen aims, using its
        // scaled drag delta; fingers on the left half are ignored, and with no right-half finger
        // both deltas are zero.
        if (Input.touchCount > 0)
        {
            int i;
            for (i = 0; i < LeanTouch.Fingers.Count; i++)
            {
                if (LeanTouch.Fingers[i].ScreenPosition.x > Screen.width / 2)
                {
                    activeIndex = i;
                    break;
                }
            }
            if (i >= LeanTouch.Fingers.Count)
            {
                mouse_delta_x = 0f;
                mouse_delta_y = 0f;
            }
            else
            {
                Vector2 pos = LeanTouch.Fingers[activeIndex].ScaledDeltaScreenPosition;
                mouse_delta_x = pos.x;
                mouse_delta_y = -pos.y;
            }

        }

        // pitch and yaw accumulate and are clamped to their ranges: yaw 59 plus a delta of 20
        // times 0.125 gives 61.5, clamped to 60.
        pitch = Mathf.Clamp(pitch + mouse_delta_y * rotateSpeed, minAngleX, maxAngleX);
        yaw = Mathf.Clamp(yaw + mouse_delta_x * rotateSpeed, minAngleY, maxAngleY);

        // The model is detached while the turret rotates so it does not jump with it; it is
        // reattached below and eased toward the new angles.
        var tmp = model.transform.parent;
        model.transform.parent = null;
        transform.eulerAngles = new Vector3(pitch, yaw, 0f);

        Vector3 cam_euler = transform.eulerAngles;
        // Unity reports euler angles from 0 to 360, so a negative limit appears as 360 plus the
        // limit; with minAngleX -20, a reading of 330 lies below 340 and above 180 and is clamped
        // to -20.
        if (cam_euler.x < (360f + minAngleX) && cam_euler.x > 180f)
        {
            cam_euler.x = minAngleX;
        }
        if (cam_euler.x > maxAngleX && cam_euler.x < 180)
        {
            cam_euler.x = maxAngleX;
        }

        if (cam_euler.y < (360f + minAngleY) && cam_euler.y > 180f)
        {
            cam_euler.y = minAngleY;
        }
        if (cam_euler.y > maxAngleY && cam_euler.y < 180)
        {
            cam_euler.y = maxAngleY;
        }

        cam_euler.z = 0f;
        transform.eulerAngles = cam_euler;

        //--------------------------------
        model.transform.parent = tmp;

        Vector3 targ;
        // LerpAngle takes the short way across the 0/360 wrap; with modelRotationRate 0.1 at 60
        // frames per second, the model covers about 0.17 percent of the remaining angle each
        // frame, trailing the turret.
        targ.x = Mathf.LerpAngle(model.transform.eulerAngles.x, cam_euler.x, Time.deltaTime * modelRotationRate);
        targ.y = Mathf.LerpAngle(model.transform.eulerAngles.y, cam_euler.y, Time.deltaTime * modelRotationRate);
        targ.z = Mathf.LerpAngle(model.transform.eulerAngles.z, cam_euler.z, Time.deltaTime * modelRotationRate);

        model.transform.eulerAngles = targ;
    }

    /// <summary>
    /// Plays the sound, muzzle, cartridge and spotlight effects, records the fire time, rolls for a
    /// hit against targ, then spends one round and updates the HUD.
    /// </summary>
    protected void Shoot(RoadObject targ, Vector3 hitPos, bool isCriticalHit = false)
    {
        SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Weapon_TurretShot_01, transform.position);

        muzzleFlash.Play();
        if (weaponActor != null)
        {
            weaponActor.Stop();
            weaponActor.Play("turret_shoot");
        }

        cartridgeCase.Emit(1);

        // The flag prevents overlapping shots from starting more flash coroutines.
        if (!isAnimatingFlashLight)
            StartCoroutine(FlashLight());

        lastFireTime = Time.time;

        if (targ != null)
        {
            var dist = Vector3.Distance(this.transform.position, targ.transform.position);
            // Distance 75 gives x = 50, so a roll from 0 to 99 hits half the time; within 30 units
            // every roll hits.
            var x = Mathf.Lerp(0f, 100f, Mathf.Clamp01((dist - fullAccuracyRange) / maxRange));
            x = 100f - x;
            var rand = Random.Range(0, 100);
            if (rand < x)
            {
                if (isCriticalHit)
                    targ.OnCriticalHit(damage + Random.Range(-0.2f, 0.2f) * damage + (isCriticalHit ? damage * 0.75f : 0f));
                else
                {
                    // Plain hits deal damage plus or minus 20 percent, e.g. 8 to 12 for damage 10.
                    targ.OnHitByBullet(damage + Random.Range(-0.2f, 0.2f) * damage);
                    if (targ is RoadObject_ZombieNormal)
                    {
                        ParticleManager.Instance.MakeParticle(eParticle.Zombie_Shot_Turret, hitPos, Quaternion.identity);
                    }
                }
            }
        }
        CameraLogic.Instance.OnTurretRifleFire(1f);

        currentAmmoInMagazine -= 1;
        // The last round starts the reload, which also zeroes ammo and starts the HUD reload
        // animation.
        if (currentAmmoInMagazine <= 0)
        {
            ResetCooldown();
        }
        if (GameLogic.Instance != null && GameLogic.Instance.hud != null)
        {
            GameLogic.Instance.hud.SetTurretAmmo(currentAmmoInMagazine);
        }
    }

    /// <summary>
    /// Ramps the spotlight from its current intensity to spotlightFireIntensity and back at speed
    /// 20, about 0.05 seconds each way, then restores the starting intensity exactly.
    /// </summary>
    IEnumerator FlashLight()
    {
        if (spotlight == null)
            yield break;

        isAnimatingFlashLight = true;
        float oInt = spotlight.intensity;
        float tInt = spotlightFireIntensity;
        float speed = 20f;
        float t = 0f;

        // t can pass 1, so the second loop starts from slightly above the peak and runs until t
        // drops below 0.
        while (t <= 1f)
        {
            spotlight.intensity = Mathf.Lerp(oInt, tInt, t);
            t += Time.deltaTime * speed;
            yield return 0;
        }

        while (t >= 0f)
        {
            spotlight.intensity = Mathf.Lerp(oInt, tInt, t);
            t -= Time.deltaTime * speed;
            yield return 0;
        }

        spotlight.intensity = oInt;
        isAnimatingFlashLight = false;
    }

    /// <summary>
    /// Besides starting the cooldown, this sets ammo to 0, so Update's reload branch runs even when
    /// rounds are left.
    /// </summary>
    public override void ResetCooldown()
    {
        base.ResetCooldown();
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Turret_Rifle_Reload);
        currentAmmoInMagazine = 0;
        if (GameLogic.Instance.hud != null)
        {
            GameLogic.Instance.hud.StartReloadingAnim();
        }
    }
}
