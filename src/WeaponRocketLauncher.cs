/*
 * Fires one rocket per trigger pull from a pool sized for all magazines, then starts a full
 * cooldown. Shoot hands each rocket the muzzle pose, the trail effect and this weapon. It then
 * clears isShooting, so Update does not fire again until the trigger is pulled once more.
 */
using UnityEngine;

public class WeaponRocketLauncher : Weapon
{
    public ParticleSystem trail_prefab;

    RoadObject target;
    
    #region WEAPON   
    public override void Init()
    {
        base.Init();

        FillBulletPool();
    }
    
    public override bool PullTrigger()
    {
        if (!base.PullTrigger())
        {
            return false;
        }
        
        return true;
    }
    
    public override void ReleaseTrigger()
    {
        base.ReleaseTrigger();
    }
    
    protected override void FillBulletPool()
    {
        if (bulletPool.Count != 1)
        {
            Debug.Log("Bad Bullet pool for " + this.gameObject.name + "!!!");
            return;
        }
        
        // Makes one rocket per round across every magazine, so 3 magazines of 4 give 12 copies
        // plus the template.
        int count = magazines * currentMagazineSize;
        for (int i = 0; i < count; i++)
        {
            Bullet b = Instantiate<Bullet>(bulletPool[0]);
            b.transform.parent = this.bulletPoolTransform;
            b.gameObject.SetActive(false);
            bulletPool.Add(b);
        }
    }
    
    protected override void Update()
    {
        if (isShooting)
        {
            if (Time.time - lastFireTime >= fireRate)
            {
                // With an empty magazine, a held trigger is released and the cooldown reset
                // instead of firing.
                if (currentAmmoInMagazine <= 0)
                {
                    ReleaseTrigger();
                    ResetCooldown();
                }
                else
                {
                    Shoot();
                }
            }

			// Uses the same charging rule as the machine gun: a full magazine's firing time adds
			// maxCooldown.
			cooldown += Time.deltaTime / (currentMagazineSize * fireRate) * maxCooldown;
            GameLogic.Instance.hud.SetWeaponProgress(1.0f - (cooldown / maxCooldown), isShooting, magazines);
        }
        
        if (GameLogic.Instance != null && GameLogic.Instance.State == GameLogic.eState.inprogress)
        {
            transform.LookAt(transform.position + Vector3.forward * 1000);
        }
        
        // This branch runs whenever the trigger is not held, draining cooldown at one unit per
        // second and clamping it at zero.
        if (GameLogic.Instance != null && GameLogic.Instance.hud != null && !isShooting)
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
        SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Weapon_RocketLauncher, transform.position, 1);
        muzzleFlash.Play();
        
        lastFireTime = Time.time;
        
        BulletRocketLauncher b = GetBulletFromPool() as BulletRocketLauncher;
        b.gameObject.SetActive(true);
        b.Init(bulletPos.position, bulletPos.rotation, trail_prefab, this);
        
        currentAmmoInMagazine--;
        // Ending the shot here and setting cooldown to its maximum means the HUD starts from an
        // empty bar after every rocket.
        isShooting = false;
        cooldown = maxCooldown;
    }
    #endregion //WEAPON
}
