/*
 * Persisted upgrade levels for one weapon part, serialized to a Hashtable under short string keys
 * and read back from one. The level and Hashtable constructors clamp each level to the highest
 * index of the part's WeaponDatas upgrade lists, so Weapon.RefreshParameters can index those lists
 * directly.
 */
using UnityEngine;
using System.Collections;

public class WeaponSaveData
{
    public WeaponSaveData(ePartType partType)
    {
        this.partType = partType;
    }

    public WeaponSaveData(ePartType partType, Hashtable data)
    {
        this.partType = partType;
        // A missing key means level 0; ToHashtable stores levels as strings, hence the ToString
        // and parse.
        this.cooldownLevel = data["coL"] != null ? int.Parse(data["coL"].ToString()) : 0;
        this.damageLevel = data["daL"] != null ? int.Parse(data["daL"].ToString()) : 0;

        CheckValues(partType);
    }

    /// <summary>
    /// Создать данные сохранения оружия.
    /// </summary>
    //------------------------------------------------------
    public WeaponSaveData(int cl, int dl, ePartType pt = ePartType.none)
    {
        cooldownLevel = cl;
        damageLevel = dl;
        partType = pt;

        CheckValues(pt);
    }

    public Hashtable ToHashtable()
    {
        Hashtable returnValue = new Hashtable();
        returnValue.Add("coL", cooldownLevel.ToString());
        returnValue.Add("daL", damageLevel.ToString());
       return returnValue;
    }

    /// <summary>
    /// Коректирует значения уровней, если они выходят за пределы.
    /// </summary>
    //------------------------------------------------------
    void CheckValues(ePartType partType)
    {
        WeaponDatas weaponDatas = WeaponDatas.GetDatas(partType);
        if(weaponDatas != null)
        {
            // Only the upper bound is enforced: three upgrade values and a saved level 5 give
            // level 2. When no datas exist for the part, levels stay unchanged.
            if (cooldownLevel >= weaponDatas.cooldownUpgradeValues.Count)
                cooldownLevel = weaponDatas.cooldownUpgradeValues.Count - 1;
            if (damageLevel >= weaponDatas.damageUpgradeValues.Count)
                damageLevel = weaponDatas.damageUpgradeValues.Count - 1;
        }
    }

    /// <summary>
    /// Stock levels are 0 and are not passed through CheckValues.
    /// </summary>
    public static WeaponSaveData GetStock(ePartType partType)
    {
        WeaponSaveData returnValue = new WeaponSaveData(partType);
        WeaponDatas weaponDatas = WeaponDatas.GetDatas(partType);
        returnValue.cooldownLevel = 0;
        returnValue.damageLevel = 0;
        return returnValue;
    }
    public ePartType partType;
    public int cooldownLevel;
    public int damageLevel;
}
