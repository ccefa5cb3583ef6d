/*
 * Holds a player vehicle's part lists, equipped weapons and run stats, and turns road collisions
 * into armor, fuel, score, mission and achievement updates. Init is the entry point: it loads the
 * part data and the vehicle's data table, applies the saved upgrade levels, and lets the model and
 * physics set themselves up. In a run it also works out max fuel, max armor and the ability
 * multipliers. Those values come from the Parameters sum, which reads Datas and
 * upgradedParameters, so SetVehicleSaveData has to run after Datas is set and before Parameters is
 * read. OnCollideRoadObject then uses the stored multipliers and the physics state on each hit,
 * while Update and OnGUI track distance and grabber time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Vehicle : MonoBehaviour
{
    //definition
    public eVehicle vType;

    /// <summary>
    /// Part lists for each placement, filled in the inspector; GetPartsByPlacement returns these
    /// same list objects, so callers that change its result change these fields.
    /// </summary>
    public List<Part> backBumpers;
    public List<Part> frontBumpers;
    public List<Part> paints;
    public List<Part> roof;
    public List<Part> sides;
    public List<Part> wheels;
    public List<Part> windows;

    /// <summary>
    /// Handlers attached to OnShifting receive an int direction; nothing in this class calls the
    /// delegate itself.
    /// </summary>
    public delegate void dOnShifting(int dir);
    public dOnShifting OnShifting;

    //in script refs.
    public VehicleModel vehicleModel;
    [HideInInspector]
    public VehiclePhysics vehiclePhysics;
    public VehicleSound vehicleSound;
    public VehicleEffects vehicleEffects;

    public Transform leftWeaponSlot;
    public Transform rightWeaponSlot;
    public Transform specialWeaponSlot;
    public Transform specialWeaponCameraPos;

    public BestMoments bestMoments;

    /// <summary>
    /// Cast to RoadObject_ZombieNormal by RemoveHangingZombie, so that method expects this type
    /// whenever the field is set.
    /// </summary>
    public RoadObject connectedZombie;
    /// <summary>
    /// World z position of the vehicle at its latest zombie hit; Update measures the distance
    /// driven since then.
    /// </summary>
    private float lastHitZombie = 0;

    public Slicer anim_slicer;
    public Animation specialEffects;

    /// <summary>
    /// addedParts is the list that Parameters, the weapon methods and InitTurretMode read;
    /// stockParts is not read in this class.
    /// </summary>
    public List<Part> stockParts = new List<Part>();
    public List<Part> addedParts = new List<Part>();

    /// <summary>
    /// Rebuilt by InitWeapons and trimmed to one entry by InitTurretMode; the fire, stop, reload
    /// and ammo pickup calls all work over it.
    /// </summary>
    private List<Weapon> equipedWeapons = new List<Weapon>();

    public Vector2 garageShadowScale = Vector2.one;
    public float cameraDistanceInGarage = 8f;
    public Vector3 cameraOffset = new Vector3(0f, 5.3f, -9f);
    public float cameraAngle = 18f;

    /// <summary>
    /// Seconds accumulated by Update during the in-progress special level, split by whether a
    /// zombie occupies one of the first two model slots; OnGUI turns them into a slider value and
    /// Init resets both.
    /// </summary>
    float timeWithGrabbers = 0;
    float timeWithoutGrabbers = 0;

    //DATAS
    [HideInInspector]
    public float maxFuel;
    [HideInInspector]
    public float maxArmor;
    float actFuel;
    [HideInInspector]
    public float _actualFuel { get { return actFuel; } set { actFuel = value; } }
    /// <summary>
    /// Sets current and max fuel to the same value, so a tutorial run starts with a full tank of
    /// exactly this amount.
    /// </summary>
    public void SetTutorialFuel(int fuel)
    {
        actFuel = fuel;
        maxFuel = fuel;
    }
    float actArmour;

    [HideInInspector]
    public float _actualArmor { get { return actArmour; } set { actArmour = value; } }
    public float MaxArmor { get { return maxArmor; } }

    [HideInInspector]
    public float _extraCashMultiplier;
    [HideInInspector]
    public float _extraScoreMultiplier;
    [HideInInspector]
    public float _extraBeastModeTimeMultiplier;
    [HideInInspector]
    public float _killJumperZombieChance;
    [HideInInspector]
    public float _barrierResist;
    [HideInInspector]
    public float _explosiveResist;
    [HideInInspector]
    public float _comboTimer;

    /// <summary>
    /// Only armor and fuel are written here, by SetVehicleSaveData from the saved upgrade levels.
    /// </summary>
    [HideInInspector]
    public VehicleParameters upgradedParameters;
    /// <summary>
    /// Recomputed on every read: the stock parameters from Datas, plus the upgrade values, plus
    /// each added part's parameters. Datas must be assigned first.
    /// </summary>
    public VehicleParameters Parameters
    {
        get
        {
            VehicleParameters parameters = Datas.stockParameters;
            parameters += upgradedParameters;

            foreach (var part in addedParts)
            {
                parameters += part.parameters;
            }

            return parameters;
        }
    }

    [System.NonSerialized]
    public VehicleDatas Datas;

    /// <summary>
    /// Together these track a streak of zombie hits less than half a second apart; see the zombie
    /// cases in OnCollideRoadObject.
    /// </summary>
    float lastTimeZombieHit = 0;
    int zombiesHitInARow = 0;

    /// <summary>
    /// The latest fire particle attached by a striker, barrel or landmine hit; each new hit
    /// overwrites the reference, and RemoveStrikerHitFlame deactivates the one held.
    /// </summary>
    ZParticle strikerHitFlame = null;

    /// <summary>
    /// Returns the stock value plus the upgrade table entry at this level, for example stock armor
    /// 3 and armorUpgradeValues[2] = 2 gives 5. It returns -1 when the level is past the end of the
    /// table or the parameter is neither armor nor fuel.
    /// </summary>
    public float GetVehicleParameterOnLevel(eVehicleParameters vehicleParam, int level)
    {
        switch (vehicleParam)
        {
            case eVehicleParameters.armor:
                // Count > level guards only the upper end; a negative level would still index the
                // list and throw.
                if (Datas.armorUpgradeValues.Count > level) { return (Datas.stockParameters.armor + Datas.armorUpgradeValues[level]); }
                break;

            case eVehicleParameters.fuel:
                if (Datas.fuelUpgradeValues.Count > level) { return (Datas.stockParameters.fuel + Datas.fuelUpgradeValues[level]); }
                break;
        }
        return -1;
    }

    /// <summary>
    /// Adds the VIP fuel or armor bonus on top of GetVehicleParameterOnLevel; the value &gt;= 0
    /// check lets the -1 "no such level" result pass through without a bonus.
    /// </summary>
    public float GetVehicleParameterOnLevelWithVIP(eVehicleParameters vehicleParam, int level)
    {
        float value = GetVehicleParameterOnLevel(vehicleParam, level);
        if (value >= 0)
        {
            switch (vehicleParam)
            {
                case eVehicleParameters.fuel:
                    value += VIPSystem.Instance.FuelBonus;
                    break;

                case eVehicleParameters.armor:
                    value += VIPSystem.Instance.ArmorBonus;
                    break;
            }
        }
        return value;
    }

    /// <summary>
    /// Returns an empty string for armor and fuel and null for any other parameter, so callers can
    /// tell unsupported parameters apart.
    /// </summary>
    public string GetVehicleParameterMetric(eVehicleParameters vehicleParam)
    {
        switch (vehicleParam)
        {
            case eVehicleParameters.armor:
                return string.Empty;
            case eVehicleParameters.fuel:
                return string.Empty;
        }
        return null;
    }

    /// <summary>
    /// Returns the first part whose type matches, searching in the placement order that GetAllPart
    /// uses; returns null when nothing matches.
    /// </summary>
    public Part GetPart(ePartType partType)
    {
        List<Part> allParts = GetAllPart();

        foreach (Part item in allParts)
        {
            if (item.partType == partType)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on every call by joining the seven placement lists in a fixed order.
    /// Changing this list does not change the vehicle's own lists, although the Part objects are
    /// shared.
    /// </summary>
    public List<Part> GetAllPart()
    {
        List<Part> result = new List<Part>();
        result.AddRange(GetPartsByPlacement(ePartPlacement.BackBumper));
        result.AddRange(GetPartsByPlacement(ePartPlacement.FrontBumper));
        result.AddRange(GetPartsByPlacement(ePartPlacement.Paint));
        result.AddRange(GetPartsByPlacement(ePartPlacement.Roof));
        result.AddRange(GetPartsByPlacement(ePartPlacement.Side));
        result.AddRange(GetPartsByPlacement(ePartPlacement.Wheel));
        result.AddRange(GetPartsByPlacement(ePartPlacement.Window));

        return result;
    }

    public List<Part> GetPartsByPlacement(ePartPlacement placement)
    {
        switch (placement)
        {
            case ePartPlacement.BackBumper:
                return backBumpers;

            case ePartPlacement.FrontBumper:
                return frontBumpers;

            case ePartPlacement.Paint:
                return paints;

            case ePartPlacement.Roof:
                return roof;

            case ePartPlacement.Side:
                return sides;

            case ePartPlacement.Wheel:
                return wheels;

            case ePartPlacement.Window:
                return windows;

            // Unknown placements get a fresh empty list, so callers can loop over the result
            // without a null check.
            default:
                return new List<Part>();
        }
    }

    /// <summary>
    /// Sets the vehicle up for the garage (isGarage true) or for a run. In a run it also derives
    /// the fuel, armor and ability values that OnCollideRoadObject and the pickups depend on.
    /// </summary>
    public void Init(bool isGarage, VehicleSaveData vsd)
    {
        Transform cachedCameraParent = null;
        // In turret mode the main camera is detached while the vehicle sets up, then put back
        // under the same parent near the end of this method.
        if (GameLogic.Instance != null && GameLogic.Instance.gameMode.IsTurretMode)
        {
            cachedCameraParent = Camera.main.transform.parent;
            Camera.main.transform.parent = null;
        }

        // Part data is initialised before the vehicle data is looked up and the model set up, so
        // the parts carry their data when vehicleModel.Init reads the save data.
        RefreshPartDatas();

        Datas = VehicleDatas.GetVehicleDatas(vType);

        // Must follow the Datas assignment, because SetVehicleSaveData indexes Datas' upgrade
        // tables; the Parameters read below needs the upgradedParameters it writes.
        SetVehicleSaveData(vsd);
        vehicleModel.Init(this, vsd, isGarage);

        if (!isGarage)
        {
            VehicleParameters parameters = Parameters;
            // Current and max values start equal, including the VIP bonus, so a run begins with a
            // full tank and full armor.
            _actualFuel = maxFuel = parameters.fuel + VIPSystem.Instance.FuelBonus;
            _actualArmor = maxArmor = parameters.armor + VIPSystem.Instance.ArmorBonus;

            // Ability values are percentages turned into multipliers, for example ExtraCash 25
            // gives 1 + 25/100 = 1.25.
            _extraCashMultiplier = 1f + (parameters.GetAbilityMultiplier(eVehicleAbilities.ExtraCash) / 100f);
            _extraScoreMultiplier = 1f + (parameters.GetAbilityMultiplier(eVehicleAbilities.ExtraScore) / 100f);

            // The VIP bonus is a multiplier, so 1 is subtracted before adding it: ability 20 with
            // a VIP bonus of 1.1 gives 1 + 0.2 + 0.1 = 1.3.
            _extraBeastModeTimeMultiplier = 1f + (parameters.GetAbilityMultiplier(eVehicleAbilities.BeastmodeTime) / 100f) + (VIPSystem.Instance.BeastModeTimeBonus - 1f);
            _killJumperZombieChance = (parameters.GetAbilityMultiplier(eVehicleAbilities.JumperResist) / 100f);

            // Resist values become the share of damage kept, for example BarrierResist 30 gives
            // (100 - 30) / 100 = 0.7, which OnCollideRoadObject multiplies into armor changes.
            _barrierResist = (100 - parameters.GetAbilityMultiplier(eVehicleAbilities.BarrierResist)) / 100f;
            _explosiveResist = (100 - parameters.GetAbilityMultiplier(eVehicleAbilities.ExplosiveResist)) / 100f;
            _comboTimer = 1f + (parameters.GetAbilityMultiplier(eVehicleAbilities.ComboTime) / 100f) + (VIPSystem.Instance.ComboTimeBonus - 1f);

            if (vehicleSound != null) { vehicleSound.Init(); }
            if (vehicleEffects != null) { vehicleEffects.Init(this); }
        }
        else
        {
            if (GarageLogic.Instance != null)
            {
                GarageLogic.Instance.softShadow.mainTextureScale = garageShadowScale;
                // Centres the scaled shadow texture, for example scale 0.8 gives offset (1 - 0.8)
                // / 2 = 0.1 on that axis.
                GarageLogic.Instance.softShadow.mainTextureOffset = new Vector2((1 - garageShadowScale.x) / 2f, (1 - garageShadowScale.y) / 2f);
            }
        }

        // The physics component is fetched and initialised last, after the model and parameters
        // are ready, in both garage and run mode.
        vehiclePhysics = GetComponent<VehiclePhysics>();
        vehiclePhysics.Init(this, isGarage);

        if (GameLogic.Instance != null && GameLogic.Instance.gameMode.IsTurretMode)
        {
            Camera.main.transform.parent = cachedCameraParent;
        }

        // Both grabber timers restart on every Init, so the OnGUI slider reflects only the current
        // run.
        timeWithGrabbers = 0;
        timeWithoutGrabbers = 0;
    }

    /// <summary>
    /// The saved armor and fuel levels are used directly as indexes into the upgrade tables, so
    /// level 0 reads the first entry. Datas must already be assigned, and each level must be within
    /// its table.
    /// </summary>
    public void SetVehicleSaveData(VehicleSaveData vsd)
    {
        vehicleModel.SetVehicleSaveData(vsd);

        upgradedParameters.armor = Datas.armorUpgradeValues[vsd.armorLevel];
        upgradedParameters.fuel = Datas.fuelUpgradeValues[vsd.fuelLevel];
    }

    /// <summary>
    /// Calls InitDatas on every part in every placement list; Init runs this before it reads any
    /// part parameters.
    /// </summary>
    public void RefreshPartDatas()
    {
        List<Part> allParts = GetAllPart();
        if (allParts != null)
        {
            foreach (Part part in allParts)
            {
                part.InitDatas();
            }
        }
    }
    /// <summary>
    /// Only fuel and armor deaths add the given amounts. Any other death type only resets the time
    /// scale and revives the physics.
    /// </summary>
    public void Revive(GameLogic.eState deathType, int fuel, int armor)
    {
        switch (deathType)
        {
            case GameLogic.eState.endedFuel:
            case GameLogic.eState.endedArmor:
                _actualFuel += fuel;
                _actualArmor += armor;
                break;
        }

        // Restores normal game speed in case it was changed when the vehicle died.
        Time.timeScale = 1;

        vehiclePhysics.Revive();
    }

    /// <summary>
    /// Replaces the weapon list with one Weapon per weapon part in addedParts. Each weapon's save
    /// data and ammo are loaded from User by part type before its Init runs.
    /// </summary>
    public void InitWeapons()
    {
        equipedWeapons = new List<Weapon>();
        foreach (Part part in addedParts)
        {
            if (part.IsWeapon())
            {
                Weapon w = part.GetComponentInChildren<Weapon>();
                w.saveData = User.GetWeaponSaveData(part.partType);
                w.magazines = User.GetAmmo(part.partType);
                w.Init();
                equipedWeapons.Add(w);
            }
        }
    }

    public void RefreshWeaponDatas()
    {
        InitWeapons();
    }

    /// <summary>
    /// Checks addedParts, not the equipped list, so it can report true before InitWeapons has run.
    /// </summary>
    public bool HasWeapon()
    {
        for (int i = addedParts.Count, inc = 0; inc < i; inc++)
        {
            if (addedParts[inc].IsWeapon()) { return true; }
        }
        return false;
    }
    public void FireWeapons()
    {
        // The mission event is sent once per call, whatever the number of equipped weapons,
        // including none.
        MissionSystem.OnEvent(Mission.eType.UseWeapon, 1);
        foreach (var weapon in equipedWeapons)
        {
            weapon.PullTrigger();
        }
    }
    public void StopWeapons()
    {
        foreach (var weapon in equipedWeapons)
        {
            weapon.ReleaseTrigger();
        }
    }
    public void ReloadWeapons()
    {
        foreach (var weapon in equipedWeapons)
        {
            weapon.ResetCooldown();
        }
    }

    /// <summary>
    /// Only the first equipped weapon is returned; null when none are equipped.
    /// </summary>
    public Weapon GetEquipedWeapon()
    {
        return (equipedWeapons.Count > 0) ? equipedWeapons[0] : null;
    }
    public bool IsWeaponEnabledToShoot()
    {
        // Readiness is judged on the first weapon alone: it must exist and its Cooldown must be
        // exactly zero.
        return equipedWeapons.Count > 0 && equipedWeapons[0].Cooldown == 0;
    }

    /// <summary>
    /// Mounts the weapon part named in the save data, then keeps only added parts whose type value
    /// is above 2500 and below 2502, which admits 2501 alone. The first such part becomes the only
    /// equipped weapon, and every other added part is removed and destroyed.
    /// </summary>
    public void InitTurretMode(WeaponSaveData wsd)
    {
        Part adjustment = CGame.Instance.storage.GetWeapon(wsd.partType);
        vehicleModel.SetUpPart(adjustment, false);

        equipedWeapons.Clear();
        foreach (Part part in addedParts)
        {
            // break keeps the equipped list at one weapon even if several parts match.
            if ((int)part.partType > 2500 && (int)part.partType < 2502)
            {
                Weapon w = part.GetComponentInChildren<Weapon>();
                w.saveData = wsd;
                w.magazines = User.GetAmmo(part.partType);
                w.Init();
                equipedWeapons.Add(w);
                break;
            }
        }

        // inc only advances when a part is kept, because Remove shifts the following parts down
        // into the current index.
        for (int inc = 0; inc < addedParts.Count;)
        {
            Part part = addedParts[inc];
            if ((int)part.partType > 2500 && (int)part.partType < 2502)
            {
                inc++;
            }
            else
            {
                addedParts.Remove(part);
                // Unity's Destroy takes effect at the end of the frame; the part has already left
                // addedParts, so later reads of the list do not see it.
                Destroy(part.gameObject);
            }
        }
    }

    public void RemoveHangingZombie()
    {
        if (connectedZombie != null)
        {
            (connectedZombie as RoadObject_ZombieNormal).RemoveHangingFromVehicle(false);
        }
    }

    public void RemoveJumpers()
    {
        vehicleModel.RemoveJumpers(true);
    }

    public void RemoveStrikerHitFlame()
    {
        if (strikerHitFlame != null)
        {
            strikerHitFlame.Deactivate();
        }
    }

    /// <summary>
    /// Applies the effect of touching one road object. Zombies count kills, score, missions and
    /// achievements. Barriers and explosives cost armor and speed. Pickups add fuel, armor, beast
    /// mode progress, ammo or coins. While beast mode is active, the armor change, slowdown and
    /// beast progress are skipped in every case that has them.
    /// </summary>
    public void OnCollideRoadObject(RoadObject.eRoadObjectType type)
    {
        MissionSystem.OnEvent(Mission.eType.HitObject, 1);

        switch (type)
        {
            case RoadObject.eRoadObjectType.zombie_normal:
                // Recorded so Update can measure the distance driven since the last zombie hit.
                lastHitZombie = transform.position.z;

                // Hits less than 0.5 s apart extend the streak; otherwise it restarts at 1. Hits
                // at t = 10.0, 10.3 and 10.9 give 1, 2 and 1.
                if (Time.time - lastTimeZombieHit < 0.5f) { zombiesHitInARow += 1; }
                else { zombiesHitInARow = 1; }
                lastTimeZombieHit = Time.time;

                GameLogic.Instance.AddKill();
                // A hit while the vehicle is airborne scores as a jump kill instead of a normal
                // kill.
                if (vehiclePhysics != null && vehiclePhysics.IsGrounded == false)
                {
                    ScoreManager.Instance.OnZombieJumped();
                }
                else
                {
                    ScoreManager.Instance.OnZombieKilled();
                }

                MissionSystem.OnEvent(Mission.eType.HitZombies, 1);
                // The -1 tells the no-hit mission that a zombie was hit.
                MissionSystem.OnEvent(Mission.eType.DontHitZombie, -1);

                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level1, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level2, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level3, 1f);

                if (!vehiclePhysics.IsInBeastMode)
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_NORMAL_ZOMBIE);
                    vehiclePhysics.Slowdown(type, 0.03f);
                    vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_HIT_ZOMBI_NORMAL, transform.position);
                }
                break;
            case RoadObject.eRoadObjectType.zombie_fat:
                lastHitZombie = transform.position.z;

                if (Time.time - lastTimeZombieHit < 0.5f) { zombiesHitInARow += 1; }
                else { zombiesHitInARow = 1; }
                lastTimeZombieHit = Time.time;

                GameLogic.Instance.AddKill();
                if (vehiclePhysics != null && vehiclePhysics.IsGrounded == false)
                {
                    ScoreManager.Instance.OnZombieJumped();
                }
                else
                {
                    ScoreManager.Instance.OnZombieKilled();
                }

                MissionSystem.OnEvent(Mission.eType.HitZombies, 1);
                MissionSystem.OnEvent(Mission.eType.DontHitZombie, -1);
                if (vehiclePhysics.IsInBeastMode)
                {
                    MissionSystem.OnEvent(Mission.eType.HitFatZombiesInBeastMode, 1);
                }

                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level1, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level2, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level3, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.KillCrusher_Level1, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.KillCrusher_Level2, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.KillCrusher_Level3, 1f);
                if (!vehiclePhysics.IsInBeastMode)
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_FAT_ZOMBIE);
                    vehiclePhysics.Slowdown(type, 0.3f);
                    vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_HIT_ZOMBI_FAT, transform.position);
                    vehicleEffects.PlayCrusherHitParticle();
                    SoundManager.Instance.PlayRandom3D(SoundManager.eSoundClip3D.fx_Game_Hit_Car_01, transform.position, 6);
                }
                break;
            // Jumper and striker hits update lastHitZombie but not the hit streak or its timer.
            case RoadObject.eRoadObjectType.zombie_jumper:
                lastHitZombie = transform.position.z;

                GameLogic.Instance.AddKill();
                if (vehiclePhysics != null && vehiclePhysics.IsGrounded == false)
                {
                    ScoreManager.Instance.OnZombieJumped();
                }
                else
                {
                    ScoreManager.Instance.OnZombieKilled();
                }

                MissionSystem.OnEvent(Mission.eType.HitZombies, 1);
                MissionSystem.OnEvent(Mission.eType.HitJumpers, 1);
                MissionSystem.OnEvent(Mission.eType.DontHitZombie, -1);

                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level1, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level2, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.Kill_Zombie_Level3, 1f);

                if (vehiclePhysics.IsInBeastMode)
                {
                    MissionSystem.OnEvent(Mission.eType.HitJumpersInBeastMode, 1);
                }

                if (!vehiclePhysics.IsInBeastMode)
                {
                    vehiclePhysics.Slowdown(type, 0.3f);
                    vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_HIT_ZOMBI_JUMPER, transform.position);
                }
                break;
            case RoadObject.eRoadObjectType.zombie_striker:
                // The flame is parented to the vehicle so it moves with it, and it is kept so
                // RemoveStrikerHitFlame can turn it off later.
                strikerHitFlame = ParticleManager.Instance.CreateParticle(eParticle.FireCarAfterStriker, transform.position, transform.rotation);
                if (strikerHitFlame != null) { strikerHitFlame.transform.parent = transform; }


                lastHitZombie = transform.position.z;

                GameLogic.Instance.AddKill();

                if (vehiclePhysics != null && vehiclePhysics.IsGrounded == false)
                {
                    ScoreManager.Instance.OnZombieJumped();
                }
                else
                {
                    ScoreManager.Instance.OnZombieKilled();
                }

                MissionSystem.OnEvent(Mission.eType.HitZombies, 1);
                MissionSystem.OnEvent(Mission.eType.DontHitZombie, -1);
                if (vehiclePhysics.IsInBeastMode)
                {
                    MissionSystem.OnEvent(Mission.eType.HitStrikersInBeastMode, 1);
                }

                GameLogic.Instance.AddAchievementProgress(eAchievement.KillStriker_Level1, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.KillStriker_Level2, 1f);
                GameLogic.Instance.AddAchievementProgress(eAchievement.KillStriker_Level3, 1f);

                // Damage here also requires CanLoseLife, and the armor change is scaled by
                // _explosiveResist, so a resist ability shrinks it.
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_STRIKER * _explosiveResist);
                    vehiclePhysics.Slowdown(type, 0.75f);
                    vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_HIT_ZOMBI_STRIKER, transform.position);
                }
                break;
            case RoadObject.eRoadObjectType.roadblock_bigcar:
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    // Barrier hits scale the armor change by _barrierResist; the brick, container,
                    // rock and landmine cases below apply their armor value unscaled.
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_BIG_CAR * _barrierResist);
                    vehiclePhysics.Slowdown(type, 0.75f);
                }
                break;
            case RoadObject.eRoadObjectType.roadblock_bus_half_front:
            case RoadObject.eRoadObjectType.roadblock_bus_half_back:
            case RoadObject.eRoadObjectType.roadblock_truck_half_front:
            case RoadObject.eRoadObjectType.roadblock_truck_half_back:
            case RoadObject.eRoadObjectType.roadblock_schoolbus_half_front:
            case RoadObject.eRoadObjectType.roadblock_schoolbus_half_back:
            case RoadObject.eRoadObjectType.roadblock_car:
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_CAR * _barrierResist);
                    vehiclePhysics.Slowdown(type, 0.67f);
                }
                break;
            case RoadObject.eRoadObjectType.roadblock_explodingcar:
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_EXPLODING_CAR * _barrierResist);
                    vehiclePhysics.Slowdown(type, 0.75f);
                }
                break;
            case RoadObject.eRoadObjectType.explodable_car:
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_EXPLODABLE_CAR * _barrierResist);
                    vehiclePhysics.Slowdown(type, 0.75f);
                }
                break;
            case RoadObject.eRoadObjectType.roadblock_garbage_container:
            case RoadObject.eRoadObjectType.roadblock_brick:
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_BRICK);
                    vehiclePhysics.Slowdown(type, 0.52f);
                }
                break;
            case RoadObject.eRoadObjectType.roadblock_bigrock:
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_BIG_ROCK);
                    vehiclePhysics.Slowdown(type, 0.62f);
                }
                break;

            case RoadObject.eRoadObjectType.barrel:
                strikerHitFlame = ParticleManager.Instance.CreateParticle(eParticle.FireCarAfterStriker, transform.position, transform.rotation);
                if (strikerHitFlame != null) { strikerHitFlame.transform.parent = transform; }

                if (vehiclePhysics.IsInBeastMode)
                {
                    MissionSystem.OnEvent(Mission.eType.HitBarrelsInBeastMode, 1);
                }
                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_BARREL * _explosiveResist);
                    vehiclePhysics.Slowdown(type, 0.45f);
                }
                break;
            case RoadObject.eRoadObjectType.landmine:
                strikerHitFlame = ParticleManager.Instance.CreateParticle(eParticle.FireCarAfterStriker, transform.position, transform.rotation);
                if (strikerHitFlame != null) { strikerHitFlame.transform.parent = transform; }

                if (!vehiclePhysics.IsInBeastMode && vehiclePhysics.CanLoseLife())
                {
                    GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_HIT_LANDMINE);
                    vehiclePhysics.Slowdown(type, 0.45f);
                }
                break;

            case RoadObject.eRoadObjectType.powerup_fuel:
                // Out-of-fuel pickup scoring is checked before the fuel is added, so it reads the
                // tank as it was at the moment of pickup.
                if (_actualFuel <= 0)
                {
                    ScoreManager.Instance.OnFuelPickupOverTime();
                }


                // Refills a fifth of the tank, for example maxFuel 50 adds 10.
                GameLogic.Instance.AddFuel(maxFuel * 0.2f);

                MissionSystem.OnEvent(Mission.eType.PickupPowerUpXTimes, 1);
                MissionSystem.OnEvent(Mission.eType.PickupFuelXTimes, 1);

                vehicleEffects.PlayPowerupEffect(type);
                SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_PowerUp, transform.position);
                break;
            case RoadObject.eRoadObjectType.powerup_repairkit:
                // The last-armor score event fires only when armor is exactly 1 before the kit is
                // applied.
                if (_actualArmor == 1)
                {
                    ScoreManager.Instance.OnLastArmorPickup();
                }


                GameLogic.Instance.AddArmor(GameDatas.GL_ADDARMOR_POWERUP);

                MissionSystem.OnEvent(Mission.eType.PickupPowerUpXTimes, 1);
                MissionSystem.OnEvent(Mission.eType.PickupArmorsXTimes, 1);

                vehicleEffects.PlayPowerupEffect(type);
                SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_PowerUp, transform.position);
                break;
            case RoadObject.eRoadObjectType.powerup_nitro:
                // Normally adds the usual beast progress. When the vehicle has run out of fuel, it
                // fills progress to 100 instead, lifts fuel and armor to at least 1, and revives
                // the run.
                if (vehiclePhysics.isOutOfFuel == false)
                {
                    vehiclePhysics.AddBeastModeProgress(GameDatas.GL_ADDBEASTMODE_POWERUP, transform.position);
                }
                else
                {
                    vehiclePhysics.AddBeastModeProgress(100, transform.position, true);

                    if (_actualFuel <= 0) { _actualFuel = 1; }
                    if (_actualArmor <= 0) { _actualArmor = 1; }
                    GameLogic.Instance.ReviveAfterDie();
                    ScoreManager.Instance.OnBeastPickupOverTime();
                }

                MissionSystem.OnEvent(Mission.eType.PickupPowerUpXTimes, 1);
                MissionSystem.OnEvent(Mission.eType.PickupBeastModeXTimes, 1);

                vehicleEffects.PlayPowerupEffect(type);
                SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_PowerUp, transform.position);
                break;
            case RoadObject.eRoadObjectType.powerup_ammo:

                // Each equipped weapon gets the same number of magazines; with no weapons, only
                // the mission events and effects happen.
                foreach (Weapon weapon in equipedWeapons)
                {
                    weapon.AddMagazine(GameDatas.GL_ADDAMMO_POWERUP);
                }

                MissionSystem.OnEvent(Mission.eType.PickupPowerUpXTimes, 1);
                MissionSystem.OnEvent(Mission.eType.PickupWeaponXTimes, 1);

                vehicleEffects.PlayPowerupEffect(type);
                SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_PowerUp, transform.position);
                break;

            case RoadObject.eRoadObjectType.supply_crate:
                GameLogic.Instance.PickupSupplyCrate();

                MissionSystem.OnEvent(Mission.eType.PickupPowerUpXTimes, 1);

                SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Game_Crate_Pickup, transform.position);
                vehicleEffects.PlayPowerupEffect(type);
                break;

            case RoadObject.eRoadObjectType.powerup_coin:
                GameLogic.Instance.AddCoinCollected();

                MissionSystem.OnEvent(Mission.eType.PickupCoinsXTimes, 1);

                SoundManager.Instance.Play3D(SoundManager.eSoundClip3D.fx_Coin, transform.position);
                break;

            case RoadObject.eRoadObjectType.death_trigger:
                // Subtracts 99999 armor in a single call and drops the combo.
                GameLogic.Instance.AddArmor(-99999f);
                GameLogic.Instance.LoseCombo(false);

                vehicleSound.CarHit(25);
                break;

            case RoadObject.eRoadObjectType.crater:
                MissionSystem.OnEvent(Mission.eType.PickupSpecialObject, 1);
                break;

            case RoadObject.eRoadObjectType.turret_finish:
                MissionSystem.OnEvent(Mission.eType.ReachTarget, 1);
                // Reaching the finish object moves the game straight to the turret-finished state.
                GameLogic.Instance.ChangeState(GameLogic.eState.turretFinished);
                break;
        }
    }


    void Update()
    {
        // The distance since the last zombie hit is truncated to whole units. The mission is told
        // on each frame whose value is a multiple of 10, including 0, so the same value can be
        // sent on several frames in a row.
        int length = (int)(transform.position.z - lastHitZombie);
        if (length % 10 == 0)
        {
            MissionSystem.OnEvent(Mission.eType.DontHitZombie, length, false);
        }

        // Grabber timing runs only in level 20004 while the game state is in progress. A frame
        // counts as grabbed when either of the first two zombie slots holds a zombie.
        if (GameLogic.Instance != null && GameLogic.Instance.gameMode.levelID == 20004 && GameLogic.Instance.State == GameLogic.eState.inprogress)
        {
            if (vehicleModel.zombieSlots[0].GetZombie() != null || vehicleModel.zombieSlots[1].GetZombie() != null)
            {
                timeWithGrabbers += Time.deltaTime;
            }
            else
            {
                timeWithoutGrabbers += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Draws a slider for level 20004 from the grabber timers, with free time weighted 10 times.
    /// For example, 2 s grabbed and 1 s free gives (10 - 2) / (2 + 10) ≈ 0.67.
    /// </summary>
    private void OnGUI()
    {
        if (GameLogic.Instance != null && GameLogic.Instance.gameMode.levelID == 20004)
        {
            float ratio = 10;
            float total = timeWithGrabbers + timeWithoutGrabbers * ratio;
            float sum = timeWithoutGrabbers * ratio - timeWithGrabbers;

            float right = sum / total;

            GUI.HorizontalSlider(new Rect(Screen.width / 2 - 300, 50, 600, 100), right, 0, 1);
        }
    }

    /// <summary>
    /// Starts at MAX so that the first road touched always counts as a change.
    /// </summary>
    Road.eType currentRoadType = Road.eType.MAX;
    void OnCollisionEnter(Collision other)
    {
        // The road type is read from a Road component on the parent of the collided object;
        // collisions without one leave the current type unchanged.
        if (other.gameObject.transform.parent != null)
        {
            Road r = other.gameObject.transform.parent.GetComponent<Road>();
            if (r != null)
            {
                if (currentRoadType != r.type)
                {
                    OnCurrentRoadTypeChanged(r.type);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the wheel smoke for the new road type. Only wheels with a negative local z get
    /// smoke, and each is tagged -1 when its local x is negative and 1 otherwise.
    /// </summary>
    private void OnCurrentRoadTypeChanged(Road.eType newType)
    {
        currentRoadType = newType;

        vehicleEffects.ClearWheelSmokes();

        foreach (var wheel in vehicleModel.wheels)
        {
            if (wheel.localPosition.z < 0)
            {
                vehicleEffects.AddWheelSmoke(wheel, wheel.localPosition.x < 0 ? -1 : 1, currentRoadType);
            }
        }
    }

    public void SetOnFire(bool b = true)
    {
        vehicleEffects.SetOnFire(b);
    }

    /// <summary>
    /// Loads the buy effect from Resources by the part's model file name plus "_BuyFX", so
    /// "Models/Roof_A.prefab" gives "Roof_A_BuyFX". If it is missing, an error is logged and no
    /// sound plays.
    /// </summary>
    public void PlayPartBuyFx(Part part)
    {
        Animation animRes = null;

        if (part.model_path != null && part.model_path != string.Empty)
        {
            animRes = Resources.Load<Animation>(Path.GetFileNameWithoutExtension(part.model_path) + "_BuyFX");
        }

        if (animRes == null)
        {
            Debug.LogError("NOT FOUND BUY FX FOR PART: " + part.partType, null);
            return;
        }

        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Buy_Parts_Fx_01);

        // One effect copy is placed at every part dummy whose placement matches the part. Each
        // copy sits at the dummy's origin with no rotation and unit scale, and is destroyed after
        // 5 seconds.
        for (int i = 0; i < vehicleModel.partDummies.Length; i++)
        {
            if (vehicleModel.partDummies[i].placement == part.partPlacement)
            {
                var animInstance = Instantiate(animRes);
                animInstance.transform.parent = vehicleModel.partDummies[i].transform;
                animInstance.transform.localPosition = Vector3.zero;
                animInstance.transform.localRotation = Quaternion.identity;
                animInstance.transform.localScale = Vector3.one;
                animInstance.Play("Car_BuyParts");
                Destroy(animInstance.gameObject, 5);
            }
        }
    }

}
