/*
 * Builds and dresses reward cards. A static lookup picks which numbered card prefab to load for a
 * reward type, and a second lookup picks the background material and particle prefab for an
 * existing card. Callers first call InstantiateCardForReward, check it for null, and then set the
 * background, icon and count on the returned card, as GUI_SpecialOffer_Mix does. Both lookups turn
 * the position of the matching group array into a numbered resource name, so the order of the
 * arrays inside each method decides which asset a type gets.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_RewardItemCard : MonoBehaviour
{
    #region Visual Components
    public MeshRenderer card;
    public ZZSprite icon;
    public TextMesh lbl_count;
    #endregion

    #region Methods
    /// <summary>
    /// Prefixes the FormatCash rendering of count with x. HideCount clears the same label instead.
    /// </summary>
    public void SetCount(int count)
    {
        lbl_count.SetText("x" + count.FormatCash());
    }
    public void HideCount()
    {
        lbl_count.SetText(string.Empty);
    }
    /// <summary>
    /// Groups for choosing a prefab. A group's 1-based position in InstantiateCardForReward's list
    /// becomes the prefab number, so this single-entry group maps mystery boxes to card prefab 4.
    /// </summary>
    private static RewardType[] cardType4Rewards =
    {
        RewardType.mysteryBox
    };
    private static RewardType[] cardType3Rewards =
    {
        RewardType.ammo_minigun,
        RewardType.ammo_rifle,
        RewardType.ammo_rocket,
        RewardType.ammo_shotgun,
        RewardType.challengeTicket,
        RewardType.enduranceTicket
    };
    private static RewardType[] cardType2Rewards =
    {
        RewardType.coin,
        RewardType.gold
    };
    private static RewardType[] cardType1Rewards =
    {
        RewardType.token_vehicle_bronze,
        RewardType.token_vehicle_silver,
        RewardType.token_vehicle_gold,
        RewardType.token_vehicle_parts_bronze,
        RewardType.token_vehicle_parts_silver,
        RewardType.token_vehicle_parts_gold,
        RewardType.token_vehicle_upgrade_bronze,
        RewardType.token_vehicle_upgrade_silver,
        RewardType.token_vehicle_upgrade_gold,
        RewardType.token_weapon_bronze,
        RewardType.token_weapon_silver,
        RewardType.token_weapon_gold,
        RewardType.token_weapon_upgrade_bronze,
        RewardType.token_weapon_upgrade_silver,
        RewardType.token_weapon_upgrade_gold,
        RewardType.timerTicket0,
        RewardType.timerTicket1,
        RewardType.timerTicket2,
        RewardType.timerTicket3
    };
    /// <summary>
    /// Scans the groups in order 1 to 4 and loads RewardItemCards/Reward_Item_Card_ plus the
    /// 1-based number of the first group that contains type. For example, coin is in the second
    /// group and yields Reward_Item_Card_2. Returns null when no group lists the type, so callers
    /// must check for null before using the card.
    /// </summary>
    public static GUI_RewardItemCard InstantiateCardForReward(RewardType type)
    {
        RewardType[][] allRewards = new RewardType[][] { cardType1Rewards, cardType2Rewards, cardType3Rewards, cardType4Rewards};
        for (int i = 0; i < allRewards.Length; i++)
        {
            for (int j = 0; j < allRewards[i].Length; j++)
            {
                if (allRewards[i][j] == type)
                {
                    GUI_RewardItemCard card = Instantiate(Resources.Load<GUI_RewardItemCard>("RewardItemCards/Reward_Item_Card_" + (i+1)));
                    return card;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Background groups. Position n in SetCardBackGround's list selects the material
    /// Reward_Item_Card_Background_n and the nth particle prefab name. These arrays and that name
    /// array must stay aligned in count and order.
    /// </summary>
    private static RewardType[] cardBackground1 =
    {
        RewardType.ammo_minigun,
        RewardType.ammo_rifle,
        RewardType.ammo_rocket,
        RewardType.ammo_shotgun
    };
    private static RewardType[] cardBackground2 =
    {
        RewardType.challengeTicket,
        RewardType.enduranceTicket
    };
    private static RewardType[] cardBackground3 = new RewardType[1];
    private static RewardType[] cardBackground4 =
    {
        RewardType.gold
    };
    private static RewardType[] cardBackground5 =
    {
        RewardType.timerTicket0,
        RewardType.timerTicket1,
        RewardType.timerTicket2,
        RewardType.timerTicket3
    };
    private static RewardType[] cardBackground6 =
    {
        RewardType.token_vehicle_bronze,
        RewardType.token_vehicle_parts_bronze,
        RewardType.token_vehicle_upgrade_bronze,
        RewardType.token_weapon_bronze,
        RewardType.token_weapon_upgrade_bronze
    };
    private static RewardType[] cardBackground7 =
    {
        RewardType.mysteryBox
    };
    private static RewardType[] cardBackground8 =
    {
        RewardType.token_vehicle_silver,
        RewardType.token_vehicle_parts_silver,
        RewardType.token_vehicle_upgrade_silver,
        RewardType.token_weapon_silver,
        RewardType.token_weapon_upgrade_silver
    };
    private static RewardType[] cardBackground9 =
    {
        RewardType.token_vehicle_gold,
        RewardType.token_vehicle_parts_gold,
        RewardType.token_vehicle_upgrade_gold,
        RewardType.token_weapon_gold,
        RewardType.token_weapon_upgrade_gold
    };
    /// <summary>
    /// Selects which animation clip the spawned particle object plays. The value none spawns no
    /// particle object at all.
    /// </summary>
    public enum eRewardItemParticleType {none, simple, special, popup}
    /// <summary>
    /// Loads a fresh copy of the matching background material, so later changes to the card's
    /// material leave the loaded asset alone. For example, token_weapon_silver is in the eighth
    /// group and gets Reward_Item_Card_Background_8 with RewardItemCardParticle_1. The loop does
    /// not stop at the first match, so a type listed in several groups is applied once per group
    /// and the last one wins. A type in no group leaves the card unchanged.
    /// </summary>
    public void SetCardBackGround(RewardType type, eRewardItemParticleType particleType = eRewardItemParticleType.none)
    {
        RewardType[][] allRewards = new RewardType[][] { cardBackground1, cardBackground2, cardBackground3, cardBackground4,cardBackground5, cardBackground6, cardBackground7, cardBackground8, cardBackground9, };
        string[] partilcesPrefabs = { "RewardItemCardParticle_2", "RewardItemCardParticle_3", "RewardItemCardParticle_1", "RewardItemCardParticle_2", "RewardItemCardParticle_2", "RewardItemCardParticle_2", "RewardItemCardParticle_2", "RewardItemCardParticle_1", "RewardItemCardParticle_2" };
        for (int i = 0; i < allRewards.Length; i++)
        {
            for (int j = 0; j < allRewards[i].Length; j++)
            {
                if (allRewards[i][j] == type)
                {
                    Material mat = Instantiate(Resources.Load<Material>("Reward_Item_Card_Background_" + (i + 1)));
                    card.material = mat;
                    if (particleType != eRewardItemParticleType.none)
                    {
                        GameObject part = Instantiate(Resources.Load<GameObject>("RewardItemCards/" + partilcesPrefabs[i]));
                        // The particle object becomes a sibling of the card mesh, placed at the
                        // parent's origin with unit scale and world-aligned rotation, so it sits
                        // over the card.
                        part.transform.parent = card.transform.parent;
                        part.transform.localPosition = Vector3.zero;
                        part.transform.rotation = Quaternion.identity;
                        part.transform.localScale = Vector3.one;
                        // The prefab must carry an Animation component with these clip names,
                        // because the GetComponent result is used without a check.
                        if (particleType == eRewardItemParticleType.simple)
                        {
                            part.GetComponent<Animation>().Play("RewardItemCardParticle");
                        }
                        else if (particleType == eRewardItemParticleType.special)
                        {
                            part.GetComponent<Animation>().Play("RewardItemCardParticle_Special");
                        }
                        else if (particleType == eRewardItemParticleType.popup)
                        {
                            part.GetComponent<Animation>().Play("RewardItemCardParticle_Popup");
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Looks the icon up in game storage by reward type. The overload below takes sprite data
    /// directly, which is how mystery-box cards get each box's own sprite.
    /// </summary>
    public void SetRewardIcon(RewardType type)
    {
        icon.Set(CGame.Instance.storage.GetRewardIcon(type));
    }
    public void SetRewardIcon(ZZSpriteData.eZZSprite spriteData)
    {
        icon.Set(spriteData);
    }
    #endregion
}
