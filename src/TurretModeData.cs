/*
 * Supplies per-level settings for the turret mode: weapon, fuel, spline mover tuning, spotlight,
 * directional and ambient light, skybox, fog, color lookup tables, bloom and camera field of view.
 * GetDataForLevel builds a fresh object on every call and fills it only for level ids 9, 23, 29,
 * 40 and 48; any other id gets back the field defaults. The five cases share most values and
 * differ mainly in lighting, fog, skybox and lookup-table choices.
 */
using System;
using UnityEngine;

public class TurretModeData
{
    // Data for this level
    public WeaponSaveData weaponSaveData;
    /// <summary>
    /// fuel has no initializer, so it is 0 for any level the switch does not list; each listed
    /// level sets 210.
    /// </summary>
    public float fuel ;
    /// <summary>
    /// These spline mover defaults hold only for unlisted levels; every listed case keeps speed 3
    /// and step 0.05 but sets threshold to 0.002 and max iterations to 75 instead of 0.001 and 500.
    /// </summary>
    public float splineMoverSpeed = 3f;
    public float splineMoverMaxStep = 0.05f;
    public float splineMoverThreshold = 0.001f;
    /// <summary>
    /// The iteration cap is a float even though it counts steps.
    /// </summary>
    public float splineMoverMaxIterations = 500f;
    public float targetMarkerActivationDistance;

    public bool useSpotlight;
    public float spotlightRange;
    public float spotlightAngle;
    public Color spotlightColor;
    public float spotlightIntensity;
    /// <summary>
    /// Each case sets this above spotlightIntensity: double it for levels 9, 23, 29 and 40 (3.5 to
    /// 7, 3 to 6), and 3 to 7 for level 48.
    /// </summary>
    public float spotlightFireIntensity;
    public Vector3 spotlightRotation;

    /// <summary>
    /// No listed case sets useDirectionalLight or useDirectionalLightShadow to true, yet each still
    /// sets color, intensity, rotation and shadow strength, so the values are already present if a
    /// case turns the flag on.
    /// </summary>
    public bool useDirectionalLight;
    public Color directionalLightColor;
    public float directionalLightIntensity;
    public Vector3 directionalLightRotation;

    public bool useDirectionalLightShadow;
    public float directionalLightShadowSrtength;

    public float ambientLightIntensity;
    public Color ambientLightColor;

    /// <summary>
    /// skyboxMaterial and the two LUT fields are strings with no initializer, so they stay null for
    /// unlisted levels.
    /// </summary>
    public string skyboxMaterial;
    /// <summary>
    /// Only level 9 keeps useSkybox true; the other cases set it false while still naming a skybox
    /// material.
    /// </summary>
    public bool useSkybox = true;

    /// <summary>
    /// Color is a struct, so fogColor and the other Color fields have all channels, alpha included,
    /// at zero when no case assigns them.
    /// </summary>
    public Color fogColor;
    public float fogStart;
    public float fogEnd;

    public string chromaticaMainLUT;
    public string chromaticaExplosionLUT;

    public float bloomThreshold;
    public float bloomIntensity;

    public float cameraFOV;

