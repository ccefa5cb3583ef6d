/*
 * Shows one leaderboard entry as two text meshes: the name, and the rank prefixed with #.
 */
using UnityEngine;

public class EnduranceRecordMarker : MonoBehaviour
{
    public TextMesh lbl_name;
    public TextMesh lbl_rank;

    public void SetUser(string name,int rank)
    {
        lbl_name.SetText(name, eFont.Font1, true, false);
        lbl_rank.SetText("#"+rank, eFont.Font1, true, false);
    }
}
