/*
 * Central, inspector-configured lookup for game content: vehicle prefab paths keyed by type,
 * weapon parts, characters, sprite lists, tier data and weapon collection data. The data getters
 * scan linearly, return the first match, and return null when nothing matches. The sprite getters
 * map an enum to a fixed list index and return a fresh Sprite copy, which can point at a "_locked"
 * resource variant. Vehicle prefabs and 3D characters are loaded from Resources on request. The
 * order of vehicleTypes also defines the wrap-around cycle used by the next and previous vehicle
 * getters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Storage : MonoBehaviour
{
    /// <summary>
    /// Parallel to vehicleTypes: vehiclePaths[i] is the Resources path of the prefab for
    /// vehicleTypes[i]. GetVehicle walks the length of vehiclePaths while indexing vehicleTypes, so
    /// vehicleTypes needs at least as many entries.
    /// </summary>
    [HideInInspector]
    public string[] vehiclePaths;
    [HideInInspector]
    public eVehicle[] vehicleTypes;

    /// <summary>
    /// Searched by partType in GetWeapon; the first match wins.
    /// </summary>
    public Part[] weapons;
    public SpecialWeapon specialWeapon;
    public Character[] characters;

    public GameObject go_controller_cursor;
    public GameObject guiTutorialButtonFocusEffect;

    /// <summary>
    /// The entries of VehiclePics and WeaponPics must be ordered to match the index tables in
    /// GetVehicleSprite and GetWeaponSprite. BoxPics is not read here.
    /// </summary>
    public List<Sprite> VehiclePics, WeaponPics, BoxPics;

    public List<TierData> tierDatas;

    public List<WeaponCollectionData> weaponCollectionDatas;

    /// <summary>
    /// Returns the first entry whose id matches; with duplicates, later entries are never found.
    /// Returns null when no entry matches.
    /// </summary>
    public TierData GetTierData(eTier tier)
    {
        foreach (TierData td in tierDatas)
        {
            if (td.id == tier)
                return td;
        }
        return null;
    }

    /// <summary>
    /// Same first-match search as GetTierData, over weaponCollectionDatas.
    /// </summary>
    public WeaponCollectionData GetWeaponCollectionData(eWeaponCollection collection)
    {
        foreach (WeaponCollectionData td in weaponCollectionDatas)
        {
            if (td.id == collection)
                return td;
        }
        return null;
    }

    public Sprite GetVehicleSprite(eVehicle v, bool isNotAvailable = false)
    {
        // Vehicle types not listed below keep index 0, the first picture. Covering every listed
        // case needs at least 14 entries in VehiclePics.
        int index = 0;
        switch (v)
        {
            case eVehicle.mustang:
                index = 0;
                break;
            case eVehicle.hotrod:
                index = 1;
                break;
            case eVehicle.pickup:
                index = 2;
                break;
            case eVehicle.camaro:
                index = 3;
                break;
            case eVehicle.delorean:
                index = 4;
                break;
            case eVehicle.ferrari:
                index = 5;
                break;
            case eVehicle.hotrod2:
                index = 6;
                break;
            case eVehicle.musclecar:
                index = 7;
                break;
            case eVehicle.special_mustang:
                index = 8;
                break;
            case eVehicle.special_hotrod:
                index = 9;
                break;
            case eVehicle.special_pickup_2:
                index = 10;
                break;
            case eVehicle.special_pickup:
                index = 11;
                break;
            case eVehicle.special_camaro:
                index = 12;
                break;
            case eVehicle.pickup2:
                index = 13;
                break;
        }

        // A new Sprite is filled in rather than returning the list entry, so appending "_locked"
        // never alters the stored resource name. A resource name X becomes X + "_locked" when
        // isNotAvailable is true.
        Sprite r = new Sprite();
        r.scale = VehiclePics[index].scale;
        r.offset = VehiclePics[index].offset;
        r.resourceName = VehiclePics[index].resourceName;
        if (isNotAvailable)
            r.resourceName += "_locked";
        return r;
    }

    public Sprite GetWeaponSprite(ePartType p, bool isNotAvailable = false)
    {
        // WeaponPics order is rifles at 0 to 2, shotguns at 3 to 5, miniguns at 6 to 8 and the
        // rocket at 9. Part types not listed here fall back to index 0.
        int index = 0;
        switch (p)
        {
            case ePartType.weapon_rifle:
                index = 0;
                break;
            case ePartType.weapon_rifle_02:
                index = 1;
                break;
            case ePartType.weapon_rifle_03:
                index = 2;
                break;

            case ePartType.weapon_minigun:
                index = 6;
                break;
            case ePartType.weapon_minigun_02:
                index = 7;
                break;
            case ePartType.weapon_minigun_03:
                index = 8;
                break;

            case ePartType.weapon_shotgun:
                index = 3;
                break;
            case ePartType.weapon_shotgun_02:
                index = 4;
                break;
            case ePartType.weapon_shotgun_03:
                index = 5;
                break;

            case ePartType.weapon_rocket:
                index = 9;
                break;
        }

        // Copied for the same reason as in GetVehicleSprite, so the "_locked" suffix stays on the
        // returned copy.
        Sprite r = new Sprite();
        r.scale = WeaponPics[index].scale;
        r.offset = WeaponPics[index].offset;
        r.resourceName = WeaponPics[index].resourceName;
        if (isNotAvailable)
            r.resourceName += "_locked";
        return r;
    }

    /// <summary>
    /// Maps a reward type to a sprite id. isBig picks the big or small sprite only for token and
    /// double-cash rewards. Coin, gold and noAds return the same sprite for either value of isBig,
    /// and reward types without a case get cash_big.
    /// </summary>
    public ZZSpriteData.eZZSprite GetRewardIcon(RewardType rType, bool isBig = true)
    {
        switch (rType)
        {
            case RewardType.ammo_minigun:
                return ZZSpriteData.eZZSprite.ammo_minigun;

            case RewardType.ammo_rifle:
                return ZZSpriteData.eZZSprite.ammo_rifle;

            case RewardType.ammo_shotgun:
                return ZZSpriteData.eZZSprite.ammo_shotgun;

            case RewardType.coin:
                return isBig ? ZZSpriteData.eZZSprite.cash_big : ZZSpriteData.eZZSprite.cash_big;

            case RewardType.gold:
                return isBig ? ZZSpriteData.eZZSprite.gold_big : ZZSpriteData.eZZSprite.gold_big;

            case RewardType.challengeTicket:
                return ZZSpriteData.eZZSprite.challengeTicket_big;

            case RewardType.enduranceTicket:
                return ZZSpriteData.eZZSprite.enduranceTicket_big;

            case RewardType.token_vehicle_bronze:
                return isBig ? ZZSpriteData.eZZSprite.token_car_buy_bronze_big : ZZSpriteData.eZZSprite.token_car_buy_bronze_small;
            case RewardType.token_vehicle_silver:
                return isBig ? ZZSpriteData.eZZSprite.token_car_buy_silver_big : ZZSpriteData.eZZSprite.token_car_buy_silver_small;
            case RewardType.token_vehicle_gold:
                return isBig ? ZZSpriteData.eZZSprite.token_car_buy_gold_big : ZZSpriteData.eZZSprite.token_car_buy_gold_small;

            case RewardType.token_vehicle_upgrade_bronze:
                return isBig ? ZZSpriteData.eZZSprite.token_car_upgrade_bronze_big : ZZSpriteData.eZZSprite.token_car_upgrade_bronze_small;
            case RewardType.token_vehicle_upgrade_silver:
                return isBig ? ZZSpriteData.eZZSprite.token_car_upgrade_silver_big : ZZSpriteData.eZZSprite.token_car_upgrade_silver_small;
            case RewardType.token_vehicle_upgrade_gold:
                return isBig ? ZZSpriteData.eZZSprite.token_car_upgrade_gold_big : ZZSpriteData.eZZSprite.token_car_upgrade_gold_small;


            case RewardType.token_vehicle_parts_bronze:
                return isBig ? ZZSpriteData.eZZSprite.token_car_customize_bronze_big : ZZSpriteData.eZZSprite.token_car_customize_bronze_small;
            case RewardType.token_vehicle_parts_silver:
                return isBig ? ZZSpriteData.eZZSprite.token_car_customize_silver_big : ZZSpriteData.eZZSprite.token_car_customize_silver_small;
            case RewardType.token_vehicle_parts_gold:
                return isBig ? ZZSpriteData.eZZSprite.token_car_customize_gold_big : ZZSpriteData.eZZSprite.token_car_customize_gold_small;

            case RewardType.token_weapon_bronze:
                return isBig ? ZZSpriteData.eZZSprite.token_weapon_buy_bronze_big : ZZSpriteData.eZZSprite.token_weapon_buy_bronze_small;
            case RewardType.token_weapon_silver:
                return isBig ? ZZSpriteData.eZZSprite.token_weapon_buy_silver_big : ZZSpriteData.eZZSprite.token_weapon_buy_silver_small;
            case RewardType.token_weapon_gold:
                return isBig ? ZZSpriteData.eZZSprite.token_weapon_buy_gold_big : ZZSpriteData.eZZSprite.token_weapon_buy_gold_small;

            case RewardType.token_weapon_upgrade_bronze:
                return isBig ? ZZSpriteData.eZZSprite.token_weapon_upgrade_bronze_big : ZZSpriteData.eZZSprite.token_weapon_upgrade_bronze_small;
            case RewardType.token_weapon_upgrade_silver:
                return isBig ? ZZSpriteData.eZZSprite.token_weapon_upgrade_silver_big : ZZSpriteData.eZZSprite.token_weapon_upgrade_silver_small;
            case RewardType.token_weapon_upgrade_gold:
                return isBig ? ZZSpriteData.eZZSprite.token_weapon_upgrade_gold_big : ZZSpriteData.eZZSprite.token_weapon_upgrade_gold_small;

            case RewardType.timerTicket0:
                return ZZSpriteData.eZZSprite.timerTicket_0;
            case RewardType.timerTicket1:
                return ZZSpriteData.eZZSprite.timerTicket_1;
            case RewardType.timerTicket2:
                return ZZSpriteData.eZZSprite.timerTicket_2;
            case RewardType.timerTicket3:
                return ZZSpriteData.eZZSprite.timerTicket_3;

            case RewardType.doubleCoin:
                // Both double-cash reward types share the same pair of sprites.
                return isBig ? ZZSpriteData.eZZSprite.doubleCash_big : ZZSpriteData.eZZSprite.doubleCash;
            case RewardType.doubleCoinTime:
                return isBig ? ZZSpriteData.eZZSprite.doubleCash_big : ZZSpriteData.eZZSprite.doubleCash;

            case RewardType.noAds:
                return isBig ? ZZSpriteData.eZZSprite.iap_noads : ZZSpriteData.eZZSprite.iap_noads;

            case RewardType.mysteryBox:
                // Mystery boxes use the bronze box sprite.
                return ZZSpriteData.eZZSprite.mysterybox_bronze;

            default:
                return ZZSpriteData.eZZSprite.cash_big;
        }
    }

    /// <summary>
    /// Loads the prefab at the first path whose paired type matches. If no type matches, it logs an
    /// error and returns null. A path that Resources cannot find also yields null, but without the
    /// log.
    /// </summary>
    public Vehicle GetVehicle(eVehicle vType)
    {
        for (int i = 0; i < vehiclePaths.Length; i++)
        {
            if (vehicleTypes[i] == vType)
            {
                return Resources.Load<Vehicle>(vehiclePaths[i]);
            }
        }
        Logger.LogError("Missing vehicle from prefab list");
        return null;
    }

    /// <summary>
    /// Returns the entry after the match, wrapping from the last entry to the first. An unknown
    /// type returns the first entry. For example, with types [A, B, C], the next after C is A.
    /// </summary>
    public eVehicle GetNextVehicleType(eVehicle vType)
    {
        for (int i = 0; i < vehicleTypes.Length; i++)
        {
            if (vehicleTypes[i] == vType)
            {
                return vehicleTypes[(i + 1) > (vehicleTypes.Length - 1) ? 0 : (i + 1)];
            }
        }
        return vehicleTypes[0];
    }

    /// <summary>
    /// Mirror of GetNextVehicleType: the previous of the first entry wraps to the last, and an
    /// unknown type returns the last. Both methods need at least one entry in vehicleTypes.
    /// </summary>
    public eVehicle GetPreviousVehicleType(eVehicle vType)
    {
        for (int i = 0; i < vehicleTypes.Length; i++)
        {
            if (vehicleTypes[i] == vType)
            {
                return vehicleTypes[(i - 1) < 0 ? (vehicleTypes.Length - 1) : (i - 1)];
            }
        }
        return vehicleTypes[vehicleTypes.Length - 1];
    }

    public Part GetWeapon(ePartType partType)
    {
        foreach (Part p in weapons)
        {
            if (p.partType == partType)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// A null characters array is tolerated and yields null, as does an id with no match.
    /// </summary>
    public Character GetCharacter(eCharacterId characterId)
    {
        if (characters != null)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                if (characters[i].CharacterId == characterId)
                {
                    return characters[i];
                }
            }
        }

        return null;
    }

    public Character3D GetCharacter3D(eCharacterId characterId)
    {
        // The resource name is built from the enum's numeric value; for example, id value 3 loads
        // "Character3D_3".
        return Resources.Load<Character3D>(string.Format("Character3D_{0}", (int) characterId));
    }
}
