// The start: stands in for the Unity player, the host that loads the game's scenes and runs its frame
// loop. The scenes themselves are not shipped, so each builder below makes a scene's root objects under
// the names the code finds them by, with the project's own components and the data a scene would hold,
// in its plainest form; the engine stand-in fills the other serialized fields with blank placeholders.
// Settings: GAME_DATA_DIR or --data DIR (persistentDataPath, default ./PlayerData), GAME_SERVER_PORT or
// --port N (the loopback game server stand-in, default 8787), GAME_SERVER_URL (another game server).
// Reads commands from standard input, one a line: tap NAME, drag NAME DX DY, type TEXT, key KEYCODE, pause,
// resume, wait SECONDS, quit (EOF = quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

static partial class Player
{
	static readonly ePartType[] Weapons = ((ePartType[])Enum.GetValues(typeof(ePartType)))
		.Where(p => p > ePartType.MIN_WEAPON && p < ePartType.MAX_WEAPON || p > ePartType.MIN_TURRET && p < ePartType.MAX_TURRET).ToArray();

	const float RoadLength = 100f;
	const System.Globalization.NumberStyles Float = System.Globalization.NumberStyles.Float;
	static readonly System.Globalization.CultureInfo Invariant = System.Globalization.CultureInfo.InvariantCulture;

