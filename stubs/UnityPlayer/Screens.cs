// The start (stands in for the Unity player): prefab data of the reward, purchase, garage and
// customization screens and of the cars' mounts and parts, in its plainest form (blank art, named children).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

static partial class Player
{
	static readonly ePartPlacement[] CustomizationPlacements = { ePartPlacement.FrontBumper, ePartPlacement.BackBumper, ePartPlacement.Roof,
		ePartPlacement.Side, ePartPlacement.Window, ePartPlacement.Wheel, ePartPlacement.Paint };

	/// <summary>A child of a prefab (an asset object, as Resources gives), holding the component.</summary>
	static T PrefabChild<T>(Component owner, string name) where T : Component
	{
		var c = (T)Resources.Load(owner.GetInstanceID() + "/" + name, typeof(T));
		c.transform.SetParent(owner.transform, false);
		return c;
	}

	static void Screens()
	{
		// Reward cards and their particles carry the Animation their clips play on.
		foreach (var n in Enumerable.Range(1, 4).Select(i => "Reward_Item_Card_" + i).Concat(Enumerable.Range(1, 3).Select(i => "RewardItemCardParticle_" + i)))
			Resources.Load<Animation>("RewardItemCards/" + n);

		// The level-up's unlock popup: its icon is drawn by a renderer, and a row a game mode shows the new mode.
		var unlock = Resources.Load<GUI_Unlock_New_Content>("GUI_Unlock_New_Content");
		unlock.icon.AddComponent<MeshRenderer>();
		foreach (var t in new[] { RewardType.gameMode_challenge, RewardType.gameMode_endurance, RewardType.gameMode_explore })
			unlock.rewards.Add(new GUI_Map_InfoPanel_Base.CompReward { go = PrefabChild<Transform>(unlock, "reward_" + t).gameObject, type = t });

		// Purchase popups: the icon is drawn by a renderer, the particles take the icon too.
		var buyCar = Resources.Load<GUI_Buy_Car>("GUI_Buy_Car");
		buyCar.car_icon.AddComponent<MeshRenderer>();
		buyCar.car_particles.Add(PrefabChild<ParticleSystem>(buyCar, "car_particle"));
		var buyWeapon = Resources.Load<GUI_Buy_Weapon>("GUI_Buy_Weapon");
		buyWeapon.weapon_icon.AddComponent<MeshRenderer>();
		buyWeapon.particles.Add(PrefabChild<ParticleSystem>(buyWeapon, "weapon_particle"));
		// The part popup: a slot and its particles for each placement its code shows (7).
		var buyParts = Resources.Load<GUI_Buy_Parts>("GUI_Buy_Parts");
		for (int i = 0; i < 7; i++)
		{
			buyParts.parts.Add(PrefabChild<Transform>(buyParts, "part" + i));
			buyParts.particles.Add(PrefabChild<Transform>(buyParts, "part_particle" + i));
		}
		// A timer's speed-up shows its free finish only when a tutorial makes it free (SetFree).
		Resources.Load<GUI_TimerInProgress>("GUI_TimerInProgress").btn_free.gameObject.SetActive(false);

		// The full-screen menus, the results and the tutorial's highlight are not popups, so timers complete while
		// they are open, the rate popup's wait ends when it closes and a tutorial's next step waits not for its highlight.
		foreach (var t in new[] { typeof(GUI_Garage), typeof(GUI_Weapons), typeof(GUI_Inventory), typeof(GUI_Store),
			typeof(GUI_Profile), typeof(GUI_Achievements), typeof(GUI_Options), typeof(GUI_Results), typeof(GUI_MenuHighlight) })
			((GUI_Base)Resources.Load(t.Name, t)).isPopup = false;

		// Customization: one tab a placement (named btn_ so they take taps), the lines between them, a badge each.
		var custom = Resources.Load<GUI_Garage>("GUI_Garage").guiCarCustomization;
		int tabs = CustomizationPlacements.Length;
		Entries(custom, "menuButtons", tabs);
		for (int i = 0; i < tabs; i++) custom.menuButtons[i].name = "btn_category" + i;
		Entries(custom, "menuLines", tabs - 1);
		Entries(custom, "menuNotifications", tabs);
		custom.menuButtonMaterials = Enumerable.Range(0, tabs).Select(i => new Material()).ToArray();
		PrefabFields(custom, "p_guiCarCustomizationPart");

		foreach (eVehicle v in Enum.GetValues(typeof(eVehicle)))
			CarMountsAndParts(Resources.Load<Vehicle>("Vehicles/" + v));
	}

	/// <summary>A car's mounts (one a placement, four wheels, one weapon), its body's Animation, and its parts:
	/// at each placement the generic stock part and the types named after the car, at a coin price.</summary>
	static void CarMountsAndParts(Vehicle car)
	{
		var model = car.vehicleModel;
		model.body.gameObject.AddComponent<Animation>();
		var mounts = CustomizationPlacements.Where(p => p != ePartPlacement.Wheel).Concat(Enumerable.Repeat(ePartPlacement.Wheel, 4)).Append(ePartPlacement.Weapon);
		model.partDummies = mounts.Select((p, i) =>
		{
			var d = PrefabChild<PartDummy>(model, "dummy_" + p + i);
			d.placement = p;
			return d;
		}).ToArray();
		model.frontWheelDummies = model.partDummies.Where(d => d.placement == ePartPlacement.Wheel).Take(2).Select(d => d.transform).ToArray();

		foreach (var placement in CustomizationPlacements)
		{
			string stock = Regex.Replace(placement.ToString(), "(?<=.)([A-Z])", "_$1").ToLower() + "_stock";
			var parts = ((ePartType[])Enum.GetValues(typeof(ePartType)))
				.Where(t => (int)t / 200 == (int)placement && (t.ToString() == stock || t.ToString().Contains(car.vType.ToString()) && !t.ToString().Contains("stock")))
				.Select(t =>
				{
					var part = Resources.Load<Part>("Parts/" + car.vType + "/" + t);
					part.vehicleId = car.vType;
					part.partType = t;
					part.partPlacement = placement;
					part.model_path = part.texture_path = "Parts/" + t;
					part.Requirement = ItemRequirement.Init(t.ToString() == stock ? 0 : 100);
					return part;
				}).ToList();
			car.stockParts.Add(parts.First(p => p.partType.ToString() == stock));
			car.GetPartsByPlacement(placement).AddRange(parts);
		}
	}
}
