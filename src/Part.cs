/*
 * A vehicle part component that loads its model prefab and optional particles, can retexture the
 * vehicle body, and reparents itself onto a matching attachment point of the vehicle model. Its
 * requirement, timer and availability start from inspector values, and InitDatas overwrites them
 * from game data when an entry exists for its vehicle and part type. Equality and hashing use
 * partType alone, so parts of the same type compare equal even across vehicles.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class Part : MonoBehaviour
{
    public eVehicle vehicleId;
    public ePartType partType;

    public ePartPlacement partPlacement = ePartPlacement.BackBumper;
    [HideInInspector]
    public string model_path = string.Empty;
    [HideInInspector]
    public string particles_path = string.Empty;

    public ItemRequirement Requirement = new ItemRequirement();

    public float UpgradeTime = 10.0f;

    [HideInInspector]
    public string texture_path = string.Empty;

    public Color materialArbedoColor = Color.white;

    public bool IsAvailable = true;

    Material material = null;

    public ePriceTier tier;

    public VehicleParameters parameters;

    Vehicle vehicle;

    public Part()
    {

    }

    public bool IsUnlocked(eVehicle vehicleId)
    {
        return true;
    }

    public float GetProgress()
    {
        if (Requirement != null)
            return Requirement.GetProgress();
        return 0f;
    }

    public bool IsProgressCompleted()
    {
        if (Requirement != null)
            return Requirement.IsProgressCompleted();
        return false;
    }

    /// <summary>
    /// Sorts by the first extra's value only, and parts with no extras sort as 0. Both parameters
    /// and its extras must be non-null.
    /// </summary>
    public float GetSortValue()
    {
        if (parameters.extras.Count > 0)
            return parameters.extras[0].value;
        else
            return 0;
    }

    public override bool Equals(object o)
    {
        Part p = (Part)o;
        return partType == p.partType;
    }

    public override int GetHashCode()
    {
        return (int)partType;
    }

    /// <summary>
    /// dummyIndex picks which of the model's dummies with this placement to attach to, counting
    /// only matching dummies in partDummies order. For example, 1 on a wheel part picks the second
    /// wheel dummy. Particles spawn only when needParticle is true and the loaded level is the
    /// garage.
    /// </summary>
    public void Init(Vehicle vehicle, int dummyIndex = 0, bool needParticle = false)
    {
        Texture tex = null;
        if (model_path != string.Empty)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(model_path)) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }

        if (particles_path != string.Empty && Application.loadedLevel == (int)eLevel.Garage && needParticle)
        {
            // Wheel parts spawn particles only at dummy index 2 or above; other placements spawn
            // them at any index.
            if ((partPlacement == ePartPlacement.Wheel && dummyIndex >= 2) || partPlacement != ePartPlacement.Wheel)
            {
                GameObject particle = Instantiate(Resources.Load<GameObject>(particles_path)) as GameObject;
                particle.transform.parent = transform;
                particle.transform.localPosition = Vector3.zero;
                particle.transform.localRotation = Quaternion.identity;
                particle.transform.localScale = Vector3.one;
            }
        }

        // A back bumper part retextures and tints the vehicle's main material, not just its own
        // model. This reads vehicle.vehicleModel before the null check below, so vehicle must be
        // non-null for this placement.
        if (partPlacement == ePartPlacement.BackBumper)
        {
            material = vehicle.vehicleModel.GetMainMaterial();
            if (texture_path != string.Empty)
            {
                tex = Resources.Load<Texture2D>(texture_path);
            }
            if (tex != null)
                material.mainTexture = tex;
            else
                Logger.LogError("Missing texture on " + name + " prefab");
            material.color = materialArbedoColor;
        }

        this.vehicle = vehicle;

        int dummyCounter = 0;
        if (this.vehicle != null)
        {
            foreach (PartDummy dummy in this.vehicle.vehicleModel.partDummies)
            {
                if (dummy.placement == partPlacement)
                {
                    if (dummyCounter == dummyIndex)
                    {
                        // Resets the local transform after reparenting so the part sits exactly at
                        // the dummy's origin and orientation.
                        transform.parent = dummy.transform;
                        transform.localScale = Vector3.one;
                        transform.localRotation = Quaternion.identity;
                        transform.localPosition = Vector3.zero;
                        return;
                    }
                    dummyCounter++;
                }
            }
        }

        // Reached only when vehicle is null or no matching dummy exists at dummyIndex. In that
        // case the part stays under its current parent.
        Logger.Log(name);
        if (partPlacement == ePartPlacement.BackBumper)
        {
            Logger.Log(name);
            material.mainTexture = tex;
        }
    }

    public void InitDatas()
    {
        // When no data entry exists, the inspector values are kept.
        PartDatas part = GameDatas.GetPartData(vehicleId, partType);
        if (part != null)
        {
            Requirement = part.Requirement;
            UpgradeTime = part.timer;
            IsAvailable = part.isAvailable;

            // Replaces all extras with the single ability from data. A None ability or a
            // zero value leaves extras untouched.
            if (this.parameters != null && part.ability != eVehicleAbilities.None && part.abilityValue != 0f)
            {
                if (this.parameters.extras == null)
                    this.parameters.extras = new List<VehicleExtras>();
                this.parameters.extras.Clear();
                VehicleExtras extraAbility = new VehicleExtras(part.ability, part.abilityValue);
                this.parameters.extras.Add(extraAbility);
            }
        }
    }

    public bool IsWeapon()
    {
        // Weapons are the part types strictly between MIN_WEAPON and MAX_WEAPON.
        return partType > ePartType.MIN_WEAPON && partType < ePartType.MAX_WEAPON;
    }


}
