/*
 * Base for vehicle-mounted weapons: reads upgrade levels from saveData, looks up the matching
 * WeaponDatas tables, and tracks firing state, spare magazines, ammo and cooldown for subclasses
 * to drive from Update. saveData must be set before Init, which calls RefreshParameters and then,
 * except for rocket launchers, lifts bulletPos to 1.25 above the vehicle. PullTrigger and
 * ReleaseTrigger bracket a burst; outside turret mode a pull spends one spare magazine and refills
 * the current one. Bullets come from a pool of inactive clones of a single template.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Weapon : MonoBehaviour
{
    public eWeapon type;

    public List<Bullet> bulletPool;
    public Transform bulletPoolTransform;

    public Transform rotationPivot;
    public GameObject stand;
    
    protected bool isShooting = false;
    protected float lastFireTime = 0f;
    protected int currentAmmoInMagazine = 0;
    protected int currentMagazineSize = 0;
    protected float cooldown = 0f;
    protected float maxCooldown = 0f;
    protected float damage = 0f;
    protected float beastModePlus = 0f;

    public float Cooldown { get { return cooldown; } }
    public float BeastModePlus { get { return beastModePlus; } }

    public ParticleSystem muzzleFlash;

    public int magazineSize = 50;
    public float fireRate = 0.1f;

    public Transform bulletPos;

    [System.NonSerialized]
    public WeaponSaveData saveData;
    /// <summary>
    /// Spare magazines; PullTrigger refuses a pull when this is below one, unless in turret mode or
    /// with the debug infinite-ammo flag.
    /// </summary>
    [System.NonSerialized]
    public int magazines;
    [System.NonSerialized]
    public WeaponDatas Datas;

    /// <summary>
    /// Base damage plus a random bonus of up to Datas.randomDamage percent of it, quadrupled in
    /// beast mode; e.g. damage 10 and randomDamage 20 give 10 to 12, or 40 to 48 in beast mode.
    /// </summary>
    public float Damage
    {
        get
        {
            float mult = 1;
            if (GameLogic.Instance.vehicle.vehiclePhysics.IsInBeastMode)
            {
                mult = 4f;
            }
            return (damage + Random.Range(0f, Datas.randomDamage * damage / 100f)) * mult;
        }
    }

    //------------------------------------------------------
    public virtual void Init()
    {
        RefreshParameters();
        if (bulletPos != null && type != eWeapon.RocketLauncher)
        {
            Vector3 pos = bulletPos.transform.position;
            pos.y = GameLogic.Instance.vehicle.transform.position.y + 1.25f;
            bulletPos.transform.position = pos;
        }
    }

    /// <summary>
    /// Пересчитывает характеристики с учётом всех апгрейдов.
    /// </summary>
    public void RefreshParameters()
    {
        // Saved levels are used as list indexes, so each must be below the list's count;
        // WeaponSaveData clamps high levels when built from levels or a Hashtable.
        Datas = WeaponDatas.GetDatas(saveData.partType);
        lastFireTime = 0f;
        isShooting = false;
        currentMagazineSize = magazineSize;
        currentAmmoInMagazine = currentMagazineSize;
        cooldown = 0f;
        maxCooldown = Datas.cooldownUpgradeValues[saveData.cooldownLevel];
        damage = Datas.damageUpgradeValues[saveData.damageLevel];
        beastModePlus = Datas.beastModePlus;
    }

    /// <summary>
    /// Вызывается при нажатии на спусковой крючок.
    /// </summary>
    //------------------------------------------------------
    public virtual bool PullTrigger()
    {
        // Fails while already shooting, or when no spare magazine is left, unless in turret mode
        // or the debug infinite-ammo flag is on.
        if (isShooting
            || (!GameLogic.Instance.gameMode.IsTurretMode
                && magazines < 1 && !DEBUG_Game.InfiniteAmmo))
            return false;
        isShooting = true;
        if (!DEBUG_Game.InfiniteAmmo && !GameLogic.Instance.gameMode.IsTurretMode)
        {
            magazines--;
        }
        if (!GameLogic.Instance.gameMode.IsTurretMode)
        {
            // Outside turret mode each pull starts a full magazine, so rounds left from the
            // previous burst are dropped.
            currentAmmoInMagazine = currentMagazineSize;
        }
        return true;
    }

    /// <summary>
    /// Вызывается при отпускании спускового крючка.
    /// </summary>
    //------------------------------------------------------
    public virtual void ReleaseTrigger()
    {
        isShooting = false;
        ScoreManager.Instance.OnShootOver();
    }

    /// <summary>
    /// Включает сброс перезарядки.
    /// </summary>
    //------------------------------------------------------
    public virtual void ResetCooldown()
    {
        // Cooldown counts down from maxCooldown; WeaponTurretArena's Update lowers it by frame
        // time until it reaches zero.
        cooldown = maxCooldown;
    }

    /// <summary>
    /// Задаёт оружию время последнего выстрела.
    /// </summary>
    /// <param name="time"></param>
    //------------------------------------------------------
    public void SetFireTime(float time)
    {
        lastFireTime = time;
    }

    /// <summary>
    /// Добавляет магазины к данному оружию.
    /// </summary>
    /// <param name="count"></param>
    //------------------------------------------------------
    public void AddMagazine(int count)
    {
        magazines += count;
    }

    //-------------------------------------------------------------------------
    protected virtual void FillBulletPool()
    {
        // Only the first entry is cloned; the list is expected to hold just the template.
        if (bulletPool.Count != 1)
            Logger.LogError("Bad Bullet pool for " + this.gameObject.name + "!!!");

        // Enough bullets for one lifetime of continuous fire, truncated toward zero: lifeTime 2
        // and fireRate 0.1 give 20 clones.
        int cp = (int)(bulletPool[0].lifeTime / fireRate);

        for (int i = 0; i < cp; i++)
        {
            Bullet newBullet = Instantiate(bulletPool[0]);
            newBullet.transform.parent = bulletPoolTransform;
            newBullet.gameObject.SetActive(false);
            bulletPool.Add(newBullet);
        }
    }

    //-------------------------------------------------------------------------
    protected Bullet GetBulletFromPool()
    {
        // Returns the first inactive bullet, or null when every one is active; the template at
        // index 0 is handed out too if it is inactive.
        for (int i = 0; i < bulletPool.Count; i++)
        {
            if (!bulletPool[i].gameObject.activeInHierarchy)
                return bulletPool[i];
        }
        return null;
    }

    //-------------------------------------------------------------------------
    public void SetStandVisible(bool visible)
    {
        stand.SetActive(visible);
    }

    //-------------------------------------------------------------------------
    protected virtual void Update() { }
}
