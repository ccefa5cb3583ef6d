using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Catalogue entry for one weapon. Constructor arguments hold the defaults; LoadWeaponDatas then
/// overwrites the unlock, price, buy timer and upgrade steps from the shared balance string. Unlike
/// vehicles, each upgrade family keeps its value, requirement and time lists the same length: entry
/// k is level k's value with the price and time of going from level k to k+1, so the top level's
/// price and time are never used.
/// </summary>
public class WeaponDatas
{
    /// <summary>
    /// Shared by every instance and parsed by each constructor, like VehicleDatas.balanceString.
    /// </summary>
    public static string balanceString;

    public ePartType partType;
    public eWeaponCollection collection;
    public eTier requiredTier;
    public int requiredLevelId;
    public eNewFeatureOnLevel newFeature = eNewFeatureOnLevel.none;
    // False for the turret weapon, which is neither sold nor given as a level reward.
    public bool visible = true;
    public ItemRequirement Requirement = null;
    public float timer = 0;
    // Percent of the damage added at random to each shot.
    public float randomDamage = 0;
    // Percent more beast mode progress from this weapon's kills.
    public float beastModePlus = 0;
    // The most magazines the player may hold.
    public int ammoSlotCount = 0;
    public List<float> damageUpgradeValues = null,
        damageUpgradeTimes = null;
    public List<ItemRequirement> damageUpgradeRequirement = null;
    public List<float> cooldownUpgradeValues = null,
        cooldownUpgradeTimes = null;
    public List<ItemRequirement> cooldownUpgradeRequirement = null;

    private string _name = string.Empty;
    private string _description = string.Empty;

    /// <summary>
    /// Localised on every read, as VehicleDatas.vehicleName.
    /// </summary>
    public string Name
    {
        get
        {
            return Localization.Localize(_name);
        }
    }

    public string Description
    {
        get
        {
            return Localization.Localize(_description);
        }
    }

    public WeaponDatas(ePartType pt,
                       eWeaponCollection c,
                       eTier ti,
                       int re,
                       eNewFeatureOnLevel nf,
                       bool v,
                       ItemRequirement req,
                       float t,
                       string n,
                       float rd,
                       float bm,
                       int slots,
                       List<float> dv,
                       List<float> dt,
                       List<ItemRequirement> dr,
                       List<float> cv,
                       List<float> ct,
                       List<ItemRequirement> cr)
    {
        partType = pt;
        collection = c;
        requiredTier = ti;
        requiredLevelId = re;
        newFeature = nf;
        visible = v;
        Requirement = req;
        timer = t;
        _name = "WEAPON_" + n + "_name";
        _description = "WEAPON_" + n + "_desc";
        randomDamage = rd;
        beastModePlus = bm;
        ammoSlotCount = slots;

        damageUpgradeValues = dv;
        damageUpgradeTimes = dt;
        damageUpgradeRequirement = dr;
        cooldownUpgradeValues = cv;
        cooldownUpgradeTimes = ct;
        cooldownUpgradeRequirement = cr;

        // As in VehicleDatas: a string that fails is replaced by the default and saved.
        if (!LoadWeaponDatas())
        {
            balanceString = CGame.GetBalanceDefaultValue(CGame.eBalanceType.weapon);
            CGame.SaveBalanceString(CGame.eBalanceType.weapon, balanceString);
            LoadWeaponDatas();
        }
    }

