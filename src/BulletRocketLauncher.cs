/*
 * Flies a rocket forward at hover height, finds hits by sweeping a sphere along each frame's path,
 * and explodes on impact or when its lifetime runs out. The launcher calls Init, which places the
 * rocket, attaches a copy of the trail effect and copies the weapon's damage before starting the
 * Flight coroutine. Explode pushes nearby road-block cars, damages nearby brick barriers and
 * deactivates nearby explosives. When the flight ends, the trail is detached to fade out on its
 * own and the rocket is deactivated for reuse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BulletRocketLauncher : Bullet
{
    public LayerMask collisionLayer;
    public float flySpeed = 50.0f;
    public float explRadius = 100;
    
    ParticleSystem trail;
    /// <summary>
    /// Vertical speed, kept between frames. While the height sits between 0.5 and 1.0, neither
    /// branch in Flight updates it, so the last value carries on.
    /// </summary>
    float dy;
    float damage = 100.0f;
    
    public void Init(Vector3 _startPos, Quaternion _rotation, ParticleSystem trailSample, WeaponRocketLauncher weapon)
    {
        transform.parent = GameLogic.Instance.transform;
        transform.position = _startPos;
        transform.rotation = _rotation;
        
        // A fresh trail is created for each launch and is destroyed four seconds after the flight
        // ends.
        trail = Instantiate<ParticleSystem>(trailSample);
        trail.transform.parent = transform;
        trail.transform.localPosition = Vector3.zero;
        damage = weapon.Damage;
        
        StartCoroutine(Flight());
    }
    
    IEnumerator Flight()
    {
        trail.Play();
        Vector3 prevPos = transform.position;
        float currentLifeTime = lifeTime;
        
        while (true)
        {
            currentLifeTime -= Time.deltaTime;
            
            // Keeps the rocket near the road: below 0.5 it climbs at 2 units per second, and above
            // 1.0 it descends faster the higher it is. For example, at y = 1.5, dy = (1 - 1.5) * 3
            // - 1 = -2.5.
            if (transform.position.y < 0.5f)
            {
                dy = 2;
            }
            else if (transform.position.y > 1.0f)
            {
                dy = (1 - transform.position.y) * 3.0f - 1;
            }
            
            // Translate works in the rocket's local axes, so the forward speed follows the launch
            // rotation.
            transform.Translate(0, dy * Time.deltaTime, flySpeed * Time.deltaTime);
            
            RoadObject ro = null;

            // Both ends of the sweep are flattened to y = 0.5, so detection ignores the altitude
            // bobbing.
            Vector3 pos1 = prevPos;
            pos1.y = 0.5f;
            Vector3 pos2 = transform.position;
            pos2.y = 0.5f;
            Ray ray = new Ray(pos1, pos2 - pos1);
            RaycastHit rch;
            // The sphere of radius 1 covers this frame's travel plus an extra 0.5, so fast
            // movement between frames does not skip over a target.
            bool isHit = Physics.SphereCast(ray, 1.0f, out rch, Vector3.Distance(transform.position, prevPos) + 0.5f, (int)collisionLayer);
            if (!isHit)
            {
                // With no hit, the impact point falls back to the rocket's current position.
                rch.point = transform.position;
            }                
            else
            {
                ro = rch.transform.GetComponent<RoadObject>();
            }
            
            // A hit with no RoadObject component, or an expired lifetime with no hit, explodes at
            // the rocket. A hit on a coin does nothing, and the flight continues.
            if ((currentLifeTime <= 0) || isHit)
            {
                if(ro == null)
                {
                    Explode(transform.position);
                    break;
                }
                if(ro.type != RoadObject.eRoadObjectType.powerup_coin)
                {
                    // Normal and jumper zombies take damage, but the loop does not break, so the
                    // rocket keeps flying through them.
                    if(ro.type == RoadObject.eRoadObjectType.zombie_normal || ro.type == RoadObject.eRoadObjectType.zombie_jumper)
                    {
                        RoadObject_ZombieNormal zombie = (RoadObject_ZombieNormal)ro;
                        zombie.OnHitByBullet(damage);
                    }
                    else if(ro.type == RoadObject.eRoadObjectType.zombie_striker || ro.type == RoadObject.eRoadObjectType.zombie_striker_idle)
                    {
                        RoadObject_ZombieStriker zombie = (RoadObject_ZombieStriker)ro;
                        zombie.OnHitByBullet(damage);
                        // Strikers and every other road object end the flight with an explosion at
                        // the hit point, lowered to y = -1.
                        Vector3 v = rch.point;
                        v.y = -1;
                        Explode(v);
                        break;
                    }
                    else
                    {
                        Vector3 v = rch.point;
                        v.y = -1;
                        Explode(v);
                        break;
                    }
                }
            }
            
            prevPos = transform.position;
            yield return 0;
        }
        
        trail.transform.parent = null;
        trail.Stop();
        Destroy(trail.gameObject, 4.0f);
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The pos argument only places the particle effect, shifted by Vector3.back. The camera,
    /// vehicle and radius checks all use the rocket's own position.
    /// </summary>
    void Explode(Vector3 pos)
    {
        ParticleManager.Instance.MakeParticle(eParticle.ExplosionRocketLauncher, pos + Vector3.back, Quaternion.identity);
        CameraLogic.Instance.OnExplosion(transform.position);
        GameLogic.Instance.vehicle.vehiclePhysics.OnExplosion(transform.position);
        
        List<RoadObject> list = RoadObjectGenerator.Instance.GetActiveRoadObjects();
        for (int i = 0; i < list.Count; i++)
        {
                if(list[i].type == RoadObject.eRoadObjectType.roadblock_car || list[i].type == RoadObject.eRoadObjectType.roadblock_bigcar || list[i].type == RoadObject.eRoadObjectType.roadblock_explodingcar)
                {
                    Rigidbody r = list[i].GetComponent<Rigidbody>();
                    if(r != null && Vector3.Distance(transform.position, list[i].transform.position) <= explRadius)
                    {
                        // The sign pushes the car sideways along x, away from the rocket. Force
                        // and torque are random within fixed ranges and are scaled by the body's
                        // mass, so light and heavy cars move alike.
                        float sign = Mathf.Sign(list[i].transform.position.x - transform.position.x);
                        r.AddForce((new Vector3(sign * UnityEngine.Random.Range(500f, 1000f), UnityEngine.Random.Range(1500f, 2000f), UnityEngine.Random.Range(1000f, 1500f))) * r.mass * 1f);
                        r.AddTorque((new Vector3(UnityEngine.Random.Range(-300f, -700f) * Mathf.Sign(UnityEngine.Random.value - 0.5f), UnityEngine.Random.Range(-500f, 500f), UnityEngine.Random.Range(400f, 700f))) * r.mass * 3f);
                    }
                }
                if (list[i].type == RoadObject.eRoadObjectType.roadblock_brick)
                {
                    // Brick barriers within explRadius take the rocket's damage.
                    bool isMatched = true;
                    isMatched = Vector3.Distance(transform.position, list[i].transform.position) <= explRadius;
                    
                    if (isMatched)
                    {
                        ((RoadObject_Barrier)list[i]).OnHitByBullet(damage);
                    }
                }
        }
        
        // Explosives within range are deactivated rather than damaged.
        List<RoadObject> explList = RoadObjectGenerator.Instance.GetActiveExplosives();
        for (int i = 0; i < explList.Count; i++)
        {
            float dist = Vector3.Distance(transform.position, explList[i].transform.position);
            if (dist <= explRadius)
            {
                explList[i].Deactivate();
            }
        }
        
    }
}
