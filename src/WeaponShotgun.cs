/*
 * Fires hitscan blasts. Each shot picks spotted explosives and zombies inside a range and a cone
 * ahead, damages the nearest few, and raycasts in three directions to spawn impact effects on
 * barriers and cars. Explosives, including fat zombies moved into that group, are hit before other
 * zombies, up to maxTargets in total. Pressing F while not firing pulls the trigger, and Shoot
 * releases it and resets the cooldown when the magazine empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponShotgun : Weapon
{
    /// <summary>
    /// Cap on the number of objects damaged by one shot. Range is the distance limit, and angle is
    /// the cone half-width in degrees.
    /// </summary>
    public int maxTargets = 5;
    public int range = 100;
    public int angle = 20;
    public LayerMask obstacleLayerMask;

    public ParticleSystem barrierHitParticle_prefab;
    public ParticleSystem carHitParticle_prefab;

    RoadObject target;

    #region WEAPON
    public override void Init()
    {
        base.Init();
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

    }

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
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            PullTrigger();
        }

        if (GameLogic.Instance != null && GameLogic.Instance.State == GameLogic.eState.inprogress)
        {
            transform.LookAt(transform.position + Vector3.forward * 1000);
        }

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
        SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Weapon_Shotgun_01, transform.position, 3, 1);
        lastFireTime = Time.time;

        muzzleFlash.Play();

        // Each group is sorted by distance on its own, so every explosive comes ahead of every
        // zombie whatever their distances.
        List<RoadObject> explTargets = FindExplosiveTargets(range, transform.forward, angle);
        SortRoadObjectsByDistance(ref explTargets);

        List<RoadObject> zomTargets = FindZombieTargets(range, transform.forward, angle);
        SortRoadObjectsByDistance(ref zomTargets);

        List<RoadObject> allTargets = new List<RoadObject>();
        for (int i = 0; i < zomTargets.Count; i++)
        {
            RoadObject tg = zomTargets[i];
            // Fat zombies are moved into the explosive group, after the sorted explosives, so they
            // are hit before other zombies. The i-- keeps the loop from skipping the element that
            // slides into index i.
            if (tg.type == RoadObject.eRoadObjectType.zombie_fat || tg.type == RoadObject.eRoadObjectType.zombie_fat_2 || tg.type == RoadObject.eRoadObjectType.zombie_fat_3)
            {
                zomTargets.RemoveAt(i);
                i--;
                explTargets.Add(tg);
            }
        }

        allTargets.AddRange(explTargets);
        allTargets.AddRange(zomTargets);

        // Only the first maxTargets entries are hit. With 2 explosives, 1 fat zombie, 4 other
        // zombies and maxTargets 5, the two nearest other zombies are hit and the remaining two
        // are not.
        for (int i = 0; (i < Mathf.Min(maxTargets, allTargets.Count)); i++)
        {
            allTargets[i].OnHitByBullet(Damage);
            if (allTargets[i] is RoadObject_ZombieNormal)
            {
                RoadObject_ZombieNormal nrm = (RoadObject_ZombieNormal)allTargets[i];
                // A normal zombie killed by this shot gets a large impulse on one random ragdoll
                // body, directed away from the gun.
                if (nrm != null && nrm.health <= 0)
                {
                    nrm.rd_bodies[UnityEngine.Random.Range(0, nrm.rd_bodies.Length)].AddForce((nrm.transform.position - transform.position).normalized * 100000, ForceMode.Impulse);
                }
            }
        }

        // Turns -3 degrees, then casts rays at -3, 0 and +3 degrees, turning 3 degrees after each
        // ray. The loop ends at +6, and the final -6 restores the original heading.
        transform.Rotate(0, -3, 0, Space.World);
        for (int i = 0; i < 3; i++)
        {
            Vector3 pos = transform.position;
            // Rays run at a fixed height of 1.25 and reach 100 units, independent of range.
            pos.y = 1.25f;
            RaycastHit hit;
            Ray ray = new Ray(pos, transform.forward);
            bool isCollided = Physics.Raycast(ray, out hit, 100, obstacleLayerMask.value);
            if (isCollided)
            {
                RoadObject ro = hit.collider.gameObject.GetComponent<RoadObject>();
                if (ro is RoadObject_Barrier)
                {
                    ParticleSystem ps = Instantiate<ParticleSystem>(barrierHitParticle_prefab);
                    ps.transform.parent = GameLogic.Instance.transform;
                    ps.transform.position = hit.point;
                    ps.Play();
                    // These effects are instantiated for each hit and destroyed after one second,
                    // rather than drawn from a pool.
                    Destroy(ps.gameObject, 1.0f);
                }
                else if (ro is RoadObject_Car)
                {
                    ParticleSystem ps = Instantiate<ParticleSystem>(carHitParticle_prefab);
                    ps.transform.parent = GameLogic.Instance.transform;
                    ps.transform.position = hit.point;
                    ps.Play();
                    Destroy(ps.gameObject, 1.0f);
                }
            }
            transform.Rotate(0, 3, 0, Space.World);
        }
        transform.Rotate(0, -6, 0, Space.World);

        currentAmmoInMagazine--;
        if (currentAmmoInMagazine <= 0)
        {
            ReleaseTrigger();
            ResetCooldown();
        }
    }

    protected List<RoadObject> FindExplosiveTargets(float range, Vector3 direction, float angle)
    {
        // Only spotted objects are kept. Using RemoveAt with i-- removes items in place without
        // skipping the next element.
        List<RoadObject> list = RoadObjectGenerator.Instance.GetActiveExplosives();

        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].isSpotted)
            {
                list.RemoveAt(i);
                i--;
            }
        }

        FilterTargetsByRangeAndDirection(ref list, range, direction, angle);
        return list;
    }

    protected List<RoadObject> FindZombieTargets(float range, Vector3 direction, float angle)
    {
        List<RoadObject> list = RoadObjectGenerator.Instance.GetActiveZombies();

        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].isSpotted)
            {
                list.RemoveAt(i);
                i--;
            }
        }

        FilterTargetsByRangeAndDirection(ref list, range, direction, angle);
        return list;
    }

    /// <summary>
    /// Drops objects beyond range, then drops those whose direction differs from direction by more
    /// than angle degrees on the flat x-z plane, ignoring height. An object 10 units ahead and 10
    /// to the side sits at 45 degrees, so the default 20 drops it.
    /// </summary>
    protected void FilterTargetsByRangeAndDirection(ref List<RoadObject> list, float range, Vector3 direction, float angle)
    {
        Vector3 pos =  transform.position;
        for (int i = 0; i < list.Count; i++)
        {
            if (Vector3.Distance(pos, list[i].transform.position) > range)
            {
                list.RemoveAt(i);
                i--;
                continue;
            }

            Vector3 v = list[i].transform.position - pos;
            Vector2 v2 = new Vector2(v.x, v.z);
            Vector2 d2 = new Vector2(direction.x, direction.z);
            v2.Normalize();
            d2.Normalize();
            // The dot product of the two unit vectors is the cosine of the angle between them, so
            // Acos returns that angle in radians before it is converted to degrees.
            float a = Mathf.Acos(Vector3.Dot(v2, d2)) * Mathf.Rad2Deg;
            if (a > angle)
            {
                list.RemoveAt(i);
                i--;
                continue;
            }
        }
    }

    protected void SortRoadObjectsByDistance(ref List<RoadObject> list)
    {
        Vector3 pos = transform.position;
        list.Sort(delegate(RoadObject r1, RoadObject r2)
        {
            // Sorts in ascending order, so the nearest object comes first.
            return Vector3.Distance(r1.transform.position, pos).CompareTo(Vector3.Distance(r2.transform.position, pos));
        });
    }
    #endregion //WEAPON
}
