/*
 * Fixed tuning values for the explosion and beast overlay effects, grouped by a prefix for each
 * effect and mostly given as min and max pairs.
 */
using UnityEngine;

public class EffectParameters
{
    // explosion effect
    public const float EXPLOSION_maxDist = 100;
    public const float EXPLOSION_duration = 1.2f;
    public const float EXPLOSION_minLUTContribution = 0.8f;
    public const float EXPLOSION_maxLUTContribution = 1f;

    /// <summary>
    /// The min threshold here is higher than the max, so going from the min value to the max value
    /// lowers the bloom threshold while intensity rises from 0.8 to 1.2.
    /// </summary>
    public const float EXPLOSION_minBloomThreshold = 0.35f;
    public const float EXPLOSION_maxBloomThreshold = 0.2f;
    public const float EXPLOSION_minBloomIntensity = 0.8f;
    public const float EXPLOSION_maxBloomIntensity = 1.2f;

    public const float EXPLOSION_CAM_SHAKE_maxDistance = 100f;

    // beast overlay effect
    public const float BEAST_OVERLAY_minIntensity_r1 = 0.5f; 
    public const float BEAST_OVERLAY_minIntensity_r2 = 0.5f;
    public const float BEAST_OVERLAY_maxIntensity_r1 = 0.7f;
    public const float BEAST_OVERLAY_maxIntensity_r2 = 0.7f;

    public const float BEAST_OVERLAY_minOpacity_r1 = 0.5f;
    public const float BEAST_OVERLAY_minOpacity_r2 = 0.7f;
    public const float BEAST_OVERLAY_maxOpacity_r1 = 0.85f;
    public const float BEAST_OVERLAY_maxOpacity_r2 = 1f;

    public const float BEAST_OVERLAY_AscendingSpeed = 8f;
    public const float BEAST_OVERLAY_DescendingSpeed = 2.2f;
}
