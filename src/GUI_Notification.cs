/*
 * Queues in-game notices (a finished achievement, a finished explore timer, an arrived daily
 * reward box, added VIP points) and shows them one at a time in a set of on-screen slots. The Add
 * methods append NotificationData to a queue; each ShowNotifications call takes the head of that
 * queue into the first hidden slot, slides it in, keeps it for about five seconds, then slides it
 * out and hides it. shownNotis remembers which notice each slot last showed, so Update can send a
 * tap on a slot's background to the matching screen. Start hides every slot first, so slots count
 * as free until ShowNotifications uses them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_Notification : GUI_Base
{
    public class NotificationData
    {
        public eType type { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
        public int id { get; set; }
    }

    public enum eType
    {
        achievement_completed,
        explore_completed,
        special_offer_runningoutoftime,
        dailyrewardbox_arrived,
        vip_point_added,
    }

    /// <summary>
    /// Pending notices, oldest first; only index 0 is ever shown, then removed.
    /// </summary>
    private List<NotificationData> notis = new List<NotificationData>();
    /// <summary>
    /// Timers already queued as explore notices; nothing in this class empties this list, so each
    /// timer yields at most one notice.
    /// </summary>
    private List<TimerSaveData> explorerTSDs = new List<TimerSaveData>();
    private List<TimerSaveData> dailyRewardBoxTSDs = new List<TimerSaveData>();
    /// <summary>
    /// Slot to the notice it last showed; entries are overwritten when a slot is reused but never
    /// removed.
    /// </summary>
    private Dictionary<Transform, NotificationData> shownNotis = new Dictionary<Transform, NotificationData>();

    /// <summary>
    /// Slot roots, each expected to have goNormal, goVIP and bgr children.
    /// </summary>
    public Transform[] trNotis;

    /////////////////////////////////////////////////////////////////////////////
    //
    //	Interfaces
    //
    /////////////////////////////////////////////////////////////////////////////

    public void AddNotification(GameAchievement achi)
    {
        notis.Add(new NotificationData() { type = eType.achievement_completed, name = Localization.Localize("NOTIFICATION_title_achi"), desc = achi.Title, id = 0 });
    }

    public void AddNotification(TimerSaveData tsd)
    {
        if (tsd != null)
        {
            if (tsd.type == eTimerType.explore)
            {
                // Contains uses the list's default equality, so the same timer added twice does
                // not queue a second notice.
                if (explorerTSDs.Contains(tsd))
                {
                    return;
                }
                explorerTSDs.Add(tsd);
                var level = MissionSystem.GetLevel(eTier.gm_explore, tsd.id) as GMExplore;
                notis.Add(new NotificationData() { type = eType.explore_completed, name = Localization.Localize("NOTIFICATION_title_explore"), desc = level.Name, id = tsd.id });
            }
            else if (tsd.type == eTimerType.daily_reward_box)
            {
                if (dailyRewardBoxTSDs.Contains(tsd))
                {
                    return;
                }
                dailyRewardBoxTSDs.Add(tsd);
                notis.Add(new NotificationData() { type = eType.dailyrewardbox_arrived, name = Localization.Localize("NOTIFICATION_title_dailyreward"), desc = string.Empty, id = tsd.id });
            }
        }
    }

    public void AddNotificationVIP(int vipPoints)
    {
        // Leaves desc unset because the VIP layout shows only the name label.
        notis.Add(new NotificationData() { type = eType.vip_point_added, name = string.Format("+{0} VIP POINTS", Util.FormatCash(vipPoints)), id = 0 });
    }

    public void RemoveNotification(eType type)
    {
        if (notis != null)
        {
            // Stepping a back after RemoveAt rechecks the item that shifted into that index; for
            // [A, B, A] removing A, index 0 goes, a drops to -1, then rises to 0 and checks B.
            for (int a = 0; a < notis.Count; a++)
            {
                if (notis[a].type == type)
                {
                    notis.RemoveAt(a);
                    a--;
                }
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    //
    //	Main
    //
    /////////////////////////////////////////////////////////////////////////////

    public void ShowNotifications()
    {
        StartCoroutine(ShowNotifications_IE());
    }

    IEnumerator ShowNotifications_IE()
    {
        // Counted down by frame time below; at 60 fps this is roughly 300 frames.
        float actualTime = 5f;

        Transform trNoti = null;
        // Takes the first hidden slot in array order, so several calls can show several notices
        // side by side.
        for (int a = 0; a < trNotis.Length; a++)
        {
            if (!trNotis[a].gameObject.activeInHierarchy)
            {
                trNoti = trNotis[a];
                break;
            }
        }

        // With no free slot or an empty queue the call ends without touching the queue, so the
        // notice waits for a later call.
        if (trNoti == null || notis.Count <= 0)
        {
            yield break;
        }

        trNoti.gameObject.SetActive(true);

        Transform trTypeNormal = trNoti.FindChild("goNormal");
        Transform trTypeVIP = trNoti.FindChild("goVIP");

        trTypeNormal.gameObject.SetActive(false);
        trTypeVIP.gameObject.SetActive(false);
        // The head notice picks the layout: VIP points use goVIP with the name only; every other
        // type uses goNormal with name, description and at most one icon, and
        // special_offer_runningoutoftime matches none of the three icons.
        if (notis[0].type == eType.vip_point_added)
        {
            Transform trVip = trTypeVIP;
            trVip.gameObject.SetActive(true);
            trVip.FindChild("lbl_name").GetComponent<TextMesh>().SetText(notis[0].name, eFont.Font1, true, true);
        }
        else
        {
            Transform trType = trTypeNormal;
            trType.gameObject.SetActive(true);
            trType.FindChild("lbl_name").GetComponent<TextMesh>().SetText(notis[0].name, eFont.Font1, true, true);
            trType.FindChild("lbl_desc").GetComponent<TextMesh>().SetText(notis[0].desc, eFont.Font1, true, true);
            trType.FindChild("icon_achi").gameObject.SetActive(notis[0].type == eType.achievement_completed);
            trType.FindChild("icon_explore").gameObject.SetActive(notis[0].type == eType.explore_completed);
            trType.FindChild("icon_box").gameObject.SetActive(notis[0].type == eType.dailyrewardbox_arrived);
        }

        // Slides from x = -500 to x = 0, keeping the current y and z.
        Vector3 start = new Vector3(-500, trNoti.position.y, trNoti.position.z);
        Vector3 end = new Vector3(0f, trNoti.position.y, trNoti.position.z);
        StartCoroutine(GUIAnimation.PlayAnim(trNoti.gameObject, start, end, 3f, Space.Self));

        // Recorded before the notice leaves the queue so Update can still tell what this slot
        // shows.
        shownNotis[trNoti] = notis[0];
        notis.RemoveAt(0);

        while (actualTime >= 0f)
        {
            actualTime -= Time.deltaTime;
            yield return 0;
        }

        // The slide-out runs only when the slot's local x is at or right of 0.
        if (trNoti.localPosition.x >= 0f)
        {
            end = new Vector3(-500, trNoti.position.y, trNoti.position.z);
            start = new Vector3(0f, trNoti.position.y, trNoti.position.z);
            StartCoroutine(GUIAnimation.PlayAnim(trNoti.gameObject, start, end, 3f, Space.Self));
            // The slot is hidden 0.2 seconds after the slide-out starts.
            yield return new WaitForSeconds(0.2f);
            trNoti.gameObject.SetActive(false);
        }
    }

    public void CloseNotification()
    {
        // Hides the first active slot in array order and stops there.
        for (int a = 0; a < trNotis.Length; a++)
        {
            if (trNotis[a].gameObject.activeInHierarchy)
            {
                trNotis[a].gameObject.SetActive(false);
                break;
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    //
    //	MonoBehaviour
    //
    /////////////////////////////////////////////////////////////////////////////

    protected override void Start()
    {
        base.Start();

        // Every slot begins hidden so ShowNotifications treats all of them as free.
        for (int a = 0; a < trNotis.Length; a++)
        {
            trNotis[a].gameObject.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (GUI_2D.Instance.tappedObject != null)
        {
            for (int a = 0; a < trNotis.Length; a++)
            {
                // Each slot is matched to the notice it is showing.
                NotificationData shown;
                if (!shownNotis.TryGetValue(trNotis[a], out shown))
                {
                    continue;
                }

                // Only a tap on the slot's bgr child counts.
                if (GUI_2D.Instance.tappedObject == trNotis[a].FindChild("bgr"))
                {
                    switch (shown.type)
                    {
                        case eType.achievement_completed:
                            CloseNotification();
                            GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnAchievements());
                            break;

                        case eType.explore_completed:
                            // If that level is already the selection and a GUI_Map2 exists, the
                            // tap just closes the notice; otherwise it selects the level, opens
                            // the map and reruns guiMap.Start() when a map object is present.
                            if (User.LastSelectedLevelId == shown.id && GUI_2D.Instance.Get<GUI_Map2>() != null)
                            {
                                CloseNotification();
                            }
                            else
                            {
                                User.LastSelectedLevelId = shown.id;
                                GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnMap());
                                if (GUI_2D.Instance.guiMap != null)
                                {
                                    GUI_2D.Instance.guiMap.Start();
                                }
                                CloseNotification();
                            }
                            break;

                        case eType.special_offer_runningoutoftime:
                            // A tap on this type does nothing and leaves the slot showing.
                            break;

                        case eType.dailyrewardbox_arrived:
                            CloseNotification();
                            break;

                        case eType.vip_point_added:
                            CloseNotification();
                            // The profile opens only when GameLogic is absent or its state is not
                            // inprogress.
                            if (GameLogic.Instance == null || GameLogic.Instance.State != GameLogic.eState.inprogress)
                            {
                                GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnProfile(1));
                            }
                            break;
                    }
                }
            }
        }
    }

}
