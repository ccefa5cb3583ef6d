/*
 * Holds a vehicle's numeric stats plus a list of ability bonuses, and turns them into display
 * text. Stats from several sources are combined with the + operator, which sums each stat field
 * and joins the ability lists, so the same ability can appear more than once. GetAbilityMultiplier
 * then totals every entry for one ability. GetAbilitiesStr uses it with GetSpeedInMPH to build a
 * colourised, localised summary: speed and handling first, then one line for each ability whose
 * total truncates to a non-zero whole number.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// One ability bonus. Its value is added to the other entries of the same ability by
/// GetAbilityMultiplier.
/// </summary>
[Serializable]
public class VehicleExtras
{
    public eVehicleAbilities ability;
    public float value;

    public VehicleExtras(eVehicleAbilities _ability, float _value)
    {
        ability = _ability;
        value = _value;
    }


}

[Serializable]
public class VehicleParameters
{
    public float resist = 0;
    public float handling = 0;
    public float armor = 0;
    public float fuel = 0;
    public float speed = 0;
    public float beastmode = 0;
    public float acceleration = 0;
    public float hitSlowdown = 0;
    public float wheelSuspensionHeight = 0;

    /// <summary>
    /// May hold several entries for one ability. The parameterless constructor leaves it null, and
    /// GetAbilityMultiplier, the + operator and Part.GetSortValue all read it without a null check,
    /// so it must be set before they run.
    /// </summary>
    public List<VehicleExtras> extras;

    public VehicleParameters()
    {

    }

    public VehicleParameters(float _resist, float _handling, float _armor, float _fuel, float _speed, float _beastMode, float _acceletration, float _hitSlowDown, float _wheelSuspensionHeight, List<VehicleExtras> _extras)
    {
        resist = _resist;
        handling = _handling;
        armor = _armor;
        fuel = _fuel;
        speed = _speed;
        beastmode = _beastMode;
        acceleration = _acceletration;
        hitSlowdown = _hitSlowDown;
        wheelSuspensionHeight = _wheelSuspensionHeight;

        extras = _extras;
    }

    public float GetSpeedInKMH()
    {
        return GetSpeedInMPH();
    }

    /// <summary>
    /// Maps the raw speed stat onto a displayed mph figure: 72 maps to 55 and 90 maps to 120,
    /// linearly in between. Mathf.Lerp clamps its factor, so values outside 72..90 give 55 or 120.
    /// For example, speed 81 gives factor 0.5, which is 87.5 and rounds to 88.
    /// </summary>
    public float GetSpeedInMPH()
    {
        float minMPH = 55f;
        float maxMPH = 120f;
        float minDisplaySpeed = 72f;
        float maxDisplaySpeed = 90f;
        return Mathf.RoundToInt(Mathf.Lerp(minMPH, maxMPH, (speed - minDisplaySpeed) / (maxDisplaySpeed - minDisplaySpeed)));
    }

    /// <summary>
    /// Adds up the values of every extra whose ability matches and returns 0 when none match.
    /// </summary>
    public float GetAbilityMultiplier(eVehicleAbilities abilityId)
    {
        float multiplier = 0.0f;
        foreach (VehicleExtras extra in extras)
        {
            if (extra.ability == abilityId)
            {
                multiplier += extra.value;
            }
        }

        return multiplier;
    }

    /// <summary>
    /// Both operands need non-null extras. The result gets a new list, but the VehicleExtras
    /// objects in it are the same instances as in p1 and p2, so editing an entry in the result also
    /// changes it in the inputs.
    /// </summary>
    public static VehicleParameters operator +(VehicleParameters p1, VehicleParameters p2)
    {
        VehicleParameters result = new VehicleParameters();
        result.resist = p1.resist + p2.resist;
        result.handling = p1.handling + p2.handling;
        result.armor = p1.armor + p2.armor;
        result.fuel = p1.fuel + p2.fuel;
        result.speed = p1.speed + p2.speed;
        result.beastmode = p1.beastmode + p2.beastmode;
        result.acceleration = p1.acceleration + p2.acceleration;
        result.hitSlowdown = p1.hitSlowdown + p2.hitSlowdown;
        result.wheelSuspensionHeight = p1.wheelSuspensionHeight + p2.wheelSuspensionHeight;
        result.extras = new List<VehicleExtras>();
        foreach (VehicleExtras item in p1.extras)
        {
            result.extras.Add(item);
        }
        foreach (VehicleExtras item in p2.extras)
        {
            result.extras.Add(item);
        }

        return result;
    }

    public override string ToString()
    {
        string result = "VEHICLE PARAMS\n----------------";
        result += "\nResist: " + resist;
        result += "\nHandling: " + handling;
        result += "\nArmor: " + armor;
        result += "\nFuel: " + fuel;
        result += "\nSpeed: " + speed;
        result += "\nBeastmode: " + beastmode;
        result += "\nAcceleration: " + acceleration;
        result += "\nHit slowdown: " + hitSlowdown;
        return result;
    }

    /// <summary>
    /// Every value of eVehicleAbilities, captured once. GetAbilitiesStr walks it in declaration
    /// order, which sets the order of the ability lines.
    /// </summary>
    private static Array extrasEnumList = Enum.GetValues(typeof(eVehicleAbilities));
    public static string GetAbilitiesStr(VehicleParameters parameters)
    {
        string result = string.Empty;
        float multiplier = 0f;

        result += Util.Colorize(string.Format("{0} ", string.Format("{0} mph", (int)parameters.GetSpeedInMPH())), 2) + " max speed";
        // Handling is treated as a fraction, so 0.35 shows as 35%.
        result += Util.Colorize(string.Format("\n{0}% ", Mathf.RoundToInt(parameters.handling*100f)), 2) + " handling";
        foreach (eVehicleAbilities ex in extrasEnumList)
        {
            // The total is truncated to an int, so 2.7 shows as 2, and a total between -1 and 1
            // hides that ability's line.
            multiplier = (int)parameters.GetAbilityMultiplier(ex);

            if (multiplier != 0.0f)
            {
                if (result.Length > 0)
                    result += "\n";

                // HitResist is worded as a reduction with a minus sign; every other listed ability
                // uses a plus sign.
                switch (ex)
                {
                    case eVehicleAbilities.BeastmodeTime: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_beast_time"); break;
                    case eVehicleAbilities.BeastmodeSpeed: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_faster_beast_mode_fill"); break;
                    case eVehicleAbilities.ExtraCash: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_cash"); break;
                    case eVehicleAbilities.ExtraScore: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_score"); break;
                    case eVehicleAbilities.JumperResist: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_grabber_resist"); break;
                    case eVehicleAbilities.HitResist: result += Util.Colorize(string.Format("-{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_collision_slowdown"); break;
                    case eVehicleAbilities.BarrierResist: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_barrier_resist"); break;
                    case eVehicleAbilities.ExplosiveResist: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_explosive_resist"); break;
                    case eVehicleAbilities.ComboTime: result += Util.Colorize(string.Format("+{0}% ", multiplier), 2) + Localization.Localize("VEHICLEABILITY_combo_time"); break;
                }
            }
        }
        return result;
    }
}
