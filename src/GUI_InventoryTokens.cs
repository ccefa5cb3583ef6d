/*
 * Fills the inventory screen's text labels with the player's current holdings, each shown as "x"
 * followed by a count. Init and Refresh both rebuild every label through SetTokens, which reads
 * the counts from User at the moment it is called, so a label only changes when one of them is
 * called again. Vehicle, vehicle upgrade, vehicle part, weapon and weapon upgrade tokens pass
 * through Util.FormatCash, while ammo, timer and ticket counts are concatenated unformatted.
 */
using UnityEngine;

public class GUI_InventoryTokens : MonoBehaviour
{
    [Header("Inventory")]
    public TextMesh[] goTokenVehicleValues;
    public TextMesh[] goTokenVehicleUpgradeValues;
    public TextMesh[] goTokenVehiclePartValues;
    public TextMesh[] goTokenWeaponValues;
    public TextMesh[] goTokenWeaponUpgradeValues;
    public TextMesh[] goAmmoValues;
    public TextMesh[] goTicketValues;
    public TextMesh[] goTimerValues;

    public void Init()
    {
        SetTokens();
    }

    /// <summary>
    /// Each array slot maps to one fixed source by index, so the inspector must assign at least
    /// three labels per token and ammo array, four timer labels and two ticket labels, or the
    /// shorter array throws an index exception partway through and leaves later labels stale.
    /// </summary>
    void SetTokens()
    {
        goTokenVehicleValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_bronze]));
        goTokenVehicleValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_silver]));
        goTokenVehicleValues[2].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_gold]));

        goTokenVehicleUpgradeValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_upgrade_bronze]));
        goTokenVehicleUpgradeValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_upgrade_silver]));
        goTokenVehicleUpgradeValues[2].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_upgrade_gold]));

        goTokenVehiclePartValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_parts_bronze]));
        goTokenVehiclePartValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_parts_silver]));
        goTokenVehiclePartValues[2].SetText("x" + Util.FormatCash(User.Params[RewardType.token_vehicle_parts_gold]));

        goTokenWeaponValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_bronze]));
        goTokenWeaponValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_silver]));
        goTokenWeaponValues[2].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_gold]));

        goTokenWeaponUpgradeValues[0].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_upgrade_bronze]));
        goTokenWeaponUpgradeValues[1].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_upgrade_silver]));
        goTokenWeaponUpgradeValues[2].SetText("x" + Util.FormatCash(User.Params[RewardType.token_weapon_upgrade_gold]));

        // Ammo comes from User.GetAmmo per weapon kind rather than from User.Params, and its count
        // is not passed through FormatCash.
        goAmmoValues[0].SetText("x" + User.GetAmmo(eWeaponCollection.rifle));
        goAmmoValues[1].SetText("x" + User.GetAmmo(eWeaponCollection.shotgun));
        goAmmoValues[2].SetText("x" + User.GetAmmo(eWeaponCollection.minigun));

        goTimerValues[0].SetText("x" + User.Params[RewardType.timerTicket0]);
        goTimerValues[1].SetText("x" + User.Params[RewardType.timerTicket1]);
        goTimerValues[2].SetText("x" + User.Params[RewardType.timerTicket2]);
        goTimerValues[3].SetText("x" + User.Params[RewardType.timerTicket3]);

        // Slot 0 is the endurance ticket and slot 1 the challenge ticket.
        goTicketValues[0].SetText("x" + User.Params[RewardType.enduranceTicket]);
        goTicketValues[1].SetText("x" + User.Params[RewardType.challengeTicket]);
    }
		
	public void Refresh()
	{
		SetTokens();
	}

    public void OnUpdate(bool inputEnabled)
    {
    }
}
