using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Machine-gun bullet that flies straight without physics. Each frame it checks the generator's
/// active road objects along the stretch it covered, and the first one it reaches takes the
/// weapon's damage.
/// </summary>
public class BulletDumbMachineGunOptimized : Bullet
{
    public float flySpeed = 150.0f;
    public float hitRadius = 1.0f;

    WeaponDumbMachineGun weapon;

    public void Init(Vector3 pos, Quaternion rot, WeaponDumbMachineGun _weapon)
    {
        // Parented to GameLogic so the bullet does not move with the weapon after the shot.
        transform.parent = GameLogic.Instance.transform;
        transform.position = pos;
        transform.rotation = rot;
        weapon = _weapon;

        StartCoroutine(Flight());
    }

    IEnumerator Flight()
    {
        float currentLifeTime = lifeTime;
        while (currentLifeTime > 0)
        {
            currentLifeTime -= Time.deltaTime;
            Vector3 prevPos = transform.position;
            transform.Translate(0, 0, flySpeed * Time.deltaTime);

            Vector3 hitPoint;
            RoadObject ro = FindTarget(prevPos, transform.position, out hitPoint);
            if (ro != null)
            {
                Hit(ro, hitPoint);
                break;
            }
            yield return 0;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The nearest object along the flight whose enabled collider (a spotted, unhit object) lies
    /// within hitRadius of the path on the road plane. Coins let the bullet through.
    /// </summary>
    RoadObject FindTarget(Vector3 from, Vector3 to, out Vector3 hitPoint)
    {
        RoadObject ret = null;
        hitPoint = to;
        Vector3 flat = to - from;
        flat.y = 0;
        Vector3 dir = flat.normalized;
        float best = float.MaxValue;

        List<RoadObject> list = RoadObjectGenerator.Instance.GetActiveRoadObjects();
        for (int i = 0; i < list.Count; i++)
        {
            RoadObject ro = list[i];
            if (!ro.isActive || ro.collider == null || !ro.collider.enabled || ro.type == RoadObject.eRoadObjectType.powerup_coin)
                continue;

            Vector3 d = ro.transform.position - from;
            d.y = 0;
            float t = Mathf.Clamp(Vector3.Dot(d, dir), 0, flat.magnitude);
            if ((d - dir * t).magnitude <= hitRadius && t < best)
            {
                best = t;
                ret = ro;
                hitPoint = from + dir * t;
            }
        }
        return ret;
    }

    void Hit(RoadObject ro, Vector3 point)
    {
        ro.OnHitByBullet(weapon.Damage);

        if (ro is RoadObject_Barrier)
        {
            weapon.MakeBarrierHitParticle(point);
        }
        else if (ro is RoadObject_Car)
        {
            weapon.MakeCarHitParticle(point);
        }
    }
}
