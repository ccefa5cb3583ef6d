// The start's data for the turret arena (the story levels with IsTurretMode), in its plainest form: the
// turret weapon's aim pivot (the camera's parent), the layers its ray hits and its bullet, the turret_finish
// trigger and its pool, and each turret level's own first pattern: the path its car moves on (a spline), a
// few zombies along it (two fat ones in its lane, whose hits take the turret's 1 armour) and the finish at its
// end; the HUD reload animation's child; Lean Touch in the Mission scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RO = RoadObject.eRoadObjectType;

static partial class Player
{
	/// <summary>Scene data: Lean Touch (the turret's aim) and the finish's pool; prefab and pattern data given once,
	/// as the pattern lists are (the prefabs live as long as the lists).</summary>
	static void Turret()
	{
		Root<Lean.Touch.LeanTouch>("LeanTouch");
		var finish = Resources.Load<RoadObject_PowerUp>("RoadObjects/" + RO.turret_finish);
		Object.FindObjectOfType<RoadObjectGenerator>().pools.Add(new Pool { prefab = { finish }, canGenerateNewObject = true });
		if (finish.type == RO.turret_finish) return;
		finish.type = RO.turret_finish;
		Box(finish, new Vector3(0, 1, 0), new Vector3(10, 2, 1), LayerMask.NameToLayer("RoadObject")).isTrigger = true;
		finish.gameObject.AddComponent<Rigidbody>().isKinematic = true;

		// The HUD's reload animation hides its first child when it stops.
		Part<Transform>(Resources.Load<GUI_HUD>("GUI_HUD").anim_turret_reload, "icon");
		var turret = Resources.Load<Part>("Weapons/" + ePartType.weapon_rifle_turret_arena).GetComponentInChildren<WeaponTurretArena>();
		turret.camParent = Part<Transform>(turret, "camParent");
		turret.camParent.localPosition = new Vector3(0, 1.2f, 0);
		turret.targetLayer = new[] { "Zombie", "Road", "RoadObject" }.Sum(n => 1 << LayerMask.NameToLayer(n));
		turret.bulletPool = new List<Bullet> { Part<Bullet>(turret, "bullet") };

		foreach (var level in MissionSystem.MissionLevels.Where(l => l.IsTurretMode && l.LevelMode == eLevelMode.story))
		{
			var list = Resources.Load<Transform>("Patterns/Tier_" + (int)level.tier + "/" + Resources.Load<TextAsset>("Patterns/Tier_" + (int)level.tier + "/TierMap").text.Split('\n').Last().Trim());
			var pattern = Part<RoadObjectPattern>(list, "turret" + level.levelID);
			// Longer than the generator looks ahead in turret mode (170), so the path stays the first pattern's.
			pattern.length = 240;
			pattern.GameModeLevelID = level.levelID;
			pattern.levelFixes = new List<LevelFix> { new LevelFix { levelID = level.levelID, fixedID = 1 } };
			pattern.spline = Part<CatmullRomSpline>(pattern, "spline");
			pattern.spline.controlPoints = new List<Vector2> { new Vector2(0, 0), new Vector2(0, 10), new Vector2(0, 65), new Vector2(0, 75) };
			foreach (var (type, x, z) in new[] { (RO.zombie_normal, 0f, 30f), (RO.zombie_normal, 4f, 40f), (RO.zombie_fat, 1.2f, 45f), (RO.zombie_fat, 0f, 50f), (RO.turret_finish, 0f, 60f) })
			{
				var el = Part<RoadObjectPatternElement>(pattern, "element" + z);
				el.type = type;
				el.transform.localPosition = new Vector3(x, 0, z);
			}
		}
	}
}
