/*
 * Drives the forge panel. It shows bronze and silver counts for five token families and owns the
 * forge slots. Refresh rewrites the counts and refreshes each slot. OnUpdate either closes the
 * no-slot popup or, failing that, passes input to the slots, so slot timers only update while
 * input is enabled. OnIAP is the entry point for a token-conversion purchase: after its checks, it
 * picks the first free slot and opens GUI_ForgeStart with the purchase data and that slot index,
 * or shows the no-slot popup when every slot is busy or locked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_InventoryForge : MonoBehaviour {

    [Header("Forge")]
    public TextMesh[] goForgeTokenVehicleValues;
    public TextMesh[] goForgeTokenVehicleUpgradeValues;
    public TextMesh[] goForgeTokenVehiclePartValues;
    public TextMesh[] goForgeTokenWeaponValues;
    public TextMesh[] goForgeTokenWeaponUpgradeValues;

    public GameObject goTutorialTokenVehicleBronze;

    public Transform btnCloseNoSlot;
    public GameObject goPopupNoSlot;
    public GUI_InventoryForgeSlot[] slots;

    public void Init()
    {
       
    }

    private void SetTokens()
    {
        // In each label array, index 0 is bronze and index 1 is silver, so each array needs at
        // least two entries.
        goForgeTokenVehicleValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_bronze]));
        goForgeTokenVehicleValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_silver]));

        goForgeTokenVehicleUpgradeValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_upgrade_bronze]));
        goForgeTokenVehicleUpgradeValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_upgrade_silver]));

        goForgeTokenVehiclePartValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_parts_bronze]));
        goForgeTokenVehiclePartValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_parts_silver]));

        goForgeTokenWeaponValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_bronze]));
        goForgeTokenWeaponValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_silver]));

        goForgeTokenWeaponUpgradeValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_upgrade_bronze]));
        goForgeTokenWeaponUpgradeValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_upgrade_silver]));
    }


    public void OnUpdate(bool inputEnabled)
    {
        if (inputEnabled)
        {
            // A tap on the popup's close button is consumed here, and slots get no update that
            // frame.
            if (GUI_2D.Instance.tappedObject == btnCloseNoSlot)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                goPopupNoSlot.SetActive(false);
            }
            else 
            {
                for (int i = 0; i < slots.Length; i++)
                    slots[i].OnUpdate(inputEnabled);
               
            }
        }

        
    }

    public void Refresh()
    {
        SetTokens();
        for (int i = 0; i < slots.Length; i++)
            slots[i].Refresh();
    }

    public IEnumerator OnIAP(GameDatas.IAP_Data data)
    {
        // Nothing happens while the forge is still level-locked, for null data, or for an IAP the
        // user already owns.
        if (User.ActualMissionLevel[eTier.tier1] <= GameDatas.FORGE_TUTORIAL_LEVEL)  yield break;

        if (data == null) yield break;
        bool isActive = User.HasIAP(data.id);
        if (isActive) yield break;

        if (GUI_2D.Instance.CheckInternet())
        {
            // Only the conversion ids are handled; any other id passes through with no effect.
            switch (data.id)
            {
                //Token convert
                case eIAP.convert_token_vehicle_bronze:
                case eIAP.convert_token_vehicle_silver:
                case eIAP.convert_token_vehicle_gold:
                case eIAP.convert_token_vehicle_upgrade_bronze:
                case eIAP.convert_token_vehicle_upgrade_silver:
                case eIAP.convert_token_vehicle_upgrade_gold:
                case eIAP.convert_token_vehicle_parts_bronze:
                case eIAP.convert_token_vehicle_parts_silver:
                case eIAP.convert_token_vehicle_parts_gold:
                case eIAP.convert_token_weapon_bronze:
                case eIAP.convert_token_weapon_silver:
                case eIAP.convert_token_weapon_gold:
                case eIAP.convert_token_weapon_upgrade_bronze:
                case eIAP.convert_token_weapon_upgrade_silver:
                case eIAP.convert_token_weapon_upgrade_gold:

                    if (data != null && data.TokenConvert != null)
                    {
                        // Slots are checked in array order. For example, if slot 0 is busy and
                        // slot 1 is free, slot 1 is chosen. IsAvailable uses each slot's state
                        // from its last Refresh.
                        int freeSlotIdx = -1;
                        for (int i = 0; i < slots.Length; i++)
                        {
                            if (slots[i].IsAvailable())
                            {
                                freeSlotIdx = i;
                                break;
                            }
                        }

                        if (freeSlotIdx >= 0)
                        {
                            // The highlight is closed and awaited before the forge-start screen
                            // opens; that screen's coroutine is started but not awaited.
                            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
                            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_ForgeStart>(data, freeSlotIdx));
                        }
                        else
                        {
                            goPopupNoSlot.SetActive(true);
                        }
                    }

                    break;
            }
        }
    }

}
