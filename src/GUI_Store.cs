/*
 * Runs the store screen, which has tabbed sub menus. Show reads an optional tab index and reward
 * filter, sizes the tab highlight and colliders to the screen width, and opens the tab.
 * ShowSubMenu records the tab and calls Refresh. Refresh rebuilds that tab's pack list or updates
 * the fixed pack widgets. Update turns taps into tab changes, back or VIP actions. Pack widgets
 * call OnIAP, which handles gold-priced boxes, rewarded videos or real-money purchases;
 * OnVideoEnded grants the reward once the video callback fires.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static GameDatas;

/// <summary>
/// Screen whose tab buttons, tab contents, scroll lists and item templates are wired in the
/// inspector; btnSubMenus and goSubMenusContent are matched by index.
/// </summary>
public class GUI_Store : GUI_Base
{
    public Transform[] btnSubMenus;
    public GameObject[] goSubMenusContent;
    public GameObject goSubMenuSelected;
    public GameObject goAds;

    public Transform btn_vip; 
    public TextMesh lblVipLevel;
    
    public Transform btn_back;

    [Header("Scroll list")]
    public GUI_ScrollList_Simple mysteryScrollList;
    public GUI_Store_IAP_Pack mystery_go_scrollListItem;

    public GUI_ScrollList_Simple bundleScrollList;
    public GUI_Store_IAP_Pack bundle_go_scrollListItem;
    public GUI_Store_IAP_Pack bundleCar_go_scrollListItem;
    [NonSerialized]
    public List<GUI_Store_IAP_Pack> goScrollListItems = new List<GUI_Store_IAP_Pack>();

    /// <summary>
    /// Index of the open tab: 0 is bundles, 1 is mystery boxes, and any other value uses the fixed
    /// pack widgets in the default branch of Refresh.
    /// </summary>
    private int actualSubMenuIdx;

    /// <summary>
    /// Filter passed to the GameDatas lookups in Refresh; none when Show gets fewer than two
    /// values.
    /// </summary>
    RewardType rewardType = RewardType.none;
    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);

        // Set before ShowSubMenu, because ShowSubMenu calls Refresh, which reads rewardType to
        // pick the packs.
        rewardType = values.Length > 1 ? (RewardType)values[1] : RewardType.none;

        ShowSubMenu(values.Length > 0 ? (int)values[0] : 0);

        if (RoadControll.Instance != null)
            RoadControll.Instance.ResetDirection();

        inputEnabled = true;
        Refresh();
        SetBackButtonVisible(false);

        //******* subMenus
        float menuBtnWidth = CGame.GetScreenWidth() / btnSubMenus.Length;
        Vector3 scale = goSubMenuSelected.transform.localScale;
        scale.x = menuBtnWidth;
        goSubMenuSelected.transform.localScale = scale;

        for (int i = 0; i < btnSubMenus.Length; i++)
        {
            Vector2 size = btnSubMenus[i].GetComponent<BoxCollider2D>().size;
            size.x = menuBtnWidth;
            btnSubMenus[i].GetComponent<BoxCollider2D>().size = size;
        }

        //******* Open transition
        yield return GUI_2D.Instance.StartCoroutine(base.Show());

        GUI_2D.Instance.ShowTopBar(transform, false);
    }

    /// <summary>
    /// Shows only the content at idx and moves the highlight just in front of that tab's button; an
    /// idx outside the arrays hides every content object.
    /// </summary>
    public void ShowSubMenu(int idx)
    {
        actualSubMenuIdx = idx;
        for (int i = 0; i < goSubMenusContent.Length; i++)
        {
            goSubMenusContent[i].SetActive(idx == i);

            if (idx == i)
            {
                goSubMenuSelected.transform.position = btnSubMenus[i].transform.position + Vector3.back * 0.1f;
            }
        }

        // The ads object is shown only on tabs after bundles and mystery boxes.
        goAds.SetActive(idx > 1);

        Refresh();
    }

    protected override void Update()
    {
        base.Update();

        //****** Tap
        if (inputEnabled)
        {
            for (int i = 0; i < btnSubMenus.Length; i++)
            {
                // At most one tab button can match a tap, so the loop stops at the first hit.
                if (GUI_2D.Instance.tappedObject == btnSubMenus[i])
                {
                    SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                    ShowSubMenu(i);
                    break;
                }
            }

            #region tap: btn_back
            // Back and VIP are exclusive branches; each starts its coroutine on GUI_2D.Instance,
            // not on this screen.
            if (GUI_2D.Instance.tappedObject == btn_back)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                GUI_2D.Instance.StartCoroutine(OnBack());
            }
            #endregion

            #region tap: btn_vip
            else if (GUI_2D.Instance.tappedObject == btn_vip)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                GUI_2D.Instance.StartCoroutine(OnVip());
            }
            #endregion
        }
    }

    public void SetBackButtonVisible(bool visible)
    {
        visible = true;
        btn_back.gameObject.SetActive(visible);
        // OnCloseAction is pointed at OnBack while the back button is shown and cleared otherwise.
        OnCloseAction = visible ? (dOnIEnumerator)OnBack : null;
        GUI_2D.Instance.SetTopBarCurrency(visible);
    }

    public void Refresh()
    {
        switch (actualSubMenuIdx)
        {
            case 0:
                RefreshScrollList(GetBundleDatasByReward(rewardType), bundleScrollList, bundle_go_scrollListItem, 380);
                break;

            case 1:
                var datas = GetMysteryBoxDatasByReward(rewardType);
                RefreshScrollList(datas, mysteryScrollList, mystery_go_scrollListItem, 380);
                
                // With no mystery boxes for the filter, the screen falls back to the bundle tab.
                // ShowSubMenu(0) calls Refresh again, and case 0 ends the chain because it never
                // switches tabs.
                if (datas.Count == 0)
                {
                    ShowSubMenu(0);
                }
                else
                {
                    // The mystery box tutorial step starts only when at least one box is listed.
                    MenuTutorial.Show(MenuTutorial.eID.mysterybox, 1);
                }
                break;

            default:
                // Other tabs use pack widgets placed in the hierarchy, inactive ones included.
                // Each is filled from its own type and marked active if the user already owns that
                // IAP. Packs without data are left as they are.
                GUI_Store_IAP_Pack[] IAP_Packs = transform.GetComponentsInChildren<GUI_Store_IAP_Pack>(true);
                foreach (GUI_Store_IAP_Pack iap in IAP_Packs)
                {
                    IAP_Data data = GetIAPData(iap.type);
                    if (data != null)
                    {
                        bool isActive = User.HasIAP(iap.type);
                        iap.Set(data, isActive);
                    }
                }

                break;
        }

        lblVipLevel.SetText(string.Format(Localization.Localize("VIP_level"), VIPSystem.Instance.Level), eFont.Font1, centered: true);
    }

    /// <summary>
    /// Lays the available packs out left to right, one every offset units, cloning the vehicle
    /// template for packs with vehicles and go_scrollListItem for the others.
    /// </summary>
    void RefreshScrollList(List<IAP_Data> datas, GUI_ScrollList_Simple scrollList, GUI_Store_IAP_Pack go_scrollListItem, float offset)
    {
        for (int i = 0; i < goScrollListItems.Count; i++)
        {
            Destroy(goScrollListItems[i].gameObject);
        }
        goScrollListItems.Clear();

        // Sorts the caller's list in place in ascending GetSortValue order.
        datas.Sort((IAP_Data d1, IAP_Data d2) =>
        {
            return d1.GetSortValue().CompareTo(d2.GetSortValue());
        });

        // j counts only the packs that pass IsAvailable, so unavailable packs leave no gaps.
        int j = 0;
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].IsAvailable())
            {
                GUI_Store_IAP_Pack iap;
                if (datas[i].vehicles != null && datas[i].vehicles.Count > 0)
                {
                    iap = Instantiate(bundleCar_go_scrollListItem) as GUI_Store_IAP_Pack;
                    iap.gameObject.SetActive(true);
                }
                else
                {
                    iap = Instantiate(go_scrollListItem) as GUI_Store_IAP_Pack;
                }

                iap.gameObject.SetActive(true);
                iap.type = datas[i].id;
                iap.Set(datas[i], false);
                iap.transform.parent = scrollList.container;
                // Centers each clone in its slot. With offset 380, the clones sit at x = 190, 570,
                // 950 and so on.
                iap.transform.localPosition = new Vector3(offset / 2 + offset * j, 0, 0.1f);
                goScrollListItems.Add(iap);
                j++;
            }
        }
        go_scrollListItem.gameObject.SetActive(false);

        // Sets how far left the list can scroll. With 4 items and a screen width of 1080, this
        // gives 1080 - 1520 = -440, capped at maxContainerPos, so short lists do not scroll past
        // their start.
        scrollList.minContainerPos = Mathf.Min(CGame.GetScreenWidth() - j * offset, scrollList.maxContainerPos);
    }

    /// <summary>
    /// Set by OnIAP just before a rewarded video plays, so OnVideoEnded knows which pack's reward
    /// to grant.
    /// </summary>
    eIAP lastVideoType;
    IEnumerator OnVideoEnded()
    {
        Dictionary<RewardType, int> reward = GetIAPData(lastVideoType).Convert();
        User.AddReward(reward, true);
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward2D(reward));
    }

    #region IAP
    /// <summary>
    /// Handles a tapped pack. It does nothing if the IAP is already owned, and everything else
    /// depends on CheckInternet. Gold-priced packs, video packs and real-money packs each end on
    /// their own path.
    /// </summary>
    public IEnumerator OnIAP(IAP_Data data)
    {
        bool isActive = User.HasIAP(data.id);
        if (isActive) yield break;

        if (GUI_2D.Instance.CheckInternet())
        {
            if (data.GoldPrice > 0)
            {
                // The price drops to 0 while the mystery box tutorial is current and not yet
                // completed.
                int price = !User.IsCompletedTutorial(MenuTutorial.eID.mysterybox) && User.ActualTutorialId == MenuTutorial.eID.mysterybox ? 0 : data.GoldPrice;
                if (User.Params[RewardType.gold] >= price)
                {
                    User.Params[RewardType.gold] -= price;
                    mysteryScrollList.SetScrolling(false);
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowReward3D(data, false));
                }
                else
                {
                    mysteryScrollList.SetScrolling(false);
                    // Without enough gold, scrolling is stopped and the store is opened on tab 3.
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(3));
                }
                yield break;
            }

            // VÍDEO
            if (data.id == eIAP.watch_video_coin || data.id == eIAP.watch_video_gold)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                if (PluginManager.ads.HasCachedRewardedVideo())
                {
                    lastVideoType = data.id;
                    // The reward is granted later, through CGame.LastVideoAction, not inside this
                    // coroutine.
                    CGame.LastVideoAction = OnVideoEnded;
                    PluginManager.ads.ShowRewardedVideo();
                    PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, new Dictionary<string, object>
                    {
                        { "Placement", "Store_" + (data.id == eIAP.watch_video_gold ? "Gold" : "Coin") },
                        { "LevelID", User.LastSelectedLevelId },
                        { "Tier", (int)User.LastSelectedTier },
                    });
                }
                else
                {
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
                }
                yield break;
            }


            // IAP
            CGame.LastBundleID = data.bundleID; 
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_PurchaseLoading>());
            PluginManager.iap.PurchaseProduct(data.id);
        }
    }
    #endregion

    #region OnVip
    public IEnumerator OnVip()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_VIPInfo>());
    }
    #endregion

    #region OnBack
    /// <summary>
    /// Completes the forge and mystery box tutorials whenever the store is left by this route.
    /// </summary>
    public IEnumerator OnBack()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
        MenuTutorial.Complete(MenuTutorial.eID.forge);
        MenuTutorial.Complete(MenuTutorial.eID.mysterybox);
        GUI_2D.Instance.Close<GUI_Store>();
        yield return 0;
    }
    #endregion
}
