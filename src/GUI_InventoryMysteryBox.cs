/*
 * Builds the mystery-box panel as a grid of cloned entries from the user's box counts. Refresh
 * destroys the entries it made before, hides the template, then clones the template for each box
 * id with a positive count whose data exists and whose type is not road. Entries are laid out four
 * per row in dictionary enumeration order. Init only calls Refresh, and OnUpdate does nothing,
 * since each entry polls its own button.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_InventoryMysteryBox : MonoBehaviour
{
    public GUI_InventoryMysteryBox_Pack pMystery;
    private List<GUI_InventoryMysteryBox_Pack> mysteryPacks = new List<GUI_InventoryMysteryBox_Pack>();


	// Use this for initialization
	public void Init () 
    {
        Refresh();
	}

    public void Refresh()
    {
        // Null checks skip entries that were already destroyed elsewhere.
        foreach (var p in mysteryPacks)
            if (p != null) Destroy(p.gameObject);

        mysteryPacks.Clear();

        Dictionary<int, int> dict = User.GetMysteryBoxes();

        pMystery.gameObject.SetActive(false);

        float posX = -315;
        float posY = 125f;
        float width = 210;
        float height = 150;
        int i = 0;
        int j = 0;
        if (dict != null)
        {
            foreach(var item in dict)
            {
                if (item.Value > 0)
                {
                    GameDatas.MysteryBox_Data data = GameDatas.GetMysteryBoxData(item.Key);
                    if (data != null && data.type != GameDatas.MysteryBox_Data.eType.road)
                    {
                        GUI_InventoryMysteryBox_Pack pack = (GUI_InventoryMysteryBox_Pack)Instantiate(pMystery);
                        pack.gameObject.SetActive(true);
                        pack.gameObject.transform.parent = pMystery.transform.parent;
                        // Column i sits at -315 + 210·i and row j at 125 − 150·j. For example, the
                        // fifth entry (i=0, j=1) lands at (-315, -25, -0.2).
                        pack.transform.localPosition = new Vector3(posX + i * width, posY - j * height, -0.2f);
                        pack.Refresh(data);
                        mysteryPacks.Add(pack);
                        i++;
                        if (i == 4)
                        {
                            i = 0;
                            j++;
                        }
                    }
                }
            }
        }
    }
	
	public void OnUpdate (bool inputEnabled) 
    {
	
	}
}
