/*
 * Runs a continuous-fire gun that spawns pooled bullets while the trigger is held, builds a
 * cooldown meter shown on the HUD, and spins a barrel whose glow tracks spin speed. Init builds
 * the bullet pool and two pools of hit effects, which the public Make methods draw from. Update
 * fires on a fireRate interval, and Shoot releases the trigger and resets the cooldown once the
 * magazine is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponDumbMachineGun : Weapon
{
    public Transform gat;
    public Renderer glow;
    public Color noGlowColor;
    public Color fullGlowColor;
    public ParticleSystem barrierHitParticle_prefab;
    public ParticleSystem carHitParticle_prefab;

    List<ParticleSystem> barrierHitParticlePool;
    List<ParticleSystem> carHitParticlePool;
    RoadObject target;
    
    float spinSpeed;
    /// <summary>
    /// Upper bound for spinSpeed, and also the divisor that maps spin speed onto the glow color.
    /// </summary>
    float maxSpinSpeed = 50;

    #region WEAPON   
    public override void Init()
    {
        base.Init();

        FillBulletPool();
        FillHitParticlePool();
    }

    public override bool PullTrigger()
    {
        if (!base.PullTrigger())
        {
            return false;
        }

        muzzleFlash.Play();
        
        // The looping fire sound is parented to the gun so it moves with the gun until
        // ReleaseTrigger stops it.
        AudioSource source = SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Weapon_MachineGun_Loop, transform.position, 50, true);
        if (source != null)
        {
		    source.transform.parent = transform;
        }
        
        return true;
    }

    public override void ReleaseTrigger()
    {
        base.ReleaseTrigger();

        muzzleFlash.Stop();

        // Stops the loop and plays a one-shot end sound in its place.
        SoundManager.Instance.Stop3D(SoundManager.eSoundClip3D.fx_Game_Weapon_MachineGun_Loop);
        SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Weapon_MachineGun_End, transform.position, 1);
    }

    protected override void FillBulletPool()
    {
        // Expects exactly one element, the bullet template, which stays in the list alongside its
        // copies.
        if (bulletPool.Count != 1)
        {
            Debug.Log("Bad Bullet pool for " + this.gameObject.name + "!!!");
            return;
        }
        
        // Makes enough copies for every bullet that can be alive at once. With lifeTime 1.0 and
        // fireRate 0.1, that is 1.0 / 0.1 + 1 = 11.
        int count = (int)(bulletPool[0].lifeTime / fireRate) + 1;
        for (int i = 0; i < count; i++)
        {
            Bullet b = Instantiate<Bullet>(bulletPool[0]);
            b.transform.parent = this.bulletPoolTransform;
            b.gameObject.SetActive(false);
            bulletPool.Add(b);
        }
    }
    
    #region PARTICLES
    void FillHitParticlePool()
    {
        // Ten of each effect. When all ten are active, a new request is dropped.
        int count = 10;
        barrierHitParticlePool = new List<ParticleSystem>();
        for (int i = 0; i < count; i++)
        {
            ParticleSystem ps = Instantiate<ParticleSystem>(barrierHitParticle_prefab);
            ps.transform.parent = GameLogic.Instance.transform;
            ps.gameObject.SetActive(false);
            barrierHitParticlePool.Add(ps);
        }
        
        carHitParticlePool = new List<ParticleSystem>();
        for (int i = 0; i < count; i++)
        {
            ParticleSystem ps = Instantiate<ParticleSystem>(carHitParticle_prefab);
            ps.transform.parent = GameLogic.Instance.transform;
            ps.gameObject.SetActive(false);
            carHitParticlePool.Add(ps);
        }
    }
    
    /// <summary>
    /// Reuses the first inactive effect, and DisableParticle turns it off after 1.5 seconds so it
    /// returns to the pool.
    /// </summary>
    public void MakeBarrierHitParticle(Vector3 pos)
    {
        foreach (ParticleSystem ps in barrierHitParticlePool)
        {
            if (!ps.gameObject.activeInHierarchy)
            {
                ps.transform.position = pos;
                ps.gameObject.SetActive(true);
                ps.Play();
                StartCoroutine(DisableParticle(ps, 1.5f));
                break;
            }
        }
    }
    
    public void MakeCarHitParticle(Vector3 pos)
    {
        foreach (ParticleSystem ps in carHitParticlePool)
        {
            if (!ps.gameObject.activeInHierarchy)
            {
                ps.transform.position = pos;
                ps.gameObject.SetActive(true);
                ps.Play();
                StartCoroutine(DisableParticle(ps, 1.5f));
                break;
            }
        }
    }

    IEnumerator DisableParticle(ParticleSystem ps, float delay)
    {
        yield return new WaitForSeconds(delay);
        ps.gameObject.SetActive(false);
    }
    #endregion //PARTICLES
    
    protected override void Update()
    {
        if (isShooting)
        {
            if (Time.time - lastFireTime >= fireRate)
            {
                if (currentAmmoInMagazine > 0)
                {
                    Shoot();
                }
            }

			// Cooldown rises so that firing for a whole magazine's duration, currentMagazineSize *
			// fireRate seconds, adds exactly maxCooldown. With 30 rounds at 0.1 s, that takes 3 s.
			cooldown += Time.deltaTime / (currentMagazineSize * fireRate) * maxCooldown;
            GameLogic.Instance.hud.SetWeaponProgress(1.0f - (cooldown / maxCooldown), isShooting, magazines);
			
            // Spin builds at 4 per second while firing and drops at 10 per second otherwise,
            // clamped to the range 0 to maxSpinSpeed.
            spinSpeed += 4.0f * Time.deltaTime;
        }
        else
        {
            spinSpeed -= 10.0f * Time.deltaTime;
        }
        spinSpeed = Mathf.Clamp(spinSpeed, 0.0f, maxSpinSpeed);
        // Rotation is applied per frame at spinSpeed * 5 degrees, so the visible spin rate depends
        // on frame rate.
        gat.transform.Rotate(0, 0, spinSpeed * 5);
        
        glow.material.SetColor("_EffectColor", Color.Lerp(noGlowColor, fullGlowColor, spinSpeed / maxSpinSpeed));
        
        if (GameLogic.Instance != null && GameLogic.Instance.State == GameLogic.eState.inprogress)
        {
            // Aims the gun straight along world forward while the game is in progress.
            transform.LookAt(transform.position + Vector3.forward * 1000);
        }
        
        // When not firing, cooldown drains at one unit per second until it reaches zero, and the
        // HUD bar refills to match.
        if (GameLogic.Instance != null && GameLogic.Instance.hud != null && !isShooting && cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            if (cooldown <= 0)
            {
                cooldown = 0;
            }
            GameLogic.Instance.hud.SetWeaponProgress(1.0f - (cooldown / maxCooldown), isShooting, magazines);
        }
    }

    protected void Shoot()
    {
        lastFireTime = Time.time;
        
        // The pooled bullet is activated before Init receives the muzzle position, rotation and
        // this weapon.
        BulletDumbMachineGunOptimized b = GetBulletFromPool() as BulletDumbMachineGunOptimized;
        b.gameObject.SetActive(true);
        b.Init(bulletPos.position, bulletPos.transform.rotation, this);
        
        currentAmmoInMagazine--;
        // Emptying the magazine ends firing and resets the cooldown.
        if (currentAmmoInMagazine <= 0)
        {
            ReleaseTrigger();
			ResetCooldown();
        }
    }
    #endregion //WEAPON
}
