/*
 * Holds a cost as one count per entry of User.rewardTypes, stored by position in intParams, and
 * checks it against the player's holdings in User.Params. Set and Get turn a RewardType into its
 * position by scanning User.rewardTypes. PayRequirement deducts the whole cost. GetProgress and
 * IsProgressCompleted measure how far the holdings cover it. ShowWarining is a coroutine that
 * opens a popup for the first shortfall it finds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemRequirement {
    public int level;
    /// <summary>
    /// Indexed in the same order as User.rewardTypes; the two must stay aligned for Get, GetByIndex
    /// and the checks to agree.
    /// </summary>
    public int[] intParams = new int[User.rewardTypes.Count];
    int setIndex;
    RewardType lastRewardType = RewardType.none;
    int lastRewardValue;
    int getIndex;
    float progress;
    int index;
	
    public ItemRequirement() {
        for (int i = 0; i < User.rewardTypesCount; i++) {
            intParams[i] = 0;
        }
    }
	
    public static ItemRequirement Init(int coins = 0, int gold = 0) {
        ItemRequirement ir = new ItemRequirement();
        ir.Set(RewardType.coin, coins);
        ir.Set(RewardType.gold, gold);
        return ir;
    }
	
    public void Set(RewardType rt, int count) {
        setIndex = 0;
        foreach (RewardType rT in User.rewardTypes) {
            if (rt == rT) {
                // A type not present in User.rewardTypes is ignored without error.
                intParams[setIndex] = count;
                return;
            }
            setIndex++;
        }
    }
	
    public int Get(RewardType rt) {
        setIndex = 0;
        foreach (RewardType rT in User.rewardTypes) {
            if (rt == rT) {
                return intParams[setIndex];
            }
            setIndex++;
        }
        // An absent type reads as 0, the same as an unset cost.
        return 0;
    }

    public int GetByIndex(int index) {
        return intParams[index];
    }
	
    public void PayRequirement() {
        foreach (RewardType rT in User.rewardTypes) {
            // Holdings are not checked here, so a cost above the held amount leaves a negative
            // count.
            User.Params[rT] -= this.Get(rT);
        }
        User.OnParamChanged();
    }
	
    public float GetProgress() {
        float divider = 0;
        float progressSumm = 0;
        float itemCount = 0;
        foreach (RewardType rT in User.rewardTypes) {
            itemCount = Get(rT);
            if (itemCount > 0) {
                // Each required type adds held/needed capped at 1, so with 50 of 100 coins and 3
                // of 2 gold the result is (0.5 + 1) / 2 = 0.75. Zero-cost types are skipped, and a
                // cost with no positive entry returns 0.
                progressSumm += Mathf.Clamp01(User.Params[rT] / itemCount);
                divider++;
            }
        }
        return divider == 0 ? 0 : progressSumm / divider;
    }
	
    public bool IsProgressCompleted() {
        progress = 0;
        for (int i = 0; i < User.rewardTypesCount; i++) {
            progress = GetByIndex(i);
            // Only a positive cost above the held amount fails; zero or negative entries never
            // block.
            if (progress > 0 && progress > User.Params[User.rewardTypes[i]])
                return false;
        }
        return true;
    }
	
    public IEnumerator ShowWarining() {
        if (!IsProgressCompleted()) {
            bool found = false;
            int index = 0;
            foreach (RewardType rt in User.rewardTypes) {
                // The first pass skips the enum's zero value and gold. found stops any later
                // shortfall from opening a second popup.
                if (!found && intParams[index] > 0 && rt != 0 && rt != RewardType.gold && intParams[index] > User.Params[rt]) {
                    if (GarageSounds.instance != null)
                        GarageSounds.instance.Mute_Sounds(true);
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(rt, intParams[index] - User.Params[rt]));
                    found = true;
                }
                index++;
            }
			
            if (!found) {
                // Slots 0 and 1 are read as coin and gold, which holds only if those are the first
                // two entries of User.rewardTypes.
                if (intParams[0] > User.Params[RewardType.coin]) {
                    if (GarageSounds.instance != null)
                        GarageSounds.instance.Mute_Sounds(true);
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.coin, intParams[0] - User.Params[RewardType.coin]));
                } else if (intParams[1] > User.Params[RewardType.gold]) {
                    if (GarageSounds.instance != null)
                        GarageSounds.instance.Mute_Sounds(true);
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.gold, intParams[1] - User.Params[RewardType.gold]));
                } else {
                    // Reached when the check failed but neither pass matched, for example when the
                    // only shortfall is on the enum's zero value.
                    if (GarageSounds.instance != null)
                        GarageSounds.instance.Mute_Sounds(true);
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(1, RewardType.none));
                }
            }
        }
    }
}
