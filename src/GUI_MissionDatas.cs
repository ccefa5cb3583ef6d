/*
 * Drives the three mission rows of the current level on the menu. Init gives each of the first
 * three rows a GUI_HighlightObject and fills them through Refresh, which must run before the rows
 * show correct data. Update turns a tap on a row's skip button into OnBtnSkip, which highlights
 * that row and opens GUI_SkipMission for it.
 */
using UnityEngine;
using System;

public class GUI_MissionDatas : MonoBehaviour
{
    [Space(20)]
    public MissionElement[] missions;

    public void Init()
    {
        // Only the first three entries get the component, and the array must hold at least three
        // rows or these lines throw.
        if (missions[0].gameObject.GetComponent<GUI_HighlightObject>() == null)
        {
            missions[0].gameObject.AddComponent<GUI_HighlightObject>();
        }
        if (missions[1].gameObject.GetComponent<GUI_HighlightObject>() == null)
        {
            missions[1].gameObject.AddComponent<GUI_HighlightObject>();
        }
        if (missions[2].gameObject.GetComponent<GUI_HighlightObject>() == null)
        {
            missions[2].gameObject.AddComponent<GUI_HighlightObject>();
        }

        Refresh();
    }

    protected void Update()
    {
        // Skip taps are ignored while a level-up still needs handling.
        if (GUI_2D.Instance.tappedObject != null && !MissionSystem.needToHandleLevelUp)
        {
            if (GUI_2D.Instance.tappedObject == missions[0].btn_skip)
            {
                OnBtnSkip(0);
            }
            else if (GUI_2D.Instance.tappedObject == missions[1].btn_skip)
            {
                OnBtnSkip(1);
            }
            else if (GUI_2D.Instance.tappedObject == missions[2].btn_skip)
            {
                OnBtnSkip(2);
            }
        }
    }

    public void Refresh()
    {
        // If no level is found, the rows keep whatever they showed before.
        GameMode levelData = MissionSystem.GetLevel(User.LastSelectedTier, User.LastSelectedLevelId);
        if (levelData != null)
        {
            for (int i = 0; i < missions.Length; i++)
            {
                // A row shows only if the level has a mission at that index: a level with two
                // missions and three rows hides the third row.
                if (levelData.missions != null && i < levelData.missions.Count)
                {
                    missions[i].gameObject.SetActive(true);
                    // A level already completed shows every mission at its target value and
                    // finished; otherwise each mission shows its saved progress and its own
                    // finished flag.
                    if (levelData.IsCompletedBefore())
                    {
                        missions[i].SetToAfterMatch(levelData, i, levelData.missions[i].paramReach, true, false);
                    }
                    else
                    {
                        missions[i].SetToAfterMatch(levelData, i, levelData.missionParams[i], levelData.IsMissionFinished(i), false);
                    }
                }
                else
                {
                    missions[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnBtnSkip(int idx)
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        missions[idx].gameObject.GetComponent<GUI_HighlightObject>().Highlight(true, -5);
        // The skip dialog receives the mission index, the row object and the skip button position.
        GUI_2D.Instance.Show<GUI_SkipMission>(idx, missions[idx].gameObject, missions[idx].btn_skip.position);
    }
}
