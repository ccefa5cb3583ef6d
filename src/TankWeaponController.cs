using UnityEngine;

/// <summary>
/// Fires when Space is pressed and the attached animation is not playing. It plays that animation
/// and spawns a projectile at the nozzle, so a new shot is possible only after the animation ends.
/// </summary>
public class TankWeaponController : MonoBehaviour
{
    public TankProjectile ProjectilePrefab;
    public Transform Nozzle;

    // Update is called once per frame
    private void Update()
    {
        if (!GetComponent<Animation>().isPlaying)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                GetComponent<Animation>().Play();
                Instantiate(ProjectilePrefab, Nozzle.position, Nozzle.rotation);
            }
        }
    }
}