    /// <summary>
    /// Expects "weapons|upgrades"; an empty string changes nothing. A weapon record is
    /// partType#tier#reqLevel#coin#gold#tokenBronze#tokenSilver#tokenGold#timer. An upgrade record
    /// is partType#kind#coin#gold#tokenBronze#tokenSilver#tokenGold#value#timer with weapon upgrade
    /// tokens, kind D for damage or C for cooldown, one record per level in order; a weapon's first
    /// record of a kind replaces that family. False when the section count is not two or a record is
    /// malformed.
    /// </summary>
    public bool LoadWeaponDatas()
    {
        if (balanceString.Trim() == string.Empty)
        {
            return true;
        }

        string[] sections = balanceString.Trim().Split('|');
        if (sections.Length != 2)
        {
            return false;
        }

        foreach (string record in sections[0].Trim().Split(';'))
        {
            string[] f = record.Trim().Split('#');
            if (f.Length < 2)
                continue;
            if (f.Length != 9)
                return false;

            if (Util.Int_TryParse(f[0]) == (int)partType)
            {
                requiredTier = (eTier)Util.Int_TryParse(f[1]);
                requiredLevelId = Util.Int_TryParse(f[2]);
                Requirement = Price(f, 3, RewardType.token_weapon_bronze);
                timer = GameDatas.USE_TIMER_FOR_WEAPON_BUY ? Util.Int_TryParse(f[8]) : 0;
            }
        }

        bool damageRead = false, cooldownRead = false;
        foreach (string record in sections[1].Trim().Split(';'))
        {
            string[] f = record.Trim().Split('#');
            if (f.Length < 2)
                continue;
            if (f.Length != 9 || (f[1] != "D" && f[1] != "C"))
                return false;

            if (Util.Int_TryParse(f[0]) != (int)partType)
                continue;

            if (f[1] == "D")
            {
                if (!damageRead)
                {
                    damageUpgradeValues = new List<float>();
                    damageUpgradeTimes = new List<float>();
                    damageUpgradeRequirement = new List<ItemRequirement>();
                    damageRead = true;
                }
                damageUpgradeValues.Add(Util.Float_TryParse(f[7]));
                damageUpgradeTimes.Add(Util.Float_TryParse(f[8]));
                damageUpgradeRequirement.Add(Price(f, 2, RewardType.token_weapon_upgrade_bronze));
            }
            else
            {
                if (!cooldownRead)
                {
                    cooldownUpgradeValues = new List<float>();
                    cooldownUpgradeTimes = new List<float>();
                    cooldownUpgradeRequirement = new List<ItemRequirement>();
                    cooldownRead = true;
                }
                cooldownUpgradeValues.Add(Util.Float_TryParse(f[7]));
                cooldownUpgradeTimes.Add(Util.Float_TryParse(f[8]));
                cooldownUpgradeRequirement.Add(Price(f, 2, RewardType.token_weapon_upgrade_bronze));
            }
        }

        return true;
    }

    /// <summary>
    /// coin#gold#bronze#silver#gold tokens from field i on; bronze names the token kind.
    /// </summary>
    static ItemRequirement Price(string[] f, int i, RewardType bronze)
    {
        ItemRequirement ir = ItemRequirement.Init(Util.Int_TryParse(f[i]), Util.Int_TryParse(f[i + 1]));
        ir.Set(bronze, Util.Int_TryParse(f[i + 2]));
        ir.Set(bronze + 1, Util.Int_TryParse(f[i + 3]));
        ir.Set(bronze + 2, Util.Int_TryParse(f[i + 4]));
        return ir;
    }

    static ItemRequirement WithToken(int coins, RewardType token, int count)
    {
        ItemRequirement ir = ItemRequirement.Init(coins, 0);
        ir.Set(token, count);
        return ir;
    }

    public bool IsEnabled()
    {
        return visible;
    }

    /// <summary>
    /// The coin price of one more magazine of this weapon's collection.
    /// </summary>
    public int GetAmmoPrice()
    {
        return AmmoDatas.GetDatas(collection).plusMagazinePrice;
    }

    /// <summary>
    /// Filled by the static constructor in shop order: rifles, shotguns, miniguns, the rocket, then
    /// the turret.
    /// </summary>
    public static List<WeaponDatas> datas;