    /// <summary>
    /// Int32 is the same type as int. Because a new object is made per call, a caller may change
    /// the returned settings without affecting later calls.
    /// </summary>
    public static TurretModeData GetDataForLevel(Int32 levelID)
    {
        TurretModeData data = new TurretModeData();

        // Ids must match exactly and there is no default branch, so level 10, for example, returns
        // an object with weaponSaveData null, fuel 0 and useSkybox true.
        switch (levelID)
        {
            case 9:
                // Level 9 shares spotlight angle 70, intensity 3.5, x rotation 13.2 and its
                // explosion lookup table with level 29; spotlight color, ambient light, skybox and
                // fog differ.
                data.weaponSaveData = new WeaponSaveData(0, 0, ePartType.weapon_rifle_turret_arena);
                data.fuel = 210f;
                data.targetMarkerActivationDistance = 40f;
                data.splineMoverSpeed = 3f;
                data.splineMoverMaxStep = 0.05f;
                data.splineMoverThreshold = 0.002f;
                data.splineMoverMaxIterations = 75f;
                data.useSpotlight = true;
                data.spotlightRange = 100.0f;
                data.spotlightAngle = 70.0f;
                data.spotlightColor = new Color(1.0f, 0.8862745f, 0.7137255f, 1.0f);
                data.spotlightIntensity = 3.5f;
                data.spotlightFireIntensity = 7.0f;
                data.spotlightRotation = new Vector3(13.2f, 0.0f, 0.0f);
                data.useDirectionalLight = false;
                data.directionalLightColor = new Color(0.5294118f, 0.67058825f, 1.0f, 1.0f);
                data.directionalLightIntensity = 1.3f;
                data.directionalLightRotation = new Vector3(112.9f, 26.1f, 0.0f);
                data.useDirectionalLightShadow = false;
                data.directionalLightShadowSrtength = 1.0f;
                data.ambientLightIntensity = 0.8f;
                data.ambientLightColor = new Color(0.42352942f, 0.5372549f, 0.8f, 1.0f);
                data.skyboxMaterial = "FantasySky_Night1";
                data.useSkybox = true; 
                data.fogColor = new Color(0.023529412f, 0.023529412f, 0.0627451f, 1.0f);
                data.fogStart = 20f;
                data.fogEnd = 100.0f;
                data.chromaticaMainLUT = "LUTs/Turret_Night_01";
                data.chromaticaExplosionLUT = "LUTs/ExplosionPostEffect_Night";
                data.bloomThreshold = 0.2f;
                data.bloomIntensity = 0.7f;
                // cameraFOV is 45 in every listed case; for unlisted ids it stays 0.
                data.cameraFOV = 45f;
                break;
            case 23:
                // Level 23 widens the spotlight to 80 and tilts it 8 on x, the one case that
                // departs from 13.2, and starts fog at 40, further out than any other case.
                data.weaponSaveData = new WeaponSaveData(0,0,ePartType.weapon_rifle_turret_arena);
                data.fuel = 210f;
                data.targetMarkerActivationDistance = 40f;
                data.splineMoverSpeed = 3f;
                data.splineMoverMaxStep = 0.05f;
                data.splineMoverThreshold = 0.002f;
                data.splineMoverMaxIterations = 75f;
                data.useSpotlight = true;
                data.spotlightRange = 100.0f;
                data.spotlightAngle = 80f;
                data.spotlightColor = new Color(1.0f, 0.8862745f, 0.7137255f, 1.0f);
                data.spotlightIntensity = 3.0f;
                data.spotlightFireIntensity = 6.0f;
                data.spotlightRotation = new Vector3(8.0f, 0.0f, 0.0f);
                data.useDirectionalLight = false;
                data.directionalLightColor = new Color(0.5294118f, 0.67058825f, 1.0f, 1.0f);
                data.directionalLightIntensity = 1.3f;
                data.directionalLightRotation = new Vector3(112.9f, 26.1f, 0.0f);
                data.useDirectionalLightShadow = false;
                data.directionalLightShadowSrtength = 1.0f;
                data.ambientLightIntensity = 0.25f;
                data.ambientLightColor = new Color(0.13333334f, 0.16862746f, 0.2509804f, 1.0f);
                data.skyboxMaterial = "skybox_dark_blue";
                data.useSkybox = false; 
                data.fogColor = new Color(0.02745098f, 0.03529412f, 0.05882353f, 1.0f);
                data.fogStart = 40f;
                data.fogEnd = 100.0f;
                data.chromaticaMainLUT = "LUTs/Turret_Tunnel_Dark_01";
                data.chromaticaExplosionLUT = "LUTs/Turret_Tunnel_Dark_01_Explosion";
                data.bloomThreshold = 0.2f;
                data.bloomIntensity = 1.0f;
                data.cameraFOV = 45f;
                break;
            case 29:
                // Level 29 starts fog at 0 with a black fog color and uses the twilight main
                // lookup table.
                data.weaponSaveData = new WeaponSaveData(0,0,ePartType.weapon_rifle_turret_arena);
                data.fuel = 210f;
                data.targetMarkerActivationDistance = 40f;
                data.splineMoverSpeed = 3f;
                data.splineMoverMaxStep = 0.05f;
                data.splineMoverThreshold = 0.002f;
                data.splineMoverMaxIterations = 75f;
                data.useSpotlight = true;
                data.spotlightRange = 100.0f;
                data.spotlightAngle = 70.0f;
                data.spotlightColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                data.spotlightIntensity = 3.5f;
                data.spotlightFireIntensity = 7.0f;
                data.spotlightRotation = new Vector3(13.2f, 0.0f, 0.0f);
                data.useDirectionalLight = false;
                data.directionalLightColor = new Color(0.47843137f, 0.6313726f, 1.0f, 1.0f);
                data.directionalLightIntensity = 3.0f;
                data.directionalLightRotation = new Vector3(31.14f, -18.8f, 0.0f);
                data.useDirectionalLightShadow = false;
                data.directionalLightShadowSrtength = 1.0f;
                data.ambientLightIntensity = 0.5f;
                data.ambientLightColor = new Color(0.23921569f, 0.3137255f, 0.5019608f, 1.0f);
                data.skyboxMaterial = "skybox_black";
                data.useSkybox = false; 
                data.fogColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
                data.fogStart = 0f;
                data.fogEnd = 100.0f;
                data.chromaticaMainLUT = "LUTs/Turret_City_Twilight_01";
                data.chromaticaExplosionLUT = "LUTs/ExplosionPostEffect_Night";
                data.bloomThreshold = 0.28f;
                data.bloomIntensity = 1.0f;
                data.cameraFOV = 45f;
                break;
            case 40:
                // Levels 40 and 48 share fog color, both lookup tables and bloom values; fog
                // starts at -60 here and at -100 in level 48, the only negative starts.
                data.weaponSaveData = new WeaponSaveData(0,0,ePartType.weapon_rifle_turret_arena);
                data.fuel = 210f;
                data.targetMarkerActivationDistance = 40f;
                data.splineMoverSpeed = 3f;
                data.splineMoverMaxStep = 0.05f;
                data.splineMoverThreshold = 0.002f;
                data.splineMoverMaxIterations = 75f;
                data.useSpotlight = true;
                data.spotlightRange = 100.0f;
                data.spotlightAngle = 55.0f;
                data.spotlightColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                data.spotlightIntensity = 3.0f;
                data.spotlightFireIntensity = 6.0f;
                data.spotlightRotation = new Vector3(13.2f, 0.0f, 0.0f);
                data.useDirectionalLight = false;
                data.directionalLightColor = new Color(0.47843137f, 0.6313726f, 1.0f, 1.0f);
                data.directionalLightIntensity = 3.0f;
                data.directionalLightRotation = new Vector3(31.14f, -18.8f, 0.0f);
                data.useDirectionalLightShadow = false;
                data.directionalLightShadowSrtength = 1.0f;
                data.ambientLightIntensity = 1.0f;
                data.ambientLightColor = new Color(0.20392157f, 0.24705882f, 0.27058825f, 1.0f);
                data.skyboxMaterial = "skybox_grey";
                data.useSkybox = false; 
                data.fogColor = new Color(0.5058824f, 0.5058824f, 0.5058824f, 1.0f);
                data.fogStart = -60f;
                data.fogEnd = 100.0f;
                data.chromaticaMainLUT = "LUTs/Basic";
                data.chromaticaExplosionLUT = "LUTs/Turret_City_Fog_Explosion";
                data.bloomThreshold = 0.35f;
                data.bloomIntensity = 0.8f;
                data.cameraFOV = 45f;
                break;
            case 48:
                // Level 48 is the only case passing 1 as the second WeaponSaveData argument; the
                // others pass 0.
                data.weaponSaveData = new WeaponSaveData(0,1,ePartType.weapon_rifle_turret_arena);
                data.fuel = 210f;
                data.targetMarkerActivationDistance = 40f;
                data.splineMoverSpeed = 3f;
                data.splineMoverMaxStep = 0.05f;
                data.splineMoverThreshold = 0.002f;
                data.splineMoverMaxIterations = 75f;
                data.useSpotlight = true;
                data.spotlightRange = 100.0f;
                data.spotlightAngle = 55.0f;
                data.spotlightColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                data.spotlightIntensity = 3.0f;
                data.spotlightFireIntensity = 7.0f;
                data.spotlightRotation = new Vector3(13.2f, 0.0f, 0.0f);
                data.useDirectionalLight = false;
                data.directionalLightColor = new Color(0.47843137f, 0.6313726f, 1.0f, 1.0f);
                data.directionalLightIntensity = 3.0f;
                data.directionalLightRotation = new Vector3(31.14f, -18.8f, 0.0f);
                data.useDirectionalLightShadow = false;
                data.directionalLightShadowSrtength = 1.0f;
                data.ambientLightIntensity = 0.4f;
                data.ambientLightColor = new Color(0.20392157f, 0.24705882f, 0.27058825f, 1.0f);
                data.skyboxMaterial = "skybox_green";
                data.useSkybox = false; 
                data.fogColor = new Color(0.5058824f, 0.5058824f, 0.5058824f, 1.0f);
                data.fogStart = -100f;
                data.fogEnd = 100.0f;
                data.chromaticaMainLUT = "LUTs/Basic";
                data.chromaticaExplosionLUT = "LUTs/Turret_City_Fog_Explosion";
                data.bloomThreshold = 0.35f;
                data.bloomIntensity = 0.8f;
                data.cameraFOV = 45f;
                break;
        }

        return data;
    }
}
