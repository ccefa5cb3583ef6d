/*
 * Sets up a turret mode from a TurretModeData asset and then moves the shared vehicle along a
 * spline. Init configures the vehicle, HUD, spotlight, scene light, sky, fog, post effects and
 * camera through the GameLogic and CameraLogic singletons. Awake publishes the instance and Start
 * runs Init, so the data must be set before Start. StartGame starts the mover, and OutOfArmor and
 * Finished pause it and disable the equipped weapon.
 */
using UnityEngine;

public class TurretArena : MonoBehaviour {
	public static TurretArena instance;

	private TurretModeData data;

	CatmullRomMover mover;

	/// <summary>
	/// Call this before Start, because Init reads data without a null check.
	/// </summary>
	public void SetTurretModeData (TurretModeData turretModeData) {
		data = turretModeData;
	}

	public TurretModeData GetTurretModeData () {
		return data;
	}

	void Awake () {
		instance = this;
	}

	void Start () {
		Init ();
	}

	/// <summary>
	/// Depends on Init having created the mover, so calling it before Start throws.
	/// </summary>
	public void StartGame () {
		mover.StartMoving ();
	}

	public void Init () {
		// init vehicle
		GameLogic.Instance.vehicle.InitTurretMode (data.weaponSaveData);

		// set fuel and 1 armor
		GameLogic.Instance.vehicle.maxFuel = data.fuel;
		GameLogic.Instance.vehicle._actualFuel = data.fuel;
		GameLogic.Instance.vehicle.maxArmor = 1;
		GameLogic.Instance.vehicle._actualArmor = 1;

		// add to vehicle the vehicle mover
		mover = GameLogic.Instance.vehicle.gameObject.AddComponent<CatmullRomMover> ();
		// The mover follows the road generator's spline, and every tuning value is copied straight
		// from data.
		mover.spline = GameLogic.Instance.roadObjectGenerator.GetSpline ();
		mover.speed = data.splineMoverSpeed;
		mover.maxStep = data.splineMoverMaxStep;
		mover.threshold = data.splineMoverThreshold;
		mover.maxIterations = data.splineMoverMaxIterations;

		// disable vehiclePhysics and vehicleController on the vehicle
		GameLogic.Instance.vehicle.vehiclePhysics.enabled = false;
		// Turning off physics and the controller and making the rigidbody kinematic leaves
		// position control to the mover alone, so forces and input can't fight the spline motion.
		GameLogic.Instance.vehicle.enabled = false;
		GameLogic.Instance.vehicle.GetComponent<Rigidbody>().isKinematic = true;

		// update hud
		GameLogic.Instance.hud.SetBeastModeVisible (false);
		GameLogic.Instance.hud.SetWeaponVisible (false);
		GameLogic.Instance.hud.SetTurretVisible (true);
		GameLogic.Instance.hud.SetControlsVisible (false);
		GameLogic.Instance.hud.go_armor.SetActive (false);

		// set up spotlight
		Weapon w = GameLogic.Instance.vehicle.GetEquipedWeapon ();
		// This cast throws if the equipped weapon is not a WeaponTurretArena, so turret mode needs
		// that weapon type.
		WeaponTurretArena weapon = (WeaponTurretArena)w;

		if (data.useSpotlight) {
			weapon.spotlight.range = data.spotlightRange;
			weapon.spotlight.spotAngle = data.spotlightAngle;
			weapon.spotlight.color = data.spotlightColor;
			weapon.spotlight.intensity = data.spotlightIntensity;
			weapon.spotlight.transform.localEulerAngles = data.spotlightRotation;
			weapon.spotlightFireIntensity = data.spotlightFireIntensity;
		} else {
			weapon.spotlight.enabled = false;
		}

		// change scene light
		if (data.useDirectionalLight) {
			CameraLogic.Instance.sceneLight.color = data.directionalLightColor;
			CameraLogic.Instance.sceneLight.intensity = data.directionalLightIntensity;
			CameraLogic.Instance.sceneLight.transform.eulerAngles = data.directionalLightRotation;
			if(data.useDirectionalLightShadow){
				CameraLogic.Instance.sceneLight.shadows = LightShadows.Hard;
				CameraLogic.Instance.sceneLight.shadowStrength = data.directionalLightShadowSrtength;
			}else{
				CameraLogic.Instance.sceneLight.shadows = LightShadows.None;
			}
		} else {
			CameraLogic.Instance.sceneLight.enabled = false;
		}

		// change ambient light
		RenderSettings.ambientIntensity = data.ambientLightIntensity;
		RenderSettings.ambientLight = data.ambientLightColor;

		// change skybox
		if (data.useSkybox) {
			RenderSettings.skybox = Resources.Load<Material>(data.skyboxMaterial);
		} else {
			// With no skybox, the camera clears to the fog colour, so the background matches the
			// fog.
			Camera.main.backgroundColor = data.fogColor;
			Camera.main.clearFlags = CameraClearFlags.SolidColor;
		}

		// change fog
		RenderSettings.fogColor = data.fogColor;
		RenderSettings.fogStartDistance = data.fogStart;
		RenderSettings.fogEndDistance = data.fogEnd;

		// change lut
		if (ZZPostEffect.instance.enabled) {
			// The old references are cleared first so UnloadUnusedAssets can free the previous LUT
			// textures before the new ones load.
			GameLogic.Instance.ingameMainLUT = null;
			GameLogic.Instance.explosionLUT = null;
			Resources.UnloadUnusedAssets ();
			GameLogic.Instance.ingameMainLUT = Resources.Load<Texture2D> (data.chromaticaMainLUT);
			GameLogic.Instance.explosionLUT = Resources.Load<Texture2D> (data.chromaticaExplosionLUT);

			ZZPostEffect.instance.ChangeLUTTexture (GameLogic.Instance.ingameMainLUT, 1, 0);

			// change the bloom
			ZZPostEffect.instance.Bloom_Threshold = data.bloomThreshold;
			ZZPostEffect.instance.Bloom_Intensity = data.bloomIntensity;
		}

		// camera fov
		Camera.main.fieldOfView = data.cameraFOV;

		// dust
		ParticleSystem vfxDust = Instantiate (Resources.Load<ParticleSystem> ("VFX_Turret_Desert_Dust"));

	}

	/// <summary>
	/// This does the same as Finished: it stops the vehicle on the spline and disables the weapon
	/// component.
	/// </summary>
	public void OutOfArmor () {
		mover.PauseMoving ();
		// disable the weapon
		Weapon w = GameLogic.Instance.vehicle.GetEquipedWeapon ();
		WeaponTurretArena weapon = (WeaponTurretArena)w;
		weapon.enabled = false;
	}

	public void Finished () {
		mover.PauseMoving ();
		// disable the weapon
		Weapon w = GameLogic.Instance.vehicle.GetEquipedWeapon ();
		WeaponTurretArena weapon = (WeaponTurretArena)w;
		weapon.enabled = false;
	}
}
