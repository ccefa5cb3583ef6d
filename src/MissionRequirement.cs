/*
 * Describes one mission requirement of a given kind, such as fuel, armor, ammo, damage, cooldown,
 * a vehicle or a weapon. Set checks the requirement against the current vehicle, weapon and save
 * data. When it is unmet, Set returns true and fills txt_need with the missing amount or item
 * name. It also sets OnBtn to open the garage or weapons screen. Reset clears the per-check state
 * before a new check.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionRequirement
{
    public RequirementType rType;
    public float param;
    public float param2;
    public bool hasRequirement;

    /// <summary>
    /// The constructor replaces this list with its argument, so it may be null afterward.
    /// </summary>
    public List<int> missionIDs = new List<int>();
    public string txt_need = string.Empty;
    /// <summary>
    /// Starts as a no-op so callers can invoke it without a null check. Set replaces it only on
    /// paths that return true.
    /// </summary>
    public System.Action OnBtn = delegate () { };

    public MissionRequirement(RequirementType rType, float param, List<int> missionID)
    {
        this.rType = rType;
        this.param = param;
        this.missionIDs = missionID;
    }

    /// <summary>
    /// txt_need and OnBtn keep their values from the last Set.
    /// </summary>
    public void Reset()
    {
        param2 = 0f;
        hasRequirement = false;
    }

    // whether has requirement
    public bool Set(GameMode gm)
    {
        // hasRequirement is set first and cleared only for unhandled types. After any handled case
        // it stays true, even when Set returns false because the requirement is met.
        hasRequirement = true;
        switch (rType)
        {
            // Fuel at the saved upgrade level, VIP bonus included, is compared with param. For
            // example, param 120 with fuel 100 builds the text from 20.
            case RequirementType.fuel:
                Vehicle v1 = CGame.Instance.GetVehicle();
                if (v1 == null) return false;

                VehicleParameters vp1 = v1.Parameters;
                VehicleSaveData svd1 = User.GetVehicleSaveData(v1.vType);

                float fuelAmount = v1.GetVehicleParameterOnLevelWithVIP(eVehicleParameters.fuel, svd1.fuelLevel);

                if (fuelAmount >= param)
                    return false;

                txt_need = string.Format("+{0}", Util.FormatFloat(param - fuelAmount));
                OnBtn = () =>
                {
                    CGame.Instance.StartCoroutine(GUI_TopBar.OnGarage());
                };
                return true;

            // Same check as fuel, using the armor level and parameter.
            case RequirementType.armor:
                Vehicle v2 = CGame.Instance.GetVehicle();
                if (v2 == null) return false;

                VehicleParameters vp2 = v2.Parameters;
                VehicleSaveData svd2 = User.GetVehicleSaveData(v2.vType);

                float armorAmount = v2.GetVehicleParameterOnLevelWithVIP(eVehicleParameters.armor, svd2.armorLevel);

                if (armorAmount >= param)
                    return false;

                txt_need = string.Format("+{0}", Util.FormatFloat(param - armorAmount));
                OnBtn = () =>
                {
                    CGame.Instance.StartCoroutine(GUI_TopBar.OnGarage());
                };
                return true;

            case RequirementType.ammo:
                WeaponDatas wd = WeaponDatas.GetDatas(User.SelectedWeaponType);
                WeaponSaveData wsd = User.GetWeaponSaveData(User.SelectedWeaponType);

                // A null mission list means no ammo requirement.
                if (missionIDs == null || missionIDs.Count < 0)
                    return false;


                // param2 becomes the largest rounded leftover share of param across the listed
                // missions. For example, param 50 with progress 0.4 and 0.9 gives 30 and 5, so
                // param2 is 30. If every mission is finished, param2 stays 0 and there is no
                // requirement.
                param2 = 0f;
                if (missionIDs != null)
                    foreach (int id in missionIDs)
                    {
                        var val = Mathf.RoundToInt(param * (1f - gm.GetMissionProgress(id)));
                        if (val > 0 && val > param2)
                            param2 = val;
                    }

                if (param2 <= 0)
                    return false;


                // Without weapon data, the full param2 is shown. Otherwise the ammo held for the
                // weapon's collection is subtracted: with 12 ammo, the text comes from 18.
                if (wd == null || wsd == null)
                {
                    txt_need = string.Format("+{0}", Util.FormatFloat(param2));
                }
                else
                {
                    var ammo = User.GetAmmo(wd.collection);
                    if (ammo >= param2)
                        return false;

                    txt_need = string.Format("+{0}", Util.FormatFloat(param2 - ammo));
                }

                OnBtn = () =>
                {
                    CGame.Instance.StartCoroutine(GUI_TopBar.OnWeapons());
                };
                return true;

            case RequirementType.damage:
                WeaponDatas wd2 = WeaponDatas.GetDatas(User.SelectedWeaponType);
                WeaponSaveData wsd2 = User.GetWeaponSaveData(User.SelectedWeaponType);

                // Missing weapon data still reports an unmet requirement, with empty text.
                if (wd2 == null || wsd2 == null)
                {
                    txt_need = string.Empty;
                }
                else
                {
                    // get current damage val
                    float dmg = wd2.damageUpgradeValues[wsd2.damageLevel];
                    if (dmg >= param)
                        return false;

                    txt_need = string.Format("+{0}", Util.FormatFloat(param - dmg));
                }

                OnBtn = () =>
                {
                    CGame.Instance.StartCoroutine(GUI_TopBar.OnWeapons());
                };
                return true;

            // Lower cooldown is better, so the check is inverted. Cooldown 2.5 against param 2
            // gives a need of 0.5 seconds.
            case RequirementType.cooldown:
                WeaponDatas wd3 = WeaponDatas.GetDatas(User.SelectedWeaponType);
                WeaponSaveData wsd3 = User.GetWeaponSaveData(User.SelectedWeaponType);

                if (wd3 == null || wsd3 == null)
                {
                    txt_need = string.Empty;
                }
                else
                {
                    // get current cooldown val
                    float cd = wd3.cooldownUpgradeValues[wsd3.cooldownLevel];

                    // cooldown already short enough -> no requirement
                    if (cd <= param)
                       return false;

                    // otherwise show message that upgrade needed
                    txt_need = string.Format("-{0}s", Util.FormatFloat(cd - param));
                }

                OnBtn = () =>
                {
                    CGame.Instance.StartCoroutine(GUI_TopBar.OnWeapons());
                };
                return true;

            // param holds an eVehicle value stored as a float.
            case RequirementType.vehicle:
                if (User.HasVehicle((eVehicle)param))
                    return false;

                VehicleDatas vd2 = VehicleDatas.GetVehicleDatas((eVehicle)param);
                txt_need = vd2.vehicleName;
                OnBtn = () =>
                {
                    // Selects and loads the required vehicle before opening the garage, so the
                    // garage shows it.
                    User.SelectedVehicle = vd2.vType;
                    GarageLogic.Instance.LoadVehicle(User.SelectedVehicle);
                    CGame.Instance.StartCoroutine(GUI_TopBar.OnGarage());
                };
                return true;

            // Met when the selected weapon belongs to the same collection as the part in param. If
            // param's part has no data, the requirement counts as unmet and the text is empty.
            case RequirementType.weapon:
                var data = WeaponDatas.GetDatas((ePartType)param);
                var data2 = WeaponDatas.GetDatas(User.SelectedWeaponType);
                if (data != null && data2 != null && data.collection == data2.collection)
                    return false;

                txt_need = data != null ? WeaponDatas.GetCollectionName(data.collection) : string.Empty;
                OnBtn = () =>
                {
                    // Switches to the required part only when its data exists, then opens the
                    // weapons screen.
                    if (data != null)
                        User.SelectedWeaponType = data.partType;
                    CGame.Instance.StartCoroutine(GUI_TopBar.OnWeapons());
                };
                return true;
        }

        // Reached only for requirement types without a case above.
        hasRequirement = false;
        return false;
    }
}
