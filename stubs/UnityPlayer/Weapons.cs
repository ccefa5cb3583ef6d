// The start's data for the weapons in a run, in its plainest form: the machine guns' and the rocket
// launcher's bullet (the pool's template, a child of the weapon, off until fired), the layers the rocket's
// sphere cast and the shotgun's rays hit, and the zombies' ragdoll bodies that a killing shot pushes.
using System.Linq;
using UnityEngine;

static partial class Player
{
	static void WeaponPrefabs()
	{
		int zombie = LayerMask.NameToLayer("Zombie"), roadObject = LayerMask.NameToLayer("RoadObject");
		foreach (var p in Weapons)
		{
			var weapon = Resources.Load<Part>("Weapons/" + p).GetComponentInChildren<Weapon>();
			Bullet bullet = weapon is WeaponDumbMachineGun ? Part<BulletDumbMachineGunOptimized>(weapon, "bullet")
				: weapon is WeaponRocketLauncher ? Part<BulletRocketLauncher>(weapon, "bullet") : null;
			if (bullet is BulletRocketLauncher rocket) rocket.collisionLayer = 1 << zombie | 1 << roadObject;
			if (weapon is WeaponShotgun shotgun) shotgun.obstacleLayerMask = 1 << roadObject;
			if (bullet == null) continue;
			bullet.gameObject.SetActive(false);
			weapon.bulletPool = new System.Collections.Generic.List<Bullet> { bullet };
		}
		foreach (var type in new[] { "zombie_normal", "zombie_jumper" })
		{
			var z = Resources.Load<RoadObject_ZombieNormal>("RoadObjects/" + type);
			z.rd_bodies = new[] { z.bip0.GetComponent<Rigidbody>() };
		}
	}
}
