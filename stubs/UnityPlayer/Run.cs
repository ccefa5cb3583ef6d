// The start's data for a run in the Mission scene, in its plainest form: the road prefabs' flat ground
// collider, the car's collider, tag, layer, mass and pickup effect, the road-object prefabs the patterns place
// (the ramp's pitched slope among them), the generator's pools, the patterns' elements, the camera's blood,
// shakes and hit plane, the HUD's pickup popups and the results rows and crate reward.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using RO = RoadObject.eRoadObjectType;

static partial class Player
{
	// The road-object prefabs the patterns place, with the class that handles each.
	static readonly (RO type, Type kind)[] RoadObjects =
	{
		(RO.zombie_normal, typeof(RoadObject_ZombieNormal)), (RO.zombie_fat, typeof(RoadObject_ZombieFat)),
		(RO.zombie_jumper, typeof(RoadObject_ZombieJumper)), (RO.zombie_striker, typeof(RoadObject_ZombieStriker)),
		(RO.barrel, typeof(RoadObject_Barrel)), (RO.roadblock_brick, typeof(RoadObject_Barrier)),
		(RO.powerup_coin, typeof(RoadObject_PowerUp)), (RO.powerup_fuel, typeof(RoadObject_PowerUp)), (RO.powerup_nitro, typeof(RoadObject_PowerUp)),
		(RO.powerup_repairkit, typeof(RoadObject_PowerUp)), (RO.supply_crate, typeof(RoadObject_PowerUp)),
		(RO.ramp, typeof(RoadObject)),
	};

	/// <summary>A child of a prefab (an asset, as the prefab is), holding that component.</summary>
	static T Part<T>(Component owner, string name) where T : Component
	{
		var c = Resources.Load<T>(owner.GetInstanceID() + "/" + name);
		c.transform.SetParent(owner.transform, false);
		return c;
	}

	static BoxCollider Box(Component on, Vector3 center, Vector3 size, int layer)
	{
		var box = on.gameObject.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		on.gameObject.layer = layer;
		return box;
	}

	/// <summary>Prefab data: road ground, the cars' collider and zombie slots, the road-object prefabs and the results rows.</summary>
	static void RunPrefabs()
	{
		foreach (Road.eID id in Enum.GetValues(typeof(Road.eID)))
		{
			Box(Part<Transform>(Resources.Load<Road>("Roads/" + id), "ground"), new Vector3(0, -0.5f, RoadLength / 2), new Vector3(40, 1, RoadLength), LayerMask.NameToLayer("Road"));
		}
		foreach (eVehicle v in Enum.GetValues(typeof(eVehicle)))
		{
			var car = Resources.Load<Vehicle>("Vehicles/" + v);
			car.gameObject.tag = "Vehicle";
			// The car's mass: the jumper's pull and the wreck's blasts are tuned to 1000 (VehiclePhysics).
			car.GetComponent<Rigidbody>().mass = 1000;
			car.vehicleEffects.powerupEffects.gameObject.AddComponent<Animation>();
			Box(car, new Vector3(0, 0.8f, 0), new Vector3(2, 1.6f, 4.5f), LayerMask.NameToLayer("Vehicle"));
			// The jumpers' slots, left (negative x, first) and right of the car, just off its sides.
			Entries(car.vehicleModel, "zombieSlots", 2);
			car.vehicleModel.zombieSlots[0].transform.localPosition = new Vector3(-1.6f, 0.5f, 0);
			car.vehicleModel.zombieSlots[1].transform.localPosition = new Vector3(1.6f, 0.5f, 0);
			if (car.connectedZombie) Object.DestroyImmediate(car.connectedZombie.gameObject);
			car.connectedZombie = None<RoadObject>();
		}
		foreach (var (type, kind) in RoadObjects)
		{
			var ro = (RoadObject)Resources.Load("RoadObjects/" + type, kind);
			ro.type = type;
			if (type == RO.ramp)
			{
				// The ramp: a lane-wide slope 12 long pitched up 15 degrees (3 high at its end), on the road's layer, where the
				// car's ground ray finds it (and takes its pitch for the take-off).
				var slope = Part<Transform>(ro, "slope");
				slope.localEulerAngles = new Vector3(-15, 0, 0);
				Box(slope, new Vector3(0, -0.5f, 6), new Vector3(4, 1, 12), LayerMask.NameToLayer("Road"));
				continue;
			}
			bool zombie = type < RO.MAX_ZOMBIE;
			Box(ro, new Vector3(0, 1, 0), new Vector3(1, 2, 1), LayerMask.NameToLayer(zombie ? "Zombie" : "RoadObject"));
			ro.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			// A zombie's animated model: its skinned mesh on the actor, bones from the ragdoll's root body to the head.
			if (kind.GetField("bip0")?.GetValue(ro) is Transform bip0)
			{
				bip0.gameObject.AddComponent<Rigidbody>();
				var smr = ((Animation)kind.GetField("actor").GetValue(ro)).gameObject.AddComponent<SkinnedMeshRenderer>();
				smr.bones = new[] { bip0, Part<Transform>(bip0, "Bip001 Head") };
				kind.GetField("skinnedMeshRenderer").SetValue(ro, smr);
				if (ro is RoadObject_ZombieFat fat) (fat.rm.smr, fat.rm.materials) = (smr, new[] { new Material() });
			}
		}
		// The particles play their system directly (no ParticleFix).
		foreach (var n in Enum.GetNames(typeof(eParticle)))
		{
			var particle = Resources.Load<ZParticle>("Particles/" + n);
			if (particle.px) Object.DestroyImmediate(particle.px.gameObject);
			particle.px = None<ParticleFix>();
		}
		// The HUD's fuel and armour pickup popups play their animation.
		var hud = Resources.Load<GUI_HUD>("GUI_HUD");
		hud.anim_fuel_pickup.AddComponent<Animation>();
		hud.anim_armor_pickup.AddComponent<Animation>();
		var results = Resources.Load<GUI_Results>("GUI_Results");
		// The supply crate's reward and its items play their animations.
		results.go_Crate_Reward.AddComponent<Animation>();
		results.gui_Reward_Item.gameObject.AddComponent<Animation>();
		foreach (var f in typeof(GUI_Results).GetFields().Where(f => f.FieldType == typeof(GUI_Results.Comp_Stat)))
			foreach (var n in new[] { "lbl_value", "lbl_cash" })
				Part<TextMesh>(((GUI_Results.Comp_Stat)f.GetValue(results)).go.transform, n);
	}

