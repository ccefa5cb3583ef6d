/*
 * Runs the weapon shop screen: a horizontal list of weapons, a rotating 3D preview of the selected
 * one, its stats, its price panels and the upgrade components for reload, damage and ammo. Show
 * builds the upgrade components and calls RefreshWeapon, which checks the selection, reloads the
 * purchase timer, rebuilds the preview and labels, and ends by rebuilding the scroll list. Update
 * sends taps to coroutines for buying, speeding up, full-screen viewing and list selection, spins
 * the preview in full-screen mode and ticks the timer display. Buying pays the requirement and
 * starts a weapon timer, and Hide mounts the selected weapon on the garage vehicle and destroys
 * the preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_Weapons : GUI_Base
{
    [Space(10)]
    public GameObject go_gui;
    public GameObject go_fullscreen_weapon;

    public GUI_ScrollList_Simple scrollList;
    public GameObject go_scrollListItem;
    public Transform scrollListSelection;

    [Space(10)]
    public TextMesh lbl_name;
    public TextMesh lbl_desc;

    public Transform btn_view_weapon;
    public Transform btn_view_weapon_back;

    [Space(10)]
    public GameObject go_weapon_parent;

    [Header("Has Weapon")]
    public GameObject go_owned_weapon;

    [Header("Locked Weapon")]
    public GameObject go_locked_weapon;
    public Transform btn_locked_free;
    public Transform btn_locked_buy;
    public TextMesh lbl_early_price;
    public TextMesh lbl_unlockInfo;

    [Header("Available Weapon")]
    public GameObject go_available_weapon;
    public Transform btn_buy;
    public Transform btn_free;

    public GameObject go_Coin;
    public GameObject go_Gold;
    public GameObject go_Token;

    public TextMesh lbl_price;
    public TextMesh lbl_price_gold;
    public TextMesh lbl_token_price;

    public ZZSprite zzSpriteToken;

    public GameObject go_price_notenough;
    public GameObject go_gold_notenough;
    public GameObject go_token_notenough;

    [Space(10)]
    public Transform upgradeCompParent_cooldown;
    public Transform upgradeCompParent_damage;
    public Transform upgradeCompParent_ammo;

    [Header("Stats")]
    public TextMesh lbl_weapon_name;
    public TextMesh lbl_stat_damage_value;
    public TextMesh lbl_stat_reload_value;
    public TextMesh lbl_stat_ammo_value;
    public TextMesh lbl_stat_damage_max;
    public TextMesh lbl_stat_reload_max;
    public TextMesh lbl_stat_class;
    public MeshRenderer mesh_ammo;

    [Header("Timer")]
    public GameObject go_timer;
    public Transform btn_speedup;
    public TextMesh lbl_timer_time;
    public Progressbar timer_pb;
    public MeshRenderer timer_pb_renderer;

    [HideInInspector]
    public GUI_Upgrade_Component upgradeComp_cooldown;
    [HideInInspector]
    public GUI_Upgrade_Component upgradeComp_damage;
    [HideInInspector]
    public GUI_Upgrade_Component upgradeComp_ammo;

    [HideInInspector]
    public Part weapon;

    /// <summary>
    /// Euler angles kept in step with the preview's spin; Show resets it to a 180 degree yaw and
    /// full-screen entry to 210.
    /// </summary>
    Vector3 rot = new Vector3();

    bool isFullScreenWeapon;
    /// <summary>
    /// True while a full-screen enter or leave animation runs; it blocks a second toggle and pauses
    /// the automatic spin in Update.
    /// </summary>
    bool isFullScreenWeaponAnimating;
    bool isDown;
    Vector3 dragStart;
    /// <summary>
    /// Drag spin speed in degrees per second before the factor of 3 in RotateInputUpdate, kept
    /// within -200..200 and decaying toward zero after release.
    /// </summary>
    float dragVelX;

    bool IsWeaponFeatureEnabled = true;

    /// <summary>
    /// The single weapon purchase timer, or null when none runs; refreshed by RefreshTimer and read
    /// every frame by Update.
    /// </summary>
    TimerSaveData timerSaveData;

    List<GameObject> priceObjects = new List<GameObject>();
    /// <summary>
    /// Each price icon's first seen local x, so the -30 shift for a lone icon can be undone when
    /// more than one icon shows on a later refresh.
    /// </summary>
    Dictionary<GameObject, float> priceLayoutX = new Dictionary<GameObject, float>();

    Vector3 weaponParentDefaultPos;
    Quaternion weaponDefaultRot;
    Vector3 weaponDefaultScale;

    /// <summary>
    /// Parallel to partTypeList: entry i of each list belongs to the same weapon, in sorted order,
    /// and both are cleared and refilled together.
    /// </summary>
    List<GameObject> goScrollListItems = new List<GameObject>();
    List<ePartType> partTypeList = new List<ePartType>();

    /// <summary>
    /// Builds fresh upgrade components, fills the screen through RefreshWeapon, and only after the
    /// base show animation attaches the top bar and runs the tutorial steps.
    /// </summary>
    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);

        OnCloseAction = OnClose;

        // The weapon feature counts as enabled once the tier-1 mission level is above 3, so at
        // level 3 it is still off.
        IsWeaponFeatureEnabled = User.ActualMissionLevel[eTier.tier1] > 3;

        upgradeComp_cooldown = GUI_Upgrade_Component.Instantiate(
            GUI_Upgrade_Component.eUpgradeType.weapon_reload,
            upgradeCompParent_cooldown);

        // Every upgrade component calls RefreshWeapon after an upgrade, so stats, prices and the
        // list redraw from the new save data.
        upgradeComp_cooldown.OnUpgraded = () => { RefreshWeapon(); };

        upgradeComp_damage = GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.weapon_damage,
            upgradeCompParent_damage);

        upgradeComp_damage.OnUpgraded = () => { RefreshWeapon(); };

        upgradeComp_ammo = GUI_Upgrade_Component.Instantiate(GUI_Upgrade_Component.eUpgradeType.ammo, upgradeCompParent_ammo);

        upgradeComp_ammo.OnUpgraded = () => { RefreshWeapon(); };

        // Only the cooldown and damage components add highlight buttons, six in all; the ammo
        // component adds none.
        highlight_buttons.Add(upgradeComp_cooldown.generalDatas.gui_button_highlight);
        highlight_buttons.Add(upgradeComp_cooldown.general2Datas.gui_button_highlight);
        highlight_buttons.Add(upgradeComp_cooldown.timerDatas.gui_btn_highlight_speedup);
        highlight_buttons.Add(upgradeComp_damage.generalDatas.gui_button_highlight);
        highlight_buttons.Add(upgradeComp_damage.general2Datas.gui_button_highlight);
        highlight_buttons.Add(upgradeComp_damage.timerDatas.gui_btn_highlight_speedup);

        rot = Vector3.zero;
        rot.y = 180;

        go_fullscreen_weapon.SetActive(false);

        RefreshWeapon();

        // This runs after RefreshWeapon and uses the same 200-per-item content width as the list,
        // capped at maxContainerPos.
        scrollList.minContainerPos = Mathf.Min(CGame.GetScreenWidth() - (goScrollListItems.Count * 200), scrollList.maxContainerPos);

        // The base show is awaited, so the top bar and tutorial only start once it finishes.
        yield return GUI_2D.Instance.StartCoroutine(base.Show());

        GUI_2D.Instance.ShowTopBar(transform);

        if (User.ActualTutorialId == MenuTutorial.eID.buyWeapon)
        {
            MenuTutorial.ActualTutorialIdx = 1;
            MenuTutorial.Show(MenuTutorial.eID.buyWeapon, 1);
        }
        MenuTutorial.Show(MenuTutorial.eID.buyMagazine, 0);
    }

    /// <summary>
    /// Destroys and recreates all list items, so it must stay in step with partTypeList; it ends
    /// with RefreshSelection so the marker lands on the new items.
    /// </summary>
    public void RefreshScrollList()
    {
        for (int i = 0; i < goScrollListItems.Count; i++)
        {
            Destroy(goScrollListItems[i]);
        }
        goScrollListItems.Clear();
        partTypeList.Clear();

        List<WeaponDatas> datas = new List<WeaponDatas>();

        foreach (var partData in WeaponDatas.datas)
        {
            if (partData.IsEnabled()) datas.Add(partData);
        }

        // Orders by one key: collection rank times 100000 plus the token cost, with bronze
        // weighted 1, silver 10 and gold 100. A rifle costing 5 gold gets 100500 and sorts before
        // a shotgun costing 3 silver at 200030. A collection outside the three cases ranks 99 and
        // sorts last.
        datas.Sort(new Comparison<WeaponDatas>((w1, w2) =>

        {
            int w1Collection = 99;
            switch (w1.collection)
            {
                case eWeaponCollection.rifle:
                    {
                        w1Collection = 1;
                        break;
                    }
                case eWeaponCollection.shotgun:
                    {
                        w1Collection = 2;
                        break;
                    }
                case eWeaponCollection.minigun:
                    {
                        w1Collection = 3;
                        break;
                    }
                default:
                    break;
            }

            int w2Collection = 99;
            switch (w2.collection)
            {
                case eWeaponCollection.rifle:
                    {
                        w2Collection = 1;
                        break;
                    }
                case eWeaponCollection.shotgun:
                    {
                        w2Collection = 2;
                        break;
                    }
                case eWeaponCollection.minigun:
                    {
                        w2Collection = 3;
                        break;
                    }
                default:
                    break;
            }


            int w1Req = w1.Requirement.Get(RewardType.token_weapon_bronze) + w1.Requirement.Get(RewardType.token_weapon_silver) * 10 + w1.Requirement.Get(RewardType.token_weapon_gold) * 100;
            int w2Req = w2.Requirement.Get(RewardType.token_weapon_bronze) + w2.Requirement.Get(RewardType.token_weapon_silver) * 10 + w2.Requirement.Get(RewardType.token_weapon_gold) * 100;

            int w1Tier = (int)w1.requiredTier;
            int w2Tier = (int)w2.requiredTier;
            int w1level = w1.requiredLevelId;
            int w2level = w2.requiredLevelId;

            int w1all = w1Collection * 100000 + w1Req;
            int w2all = w2Collection * 100000 + w2Req;

            return w1all.CompareTo(w2all);
        }));


        foreach (var data in datas)
        {
            partTypeList.Add(data.partType);
        }

        for (int i = 0; i < datas.Count; i++)
        {
            WeaponDatas weaponData = datas[i];
            WeaponCollectionData collectionData = CGame.Instance.storage.GetWeaponCollectionData(weaponData.collection);

            GameObject go = Instantiate(go_scrollListItem);

            bool hasWeapon = User.HasWeapon(weaponData.partType);
            int reqLevel = weaponData.requiredLevelId;
            eTier reqTier = weaponData.requiredTier;
            // A weapon counts as reached when the mission level in its tier is strictly above
            // requiredLevelId and the tier is available; with requiredLevelId 5, level 5 is still
            // locked and level 6 is not. Owning the weapon always counts as reached.
            bool hasReqLevel = User.ActualMissionLevel[reqTier] > reqLevel && User.IsTierAvalilable(reqTier);
            hasReqLevel |= hasWeapon;

            go.SetActive(true);

            if(collectionData != null)
            {
                go.transform.FindChild("lbl_name").GetComponent<TextMesh>().color = collectionData.nameColor * (hasReqLevel ? 1f : 0.75f);
                go.transform.FindChild("bg_tier").GetComponent<MeshRenderer>().material.color = collectionData.bgColor * (hasReqLevel ? 1f : 0.75f);
                go.transform.FindChild("Tier_Icon").GetComponent<ZZSprite>().Set(collectionData.spriteId);
            }

            go.transform.FindChild("lbl_name").GetComponent<TextMesh>().SetText(weaponData.Name);
            go.transform.FindChild("lbl_tier").GetComponent<TextMesh>().SetText("CLASS - " + (int)weaponData.collection);

            go.transform.FindChild("weapon_icon").GetComponent<Renderer>().material.mainTexture = CGame.Instance.storage.GetWeaponSprite(weaponData.partType, !hasReqLevel).GetTexture();

            go.transform.FindChild("go_has").gameObject.SetActive(hasWeapon);
            go.transform.FindChild("go_locked").gameObject.SetActive(!hasWeapon && !hasReqLevel);

            go.transform.parent = scrollList.container;
            // Items sit 200 units apart from x = 100, so item i is centred at 100 + 200*i: 100,
            // 300, 500 and so on.
            go.transform.localPosition = new Vector3(100 + 200 * i, 0, 0.1f);

            goScrollListItems.Add(go);
        }

        go_scrollListItem.SetActive(false);

        // The lowest scroll position shows the last item at the right edge. With a screen 1080
        // wide and 8 items it is 1080 - 1600 = -520; when the items fit, maxContainerPos is used
        // instead.
        scrollList.minContainerPos = Mathf.Min(CGame.GetScreenWidth() - (datas.Count * 200), scrollList.maxContainerPos);

        RefreshSelection();
    }

    /// <summary>
    /// Handles at most one tap per frame, checked in order: buy, free, speed up, view, back, then
    /// list items; free and buy both run OnBuy.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_buy)
            {
                GUI_2D.Instance.StartCoroutine(OnBuy());
            }
            else if (GUI_2D.Instance.tappedObject == btn_free)
            {
                GUI_2D.Instance.StartCoroutine(OnBuy());
            }
            else if (GUI_2D.Instance.tappedObject == btn_speedup)
            {
                GUI_2D.Instance.StartCoroutine(OnSpeedUp());
            }
            else if (GUI_2D.Instance.tappedObject == btn_view_weapon)
            {
                GUI_2D.Instance.StartCoroutine(OnViewWeapon(true));
            }
            else if (GUI_2D.Instance.tappedUpObject == btn_view_weapon_back)
            {
                GUI_2D.Instance.StartCoroutine(OnViewWeapon(false));
            }
            else
            {
                for (int i = 0; i < goScrollListItems.Count; i++)
                {
                    // A list item counts as hit through either tappedObject2 or tappedObject, and
                    // its index picks the weapon type from partTypeList.
                    if (GUI_2D.Instance.tappedObject2 == goScrollListItems[i].transform || GUI_2D.Instance.tappedObject == goScrollListItems[i].transform)
                    {
                        GUI_2D.Instance.StartCoroutine(OnWeaponList(partTypeList[i]));
                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                    }
                }
            }

        }

        // In full-screen mode, outside animations, the preview turns 25 degrees per second about
        // its own up axis through the rotation pivot of the Weapon on its first child, and drag
        // input adds to that.
        if (weapon != null && isFullScreenWeapon && !isFullScreenWeaponAnimating)
        {
            rot.y += Time.deltaTime * 25;
            weapon.transform.RotateAround(weapon.transform.GetChild(0).GetComponent<Weapon>().rotationPivot.position, weapon.transform.up, Time.deltaTime * 25);

            RotateInputUpdate();
        }

        if (timerSaveData != null && !User.ForceForbidUpdateTimers)
        {
            lbl_timer_time.SetText(Util.GetFormattedTime3((int)timerSaveData.GetRechargeCountdown()));

            // Progress is remaining time over maxTime: 30 seconds left of 120 gives 0.25. The bar
            // gets the clamped value, but the texture scale uses the raw one.
            float progress = (float)timerSaveData.GetRechargeCountdown() / timerSaveData.maxTime;

            timer_pb.SetProgress(Mathf.Clamp01(progress));
            timer_pb_renderer.material.mainTextureScale = new Vector2(progress, 1);
        }
    }

    /// <summary>
    /// Turns mouse drags into spin speed. Each frame it measures the movement since the last frame,
    /// then moves dragStart to the current point.
    /// </summary>
    void RotateInputUpdate()
    {

        if (Input.GetMouseButtonDown(0))
        {
            // A drag only starts on a press whose x is inside the screen width.
            if (Input.mousePosition.x < Screen.width)
            {
                isDown = true;
                dragStart = Input.mousePosition;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            isDown = false;
        }

        if (isDown)
        {
            var dragCurrent = Input.mousePosition;

            var delta = dragStart - dragCurrent;

            delta.x /= Screen.width;
            delta.y /= Screen.height;

            dragVelX = Mathf.Clamp(delta.x * 4000, -200, 200);

            dragStart = Input.mousePosition;
        }
        else if(dragVelX != 0)
        {
            // After release the speed shrinks by a factor of 1 - 5*deltaTime per frame, for
            // example 0.9 at 50 frames per second, and Max/Min stop it at zero rather than letting
            // it change sign.
            if (dragVelX > 0) dragVelX = Mathf.Max(dragVelX * (1 - Time.deltaTime * 5), 0);
            else dragVelX = Mathf.Min(dragVelX * (1 - Time.deltaTime * 5), 0);
        }

        weapon.transform.RotateAround(weapon.transform.GetChild(0).GetComponent<Weapon>().rotationPivot.position, weapon.transform.up, Time.deltaTime * dragVelX * 3);
    }

    /// <summary>
    /// On returning from another screen the three upgrade components redraw, since their levels may
    /// have changed while hidden.
    /// </summary>
    public override void OnReactivate()
    {
        base.OnReactivate();

        upgradeComp_ammo.Refresh();
        upgradeComp_cooldown.Refresh();
        upgradeComp_damage.Refresh();
    }

    /// <summary>
    /// Moves the selection marker to the x of the list item matching the selected weapon; when
    /// there is no match the marker stays put. Then it asks the top bar to recheck its token
    /// display.
    /// </summary>
    public void RefreshSelection()
    {
        for (int i = 0; i < goScrollListItems.Count; i++)
        {
            if (partTypeList[i] == User.SelectedWeaponType)
            {
                Vector3 pos = scrollListSelection.position;
                pos.x = goScrollListItems[i].transform.position.x;
                scrollListSelection.position = pos;
                break;
            }
        }

        GUI_2D.Instance.guiTopBar.CheckTokenNeed();
    }

    /// <summary>
    /// Redraws everything for User.SelectedWeaponType. Order matters: the timer loads first because
    /// the panel visibility below reads it, and the scroll list is rebuilt last.
    /// </summary>
    public void RefreshWeapon()
    {
        // A selected type outside 2001..2010 falls back to weapon_rifle before anything reads it.
        if ((int)User.SelectedWeaponType <= 2000 || (int)User.SelectedWeaponType >= 2011) User.SelectedWeaponType = ePartType.weapon_rifle;

        RefreshTimer();

        RefreshSelection();

        Part weaponPart = CGame.Instance.storage.GetWeapon(User.SelectedWeaponType);

        // The preview is rebuilt only when there is none or its type differs from the selection;
        // otherwise the existing object and its current rotation are kept.
        bool b_createNew = weapon == null || (weapon != null && weapon.partType != User.SelectedWeaponType);

        if (weapon != null)
        {
            if (weapon.partType != User.SelectedWeaponType)
            {
                Destroy(weapon.gameObject);
                b_createNew = true;
            }
            else
            {
                b_createNew = false;
            }
        }

        if (b_createNew)
        {
            weapon = Instantiate(weaponPart);
            weapon.transform.parent = go_weapon_parent.transform;
            weapon.transform.localPosition = new Vector3(0, 0, 0);
            // Scale grows with the aspect scale: an aspect scale of 1.2 gives 10 + 0.2*5 = 11. The
            // negative x mirrors the model.
            float camZoom = 10f + (CGame.GetScreenAspectScale() - 1) * 5;
            weapon.transform.localScale = new Vector3(-camZoom, camZoom, camZoom);
            weapon.transform.localRotation = Quaternion.Euler(9.4f, 123f, 0f);
            weapon.Init(null, 0, false);

            // The whole preview hierarchy goes to the "UI 3D" layer, including children.
            Util.SetLayerRecursive(weapon.transform, LayerMask.NameToLayer("UI 3D"));
        }

        weapon.GetComponentInChildren<Weapon>(true).SetStandVisible(false);

        WeaponDatas wd = WeaponDatas.GetDatas(User.SelectedWeaponType);
        WeaponSaveData wsd = User.GetWeaponSaveData(User.SelectedWeaponType);

        TierData td = CGame.Instance.storage.GetTierData(wd.requiredTier);

        if (td != null)
        {
            lbl_unlockInfo.SetText(string.Format(Localization.Localize("WEAPONS_unlock_info_2"), td.GetName().Colorize(2), ((float)wd.requiredLevelId).Colorize(2)));
        }

        lbl_weapon_name.SetText(wd.Name);

        lbl_stat_class.SetText(string.Format(Localization.Localize("WEAPONS_class"), WeaponDatas.GetCollectionName(wd.collection)));
        // Current stats are read from the upgrade tables at the saved level; the max labels use
        // the last table entry.
        lbl_stat_damage_value.SetText(wd.damageUpgradeValues[wsd.damageLevel] + "");
        lbl_stat_damage_max.SetText(string.Format("(" + Localization.Localize("WEAPONS_damage_max") + ")", wd.damageUpgradeValues[wd.damageUpgradeValues.Count - 1]));
        lbl_stat_reload_value.SetText(wd.cooldownUpgradeValues[wsd.cooldownLevel] + "s");
        lbl_stat_reload_max.SetText(string.Format("(" + Localization.Localize("WEAPONS_cooldown_min") + ")", wd.cooldownUpgradeValues[wd.cooldownUpgradeValues.Count - 1]));
        lbl_stat_ammo_value.SetText(User.GetAmmo(wd.collection) + "");

        bool hasWeapon = User.HasWeapon(User.SelectedWeaponType);

        go_owned_weapon.gameObject.SetActive(hasWeapon);
        go_available_weapon.gameObject.SetActive(!hasWeapon);
        go_locked_weapon.gameObject.SetActive(!hasWeapon);

        bool hasReqLevel = User.ActualMissionLevel[wd.requiredTier] > wd.requiredLevelId;

        go_locked_weapon.gameObject.SetActive(!hasWeapon && !hasReqLevel);

        // While this weapon's purchase timer runs, both the buy and locked panels are hidden,
        // leaving only the timer panel.
        if(timerSaveData != null && timerSaveData.id == (int)User.SelectedWeaponType)
        {
            go_available_weapon.SetActive(false);
            go_locked_weapon.SetActive(false);
        }

        lbl_name.SetText(wd.Name);
        lbl_desc.SetText(wd.Description);

        // A coin or gold label is written only when that price is above zero; when it is zero its
        // icon is hidden below, and the old text is not cleared.
        if (wd.Requirement.Get(RewardType.coin) > 0)
        {
            lbl_price.SetText(Util.FormatCash(wd.Requirement.Get(RewardType.coin)));
            if (User.Params[RewardType.coin] < wd.Requirement.Get(RewardType.coin))
            {
                go_price_notenough.SetActive(true);
                lbl_price.color = GUI_2D.colError;
            }
            else
            {
                go_price_notenough.SetActive(false);
                lbl_price.color = GUI_2D.colOk;
            }
        }

        if (wd.Requirement.Get(RewardType.gold) > 0)
        {
            lbl_price_gold.SetText(Util.FormatCash(wd.Requirement.Get(RewardType.gold)));

            if (User.Params[RewardType.gold] < wd.Requirement.Get(RewardType.gold))
            {
                go_gold_notenough.SetActive(true);
                lbl_price_gold.color = GUI_2D.colError;
            }
            else
            {
                go_gold_notenough.SetActive(false);
                lbl_price_gold.color = GUI_2D.colOk;
            }
        }

        // Gold takes priority: the coin icon shows only when there is no gold price.
        go_Gold.SetActive(wd.Requirement.Get(RewardType.gold) > 0);
        go_Coin.SetActive((wd.Requirement.Get(RewardType.gold) <= 0) && wd.Requirement.Get(RewardType.coin) > 0);
        go_Token.SetActive(true);

        // Only the first token kind with a non-zero cost is shown, checked as bronze, then silver,
        // then gold, as "owned/required". It is coloured when the player has too few, and the
        // token icon hides when no token is needed.
        if (wd.Requirement.Get(RewardType.token_weapon_bronze) > 0)
        {
            zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_weapon_bronze));

            if (User.Params[RewardType.token_weapon_bronze] < wd.Requirement.Get(RewardType.token_weapon_bronze))
            {
                go_token_notenough.SetActive(true);
                lbl_token_price.SetText((User.Params[RewardType.token_weapon_bronze].FormatCash()+"/"+ wd.Requirement.Get(RewardType.token_weapon_bronze).FormatCash()).Colorize(5));
            }
            else
            {
                go_token_notenough.SetActive(false);
                lbl_token_price.SetText(User.Params[RewardType.token_weapon_bronze].FormatCash() + "/" + wd.Requirement.Get(RewardType.token_weapon_bronze).FormatCash());
            }
        }
        else if(wd.Requirement.Get(RewardType.token_weapon_silver) > 0)
        {
            zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_weapon_silver));

            if (User.Params[RewardType.token_weapon_silver] < wd.Requirement.Get(RewardType.token_weapon_silver))
            {
                go_token_notenough.SetActive(true);
                lbl_token_price.SetText((User.Params[RewardType.token_weapon_silver].FormatCash() + "/" + wd.Requirement.Get(RewardType.token_weapon_silver).FormatCash()).Colorize(5));
            }
            else
            {
                go_token_notenough.SetActive(false);
                lbl_token_price.SetText(User.Params[RewardType.token_weapon_silver].FormatCash() + "/" + wd.Requirement.Get(RewardType.token_weapon_silver).FormatCash());
            }
        }
        else if(wd.Requirement.Get(RewardType.token_weapon_gold) > 0)
        {
            zzSpriteToken.Set(CGame.Instance.storage.GetRewardIcon(RewardType.token_weapon_gold));

            if (User.Params[RewardType.token_weapon_gold] < wd.Requirement.Get(RewardType.token_weapon_gold))
            {
                go_token_notenough.SetActive(true);
                lbl_token_price.SetText((User.Params[RewardType.token_weapon_gold].FormatCash() + "/" + wd.Requirement.Get(RewardType.token_weapon_gold).FormatCash()).Colorize(5));
            }
            else
            {
                go_token_notenough.SetActive(false);
                lbl_token_price.SetText(User.Params[RewardType.token_weapon_gold].FormatCash() + "/" + wd.Requirement.Get(RewardType.token_weapon_gold).FormatCash());
            }
        }
        else
        {
            go_Token.SetActive(false);
        }


        // Buy shows when any coin or gold price exists and free shows when both are zero, so
        // exactly one of the two is active.
        btn_buy.gameObject.SetActive(wd.Requirement.Get(RewardType.coin) > 0 || wd.Requirement.Get(RewardType.gold) > 0);
        btn_free.gameObject.SetActive(wd.Requirement.Get(RewardType.coin) == 0 && wd.Requirement.Get(RewardType.gold) == 0);

        priceObjects.Clear();

        if (go_Coin != null && go_Coin.activeSelf) priceObjects.Add(go_Coin);
        if (go_Gold != null && go_Gold.activeSelf) priceObjects.Add(go_Gold);
        if (go_Token != null && go_Token.activeSelf) priceObjects.Add(go_Token);


        // A lone price icon is moved to x = -30; otherwise the icons keep their layout positions.
        foreach (GameObject go in priceObjects)
        {
            Vector3 pos = go.transform.localPosition;
            if (!priceLayoutX.ContainsKey(go)) priceLayoutX[go] = pos.x;
            pos.x = priceLayoutX[go];
            go.transform.localPosition = pos;
        }
        // A lone price icon (coin only, say) moves to x = -30; with two or three icons each keeps
        // the x restored just above.
        if (priceObjects.Count == 1)
        {
            Vector3 pos = priceObjects[0].transform.localPosition;
            pos.x = -30;
            priceObjects[0].transform.localPosition = pos;
        }

        upgradeComp_ammo.Refresh();
        upgradeComp_damage.Refresh();
        upgradeComp_cooldown.Refresh();

        RefreshScrollList();
    }

    /// <summary>
    /// Shows the timer panel only when the running weapon timer belongs to the selected weapon.
    /// </summary>
    public void RefreshTimer()
    {
        timerSaveData = User.GetTimerSaveData(eTimerType.weapon);

        if (timerSaveData != null)
        {
            go_timer.SetActive((int)User.SelectedWeaponType == timerSaveData.id);

            lbl_timer_time.SetText(Util.GetFormattedTime3((int)timerSaveData.GetRechargeCountdown()));
        }
        else
        {
            go_timer.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the given weapon on the garage vehicle model and saves it as the selected weapon.
    /// </summary>
    void SetupPart(ePartType partType)
    {
        Vehicle vehicle = GarageLogic.Instance.GetVehicle();

        Part part = CGame.Instance.storage.GetWeapon(partType);
        Part actualPart = vehicle.vehicleModel.GetAddedPart(partType);

        // The method does nothing, and saves nothing, when the vehicle already carries this part
        // or storage has no weapon of this type.
        if (actualPart != null || part == null) return;

        if (actualPart != null)
        {
            if (!vehicle.vehicleModel.IsStockPart(part.partType))
            {
                vehicle.vehicleModel.RemovePart(actualPart);

                vehicle.vehicleModel.CheckStockParts(true);
            }
        }
        else
        {
            vehicle.vehicleModel.SetUpPart(part, true);
        }

        actualPart = vehicle.vehicleModel.GetAddedPartAtPlacement(ePartPlacement.Weapon);

        User.SelectedWeaponType = partType;
        User.SaveData();
    }

    public void OnUpgradePanelClosed()
    {
        weapon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs the base hide first, then validates and saves the weapon choice, mounts it on the
    /// vehicle and destroys the preview, so the next RefreshWeapon builds a new one.
    /// </summary>
    public override IEnumerator Hide()
    {
        yield return GUI_2D.Instance.StartCoroutine(base.Hide());

        User.CheckWeapon();
        User.SaveData();

        SetupPart(User.SelectedWeaponType);

        if (weapon != null)
        {
            Destroy(weapon.gameObject);
            weapon = null;
        }
    }

    /// <summary>
    /// OnLeft and OnRight step the selection through WeaponDatas order, which need not match the
    /// sorted list order, then redraw everything.
    /// </summary>
    public IEnumerator OnLeft()
    {
        User.SelectedWeaponType = WeaponDatas.GetPrevious(User.SelectedWeaponType);

        RefreshWeapon();

        yield return 0;
    }

    public IEnumerator OnRight()
    {
        User.SelectedWeaponType = WeaponDatas.GetNext(User.SelectedWeaponType);

        RefreshWeapon();

        yield return 0;
    }

    /// <summary>
    /// A tapped weapon is selected only if its data is enabled or the player owns it.
    /// </summary>
    public IEnumerator OnWeaponList(ePartType weapon)
    {
        if (WeaponDatas.GetDatas(weapon).IsEnabled() || User.HasWeapon(weapon))
        {
            User.SelectedWeaponType = weapon;

            RefreshWeapon();

            yield return 0;
        }
    }

    /// <summary>
    /// Toggles full-screen viewing. A second call during an animation is ignored, and the panels
    /// switch at once while the preview animates over 2 seconds.
    /// </summary>
    IEnumerator OnViewWeapon(bool b)
    {
        if (isFullScreenWeaponAnimating) yield break;

        isFullScreenWeaponAnimating = true;

        isFullScreenWeapon = b;

        go_gui.SetActive(!isFullScreenWeapon);
        go_fullscreen_weapon.SetActive(isFullScreenWeapon);

        if (isFullScreenWeapon)
        {
            // The defaults are recorded on entry only, so leaving returns to where the preview was
            // when full-screen view opened.
            weaponParentDefaultPos = go_weapon_parent.transform.position;
            weaponDefaultRot = weapon.transform.localRotation;
            weaponDefaultScale = weapon.transform.localScale;

            StartCoroutine(GUIAnimation.PlayAnim(go_weapon_parent, weaponParentDefaultPos, new Vector3(2.5f, -2.3f, -970f), 2f, Space.World));
            StartCoroutine(GUIAnimation.PlayScale(weapon.gameObject, weaponDefaultScale, weaponDefaultScale * 1.2f, 2f));

            rot = new Vector3(0, 210, 0);

            // Move and scale run alongside; only the rotation is awaited, and because all run 2
            // seconds they end together before the flag clears.
            yield return StartCoroutine(GUIAnimation.PlayRotation(weapon.gameObject, weaponDefaultRot, Quaternion.Euler(rot), 2f, Space.Self));
        }
        else
        {
            // Leaving animates from the current values, since spinning and dragging have changed
            // the rotation since entry.
            StartCoroutine(GUIAnimation.PlayAnim(go_weapon_parent, go_weapon_parent.transform.position, weaponParentDefaultPos, 2f, Space.World));
            StartCoroutine(GUIAnimation.PlayAnim(weapon.gameObject, weapon.transform.localPosition, Vector3.zero, 2f, Space.Self));
            StartCoroutine(GUIAnimation.PlayScale(weapon.gameObject, weapon.transform.localScale, weaponDefaultScale, 2f));

            yield return StartCoroutine(GUIAnimation.PlayRotation(weapon.gameObject, weapon.transform.localRotation, weaponDefaultRot, 2f, Space.Self));
        }

        isFullScreenWeaponAnimating = false;
    }

    /// <summary>
    /// Starts buying the selected weapon. Only one weapon timer may run at a time: while one
    /// exists, tapping buy opens its progress dialog instead.
    /// </summary>
    public IEnumerator OnBuy()
    {
        RefreshTimer();

        if (timerSaveData != null) //already a buy timer in progress
        {
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(timerSaveData));

            yield break;
        }

        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());

        WeaponDatas wd = WeaponDatas.GetDatas(User.SelectedWeaponType);

        // When the requirement is met it is paid at once, and ownership waits on a timer of
        // wd.timer seconds whose end is Now plus that time, stored in ticks. The screen is redrawn
        // only when GameDatas.USE_TIMER_FOR_WEAPON_BUY is set.
        if (wd.Requirement.IsProgressCompleted())
        {
            wd.Requirement.PayRequirement();

            User.OnParamChanged();

            TimerSaveData timerSaveData = new TimerSaveData(eTimerType.weapon, (int)wd.partType, 0, wd.timer, System.DateTime.Now.AddSeconds(wd.timer).Ticks, true, 0);
            User.AddTimer(timerSaveData, true); //add a timer for the unlock
            if (GameDatas.USE_TIMER_FOR_WEAPON_BUY)
            {
                RefreshWeapon();
            }

            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);

            // The analytics event sends the weapon type, last selected tier and level, and an
            // "Early" flag of "false".
            var eventPayload = new Dictionary<string, object>
            {
                { "VehicleID", wd.partType.ToString() },
                { "Tier", ((int)User.LastSelectedTier).ToString() },
                { "UserLevel", User.LastSelectedLevelId.ToString() },
                { "Early", "false" }
            };

            PluginManager.analytics.TrackEvent(eEvent.BuyNewWeapon, eventPayload, false);
        }
        else
        {
            // When the requirement is not met, the requirement's own warning is shown and awaited
            // instead.
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            yield return GUI_2D.Instance.StartCoroutine(wd.Requirement.ShowWarining());
        }
    }

    /// <summary>
    /// Opens the progress dialog with its second argument set to true when a weapon timer is
    /// running; with no timer it does nothing.
    /// </summary>
    IEnumerator OnSpeedUp()
    {
        RefreshTimer();

        if (timerSaveData != null)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_TimerInProgress>(timerSaveData, true));

        }

        yield return 0;
    }

    /// <summary>
    /// Set as OnCloseAction in Show; closing this screen goes to the map through the top bar.
    /// </summary>
    IEnumerator OnClose()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnMap());
    }
}
