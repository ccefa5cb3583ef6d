/*
 * Describes an item with its display text and the tier and level that unlock it. It reads and
 * spends the item's stock in the shared User.Params, and looks cards up in
 * ItemCardDatas.ItemCards.
 */
using UnityEngine;

public class ItemCard {
    public RewardType ID;
    public string Name;
    public string Description;
    public eTier RequiredTier;
    public int RequiredLevelId;

    public ItemCard(RewardType id, string name, string description, eTier requiredTier, int requiredLevelId) {
        ID = id;
        Name = name;
        Description = description;
        RequiredTier = requiredTier;
        RequiredLevelId = requiredLevelId;
    }

    public bool IsUnlocked() {
        return User.IsLevelCompleted(RequiredTier, RequiredLevelId);
    }

    public void Use(int count) {
        // No lower bound is applied: with 2 held, Use(3) leaves -1 before listeners are notified.
        User.Params[ID] -= count;
        User.OnParamChanged();
    }

	public bool HasEnoughItem()
	{
		return User.Params[ID] >= 1;
	}
	
    /// <summary>
    /// Linear scan that returns the first card with a matching ID, or null.
    /// </summary>
    public static ItemCard GetItemCard(RewardType itemId) {
        foreach (ItemCard card in ItemCardDatas.ItemCards) {
            if (card.ID == itemId)
                return card;
        }
        return null;
    }
}