	static float Dt { get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f; } }

	static int Main(string[] args)
	{
		string Setting(string flag, string env, string fallback)
		{
			int i = Array.IndexOf(args, flag);
			return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) ?? fallback;
		}
		Application.persistentDataPath = Path.GetFullPath(Setting("--data", "GAME_DATA_DIR", "PlayerData"));
		Directory.CreateDirectory(Application.persistentDataPath);
		var server = new GameServerStandIn();
		server.Start(int.Parse(Setting("--port", "GAME_SERVER_PORT", "8787")));
		ServerCommunication.URL_game = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? server.Url;
		Console.WriteLine("Player: data " + Application.persistentDataPath + ", game server " + ServerCommunication.URL_game);

		SetUpPrefabs();
		Host.RegisterScene(0, "Splash", SplashScene);
		Host.RegisterScene(1, "Garage", GarageScene);
		Host.RegisterScene(2, "Endless", MissionScene);
		Host.RegisterScene(3, "Intro", IntroScene);
		Host.RegisterScene(4, "Benchmark", BenchmarkScene);
		Host.Step(Dt);

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			var parts = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "tap":
					var go = Find(arg);
					if (go == null) Console.WriteLine("Player: no active object named '" + arg + "'");
					else Host.Tap(go, Dt);
					break;
				case "drag":
					var d = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					var dragged = d.Length == 3 ? Find(d[0]) : null;
					if (dragged != null && float.TryParse(d[1], Float, Invariant, out float dx) && float.TryParse(d[2], Float, Invariant, out float dy))
						Host.Drag(dragged, dx, dy, Dt);
					else Console.WriteLine("Player: drag takes the name of an active object and DX DY in pixels");
					break;
				case "hold":
					var h = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					if (h.Length == 2 && float.TryParse(h[0], Float, Invariant, out float hx) && float.TryParse(h[1], Float, Invariant, out float held))
						Host.Hold(hx, held, Dt);
					else Console.WriteLine("Player: hold takes X in pixels and SECONDS");
					break;
				case "tilt":
					if (float.TryParse(arg, Float, Invariant, out float tilt)) Host.Tilt(tilt);
					else Console.WriteLine("Player: tilt takes the sideways acceleration X");
					break;
				case "type":
					if (arg == "") Console.WriteLine("Player: type takes the text to type");
					else if (!Host.Type(arg)) Console.WriteLine("Player: no keyboard is open");
					break;
				case "pause":
				case "resume":
					Host.ApplicationPause(parts[0] == "pause");
					break;
				case "key":
					if (Enum.TryParse(arg, true, out KeyCode key)) Host.PressKey(key, Dt);
					else Console.WriteLine("Player: no key code '" + arg + "'");
					break;
				case "wait":
					if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
						for (float t = 0; t < seconds - 1e-4f; t += Dt) Host.Step(Dt);
					else Console.WriteLine("Player: wait takes seconds");
					break;
				case "quit":
					Host.ApplicationQuit();
					break;
				default:
					Console.WriteLine("Player: commands are tap NAME, drag NAME DX DY, hold X SECONDS, tilt X, type TEXT, key KEYCODE, pause, resume, wait SECONDS, quit");
					break;
			}
		}
		Host.ApplicationQuit();
		server.Stop();
		return 0;
	}

	/// <summary>The newest active object of that name (a path "a/b" as GameObject.Find takes it; "name#N" the N-th oldest, as a list's N-th tile).</summary>
	static GameObject Find(string name)
	{
		if (name.Contains('/')) return GameObject.Find(name);
		if (name.Contains('#')) return Object.FindObjectsOfType<Transform>().Where(t => t.name == name.Split('#')[0]).ElementAtOrDefault(int.Parse(name.Split('#')[1]) - 1)?.gameObject;
		return Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name)?.gameObject;
	}

	// ---- prefabs: Resources gives inert blank prefabs; these set in them what the code reads by index, name or
	// type (vehicle, weapon and road data, list rows, tabs, button colliders), in its plainest form ----

	/// <summary>Points prefab fields at the blank prefab of their type (dropping a placeholder that filling made).</summary>

	static void PrefabFields(object owner, params string[] names)
	{
		foreach (var n in names)
		{
			var f = owner.GetType().GetField(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f.GetValue(owner) is Component old && old) Object.DestroyImmediate(old.gameObject);
			f.SetValue(owner, Resources.Load(f.FieldType.Name, f.FieldType));
		}
	}

	/// <summary>Gives an array field of a prefab n blank entries (children named after the field), as the prefab would hold.</summary>
	static void Entries(Component owner, string name, int n)
	{
		var f = owner.GetType().GetField(name);
		var a = Array.CreateInstance(f.FieldType.GetElementType(), n);
		for (int i = 0; i < n; i++)
		{
			var e = Resources.Load(owner.GetInstanceID() + "/" + name + i, a.GetType().GetElementType());
			((e as GameObject) ?? (e as Component)?.gameObject)?.transform.SetParent(owner.transform, false);
			a.SetValue(e, i);
		}
		f.SetValue(owner, a);
	}

	static void Tabs(Component screen, int n)
	{
		Entries(screen, "btnSubMenus", n);
		Entries(screen, "goSubMenusContent", n);
	}

	/// <summary>The children a scroll list's item template holds, found by name.</summary>
	static void ListItem(GameObject template, string icon, string label = "lbl_name")
	{
		var parts = new (string, Type)[] { ("lbl_name", typeof(TextMesh)), (label, typeof(TextMesh)), ("bg_tier", typeof(MeshRenderer)),
			("Tier_Icon", typeof(ZZSprite)), (icon, typeof(MeshRenderer)), ("go_has", typeof(Transform)), ("go_locked", typeof(Transform)) };
		foreach (var (name, type) in parts.Distinct())
		{
			var c = (Component)Resources.Load(template.GetInstanceID() + "/" + name, type);
			c.transform.SetParent(template.transform, false);
		}
	}

	static void MissionRows(GUI_Map_InfoPanel_Mission info)
	{
		Entries(info.missionDatas, "missions", 3);
		foreach (var row in info.missionDatas.missions) Entries(row, "mat_missionTypes", Enum.GetValues(typeof(Mission.eIconType)).Length);
	}

	internal static void SetUpPrefabs()
	{
		foreach (eVehicle v in Enum.GetValues(typeof(eVehicle)))
		{
			var car = Resources.Load<Vehicle>("Vehicles/" + v);
			car.vType = v;
			car.gameObject.AddComponent<VehiclePhysics>();
			car.gameObject.AddComponent<Rigidbody>();
			car.vehicleModel.meshRenderer.sharedMaterials = new[] { Resources.Load<Material>("Vehicles/" + v) };
			car.vehicleEffects.softShadow.gameObject.AddComponent<MeshRenderer>();
		}
		foreach (var p in Weapons)
		{
			var weapon = Resources.Load<Part>("Weapons/" + p);
			weapon.partType = p;
			weapon.partPlacement = ePartPlacement.Weapon;
			var kind = p.ToString().Contains("shotgun") ? typeof(WeaponShotgun) : p.ToString().Contains("rocket") ? typeof(WeaponRocketLauncher)
				: p.ToString().Contains("turret") ? typeof(WeaponTurretArena) : typeof(WeaponDumbMachineGun);
			((Component)Resources.Load("Weapons/" + p + "/weapon", kind)).transform.SetParent(weapon.transform, false);
		}
		foreach (Road.eID id in Enum.GetValues(typeof(Road.eID)))
		{
			var road = Resources.Load<Road>("Roads/" + id);
			road.ID = id;
			road.length = RoadLength;
			road.type = Enum.GetValues(typeof(Road.eType)).Cast<Road.eType>().FirstOrDefault(t => id.ToString().StartsWith(t.ToString()));
		}
		Tabs(Resources.Load<GUI_Store>("GUI_Store"), 4);
		var inventory = Resources.Load<GUI_Inventory>("GUI_Inventory");
		Tabs(inventory, 3);
		Tabs(Resources.Load<GUI_Profile>("GUI_Profile"), 3);
		var forge = inventory.guiForge;
		foreach (Component panel in new Component[] { forge, inventory.guiTokens })
			foreach (var f in panel.GetType().GetFields().Where(f => f.FieldType == typeof(TextMesh[]))) Entries(panel, f.Name, 4);
		Entries(forge, "slots", 3);
		for (int i = 0; i < 3; i++)
		{
			forge.slots[i].idx = i;
			forge.slots[i].type = new[] { eTimerType.forge, eTimerType.forge2, eTimerType.forge3 }[i];
		}
		ListItem(Resources.Load<GUI_Garage>("GUI_Garage").go_scrollListItem, "car_icon");
		ListItem(Resources.Load<GUI_Weapons>("GUI_Weapons").go_scrollListItem, "weapon_icon", "lbl_tier");
		var store = Resources.Load<GUI_Store>("GUI_Store");
		foreach (var item in new[] { store.mystery_go_scrollListItem, store.bundle_go_scrollListItem, store.bundleCar_go_scrollListItem })
			item.gameObject.SetActive(false);
		var topBar = Resources.Load<GUI_TopBar>("GUI_TopBar");
		PrefabFields(topBar, "p_avatar_pic");
		foreach (var n in new[] { "menuButtons", "menuLines", "menuButtonBadges", "menuTitles" }) Entries(topBar, n, 8);
		MissionRows(Resources.Load<GUI_Map>("GUI_Map").guiMissionInfo);
		PrefabFields(Resources.Load<GUI_AvatarSelection>("GUI_AvatarSelection"), "p_avatar_pic");
		PrefabFields(Resources.Load<GUI_Profile>("GUI_Profile"), "p_avatar_pic");
		PrefabFields(Resources.Load<GameLogic>("GameLogic"), "p_GUIhud");
		var hud = Resources.Load<GUI_HUD>("GUI_HUD");
		PrefabFields(hud, "p_avatar_pic");
		hud.spr_enduranceScore.frames = new List<ZZSprite.ZZFrame> { new ZZSprite.ZZFrame(), new ZZSprite.ZZFrame() }; // distance, kills
		foreach (var n in new[] { "goMissionParams", "txt_missionTitles", "txt_missionValues", "goMissionCompleted", "goMissionFailed", "progressBars" }) Entries(hud, n, 3);
		PrefabFields(Resources.Load<GUI_StartGame>("GUI_StartGame"), "p_guiMissionInfo", "p_guiChallengeInfo", "p_guiEnduranceInfo", "pRecommendationComponent");
		MissionRows(Resources.Load<GUI_Map_InfoPanel_Mission>("GUI_Map_InfoPanel_Mission"));
		var reward = Resources.Load<GUI_GetReward_2D>("GUI_GetReward_2D");
		reward.particles.Add(Resources.Load<ParticleSystem>(reward.GetInstanceID() + "/particle"));
		reward.particles[0].transform.SetParent(reward.transform, false);
		Menus();
		Screens();
		Popups();
		// Every screen's buttons carry the 2D collider that taps hit and the layout code sizes.
		var screens = typeof(GUI_Base).Assembly.GetTypes().Where(t => typeof(GUI_Base).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
		foreach (var t in screens)
			foreach (var b in ((Component)Resources.Load(t.Name, t)).GetComponentsInChildren<Transform>(true))
				if (b.name.StartsWith("btn") && !b.GetComponent<BoxCollider2D>()) b.gameObject.AddComponent<BoxCollider2D>();
		foreach (var b in topBar.menuButtons) b.gameObject.AddComponent<BoxCollider2D>();
		AgeVerification();
		RunPrefabs();
		WeaponPrefabs();
		ModePrefabs();
	}

	/// <summary>The road pattern lists the modes load (story tiers by their TierMap rows, alleys, challenge tasks, endurance):
	/// one pattern a road long with a few objects (Run.cs), given once (the modes are read when a mission scene loads).</summary>
	static void PatternLists()
	{
		var paths = Enumerable.Range(1, 4).SelectMany(t => Resources.Load<TextAsset>("Patterns/Tier_" + t + "/TierMap").text.Split('\n')
			.Select(r => "Tier_" + t + "/" + r.Trim()).Append("Tier_" + t + "/Narrow"))
			.Concat(MissionSystem.MissionLevels.OfType<GMChallenge>().SelectMany(c => Enumerable.Range(0, c.Tasks.Count).Select(i => "Challenge/" + c.levelID + "/" + i)))
			.Concat(MissionSystem.MissionLevels.OfType<GMEndurance>().Select(e => "Endurance/" + e.levelID));
		foreach (var list in paths.Select(p => Resources.Load<Transform>("Patterns/" + p)).Where(l => l.childCount == 0))
		{
			var pattern = Resources.Load<RoadObjectPattern>(list.GetInstanceID() + "/pattern");
			pattern.transform.SetParent(list, false);
			pattern.length = RoadLength;
			pattern.patternType = list.name == "Narrow" ? RoadObjectPattern.ePattern.Narrow : RoadObjectPattern.ePattern.General;
			PatternElements(pattern);
			if (pattern.patternType == RoadObjectPattern.ePattern.General) RampPattern(list, pattern);
		}
	}

	// ---- scenes ----

	static T Root<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		var c = Root<T>(name);
		c.transform.SetParent(parent.transform, false);
		return c;
	}

	/// <summary>A scene field left unassigned: Unity's "None", an object that compares equal to null (so no placeholder fills it).</summary>
	static T None<T>() where T : Component
	{
		var c = new GameObject("None").AddComponent<T>();
		Object.DestroyImmediate(c.gameObject);
		return c;
	}

	static Camera MainCamera(Transform parent = null)
	{
		var cam = Root<Camera>("Main Camera");
		cam.gameObject.tag = "MainCamera";
		if (parent != null) cam.transform.SetParent(parent, false);
		return cam;
	}

	static void AddLocalization()
	{
		var l = Root<Localization>("Localization");
		l.defaultLanguageId = Language.eLanguage.USA;
		// The languages Options offers.
		l.languages = new[] { Language.eLanguage.USA, Language.eLanguage.German, Language.eLanguage.Portugal, Language.eLanguage.Spanish, Language.eLanguage.Russian,
			Language.eLanguage.Chinese, Language.eLanguage.Japanese, Language.eLanguage.Korean, Language.eLanguage.Thai, Language.eLanguage.Hungarian }
			.Select(id => new Language { language = id, Enabled = true }).ToList();
		// The scene's word lists, from src/Localization.tsv (key, English, German; tab-separated, one key a line):
		// the others keep empty lists, so GetWord falls back to English.
		foreach (var f in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.tsv")).Select(line => line.Split('\t')))
		{
			l.languages[0].dictionary.Add(new Language.Word(f[0], f[1], false));
			l.languages[1].dictionary.Add(new Language.Word(f[0], f[2], false));
		}
	}

	static Storage AddStorage(GameObject on)
	{
		var s = on.AddComponent<Storage>();
		var vehicles = ((eVehicle[])Enum.GetValues(typeof(eVehicle))).Where(v => v != eVehicle.max).ToArray();
		s.vehicleTypes = vehicles;
		s.vehiclePaths = vehicles.Select(v => "Vehicles/" + v).ToArray();
		s.weapons = Weapons.Select(p => Resources.Load<Part>("Weapons/" + p)).ToArray();
		s.VehiclePics = Enumerable.Range(0, 14).Select(i => new Sprite { resourceName = "VehiclePic" + i }).ToList();
		s.WeaponPics = Enumerable.Range(0, 10).Select(i => new Sprite { resourceName = "WeaponPic" + i }).ToList();
		s.tierDatas = ((eTier[])Enum.GetValues(typeof(eTier))).Select(t => new TierData { id = t, localizeID = "TIER_" + t }).ToList();
		s.weaponCollectionDatas = ((eWeaponCollection[])Enum.GetValues(typeof(eWeaponCollection))).Select(c => new WeaponCollectionData { id = c }).ToList();
		PrefabFields(s, "specialWeapon");
		return s;
	}

	static CGame Game(params Type[] with)
	{
		var game = Root<CGame>("CGame");
		foreach (var t in with) game.gameObject.AddComponent(t);
		game.storage = AddStorage(game.gameObject);
		PrefabFields(game, "p_Gamelogic");
		return game;
	}

	static Pool Pool<T>(string prefab) where T : PoolObject
	{
		return new Pool { prefab = { Resources.Load<T>(prefab) }, canGenerateNewObject = true };
	}

	static void Sounds()
	{
		Root<SoundManager>("SoundManager").InGameMusics = Enumerable.Range(0, 4).Select(i => Resources.Load<AudioSource>("Music" + i)).ToList();
	}

	static void Gui()
	{
		var gui = Root<GUI_2D>("GUI_2D");
		PrefabFields(gui, "p_guiTopBar", "guiUpgradeComponentPrefab");
	}

	static void SplashScene()
	{
		var splash = Root<ZZSplash>("ZZSplash");
		splash.cam = MainCamera();
		PushNotifications();
	}

	static void BenchmarkScene()
	{
		AddLocalization();
		var b = Root<Benchmark>("Benchmark");
		b.cam_ultra = MainCamera();
	}

	internal static void IntroScene()
	{
		AddLocalization();
		MainCamera();
		var subtitle = Root<GUI_IntroSubtitle>("GUI_IntroSubtitle");
		subtitle.enabled = false;
		var intro = Root<ZZIntro>("ZZIntro");
		intro.text = subtitle;
		// The camera clip runs as long as the subtitles (their last goes at 54 s), then the garage loads.
		intro.anim = Child<Animation>(intro, "anim");
		intro.anim.AddClip(new AnimationClip { length = 54f }, "Intro_Camera");
	}

	internal static void GarageScene()
	{
		AddLocalization();
		var rig = Root<GarageCamera>("GarageCamera");
		rig.cam = MainCamera(rig.transform);
		rig.gameObject.AddComponent<Animation>();
		rig.cam.gameObject.AddComponent<LCSocialShareCamera>();
		Root<GarageLogic>("GarageLogic");
		var garageSounds = Root<GarageSounds>("GarageSounds");
		garageSounds.go_sounds = Child<Transform>(garageSounds, "go_sounds").gameObject;
		garageSounds.go_music = Child<Transform>(garageSounds, "go_music").gameObject;
		Child<AudioSource>(garageSounds.go_music.transform, "menu_music");
		Sounds();
		Gui();
		Game();
	}

	/// <summary>The Mission scene: CGame is made last, as its Awake runs GameLogic.Init on the others.</summary>
	internal static void MissionScene()
	{
		AddLocalization();
		// The camera sits under CameraLogic's rig (the turret takes the camera and turns the rig off).
		var cam = MainCamera();
		cam.gameObject.AddComponent<ZZPostEffect>();
		var rig = Root<CameraLogic>("CameraLogic");
		cam.transform.SetParent(rig.transform, false);
		rig.vehicle = None<Vehicle>();
		Sounds();
		Root<ParticleManager>("ParticleManager").pools = Enum.GetNames(typeof(eParticle)).Select(n => Pool<ZParticle>("Particles/" + n)).ToList();
		Root<DeadBodyPool>("DeadBodyPool").pool = Pool<PoolObject>("DeadBody");
		Root<HealthBarPool>("HealthBarPool").pool = Pool<HealthBar>("HealthBar");
		var ambient = Root<AmbientSoundManager>("AmbientSoundManager");
		ambient.ambients = Enum.GetNames(typeof(eAmbientSound)).Select(n => Child<AudioSource>(ambient, n)).ToArray();
		Root<StartCinematic>("StartCinematic");
		RenderSettings.skybox = new Material();
		var road = Root<RoadGenerator>("RoadGenerator");
		road.pool = new RoadPool { prefabs = Enum.GetValues(typeof(Road.eID)).Cast<Road.eID>().Select(id => new RoadItem { ID = id, prefabName = "Roads/" + id, length = RoadLength }).ToList() };
		road.gameObject.AddComponent<RoadEffect>();
		road.gameObject.AddComponent<AmbientEffects>();
		RunScene(rig);
		ModeScene();
		PatternLists();
		Turret();
		Gui();
		Game(typeof(RoadControll));
	}
}
