/*
 * Special-offer popup for a mixed in-app bundle. Show takes an IAP_Data in values[0], fills in the
 * title, store price and value label, and places reward cards into reward_slots in order: mystery
 * boxes first, then the converted plain rewards. It subscribes to purchase success while shown and
 * unsubscribes in OnDestroy. Update handles the buy and close buttons and refreshes the
 * remaining-time label every frame. Buying records the bundle ID, opens the purchase-loading
 * screen and then starts the store purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_SpecialOffer_Mix : GUI_Base
{

    [System.Serializable]
    public class CompReward
    {
        public RewardType type;
        public GameObject go;
        public TextMesh lbl;

        /// <summary>
        /// Activates the reward's object and writes the count through FormatCash.
        /// </summary>
        public void Set(int cnt)
        {
            go.SetActive(true);
            lbl.SetText(cnt.FormatCash());
        }
    }

    #region Visual Components
    public GameObject go_anim;
    #endregion

    #region Controls
    public Transform btn_buy;
    public Transform btn_close;
    public GameObject go_offer_ends;
    #endregion

    #region Unity Components
    public TextMesh lbl_title;
    public TextMesh lbl_priceDrop;
    public TextMesh lbl_price;
    public TextMesh lbl_priceOriginal;
    public TextMesh lbl_duration;
    public Transform[] reward_slots;
    #endregion

    #region Internal Data

    GameDatas.IAP_Data iapData;
    #endregion

    #region Init
    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        OnCloseAction = OnClose;

        PluginManager.iap.OnPurchaseSuccess += OnPurchaseSuccess;

        inputEnabled = false;
        iapData = (GameDatas.IAP_Data)values[0];
        IAPProduct prod = PluginManager.iap.GetIAPProduct(iapData.id);
        lbl_title.SetText(iapData.GetTitle());
        // Placeholder that stays when the store returns no product for this ID.
        lbl_price.SetText("-");
        lbl_priceOriginal.SetText(string.Empty);


        

        if (prod != null)
        {
            lbl_price.SetText(prod.formattedPrice);
        }

        // The lbl_priceOriginal label shows the bonus percentage, for example priceDrop 50 gives
        // +50% value.
        lbl_priceOriginal.SetText(string.Format("+{0}% value", iapData.priceDrop));

        // Shared by both loops, so mystery-box cards and plain rewards fill consecutive slots.
        // Once every slot is taken, the remaining rewards are dropped without a message.
        int slotIdx = 0;

        if (iapData.mysteryBoxes != null)
        {
            foreach (int id in iapData.mysteryBoxes.Keys)
            {
                // Zero or negative counts and unknown box IDs take no slot.
                if (iapData.mysteryBoxes[id] <= 0) continue;
                if (reward_slots.Length <= slotIdx) break;
                GameDatas.MysteryBox_Data mbd = GameDatas.GetMysteryBoxData(id);
                if (mbd == null) continue;

                // inicializalas


                GUI_RewardItemCard card = GUI_RewardItemCard.InstantiateCardForReward(RewardType.mysteryBox);
                if (card == null)
                {
                    Debug.LogError("NINCS ILYEN REWARD BEALLITVA!!! SZOLJ NEKEM!");
                    continue;
                }
                // Mystery boxes use the mystery-box card and background, but with the box's own
                // sprite instead of the generic reward icon.
                card.SetCardBackGround(RewardType.mysteryBox);
                card.SetRewardIcon(mbd.GetSpriteData());
                card.SetCount(iapData.mysteryBoxes[id]);
                // Moves the whole card hierarchy to the UI layer, then parents it to the next
                // slot, 100 units down and scaled to 0.62.
                Util.SetLayerRecursive(card.transform, LayerMask.NameToLayer("UI"));
                card.transform.parent = reward_slots[slotIdx++];
                card.transform.localPosition = Vector3.down * 100;
                card.transform.localScale = Vector3.one * 0.62f;
            }

        }
        if (iapData.Rewards != null)
        {

            // Convert gives type-to-count pairs. A type with no card prefab logs an error and is
            // skipped without using a slot.
            Dictionary<RewardType, int> rewards = iapData.Convert();
            foreach (RewardType type in rewards.Keys)
            {
                if (rewards[type] <= 0) continue;
                if (reward_slots.Length <= slotIdx) break;

                // inicializalas

                GUI_RewardItemCard card = GUI_RewardItemCard.InstantiateCardForReward(type);
                if (card == null)
                {
                    Debug.LogError("NINCS ILYEN REWARD BEALLITVA!!! SZOLJ NEKEM!");
                    continue;
                }
                card.SetCardBackGround(type);
                card.SetRewardIcon(type);
                card.SetCount(rewards[type]);
                Util.SetLayerRecursive(card.transform, LayerMask.NameToLayer("UI"));
                card.transform.parent = reward_slots[slotIdx++];
                card.transform.localPosition = Vector3.down * 100;
                card.transform.localScale = Vector3.one * 0.62f;
            }
        }

        // The offer-ends badge shows only for offers that are not permanent.
        go_offer_ends.SetActive(!iapData.IsPermanent());

        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }

    protected override void OnDestroy()
    {
        PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
        base.OnDestroy();
    }

    #endregion

    #region Unity Methods
    protected override void Update()
    {
        base.Update();
        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_buy)
            {
                GUI_2D.Instance.StartCoroutine(OnBuy());
            }
            if (GUI_2D.Instance.tappedObject == btn_close)
            {
                GUI_2D.Instance.StartCoroutine(OnClose());
            }
        }
        // The countdown label refreshes every frame once Show has set iapData, even while input is
        // disabled.
        if (iapData != null)
        {
            lbl_duration.SetText(Util.GetFormattedTime3((int)iapData.GetRechargeCountdown()));
        }
    }


    #endregion


    #region Anim
    public override void PrepareShowAnim()
    {
        GUIAnimation.PrepareAnimation(go_anim);
    }

    public override IEnumerator PlayShowAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_anim));
    }
    public override IEnumerator PlayHideAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_BOTTOM(go_anim));
    }
    #endregion

    #region Methods
    /// <summary>
    /// The bundle ID is stored on CGame first, and the store purchase starts only after the loading
    /// screen has finished showing.
    /// </summary>
    IEnumerator OnBuy()
    {
        if (inputEnabled)
        {
            CGame.LastBundleID = iapData.bundleID;
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_PurchaseLoading>());
            PluginManager.iap.PurchaseProduct(iapData.id);
        }
    }
    IEnumerator OnClose()
    {
        if (inputEnabled)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Close_01);
            inputEnabled = false;
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_SpecialOffer_Mix>());
        }
    }
    void OnPurchaseSuccess(eIAP iap)
    {
    }
    #endregion
}
