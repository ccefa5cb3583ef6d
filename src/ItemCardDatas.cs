/*
 * Lazily builds two reward cards, cash and gold, both tier1 with a last argument of 0, and returns
 * that same list on every later read.
 */
using System.Collections.Generic;

public class ItemCardDatas
{
	private static List<ItemCard> _itemCards = null;
	
	public static List<ItemCard> ItemCards
	{
		get
		{
			if(_itemCards == null)
			{
				_itemCards = new List<ItemCard>();
				_itemCards.Add(new ItemCard(RewardType.coin, "CASH", string.Empty, eTier.tier1, 0));
				_itemCards.Add(new ItemCard(RewardType.gold, "GOLD", string.Empty, eTier.tier1, 0));
			}
			return _itemCards;
		}
	}
}