	/// <summary>Scene data: the generator's pools, CameraBlood, the camera's shakes and the sound manager's 3D and 2D sounds.</summary>
	static void RunScene(CameraLogic cam)
	{
		var sounds = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		sounds.l_sounds3D = Enum.GetNames(typeof(SoundManager.eSoundClip3D)).Select(n => Resources.Load<AudioSource>("Sounds3D/" + n)).ToList();
		sounds.l_sounds2D = Enum.GetNames(typeof(SoundManager.eSoundClip2D)).Select(n => Resources.Load<AudioSource>("Sounds2D/" + n)).ToList();
		Root<RoadObjectGenerator>("RoadObjectGenerator").pools = RoadObjects.Select(r => new Pool { prefab = { (PoolObject)Resources.Load("RoadObjects/" + r.type, r.kind) }, canGenerateNewObject = true }).ToList();
		Root<CameraBlood>("CameraBlood");
		// The hit effect's plane is a mesh (its vertex colours fade).
		cam.roadObjectHit_effect = Child<HitCameraEffect>(cam, "roadObjectHit_effect");
		cam.roadObjectHit_effect.plane = Child<MeshFilter>(cam.roadObjectHit_effect, "plane").gameObject.AddComponent<MeshRenderer>();
		cam.shakeInstances = Enum.GetValues(typeof(CameraLogic.eShakeType)).Cast<object>().Select(_ => new EZCameraShake.CameraShakeParams()).ToList();
	}

	/// <summary>A few elements along a pattern: zombies in the car's lane, pickups where the car drives after the start
	/// (x 2.5), a barrel and a brick beside it.</summary>
	static void PatternElements(RoadObjectPattern pattern)
	{
		var elements = new (RO, float, float)[] { (RO.zombie_normal, 0, 15), (RO.zombie_normal, -6, 35), (RO.barrel, 6, 45),
			(RO.zombie_fat, 5, 50), (RO.zombie_jumper, -5, 65), (RO.roadblock_brick, -6, 75), (RO.zombie_striker, 6, 80),
			(RO.powerup_coin, 2.5f, 85), (RO.powerup_fuel, 2.5f, 88), (RO.powerup_nitro, 3, 95) };
		foreach (var (type, x, z) in elements)
		{
			// Jumpers come in at tier 1's level 7 (GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL): the list of the levels before has none.
			if (type == RO.zombie_jumper && pattern.transform.parent.name == "1_6") continue;
			var el = Part<RoadObjectPatternElement>(pattern, "element" + z);
			el.type = type;
			el.transform.localPosition = new Vector3(x, 0, z);
		}
	}

	/// <summary>Past the first two roads, where the start's cinematic steers the car, a general pattern takes over that has
	/// a ramp in the car's lane as well (at speeds of 45-75 the car flies 35-65 m off it, landing before the coin).</summary>
	static void RampPattern(Transform list, RoadObjectPattern first)
	{
		first.maxDistance = 1.5f * RoadLength;
		var pattern = Part<RoadObjectPattern>(list, "ramped");
		pattern.length = RoadLength;
		pattern.minDistance = first.maxDistance;
		PatternElements(pattern);
		var ramp = Part<RoadObjectPatternElement>(pattern, "ramp");
		ramp.type = RO.ramp;
		ramp.transform.localPosition = new Vector3(2.5f, 0, 5);
	}
}
