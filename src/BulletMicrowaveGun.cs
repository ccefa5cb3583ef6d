/*
 * Drives a microwave projectile that grows and fades out over its lifetime and damages normal,
 * striker and jumper zombies it touches. The owning weapon calls Init, which copies the weapon's
 * damage and starts the Grow coroutine. The coroutine then deactivates the object so it can be
 * reused from a pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletMicrowaveGun : Bullet
{
    public float minScale = 0.2f;
    public float maxScale = 10.0f;
    public float damage = 10000;
    
    public void Init(WeaponMicrowaveGun weapon)
    {
        damage = weapon.Damage;
        StartCoroutine(Grow());
    }
    
    /// <summary>
    /// Steps once per physics tick until lifeTime has passed, tying alpha and scale to the fraction
    /// t / lifeTime. At half the lifetime, alpha is 0.5 and the scale on every axis is Lerp(0.2,
    /// 10, 0.5) = 5.1.
    /// </summary>
    IEnumerator Grow()
    {
        float t = 0.0f;
        // The code edits sharedMaterial directly, so the tint and offset changes land on the
        // material asset itself rather than on a per-renderer copy.
        Material mat = GetComponent<Renderer>().sharedMaterial;
        
        while (t < lifeTime)
        {
            yield return new WaitForFixedUpdate();
            t += Time.fixedDeltaTime;
            mat.mainTextureOffset += new Vector2(Random.Range(0,1) * Time.fixedDeltaTime, Random.Range(0,1) *Time.fixedDeltaTime);
            
            float alpha = 1.0f - (t / lifeTime);
            Color c = mat.GetColor("_TintColor");
            c.a = alpha;
            mat.SetColor("_TintColor", c);

            float sc = Mathf.Lerp(minScale, maxScale, t / lifeTime);
            transform.localScale = new Vector3(sc, sc, sc);
        }

        gameObject.SetActive(false);
    }
    
    #region COLLISION
    /// <summary>
    /// Checks the three zombie component types in order and hits only the first one found. The
    /// bullet stays active after a hit, so one bullet can damage several zombies during its
    /// lifetime.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        RoadObject ro = other.GetComponent<RoadObject_ZombieNormal>();
        if (ro != null)
        {
            Hit(ro);
            return;
        }
        
        ro = other.GetComponent<RoadObject_ZombieStriker>();
        if (ro != null)
        {
            Hit(ro);
            return;
        } 
        
        ro = other.GetComponent<RoadObject_ZombieJumper>();
        if (ro != null)
        {
            Hit(ro);
            return;
        }
    }
    
    void OnColliderEnter(Collision other)
    {
        RoadObject ro = other.gameObject.GetComponent<RoadObject_ZombieNormal>();
        if (ro != null)
        {
            Hit(ro);
            return;
        }
        
        ro = other.gameObject.GetComponent<RoadObject_ZombieStriker>();
        if (ro != null)
        {
            Hit(ro);
            return;
        }
        
        ro = other.gameObject.GetComponent<RoadObject_ZombieJumper>();
        if (ro != null)
        {
            Hit(ro);
            return;
        }
    }
    
    /// <summary>
    /// Both collision handlers route through here, so every zombie type takes the same damage value
    /// copied in Init.
    /// </summary>
    void Hit(RoadObject ro)
    {
        ro.OnHitByBullet(damage);
    }
    #endregion //COLLISION
}
