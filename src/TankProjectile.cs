/*
 * Moves the projectile forward at Speed units per second and destroys its game object after
 * Lifetime seconds.
 */
using UnityEngine;

public class TankProjectile : MonoBehaviour
{
    public float Speed;
    public float Lifetime;
    
    private void Start()
    {
        Invoke("DestroySelf", Lifetime);
    }
    
    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    private void Update()
    {
        transform.position += transform.forward*Speed*Time.deltaTime;
    }
}
