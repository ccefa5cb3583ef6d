/*
 * Tracks the single special-offer timer and completes it when the player buys the vehicle the
 * offer was for. The timer data is read from User once, when Instance first creates the manager.
 * RemoveOffer drops that data, so later purchases are ignored.
 */
using System.Collections;

public class SpecialOfferManager
{
    public const float DURATION = 0.5f;

    static SpecialOfferManager _inst = null;

    public TimerSaveData tsd;

    public SpecialOfferManager()
    {
        tsd = User.GetTimerSaveData(eTimerType.special_offer);
    }

    public static SpecialOfferManager Instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new SpecialOfferManager();
            }

            return _inst;
        }
    }

    /// <summary>
    /// Each eIAP value selects one bit: a value of 3 tests the mask 8.
    /// </summary>
    bool IsOfferShowed(int flags, eIAP iap)
    {
        return ((flags & (1 << (int)iap)) != 0);
    }

    /// <summary>
    /// Returns the new flags without changing any stored value.
    /// </summary>
    int SetOfferShowed(int flags, eIAP iap)
    {
        return flags | (1 << (int)iap);
    }

    /// <summary>
    /// Always reports that no offer is due.
    /// </summary>
    public bool CheckOffer()
    {
		return false;
    }

    /// <summary>
    /// Only waits until no popup, pending level-up or game-mode change remains, then ends.
    /// </summary>
    public IEnumerator ShowOffer()
    {
        while (GUI_2D.Instance.HasPopup() || MissionSystem.needToHandleLevelUp || GUI_Map.isGMChangeInProgress)
            yield return 0;
    }

    public void RemoveOffer()
    {
        tsd = null;
    }

    public void OnVehicleBought(eVehicle vhcId)
    {
		
        if (tsd == null)
            return;

        // tsd.id holds an eIAP value, and both pickup offers complete on a pickup purchase.
        switch ((eIAP)tsd.id)
        {
            case eIAP.offer_vehicle_pack_mustang:
                if (vhcId == eVehicle.mustang)
                    User.CompleteTimer(tsd, false);

                break;
            case eIAP.offer_vehicle_pack_hotrod:
                if (vhcId == eVehicle.hotrod)
                    User.CompleteTimer(tsd, false);

                break;
            case eIAP.offer_vehicle_pack_pickup:
                if (vhcId == eVehicle.pickup)
                    User.CompleteTimer(tsd, false);

                break;
            case eIAP.offer_vehicle_pack_camaro:
                if (vhcId == eVehicle.camaro)
                    User.CompleteTimer(tsd, false);

                break;
            case eIAP.offer_vehicle_pack_pickup_early:
                if (vhcId == eVehicle.pickup)
                    User.CompleteTimer(tsd, false);

                break;
        }
    }
}
