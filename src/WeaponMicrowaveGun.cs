/*
 * Fires pooled microwave bullets at fireRate intervals while the trigger is held, and shows the
 * remaining ammo on the HUD. Shoot activates a bullet, lets it take the weapon's damage through
 * Init, places it at the muzzle and decrements the magazine.
 */
using UnityEngine;

public class WeaponMicrowaveGun : Weapon
{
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
        
        muzzleFlash.Play();
        return true;
    }
    
    public override void ReleaseTrigger()
    {
        base.ReleaseTrigger();
        
        muzzleFlash.Stop();
    }
    
    protected override void Update()
    {
        if (isShooting && Time.time - lastFireTime >= fireRate && currentAmmoInMagazine > 0)
        {   
                Shoot();
        }
    }
    
    protected void Shoot()
    {
        lastFireTime = Time.time;
        
        BulletMicrowaveGun b = GetBulletFromPool() as BulletMicrowaveGun;
        b.gameObject.SetActive(true);
        b.Init(this);
        b.transform.position = bulletPos.position;
        
        currentAmmoInMagazine--;
        
        // Progress is the remaining fraction of the magazine, so 7 of 10 rounds gives 0.7.
        GameLogic.Instance.hud.SetWeaponProgress((float)currentAmmoInMagazine / currentMagazineSize, isShooting, magazines);
        if(muzzleFlash != null)
        {
             muzzleFlash.Play();
        }
    }
    #endregion //WEAPON
}
