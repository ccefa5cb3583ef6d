/*
 * Runs the inventory screen, which hosts a forge panel, a tokens panel and a mystery-box panel.
 * Show opens the screen on a requested tab, initializes and refreshes the three panels, and
 * stretches the tab highlight and tab colliders to the screen aspect. It then runs the base show
 * and attaches the top bar. Update routes taps on the back and tab buttons, then calls every
 * panel's OnUpdate each frame with the input flag, and each panel decides what that flag gates.
 * Refresh is shared by Show and every tab switch, so panel contents and IAP pack states are
 * rebuilt each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_Inventory : GUI_Base
{
    public GameObject goSubMenuParent;
    public Transform[] btnSubMenus;
    public GameObject[] goSubMenusContent;
    public GameObject goSubMenuSelected;

    public GameObject goForgeLock;
    public GUI_InventoryForge guiForge;
    public GUI_InventoryTokens guiTokens;
    public GUI_InventoryMysteryBox guiMysteryBox;


    public Transform btn_back;
    public bool IsOnlyCurrencyVisible;

    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        OnCloseAction = OnBack;

        // The first argument must be a boxed int, or the cast throws. With no arguments, tab 1
        // opens.
        int idx = values.Length > 0 ? (int)values[0] : 1;
        ShowSubMenu(idx);
        // Opening on tab 0 shows the back button, hides the tab bar and routes close to OnBack.
        // Any other tab shows the tab bar and clears OnCloseAction.
        SetBackButtonVisible(idx == 0);

        if (RoadControll.Instance != null) RoadControll.Instance.ResetDirection();

        inputEnabled = true;

        // During the forge tutorial, bronze vehicle tokens are topped up to the bronze-to-silver
        // amount and a save is flagged. A player who already has that many keeps the higher count.
        if (User.ActualTutorialId == MenuTutorial.eID.forge && User.Params[RewardType.token_vehicle_bronze] < GameDatas.FORGE_TOKEN_BRONZE_TO_SILVER)
        {
            User.Params[RewardType.token_vehicle_bronze] = GameDatas.FORGE_TOKEN_BRONZE_TO_SILVER;
            CGame.needToSaveUserData = true;
        }
           
        guiForge.Init();
        guiTokens.Init();
        guiMysteryBox.Init();

        Refresh();

        // The scale factor multiplies a 200-unit base width. For example, a factor of 1.2 gives
        // 240, which becomes both the highlight's x scale and each tab collider's width, so the
        // hit areas match the drawn tabs.
        float menuBtnWidth = 200f * CGame.GetWidthAspectScale();

        Vector3 scale = goSubMenuSelected.transform.localScale;
        scale.x = menuBtnWidth;
        goSubMenuSelected.transform.localScale = scale;

        for (int i = 0; i < btnSubMenus.Length; i++)
        {
            Vector2 offset = btnSubMenus[i].GetComponent<BoxCollider2D>().size;
            offset.x = menuBtnWidth;
            btnSubMenus[i].GetComponent<BoxCollider2D>().size = offset;
        }

        yield return GUI_2D.Instance.StartCoroutine(base.Show());

        SetBackButtonVisible(idx == 0);

        GUI_2D.Instance.ShowTopBar(transform);
        GUI_2D.Instance.guiTopBar.SetSelection(GUI_TopBar.eIndex.inventory);

        

        MenuTutorial.Show(MenuTutorial.eID.forge, 4);

    }

    public void ShowSubMenu(int idx)
    {
        for (int i = 0; i < goSubMenusContent.Length; i++)
        {
            // Only the content at idx stays active. An idx outside the array deactivates all
            // content and leaves the highlight where it was.
            goSubMenusContent[i].SetActive(idx == i);
            // The highlight sits on the chosen tab, offset 0.1 along -z.
            if (idx == i)
                goSubMenuSelected.transform.position = btnSubMenus[i].transform.position + Vector3.back * 0.1f;
        }

        Refresh();
    }

    public void SetBackButtonVisible(bool visible)
    {
        IsOnlyCurrencyVisible = visible;
        btn_back.gameObject.SetActive(visible);
        goSubMenuParent.SetActive(!visible);
        if (visible)
            OnCloseAction = OnBack;
        else
            OnCloseAction = null;
    }



    protected override void Update()
    {
        base.Update();

        if (inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_back)
            {
                GUI_2D.Instance.StartCoroutine(OnBack());
            }
            else
            {
                for (int i = 0; i < btnSubMenus.Length; i++)
                {
                    if (GUI_2D.Instance.tappedObject == btnSubMenus[i])
                    {
                        // Tab 0 ignores taps while tier-1 mission level is at or below
                        // FORGE_TUTORIAL_LEVEL, the same condition that shows goForgeLock. The
                        // break ends the search on the first matched tab whether or not it opened.
                        if (i > 0 || User.ActualMissionLevel[eTier.tier1] > GameDatas.FORGE_TUTORIAL_LEVEL)
                        {
                            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                            ShowSubMenu(i);
                        }
                        break;
                    }
                }
            }
        }

        // These calls run outside the inputEnabled check, so panels get a call every frame and
        // receive the flag to gate their own input.
        guiForge.OnUpdate(inputEnabled);
        guiTokens.OnUpdate(inputEnabled);
        guiMysteryBox.OnUpdate(inputEnabled);

    }

    public void Refresh()
    {
        guiForge.Refresh();
        guiTokens.Refresh();
        guiMysteryBox.Refresh();

        goForgeLock.SetActive(User.ActualMissionLevel[eTier.tier1] <= GameDatas.FORGE_TUTORIAL_LEVEL);

        // Passing true includes inactive children, so packs on hidden tabs are updated too. Packs
        // whose type has no IAP data keep their previous state.
        GUI_Store_IAP_Pack[] packs = transform.GetComponentsInChildren<GUI_Store_IAP_Pack>(true);
        foreach (var pack in packs)
        {
            GameDatas.IAP_Data data = GameDatas.GetIAPData(pack.type);
            if (data != null)
            {
                bool isActive = User.HasIAP(pack.type);
                pack.Set(data, isActive);
            }
        }
    }

    public override void OnReactivate()
    {
        base.OnReactivate();

        MenuTutorial.Show(MenuTutorial.eID.forge, 6);
    }


    public IEnumerator OnIAP(GameDatas.IAP_Data data)
    {
        yield return GUI_2D.Instance.StartCoroutine(guiForge.OnIAP(data));

    }

    public IEnumerator OnBack()
    {
        // The highlight is closed and awaited first; if no GUI is left open afterwards, control
        // returns to the map.
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
        GUI_2D.Instance.CloseImmediate<GUI_Inventory>();

        if (GUI_2D.Instance.GetGUICount() == 0)
        {
            GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnMap());
        }
    }


}
