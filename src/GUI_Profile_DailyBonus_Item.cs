/*
 * Sets one daily-bonus slot from the shared DailyBonus state: Day is 0-based, the current day is
 * made 1-based, and the slot is marked not yet reached, active (claimable) or already collected.
 * Past the last day, the last slot stays claimable. Example: 7 bonuses, current day index 2,
 * unclaimed: slots 0-1 collected, slot 2 active, 3-6 not reached. Each reward entry overwrites the
 * icon and amount, so with several entries the last one is shown.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// GUI profile daily bonus item.cs.
/// </summary>
public class GUI_Profile_DailyBonus_Item : MonoBehaviour
{
	[Space(10f)]
	public GameObject go_notHave;
	public GameObject go_active;
	public GameObject go_alreadyHave;

	[Space(10f)]
	public GameObject     goIcon;
	public ZZSprite       zzIcon;
	public GameObject     goChestIcon;
	public ZZSprite       zzChestIcon;

    private DailyBonus _dailyBonus;

	/// <summary>
	/// Init the specified Day.
	/// </summary>
	public void Init(int Day)
	{
        _dailyBonus = DailyBonus.GetDailyBonus(Day);

        int daily = DailyBonus.GetActualDay() + 1;
        bool claim = DailyBonus.isActualBonusClaimed;
        int count = DailyBonus.DailyBonuses.Count;

		go_notHave.SetActive(Day + 1 > daily);
        go_active.SetActive((Day + 1 == daily || (daily > count && (Day + 1) == count)) && !claim);

        if (daily < (count + 1))
        {
            go_alreadyHave.SetActive((Day + 1 < daily) || ((Day + 1 == daily) && claim));
        }
        else
        {
            go_alreadyHave.SetActive(Day + 1 < count || claim);
        }

		Dictionary<RewardType, int> reward = _dailyBonus.GetReward();

	    goIcon.gameObject.SetActive(true);
	    goChestIcon.gameObject.SetActive(false);

        foreach (KeyValuePair<RewardType, int> item in reward)
        {
            zzIcon.Set(CGame.Instance.storage.GetRewardIcon(item.Key));
            goIcon.transform.FindChild("lbl").GetComponent<TextMesh>().SetText(Util.FormatCash(item.Value));
        }
	}
}
