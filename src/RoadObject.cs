/*
 * Runs one pooled road object (zombie, roadblock, explosive, pickup, mission or misc item) through
 * its life: Awake gives it an ID and hides it, Activate shows it and resets health, and Deactivate
 * returns its health bar and zombie marker to their pools and destroys its target marker. The
 * collider stays off until Activate (if isColliderAlwaysActive) or OnSpotted turns it on. Physics
 * contacts and triggers go through OnCollided, which works out what was struck and calls OnHit.
 * Bullets go through DoDamage, which scales damage by the level's zombieHP. UpdateObject is not a
 * Unity callback, so something outside must call it each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadObject : PoolObject
{
    /// <summary>
    /// The MIN_/MAX_ markers bracket each group of values, and explicit numbers leave gaps. For
    /// example, roadblock_car is 102 because it follows MIN_ROADBLOCK = 101, and
    /// zombie_striker_idle is 8 because it follows zombie_jumper = 7.
    /// </summary>
    public enum eRoadObjectType
	{
		Unknown = -1,
		
		MIN_ZOMBIE = 0,
		zombie_normal,
		zombie_striker,
		zombie_bull,
		zombie_jumper = 7,
        zombie_striker_idle,
        zombie_fat,
        zombie_jumper_2,
        zombie_jumper_3,
        zombie_fat_2,
        zombie_fat_3,
        zombie_striker_2,
        zombie_striker_3,
        MAX_ZOMBIE = 100,
		
		MIN_ROADBLOCK = 101,		
		roadblock_car,
		roadblock_explodingcar,
		roadblock_brick,

        roadblock_bigcar = 110,
        roadblock_meteor = 112,
        roadblock_garbage_container,
        roadblock_bigrock,
        roadblock_bus_half_front,
        roadblock_bus_half_back,
        roadblock_truck_half_front,
        roadblock_truck_half_back,
        roadblock_schoolbus_half_front,
        roadblock_schoolbus_half_back,
        MAX_ROADBLOCK = 200,
		
		MIN_EXPLOSIVE = 201,
		barrel,
		landmine,
		explodable_car,
		MAX_EXPLOSIVE = 300,
		
		MIN_POWERUP = 301,
		powerup_repairkit,
		powerup_fuel,
		powerup_nitro,
		powerup_ammo,
		powerup_mysterybox,
		powerup_in_pattern,
		powerup_coin,
		supply_crate,
		MAX_POWERUP = 400,

		MIN_SPECIAL = 401,
		ramp,
		death_trigger,
		MAX_SPECIAL = 500,

		MIN_MISSION = 501,
		crater,
		challenge_finish,
        turret_finish,
		MAX_MISSION = 600,

		MIN_MISC = 601,
		spawner,
		shoot_sign,


        MAX_MISC = 700,
	}
	
	public eRoadObjectType type;
	public bool isColliderAlwaysActive;

    public float slowDownFactor;
    public int armorDecrease;

    [HideInInspector]
	public Transform tr;
	/// <summary>
	/// Set on activation, and then refreshed on every UpdateObject call while the object is hit.
	/// </summary>
	public float zPos;

	/// <summary>
	/// A counter shared by all instances; each Awake takes the current value and increments it, so
	/// IDs are unique and follow creation order.
	/// </summary>
	static int ID = 0;
	int mID = -1;

    public float spotDistance = 80.0f;

    public bool isSpotted;
	
	[HideInInspector]
	public Collider collider;
	
	[HideInInspector]
	public bool isFixedRotation;
	
	protected bool isHit;
	protected bool isHitWithVehicle;
	public bool IsHit { get { return isHit; } }
	
	public float health = 100.0f;
    public float healthBarHeight = 3.0f;
	protected float startHealth;
	protected HealthBar health_bar;
	
	protected AlwaysLookAt zombieMarker;
	[HideInInspector]
	public int useZombieMarker;
	public enum eZombieMarkerType { none, mission, weapon }
	
	public List<GameObject> particles = new List<GameObject>();
	
	public Transform targetMarkerParent;
	public Mission.eType markedMission;
	protected TargetMarker targetMarker;
	protected float targetMarkerActivationDistance;
	
	protected float lastDamageTime;

    public GameObject criticalHitTrigger;
    public LayerMask criticalHitLayer;

    public int GetID()
    {
        return mID;
    }
	
    /// <summary>
    /// Captures the inspector health as startHealth before Init runs, so that Activate can restore
    /// it. The collider, particles and the behaviour stay disabled until Activate.
    /// </summary>
    private void Awake()
	{
		mID = ID++;
		tr = transform;
        isSpotted = false;
        isActive = false;

		collider = GetComponent<Collider>();
		if (collider != null)
		{
			collider.enabled = false;
		}
		
        startHealth = health;
		
		Init();

		foreach (GameObject particle in particles)
		{
			particle.SetActive(false);
		}
		
		enabled = false;
	}
	
	/// <summary>
	/// The health bar grows with distance from the camera along z; at 60 units the scale is 1 +
	/// 60/60 = 2. The bar goes back to the pool 3 seconds after the last damage. The target marker
	/// appears the first time the vehicle comes within targetMarkerActivationDistance.
	/// </summary>
	public virtual void UpdateObject()
	{
		if (isHit)
			zPos = tr.position.z;
		
		if (health_bar != null)
		{
			float scale = 1.0f + (Mathf.Abs(transform.position.z - Camera.main.transform.position.z)/60.0f);
			health_bar.transform.localScale = new Vector3(scale, scale, scale);
			
			if (Time.time - lastDamageTime > 3.0f)
			{
                HealthBarPool.Instance.Put(health_bar);
				health_bar = null;
			}
		}
		
		if (targetMarker != null && !targetMarker.gameObject.activeInHierarchy)
		{
			if (Vector3.Distance(transform.position, GameLogic.Instance.vehicle.transform.position) < targetMarkerActivationDistance)
			{
				targetMarker.gameObject.SetActive(true);
				targetMarker.PlayAnim();
			}
		}	
	}
	
	protected virtual void Init()
	{
		enabled = false;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Does nothing if the object is already active. Otherwise it leaves the collider enabled only
	/// when isColliderAlwaysActive is set; other objects wait for OnSpotted to enable it.
	/// </summary>
	public override void Activate()
	{
		if (isActive)
			return;
		
		base.Activate();
		
		gameObject.SetActive(true);
        if (collider != null)
        {
            collider.enabled = isColliderAlwaysActive;
        }

		enabled = true;
		
		zPos = tr.position.z;
		
		isHit = false;
		health = startHealth;
		
		foreach (GameObject particle in particles)
		{
			particle.SetActive(true);
		}	
	}
	
	/// <summary>
	/// Undoes Activate, puts the rigidbody to sleep, and hands the health bar and zombie marker
	/// back to their pools.
	/// </summary>
	public override void Deactivate()
	{
		if (!isActive)
			return;
		
		gameObject.SetActive(false);

        isSpotted = false;

		isHit = false;
		isHitWithVehicle = false;

		if (collider != null)
		{
			collider.enabled = false;
		}
		
		if (GetComponent<Rigidbody>() != null)
		{
			GetComponent<Rigidbody>().Sleep();
		}
		
		foreach (GameObject particle in particles)
		{
			particle.SetActive(false);
		}
		
		if (health_bar != null)
		{
            HealthBarPool.Instance.Put(health_bar);
			health_bar = null;
		}
		
		RemoveZombieMarker();
		
		if (targetMarker != null)
		{
			Destroy(targetMarker.gameObject);
		}
		
		base.Deactivate();
        enabled = false;
	}

    /// <summary>
    /// isSpotted is set only once per activation. An object that has already been hit is marked
    /// spotted, but its collider and rigidbody stay as they were.
    /// </summary>
    public virtual void OnSpotted()
    {
        if (isSpotted)
            return;
        
        isSpotted = true;

        if (isHit)
            return;

        if (collider != null)
        {
            collider.enabled = true;
        }

        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().WakeUp();
        }
    }
	
	public virtual void CreateZombieMarker()
	{
		if (ZombieMarkerPool.instance != null)
		{
			zombieMarker = ZombieMarkerPool.instance.Get();
			zombieMarker.transform.parent = transform;
			zombieMarker.transform.localPosition = Vector3.up * (healthBarHeight + 1.0f);
			zombieMarker.target = Camera.main.transform;
            // The marker type is useZombieMarker minus one; a value of 2 gives type 1.
            zombieMarker.gameObject.GetComponent<Marker>().SetType(useZombieMarker - 1);
			zombieMarker.gameObject.SetActive(true);
	   }	 
	}
	
	/// <summary>
	/// When useZombieMarker is 1, the marker is only hidden and both it and the flag are kept. Any
	/// other value sends the marker back to the pool and clears the flag to 0.
	/// </summary>
	public virtual void RemoveZombieMarker()
	{
		if (zombieMarker != null)
		{			
			if (useZombieMarker != 1)
			{
				useZombieMarker = 0;
				if (ZombieMarkerPool.instance != null)
				{
					ZombieMarkerPool.instance.Put(zombieMarker);
				}
				zombieMarker = null;
			}
			else
			{
				zombieMarker.gameObject.SetActive(false);
			}
		}
		else
		{
			if (useZombieMarker != 1)
			{
				useZombieMarker = 0;
			}
		}
	}
	
	/// <summary>
	/// The marker starts hidden under targetMarkerParent; UpdateObject shows it once the vehicle is
	/// within activationDistance.
	/// </summary>
	public virtual void LoadTargetMarker(float activationDistance)
	{
		targetMarker = Instantiate(Resources.Load<TargetMarker>("TargetMarker")) as TargetMarker;
		targetMarker.transform.parent = targetMarkerParent;
		targetMarker.transform.localPosition = Vector3.zero;
		targetMarker.gameObject.SetActive(false);
		targetMarkerActivationDistance = activationDistance;
		targetMarker.target = Camera.main.transform;
	}
	
	public enum eCollisionObject
	{
		defaultObject = 0,
		vehicle,
		striker,
		standingObject,
		explosion_force,
		bullet,
		zombie,
		moving_car,
		fatzombie,
		zombieNormal,
		
		MIN_PART,
		part_slicer,
		MAX_PART,
	}
	
	/// <summary>
	/// Hits on inactive objects are ignored. A vehicle hit also sets isHitWithVehicle, which
	/// Deactivate clears.
	/// </summary>
	public virtual void OnHit(eCollisionObject oType, Vector3 hitPosition)
	{
		if (!isActive)
			return;
		
		isHit = true;
		if (oType == eCollisionObject.vehicle)
		{
			isHitWithVehicle = true;
		}		
	}

    public virtual void OnHitByBullet(float damage)
    {
        // Coins ignore bullets completely.
        if (!isActive || type == eRoadObjectType.powerup_coin)
            return;

        DoDamage(damage);
    }
	
	public virtual void OnCriticalHit(float damage)
	{
        if (!isActive)
            return;

        OnHitByBullet(damage);
	}

    /// <summary>
    /// Damage is divided by 1 plus the level's zombieHP; with zombieHP 0.5, a 30-point hit removes
    /// 20 health. Health is clamped at 0. A pooled bar is fetched only while health is strictly
    /// between 0 and startHealth, and it is returned as soon as health reaches 0, which also marks
    /// the object hit.
    /// </summary>
    public virtual void DoDamage(float damage)
    {
        float health_increase = MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId).zombieHP;
        lastDamageTime = Time.time;

        damage /= (1.0f + health_increase);
        health -= damage;
        if (health < 0.0f)
        {
            health = 0.0f;
        }

        if (health < startHealth && health > 0.0f)
        {
            if (health_bar == null)
            {
                health_bar = HealthBarPool.Instance.Get(transform, healthBarHeight);

                if (health_bar != null)
                {
                    health_bar.Init(startHealth);
                }
            }
        }

        if (health_bar != null)
        {
            health_bar.SetHealth(health);
            if (health <= 0.0f)
            {
                HealthBarPool.Instance.Put(health_bar);
                health_bar = null;
            }
        }

        if (health <= 0.0f)
        {
            isHit = true;
        }
    }

    /// <summary>
    /// Saves the trigger's parent and local position before reparenting it to this object, so that
    /// DisableCriticalHitTrigger can restore both.
    /// </summary>
    protected virtual GameObject EnableCriticalHitTrigger()
    {
        if (criticalHitTrigger == null)
            return null;
        criticalHitTriggerParent = criticalHitTrigger.transform.parent;
        criticalHitTriggerLocalPosition = criticalHitTrigger.transform.localPosition;

        criticalHitTrigger.transform.parent = transform;
        criticalHitTrigger.SetActive(true);

        return criticalHitTrigger;
    }

    protected virtual void DisableCriticalHitTrigger()
    {
        if (criticalHitTrigger == null)
            return;
        criticalHitTrigger.transform.parent = criticalHitTriggerParent;
        criticalHitTrigger.transform.localPosition = criticalHitTriggerLocalPosition;
        criticalHitTrigger.SetActive(false);
    }

    Transform criticalHitTriggerParent;
    Vector3 criticalHitTriggerLocalPosition;

    /// <summary>
    /// Returns true only when the first collider on criticalHitLayer within 1000 units is the
    /// critical-hit trigger itself. The trigger is put back on both paths. With no trigger
    /// assigned, the comparison is against null and the result is false.
    /// </summary>
    public virtual bool IsCriticalHit(Ray ray)
    {
        var cht = EnableCriticalHitTrigger();

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f, criticalHitLayer.value))
        {
            if (hit.collider.gameObject == cht)
            {
                DisableCriticalHitTrigger();
                return true;
            }
        }
        DisableCriticalHitTrigger();
        return false;
    }

    /// <summary>
    /// Road surfaces and bullet-tagged objects are skipped. The first contact point is used when
    /// there is one; otherwise the object's own position is used.
    /// </summary>
    public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Road"))
			return;

		if (collision.gameObject.CompareTag("Bullet"))
			return;
		
		if (collision.contacts != null && collision.contacts.Length > 0)
		{
			OnCollided(collision.collider, collision.contacts[0].point);
		}
		else
		{
			OnCollided(collision.collider, transform.position);
		}
	}
	
	/// <summary>
	/// Triggers provide no contact points, so the object's own position is passed on. The Deadline
	/// layer is also ignored here.
	/// </summary>
	public virtual void OnTriggerEnter(Collider collider)
	{		
		if ((collider.gameObject.layer == LayerMask.NameToLayer("Road")) || (collider.gameObject.layer == LayerMask.NameToLayer("Deadline")))
			return;

		if (collider.gameObject.CompareTag("Bullet"))
			return;

		OnCollided(collider, transform.position);
	}
	
	public virtual void OnExploded(Vector3 dir, float force, bool asShoot)
	{
        if(asShoot)
            OnHitByBullet(float.MaxValue);
        else
        	OnHit(eCollisionObject.explosion_force, transform.position);
	}
	
	/// <summary>
	/// Checks run in order and the first match wins: tags first, then slow or missing rigidbodies
	/// as standingObject, then the Zombie layer, then speed above 10 as moving_car. So a
	/// Zombie-layer collider without a rigidbody counts as standingObject, and a rigidbody moving
	/// between 2 and 10 on another layer stays defaultObject.
	/// </summary>
	public virtual void OnCollided(Collider collider, Vector3 collisionPoint)
	{		
		if (!isActive)
			return;

		eCollisionObject objectType = eCollisionObject.defaultObject;
		
		Rigidbody rigidBody = collider.gameObject.GetComponent<Rigidbody>();

        if (collider.gameObject.layer == LayerMask.NameToLayer("ZombieStrikerAnimCollider"))
            return;
        if (collider.gameObject.tag == "Striker")
        {
            objectType = eCollisionObject.striker;
        }
        else if (collider.gameObject.tag == "FatZombie")
        {
            objectType = eCollisionObject.fatzombie;
        }
        else if (collider.gameObject.tag == "Vehicle")
		{
			objectType = eCollisionObject.vehicle;
        }
        else if (collider.gameObject.tag == "Vehicle_RO")
		{
			objectType = eCollisionObject.vehicle;
		}
        else if (collider.gameObject.tag == "CarPenis")
        {
            objectType = eCollisionObject.vehicle;
        }
        else if (collider.gameObject.tag == "Slicer")
		{
			objectType = eCollisionObject.part_slicer;
		}
        else if (collider.gameObject.tag == "Zombie")
        {
            objectType = eCollisionObject.zombieNormal;
        }
		else if ((rigidBody != null && rigidBody.velocity.magnitude < 2.0f) || rigidBody == null)
		{
			objectType = eCollisionObject.standingObject;
		}
		else if (collider.gameObject.layer == LayerMask.NameToLayer("Zombie"))
		{
			objectType = eCollisionObject.zombie;
		}
		else if (rigidBody != null)
		{
			if (rigidBody.velocity.magnitude > 10.0f)
			{
				objectType = eCollisionObject.moving_car;
			}
		}

        // Objects not yet spotted react only to strikers, unless the object is a striker zombie
        // itself.
        if (isSpotted || objectType == eCollisionObject.striker || type == eRoadObjectType.zombie_striker)
        {
            OnHit(objectType, collisionPoint);
        }
	}
}