    static WeaponDatas()
    {
        // Must run before the list below is built, because each constructor parses balanceString.
        balanceString = CGame.GetBalanceString(CGame.eBalanceType.weapon);

        // Five levels per family; the fifth price and time are the unused top-level entries.
        datas = new List<WeaponDatas>()
        {
            new WeaponDatas(ePartType.weapon_rifle, eWeaponCollection.rifle, eTier.tier1, 3, eNewFeatureOnLevel.weapon_rifle, true, ItemRequirement.Init(500, 0), 60f, "rifle", 10, 0, 5,
                new List<float>() { 30, 35, 40, 45, 50 },  // damage
                new List<float>() { 60, 300, 900, 1800, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(200, 0), ItemRequirement.Init(600, 0), ItemRequirement.Init(1500, 0), ItemRequirement.Init(3000, 0), new ItemRequirement() },
                new List<float>() { 10, 9, 8, 7, 6 },  // cooldown
                new List<float>() { 60, 300, 900, 1800, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(200, 0), ItemRequirement.Init(600, 0), ItemRequirement.Init(1500, 0), ItemRequirement.Init(3000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_rifle_02, eWeaponCollection.rifle, eTier.tier2, 5, eNewFeatureOnLevel.weapon_rifle_2, true, WithToken(8000, RewardType.token_weapon_bronze, 10), 3600f, "rifle_02", 10, 10, 6,
                new List<float>() { 50, 57, 64, 71, 78 },  // damage
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(2000, 0), ItemRequirement.Init(5000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(20000, 0), new ItemRequirement() },
                new List<float>() { 9, 8, 7, 6, 5 },  // cooldown
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(2000, 0), ItemRequirement.Init(5000, 0), ItemRequirement.Init(10000, 0), ItemRequirement.Init(20000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_rifle_03, eWeaponCollection.rifle, eTier.tier3, 10, eNewFeatureOnLevel.weapon_rifle_3, true, WithToken(20000, RewardType.token_weapon_silver, 10), 7200f, "rifle_03", 10, 20, 7,
                new List<float>() { 80, 90, 100, 110, 120 },  // damage
                new List<float>() { 1800, 3600, 7200, 14400, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(5000, 0), ItemRequirement.Init(12000, 0), ItemRequirement.Init(25000, 0), ItemRequirement.Init(50000, 0), new ItemRequirement() },
                new List<float>() { 8, 7, 6, 5, 4 },  // cooldown
                new List<float>() { 1800, 3600, 7200, 14400, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(5000, 0), ItemRequirement.Init(12000, 0), ItemRequirement.Init(25000, 0), ItemRequirement.Init(50000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_shotgun, eWeaponCollection.shotgun, eTier.tier1, 13, eNewFeatureOnLevel.weapon_shotgun, true, ItemRequirement.Init(2500, 0), 600f, "shotgun", 20, 10, 8,
                new List<float>() { 60, 70, 80, 90, 100 },  // damage
                new List<float>() { 300, 900, 1800, 3600, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(500, 0), ItemRequirement.Init(1500, 0), ItemRequirement.Init(3500, 0), ItemRequirement.Init(7000, 0), new ItemRequirement() },
                new List<float>() { 12, 11, 10, 9, 8 },  // cooldown
                new List<float>() { 300, 900, 1800, 3600, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(500, 0), ItemRequirement.Init(1500, 0), ItemRequirement.Init(3500, 0), ItemRequirement.Init(7000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_shotgun_02, eWeaponCollection.shotgun, eTier.tier2, 12, eNewFeatureOnLevel.weapon_shotgun_2, true, WithToken(10000, RewardType.token_weapon_bronze, 10), 3600f, "shotgun_02", 20, 20, 9,
                new List<float>() { 100, 115, 130, 145, 160 },  // damage
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(2500, 0), ItemRequirement.Init(6000, 0), ItemRequirement.Init(12000, 0), ItemRequirement.Init(24000, 0), new ItemRequirement() },
                new List<float>() { 11, 10, 9, 8, 7 },  // cooldown
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(2500, 0), ItemRequirement.Init(6000, 0), ItemRequirement.Init(12000, 0), ItemRequirement.Init(24000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_shotgun_03, eWeaponCollection.shotgun, eTier.tier3, 20, eNewFeatureOnLevel.weapon_shotgun_3, true, WithToken(25000, RewardType.token_weapon_silver, 10), 7200f, "shotgun_03", 20, 30, 10,
                new List<float>() { 160, 180, 200, 220, 240 },  // damage
                new List<float>() { 1800, 3600, 7200, 14400, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(6000, 0), ItemRequirement.Init(14000, 0), ItemRequirement.Init(30000, 0), ItemRequirement.Init(60000, 0), new ItemRequirement() },
                new List<float>() { 10, 9, 8, 7, 6 },  // cooldown
                new List<float>() { 1800, 3600, 7200, 14400, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(6000, 0), ItemRequirement.Init(14000, 0), ItemRequirement.Init(30000, 0), ItemRequirement.Init(60000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_minigun, eWeaponCollection.minigun, eTier.tier1, 21, eNewFeatureOnLevel.weapon_machinegun, true, ItemRequirement.Init(6000, 0), 1800f, "minigun", 10, 20, 5,
                new List<float>() { 20, 23, 26, 29, 32 },  // damage
                new List<float>() { 600, 1800, 3600, 7200, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(1000, 0), ItemRequirement.Init(3000, 0), ItemRequirement.Init(7000, 0), ItemRequirement.Init(14000, 0), new ItemRequirement() },
                new List<float>() { 14, 13, 12, 11, 10 },  // cooldown
                new List<float>() { 600, 1800, 3600, 7200, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(1000, 0), ItemRequirement.Init(3000, 0), ItemRequirement.Init(7000, 0), ItemRequirement.Init(14000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_minigun_02, eWeaponCollection.minigun, eTier.tier2, 19, eNewFeatureOnLevel.weapon_machinegun_2, true, WithToken(12000, RewardType.token_weapon_bronze, 10), 3600f, "minigun_02", 10, 30, 6,
                new List<float>() { 32, 36, 40, 44, 48 },  // damage
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(3000, 0), ItemRequirement.Init(7000, 0), ItemRequirement.Init(14000, 0), ItemRequirement.Init(28000, 0), new ItemRequirement() },
                new List<float>() { 13, 12, 11, 10, 9 },  // cooldown
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(3000, 0), ItemRequirement.Init(7000, 0), ItemRequirement.Init(14000, 0), ItemRequirement.Init(28000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_minigun_03, eWeaponCollection.minigun, eTier.tier3, 30, eNewFeatureOnLevel.weapon_machinegun_3, true, WithToken(30000, RewardType.token_weapon_silver, 10), 7200f, "minigun_03", 10, 40, 7,
                new List<float>() { 48, 54, 60, 66, 72 },  // damage
                new List<float>() { 1800, 3600, 7200, 14400, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(7000, 0), ItemRequirement.Init(16000, 0), ItemRequirement.Init(35000, 0), ItemRequirement.Init(70000, 0), new ItemRequirement() },
                new List<float>() { 12, 11, 10, 9, 8 },  // cooldown
                new List<float>() { 1800, 3600, 7200, 14400, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(7000, 0), ItemRequirement.Init(16000, 0), ItemRequirement.Init(35000, 0), ItemRequirement.Init(70000, 0), new ItemRequirement() }),

            new WeaponDatas(ePartType.weapon_rocket, eWeaponCollection.rocket, eTier.tier2, 24, eNewFeatureOnLevel.weapon_rocket, true, ItemRequirement.Init(15000, 0), 3600f, "rocket", 0, 30, 3,
                new List<float>() { 200, 240, 280, 320, 360 },  // damage
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // damage timer
                new List<ItemRequirement>() { ItemRequirement.Init(3000, 0), ItemRequirement.Init(8000, 0), ItemRequirement.Init(16000, 0), ItemRequirement.Init(32000, 0), new ItemRequirement() },
                new List<float>() { 15, 14, 13, 12, 11 },  // cooldown
                new List<float>() { 900, 1800, 3600, 7200, 0 },  // cooldown timer
                new List<ItemRequirement>() { ItemRequirement.Init(3000, 0), ItemRequirement.Init(8000, 0), ItemRequirement.Init(16000, 0), ItemRequirement.Init(32000, 0), new ItemRequirement() }),

            // The turret of the turret levels: never sold or listed. TurretModeData uses damage levels 0
            // and 1.
            new WeaponDatas(ePartType.weapon_rifle_turret_arena, eWeaponCollection.rifle, eTier.tier1, 0, eNewFeatureOnLevel.none, false, new ItemRequirement(), 0f, "rifle_turret_arena", 10, 0, 0,
                new List<float>() { 30, 40 },
                new List<float>() { 0, 0 },
                new List<ItemRequirement>() { new ItemRequirement(), new ItemRequirement() },
                new List<float>() { 2 },
                new List<float>() { 0 },
                new List<ItemRequirement>() { new ItemRequirement() }),
        };
    }

    /// <summary>
    /// Null when the list is unset or the type is not a weapon.
    /// </summary>
    public static WeaponDatas GetDatas(ePartType partType)
    {
        if (datas != null)
        {
            foreach (WeaponDatas wd in datas)
            {
                if (wd.partType == partType)
                {
                    return wd;
                }
            }
        }

        return null;
    }

    public static string GetCollectionName(eWeaponCollection collection)
    {
        return Localization.Localize("WEAPON_collection_" + collection);
    }

    /// <summary>
    /// The next listed weapon in shop order, wrapping round; the weapon itself when none other is.
    /// </summary>
    public static ePartType GetNext(ePartType partType)
    {
        return Step(partType, 1);
    }

    public static ePartType GetPrevious(ePartType partType)
    {
        return Step(partType, -1);
    }

    static ePartType Step(ePartType partType, int dir)
    {
        List<WeaponDatas> list = datas.FindAll(wd => wd.IsEnabled());
        int idx = list.FindIndex(wd => wd.partType == partType);
        if (idx < 0)
        {
            return list.Count > 0 ? list[0].partType : partType;
        }

        return list[(idx + dir + list.Count) % list.Count].partType;
    }
}
