/*
 * Displays one ranking row: the highlighted layout uses the second label set, and the normal
 * layout shows its background only on even rows, giving alternating stripes.
 */
using UnityEngine;

public class GUI_RankingListSlot : MonoBehaviour
{
    public GameObject goNormal;
    public GameObject goHighlight;

    public GameObject goNormalBackground;

    public TextMesh lbl_rank;
    public TextMesh lbl_rank2;

    public TextMesh lbl_name;
    public TextMesh lbl_name2;

    public TextMesh lbl_value;
    public TextMesh lbl_value2;


    public void Set(int idx, string rank, string name, string value, bool highlighted)
    {
        if (highlighted == true)
        {
            goNormal.SetActive(false);
            goHighlight.SetActive(true);

            lbl_rank2.SetText(rank);
            lbl_name2.SetText(name);
            lbl_value2.SetText(value);
        }
        else
        {
            goNormal.SetActive(true);
            goHighlight.SetActive(false);

            goNormalBackground.SetActive(idx % 2 == 0);

            lbl_rank.SetText(rank);
            lbl_name.SetText(name);
            lbl_value.SetText(value);
        }
    }
}
