/*
 * Fills a ranking list from scores: the first row reuses the template slot, later rows are clones
 * placed rankSlotHeight times their index below it (height 20, row 3: 60 units down). The player's
 * own entry is highlighted when the social service reports one. Each row starts a shake animation,
 * and rows appear 0.05 s apart. OnDestroy starts at index 1 so the template slot itself is left in
 * place.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GUI_RankingList : MonoBehaviour
{
    public GUI_RankingListSlot      rankSlot;
    public int                      rankSlotHeight = 20;

    private List<GUI_RankingListSlot> slots = new List<GUI_RankingListSlot>();

    /// <summary>
    /// Set the values and initialize the component.
    /// </summary>
    /// <param name="scores">Scores.</param>
    public IEnumerator Set(List<Score> scores)
    {
        Vector3 basePos = rankSlot.transform.position;

        for (int i=0; i<scores.Count; ++i)
        {
            GUI_RankingListSlot slot = null;

            if (i == 0)
            {
                slot = rankSlot;
            }
            else
            {
                slot = Instantiate(rankSlot) as GUI_RankingListSlot;
                slot.transform.parent = rankSlot.transform.parent;
                slot.transform.position = basePos + (Vector3.down * rankSlotHeight * i);
            }

            if (PluginManager.social == null || PluginManager.social.GetMe() == null)
            {
                slot.Set(i, "#" + Util.FormatCash((int)(long)scores[i].rank), scores[i].friend.name, "" + Util.FormatCash((int)(long)scores[i].score), false);
            }
            else
            {
                slot.Set(i, "#" + Util.FormatCash((int)(long)scores[i].rank), scores[i].friend.name, "" + Util.FormatCash((int)(long)scores[i].score), scores[i].friend == PluginManager.social.GetMe());
            }

            slots.Add(slot);

            StartCoroutine(GUIAnimation.PlayShake(slot.gameObject, 10f, 5f));
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void OnDestroy()
    {
        for (int i=1; i<slots.Count; ++i)
        {
            Destroy(slots[i]);
        }

        slots.Clear();
    }
}
