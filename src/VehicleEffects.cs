/*
 * Drives a vehicle's visual effects: particles for hits, nitro, gear shifts and wheel smoke, plus
 * skid trails, flames, engine smoke and pickup flashes. Init must run first, since it stores the
 * vehicle, fills the nitro and shift lists from ParticleDummy children and caches the hit particle
 * children and curves that the other methods read. After that, callers switch effects on and off
 * through the public methods, and gear shifts trigger the shift effect on their own through the
 * vehicle's OnShifting event. Wheel smoke instances are created per wheel, kept in a list and
 * destroyed as a group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

public class VehicleEffects : MonoBehaviour
{
    /// <summary>
    /// Hit and MetalHit are 0 and 1 and index the effects array directly. Nitro and Shift come
    /// after MAX_EFFECT, as 101 and 102, and Play and Stop route them to their own lists instead.
    /// </summary>
    public enum eVehicleEffect
    {
        Hit,
        MetalHit,
        MAX_EFFECT = 100,
        Nitro,
        Shift
    }

    /// <summary>
    /// Indexed by the integer value of eVehicleEffect, so slot 0 is Hit and slot 1 is MetalHit.
    /// </summary>
    public ParticleSystem[] effects;
    [HideInInspector] public List<Animation> nitroFX;
    [HideInInspector] public List<ParticleSystem> shiftFX;

    public List<Trail> skidmarks;
    public VehicleSoftShadow softShadow;
    public Material carMat;
    public ParticleSystem leftWheelSmokePrefab_forest;
    public ParticleSystem rightWheelSmokePrefab_forest;
    public ParticleSystem leftWheelSmokePrefab_desert;
    public ParticleSystem rightWheelSmokePrefab_desert;
    public ParticleSystem leftWheelSmokePrefab_urban;
    public ParticleSystem rightWheelSmokePrefab_urban;
    public Material fuelEffectMaterial;
    public Material armorEffectMaterial;
    public Material ammoEffectMaterial;
    public Material beastEffectMaterial;

    public TextureScrollEffect powerupEffects;

    public ParticleSystem barrierHitParticle;
    public AnimationCurve barrierHitForceCurve;

    private ParticleSystem[] barrierHitParticles;

    public ParticleSystem carHitParticle;
    public AnimationCurve carHitForceCurve;
    private ParticleSystem[] carHitParticles;

    /// <summary>
    /// Constant 1 across the lifetime; it scales the barrier hit velocity without changing it over
    /// time.
    /// </summary>
    private AnimationCurve curve;
    /// <summary>
    /// Falls from 1 to 0, so the barrier hit speed limit shrinks to zero by the end of each
    /// particle's life.
    /// </summary>
    private AnimationCurve curve2;

    public ParticleSystem crusherHitParticle;
    private Vehicle vehicle;


    private bool wheelSmokeEnabled;
    private List<ParticleSystem> wheelSmokes = new List<ParticleSystem>();
    public List<ParticleSystem> flames = new List<ParticleSystem>();
    private int fires;
    private float fireTimer;
    private bool fire;
    public GameObject engineSmoke;

    public void Init(Vehicle vehicle)
    {
        this.vehicle = vehicle;

        nitroFX = new List<Animation>();
        shiftFX = new List<ParticleSystem>();
        var dummies = vehicle.GetComponentsInChildren<ParticleDummy>();
        foreach (var dummy in dummies)
        {
            // A dummy is kept only if none of the vehicle's added parts has a type listed in its
            // denyingParts; one match is enough to skip it.
            if (dummy != null)
                if (dummy.type == ParticleDummy.eParticleType.NitroFX)
                {
                    var check = true;
                    foreach (var part in vehicle.addedParts)
                        if (dummy.denyingParts.Contains(part.partType))
                        {
                            check = false;
                            break;
                        }

                    if (check)
                        nitroFX.Add(dummy.gameObject.GetComponent<Animation>());
                }

            if (dummy != null)
                if (dummy.type == ParticleDummy.eParticleType.ShiftFX)
                {
                    var check = true;
                    foreach (var part in vehicle.addedParts)
                        if (dummy.denyingParts.Contains(part.partType))
                        {
                            check = false;
                            break;
                        }

                    if (check)
                        shiftFX.Add(dummy.gameObject.GetComponent<ParticleSystem>());
                }
        }

        // Caches the child systems once, so each hit only has to adjust modules rather than search
        // the hierarchy.
        barrierHitParticles = barrierHitParticle != null ? barrierHitParticle.GetComponentsInChildren<ParticleSystem>() : null;
        carHitParticles = carHitParticle != null ? carHitParticle.GetComponentsInChildren<ParticleSystem>() : null;

        curve = new AnimationCurve();
        curve.AddKey(0, 1f);
        curve.AddKey(1, 1f);

        curve2 = new AnimationCurve();
        curve2.AddKey(0, 1f);
        curve2.AddKey(1, 0f);

        // Every shift event from the vehicle replays all kept shift particle systems; the shift
        // direction is ignored.
        this.vehicle.OnShifting += dir => { Play(eVehicleEffect.Shift); };
    }

    public void Play(eVehicleEffect effect)
    {
        switch (effect)
        {
            case eVehicleEffect.Nitro:
                foreach (var fx in nitroFX)
                    if (fx != null)
                        fx.Play("Start");
                break;
            case eVehicleEffect.Shift:
                foreach (var fx in shiftFX)
                    if (fx != null)
                        fx.Play(true);
                break;
            // Any value without its own case indexes effects by its number; Nitro and Shift never
            // reach this branch.
            default:
                effects[(int) effect].Play();
                break;
        }
    }

    /// <summary>
    /// Has no Nitro or Shift case, so the enum value always indexes effects directly.
    /// </summary>
    public void Play(eVehicleEffect effect, Vector3 localPos)
    {
        effects[(int) effect].transform.localPosition = localPos;
        effects[(int) effect].Play();
    }

    public void Stop(eVehicleEffect effect)
    {
        switch (effect)
        {
            case eVehicleEffect.Nitro:
                foreach (var fx in nitroFX)
                    if (fx != null)
                        fx.Play("Stop");
                break;
            case eVehicleEffect.Shift:
                foreach (var fx in shiftFX)
                    if (fx != null)
                        fx.Stop(true);
                break;
            default:
                effects[(int) effect].Stop();
                break;
        }
    }

    public void PlayBarrierHitParticle(Vector3 pos)
    {
        if (barrierHitParticle == null)
            return;

        barrierHitParticle.transform.position = pos;

        // Velocities are taken from the vehicle's forward speed at the moment of impact. For
        // example, with velocity.z of 20, particles get a world z velocity of 16 and a speed limit
        // that starts at 3 and falls to 0.
        foreach (var p in barrierHitParticles)
        {
            if (p == null)
                continue;

            var velocityMod = p.velocityOverLifetime;
            velocityMod.enabled = true;
            // World space, so the particles keep the impact velocity instead of following the
            // vehicle after they are emitted.
            velocityMod.space = ParticleSystemSimulationSpace.World;
            velocityMod.z = new ParticleSystem.MinMaxCurve(vehicle.vehiclePhysics.velocity.z*0.8f, curve);

            var limitVelocityMod = p.limitVelocityOverLifetime;
            limitVelocityMod.enabled = true;
            limitVelocityMod.limit = new ParticleSystem.MinMaxCurve(vehicle.vehiclePhysics.velocity.z*0.15f, curve2);
        }

        barrierHitParticle.Play();
    }

    public void PlayCarHitParticle(Vector3 pos)
    {
        if (carHitParticle == null)
            return;

        carHitParticle.transform.position = pos;

        // One curve is shared by all child systems; with velocity.z of 20 the peak z velocity is
        // 26, shaped over lifetime by carHitForceCurve.
        var minmax = new ParticleSystem.MinMaxCurve(vehicle.vehiclePhysics.velocity.z*1.3f, carHitForceCurve);
        // Unlike the barrier hit, this loop has no null check and does not enable the module or
        // set its space, so it relies on the prefab's own settings.
        foreach (var p in carHitParticles)
        {
            var velocityMod = p.velocityOverLifetime;
            velocityMod.z = minmax;
        }

        carHitParticle.Play();
    }

    public void PlayCrusherHitParticle()
    {
        if (crusherHitParticle == null)
            return;

        crusherHitParticle.Play();
    }

    public void StopCrusherHitParticle()
    {
        if (crusherHitParticle == null)
            return;
        crusherHitParticle.Stop();
    }


    public void EmitSkidMarks(bool emit)
    {
        foreach (var trail in skidmarks)
            trail.Emit = emit;
    }

    public void SetSoftShadow(float y, float distY, float angleX)
    {
        if (softShadow != null)
            softShadow.Set(y, distY, angleX);
    }

    public void AddWheelSmoke(Transform wheel, int side, Road.eType type)
    {
        ParticleSystem leftWheelSmokePrefab = null;
        ParticleSystem rightWheelSmokePrefab = null;

        // Road types without a case leave both prefabs null, and the method adds nothing.
        switch (type)
        {
            case Road.eType.desert:
                leftWheelSmokePrefab = leftWheelSmokePrefab_desert;
                rightWheelSmokePrefab = rightWheelSmokePrefab_desert;
                break;
            case Road.eType.forest:
                leftWheelSmokePrefab = leftWheelSmokePrefab_forest;
                rightWheelSmokePrefab = rightWheelSmokePrefab_forest;
                break;
            case Road.eType.urban:
                leftWheelSmokePrefab = leftWheelSmokePrefab_urban;
                rightWheelSmokePrefab = rightWheelSmokePrefab_urban;
                break;
        }

        // Both prefabs of the pair must be assigned, even though each call instantiates only one
        // of them.
        if (leftWheelSmokePrefab == null || rightWheelSmokePrefab == null)
            return;

        ParticleSystem go;
        // A side of -1 selects the left prefab; any other value selects the right one.
        if (side == -1)
            go = Instantiate(leftWheelSmokePrefab) as ParticleSystem;
        else
            go = Instantiate(rightWheelSmokePrefab) as ParticleSystem;

        go.transform.parent = transform;
        // The wheel's local position is copied, not its world position, so the smoke lines up only
        // when the wheel and this object share the same parent frame.
        go.transform.localPosition = wheel.localPosition;
        // For the camaro, the smoke is turned 180 degrees around Y.
        if (vehicle.vType == eVehicle.camaro)
            go.transform.Rotate(0, 180, 0);
        wheelSmokes.Add(go);
    }

    /// <summary>
    /// Destroys each smoke's GameObject before emptying the list. wheelSmokeEnabled is left as it
    /// was, so enabling again with the same value right after returns early.
    /// </summary>
    public void ClearWheelSmokes()
    {
        for (var i = 0; i < wheelSmokes.Count; i++)
            Destroy(wheelSmokes[i].gameObject);
        wheelSmokes.Clear();
    }

    public void EnableWheelSmokes(bool e)
    {
        Debug.Log("EnableWheelSmokes - " + e);
        // Skipping a repeat call avoids restarting systems that are already playing.
        if (wheelSmokeEnabled == e)
            return;
        wheelSmokeEnabled = e;
        // Play(true) and Stop(true) also act on each smoke's child particle systems.
        for (var i = 0; i < wheelSmokes.Count; i++)
            if (wheelSmokeEnabled)
                wheelSmokes[i].Play(true);
            else
                wheelSmokes[i].Stop(true);
    }

    /// <summary>
    /// Only resets the fire counter and timer and raises the fire flag; nothing in these methods
    /// reads them.
    /// </summary>
    public void StartFireGround()
    {
        fires = 0;
        fireTimer = 0;
        fire = true;
    }

    public void SetOnFire(bool b)
    {
        if (flames == null || flames.Count == 0)
            return;

        // Turning fire off hides every flame. Turning it on shows just one.
        if (!b)
        {
            foreach (var flame in flames)
                flame.gameObject.SetActive(false);
            return;
        }

        // Random.Range with integers excludes the upper bound, so any index from 0 to Count-1 can
        // be picked. Repeated calls can show more flames or pick one already shown.
        var i = flames[UnityEngine.Random.Range(0, flames.Count)];
        if (i == null)
            return;
        i.gameObject.SetActive(b);
    }

    public void PlayPowerupEffect(RoadObject.eRoadObjectType type)
    {
        // Each pickup swaps the shared effect material and then plays its own animation clip.
        // Types without a case change nothing.
        switch (type)
        {
            case RoadObject.eRoadObjectType.powerup_fuel:
                powerupEffects.renderer.material = fuelEffectMaterial;
                powerupEffects.GetComponent<Animation>().Play("Car_Item_Pickup_02");
                break;
            case RoadObject.eRoadObjectType.powerup_repairkit:
                powerupEffects.renderer.material = armorEffectMaterial;
                powerupEffects.GetComponent<Animation>().Play("Car_Item_Pickup_01");
                break;
            case RoadObject.eRoadObjectType.powerup_nitro:
                powerupEffects.renderer.material = beastEffectMaterial;
                powerupEffects.GetComponent<Animation>().Play("Car_Item_Pickup_04");
                break;
            case RoadObject.eRoadObjectType.supply_crate:
                powerupEffects.renderer.material = ammoEffectMaterial;
                powerupEffects.GetComponent<Animation>().Play("Car_Item_Pickup_03");
                break;
        }
    }

    public void SetEngineSmoke(bool b)
    {
        if (!b)
        {
            engineSmoke.SetActive(false);
            return;
        }

        // Smoke appears only after the coroutine's delay, while turning it off above takes effect
        // at once.
        StartCoroutine(DelayEngineSmoke());
    }

    IEnumerator DelayEngineSmoke()
    {
        yield return new WaitForSeconds(0.513f);
        // Activates the smoke only if it is not already active in the hierarchy.
        if (!engineSmoke.activeInHierarchy)
            engineSmoke.SetActive(true);
    }

    public void Update()
    {
    }
}
