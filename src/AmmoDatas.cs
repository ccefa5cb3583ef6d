/*
 * Keeps one shared table of magazine counts and extra-magazine prices for each weapon collection,
 * filled once by the static constructor. GetDatas looks up an entry, and SetAmmoPrice changes a
 * price in place.
 */
using System.Collections.Generic;

public class AmmoDatas
{
	public eWeaponCollection collection;

	public int starterMagazine;

	public int plusMagazine;

	public int plusMagazinePrice;

	public static List<AmmoDatas> datas;

	public AmmoDatas(eWeaponCollection c, int sM, int pM, int pMP)
	{
		this.collection = c;
		this.starterMagazine = sM;
		this.plusMagazine = pM;
		this.plusMagazinePrice = pMP;
	}

	static AmmoDatas()
	{
		AmmoDatas.datas = new List<AmmoDatas>
		{
			new AmmoDatas(eWeaponCollection.minigun, 1, 1, 700),
			new AmmoDatas(eWeaponCollection.shotgun, 3, 1, 500),
			new AmmoDatas(eWeaponCollection.rifle, 1, 1, 350),
			new AmmoDatas(eWeaponCollection.rocket, 1, 1, 1000)
		};
	}

	public static AmmoDatas GetDatas(eWeaponCollection collection)
	{
		for (int i = 0; i < AmmoDatas.datas.Count; i++)
		{
			if (AmmoDatas.datas[i].collection == collection)
			{
				// The stored object itself is returned, so a later SetAmmoPrice change is visible
				// through it.
				return AmmoDatas.datas[i];
			}
		}
		// Null means the collection has no entry in the table.
		return null;
	}

	public static void SetAmmoPrice(eWeaponCollection collection, int value)
	{
		// An unknown collection changes nothing and raises no error.
		for (int i = 0; i < AmmoDatas.datas.Count; i++)
		{
			if (AmmoDatas.datas[i].collection == collection)
			{
				AmmoDatas.datas[i].plusMagazinePrice = value;
			}
		}
	}
}
