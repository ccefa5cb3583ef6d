/*
 * Fills one store pack widget from an IAP_Data. Set finds optional child labels by name, fills the
 * price from the gold price or the store product, and lays out mystery box showcase slots. It then
 * fills the shared bundleSlots array from mystery boxes, vehicles and reward amounts in that
 * order. Update refreshes the duration countdown each frame and forwards taps on this widget,
 * through OnUpdate, to the open store or inventory screen's OnIAP.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static GameDatas;
using static VehicleDatas;

public class GUI_Store_IAP_Pack : MonoBehaviour
{
    public eIAP type;
    public GameObject[] bundleSlots;

    public ZZSprite[] mysterySlots;
    public GameObject p_mysterySlot;
    [NonSerialized]
    public List<GameObject> goOtherMysterySlots = new List<GameObject>();

    GameObject go;
    Transform btn;
    TextMesh lblTitle;
    TextMesh lblValueCash;
    TextMesh lblValueGold;
    TextMesh lblBonus;
    TextMesh lblPrice;
    GameObject activeBadge;
    TextMesh lblDuration;
    public ZZSprite mshCrate;

    /// <summary>
    /// Pack shown by this widget, kept for the countdown in Update and for the OnIAP calls.
    /// </summary>
    IAP_Data data;

    /// <summary>
    /// Every child lookup is optional, so one component serves pack layouts that have different
    /// labels. isActive only controls the goBadge child.
    /// </summary>
    public void Set(IAP_Data data, bool isActive)
    {
        this.data = data;

        // btn and go are cached here, so Update's tap check and SetFree depend on Set having run.
        btn = transform;
        go = gameObject;
        IAPProduct product = PluginManager.iap.GetIAPProduct(data.id);

        Transform aux;
        if ((aux = go.transform.FindChild("lbl_title")) != null)
        {
            aux.GetComponent<TextMesh>().SetText(data.GetTitle(), eFont.Font1, centered: true);
        }

        if ((aux = go.transform.FindChild("lbl_bonus")) != null)
        {
            aux.GetComponent<TextMesh>().SetText(data.GetBonus(), eFont.Font1, centered: true);
        }

        if ((aux = go.transform.FindChild("lbl_pricedrop")) != null)
        {
            aux.GetComponent<TextMesh>().SetText(data.GetPriceDropString(), eFont.Font1, centered: true);
        }

        if ((aux = go.transform.FindChild("lbl_value_cash")) != null)
        {
            aux.GetComponent<TextMesh>().SetText(data.GetCash() > 0 ? Util.FormatCash(data.GetCash()) : string.Empty, eFont.Font1, centered: true);
        }

        if ((aux = go.transform.FindChild("lbl_value_gold")) != null)
        {
            aux.GetComponent<TextMesh>().SetText(data.GetGold() > 0 ? Util.FormatCash(data.GetGold()) : string.Empty, eFont.Font1, centered: true);
        }

        // A gold price takes priority. Otherwise the store's formatted price is shown, or "-" when
        // the IAP plugin returns no product.
        if ((aux = go.transform.FindChild("lbl_price")) != null)
        {
            if (data.GoldPrice > 0)
            {
                aux.GetComponent<TextMesh>().SetText(Util.FormatCash(data.GoldPrice), eFont.Font1, centered: true);
            }
            else
            {
                aux.GetComponent<TextMesh>().SetText(product != null ? product.formattedPrice : "-", eFont.Font1, centered: true);
            }
        }

        if ((aux = go.transform.FindChild("goBadge")) != null)
        {
            aux.gameObject.SetActive(isActive);
        }

        // lblDuration is assigned only when the child exists, so Update shows a countdown only for
        // those layouts.
        if ((aux = go.transform.FindChild("lbl_duration")) != null)
        {
            lblDuration = aux.GetComponent<TextMesh>();
            lblDuration.gameObject.SetActive(data.durationHour != 0);
        }


        int count = 0;

        // SHOW CASE MYSTERY BOX
        if (goOtherMysterySlots != null)
            foreach (GameObject g in goOtherMysterySlots)
                Destroy(g.gameObject);
        
        goOtherMysterySlots.Clear();
        if (data is MysteryBox_Data)
        {
            MysteryBox_Data mysteryBox = (MysteryBox_Data)data;
            if (mshCrate != null)
            {
                mshCrate.Set(mysteryBox.GetSpriteData());
            }

            if (mysterySlots.Length > 0)
            {
                // Each of the two showcase slots is hidden when its reward type is none and is
                // skipped when the array is too short.
                if (data.showCase1 != RewardType.none)
                {
                    mysterySlots[0].gameObject.SetActive(true);
                    mysterySlots[0].Set(CGame.Instance.storage.GetRewardIcon(data.showCase1, true));
                }
                else
                {
                    mysterySlots[0].gameObject.SetActive(false);
                }
            }

            if (mysterySlots.Length > 1)
            {
                if (data.showCase2 != RewardType.none)
                {
                    mysterySlots[1].gameObject.SetActive(true);
                    mysterySlots[1].Set(CGame.Instance.storage.GetRewardIcon(data.showCase2, true));
                }
                else
                {
                    mysterySlots[1].gameObject.SetActive(false);
                }
            }

            List<RewardType> otherRewardsType = new List<RewardType>();
            // Counts the distinct remaining rewards with a positive count. For example, chances of
            // gold, gold and cash with showCase1 set to gold leave only cash, so the text reads
            // "or one of the other 1 items".
            foreach (MysteryBox_Data.sRewardChance other in mysteryBox.ChanceToWin)
            {
                if (other.reward != RewardType.none &&
                    other.reward != mysteryBox.showCase1 &&
                    other.reward != mysteryBox.showCase2 &&
                    other.count > 0 &&
                    !otherRewardsType.Contains(other.reward))
                {
                    otherRewardsType.Add(other.reward);
                }
            }

            otherRewardsType.Sort();
            if ((aux = go.transform.FindChild("lbl_otherCount")) != null)
            {
                TextMesh lbl = aux.GetComponent<TextMesh>();
                lbl.SetText(otherRewardsType.Count > 0 ? string.Format("or one of the other {0} items.", Util.Colorize(otherRewardsType.Count)) : string.Empty, eFont.Font1, centered: true);
            }

            p_mysterySlot.SetActive(false);
        }

        // SHOW CASE BUNDLE/OFFERS
        Dictionary<RewardType, int> rewards = data.Convert();
        // count is the next free bundle slot, shared by the mystery box, vehicle and reward passes
        // below.
        count = 0;
        if (data.mysteryBoxes != null)
        {
            foreach (KeyValuePair<int, int> pair in data.mysteryBoxes)
            {
                if (pair.Value > 0)
                {
                    MysteryBox_Data d = GetMysteryBoxData(pair.Key);
                    // Road-type boxes and unknown box IDs take no slot.
                    if (d != null && d.type != MysteryBox_Data.eType.road)
                    {
                        // Items beyond the slot array are still counted but not drawn. For
                        // example, 6 items with 4 slots fill slots 0–3 and hide none.
                        if (bundleSlots.Length > count)
                        {
                            bundleSlots[count].gameObject.SetActive(true);
                            bundleSlots[count].transform.FindChild("icon").GetComponent<ZZSprite>().Set(d.GetSpriteData());
                            bundleSlots[count].transform.FindChild("lbl_value").GetComponent<TextMesh>().SetText(Util.FormatCash(pair.Value), eFont.Font1, centered: true);
                        }
                        
                        count++;
                    }
                }
            }
        }

        if (data.vehicles != null)
        {
            foreach (MissionVehicle mv in data.vehicles)
            {
                if (mv != null)
                {
                    Sprite s = CGame.Instance.storage.GetVehicleSprite(mv.VehicleId);
                    TierData tierData = CGame.Instance.storage.GetTierData(GetVehicleDatas(mv.VehicleId).tier);
                    // The tier is read even when the vehicle sprite is missing, so the category
                    // icon and colors below still apply.
                    ZZSpriteData.eZZSprite spriteId = tierData.spriteId;

                    if (s != null)
                    {
                        if (bundleSlots.Length > count)
                        {
                            bundleSlots[count].gameObject.SetActive(true);
                            bundleSlots[count].transform.FindChild("icon").GetComponent<ZZSprite>().DestroyAndResetMesh();
                            // Scales the sprite so its x scale becomes 62. For example, a scale.x
                            // of 124 gives f = 0.5, which halves the sprite on both axes.
                            float f = 62.00f / s.scale.x;
                            bundleSlots[count].transform.FindChild("icon").GetComponent<Renderer>().material.mainTexture = s.GetTexture();
                            bundleSlots[count].transform.FindChild("icon").localScale = s.scale * f;
                            bundleSlots[count].transform.FindChild("lbl_value").GetComponent<TextMesh>().SetText(string.Empty, eFont.Font1, centered: true);
                        }
                        
                        count++;
                    }

                    // With several vehicles, each one overwrites the category icon and colors, so
                    // the last vehicle's tier wins.
                    if ((aux = go.transform.FindChild("Category_icon")) != null)
                    {
                        ZZSprite zz_icon = aux.GetComponent<ZZSprite>();
                        zz_icon.Set(spriteId);
                    }

                    if ((aux = go.transform.FindChild("lbl_title")) != null)
                    {
                        aux.GetComponent<TextMesh>().color = tierData.nameColor;
                    }

                    if ((aux = go.transform.FindChild("bgr")) != null)
                    {
                        aux.GetComponent<Renderer>().material.color = tierData.bgColor;
                    }
                }
            }
        }
        foreach (KeyValuePair<RewardType, int> pair in rewards)
        {
            // Vehicle rewards are skipped here because the vehicles pass above already drew them.
            // No Ads is hidden once the user owns it.
            if (pair.Value > 0 && pair.Key != RewardType.vehicle && pair.Key != RewardType.specialVehicle)
            {
                if (pair.Key == RewardType.noAds && User.HasIAP_NoAds)
                {
                    continue;
                }
                
                if (bundleSlots.Length > count)
                {
                    bundleSlots[count].gameObject.SetActive(true);
                    bundleSlots[count].transform.FindChild("icon").GetComponent<ZZSprite>().Set(CGame.Instance.storage.GetRewardIcon(pair.Key, true));
                    bundleSlots[count].transform.FindChild("lbl_value").GetComponent<TextMesh>().SetText(Util.FormatCash(pair.Value), eFont.Font1, centered: true);
                }
              
                count++;
            }
        }
        // Hides the slots left unused by this pack; without this, a reused widget would keep slots
        // from earlier Set calls.
        for (int i = count; i < bundleSlots.Length; i++)
        {
            bundleSlots[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the price text with FREE; Set later rewrites it with the real price.
    /// </summary>
    public void SetFree()
    {
        Transform aux;
        if ((aux = go.transform.FindChild("lbl_price")) != null)
        {
            aux.GetComponent<TextMesh>().SetText("FREE", eFont.Font1, centered: true);
        }
    }

    #region Events
    /// <summary>
    /// Sends the tap to each open screen's OnIAP, so with both the store and the inventory open,
    /// both handle it.
    /// </summary>
    public void OnUpdate()
    {
        // STORE
        if (GUI_2D.Instance.Get<GUI_Store>() != null)
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.Get<GUI_Store>().OnIAP(data));

        // INVENTORY
        if (GUI_2D.Instance.Get<GUI_Inventory>() != null)
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.Get<GUI_Inventory>().OnIAP(data));
    }
    #endregion

    void Update()
    {
        if (lblDuration != null)
        {
            // Refreshed every frame from the pack's remaining recharge time, truncated to whole
            // units.
            lblDuration.SetText(string.Format("Available for {0}", Util.GetFormattedTime3((int)data.GetRechargeCountdown())), eFont.Font1, centered: true);
        }


        // Either tap field on GUI_2D can trigger the purchase.
        if (GUI_2D.Instance.tappedObject2 == btn || GUI_2D.Instance.tappedObject == btn)
        {
            OnUpdate();
        }
    }
}
