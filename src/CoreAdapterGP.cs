/*
 * Core adapter for Google Play, built on Prime31's Etcetera Android plugin and mainly used for
 * local notifications. Init clears scheduled notifications now, and again whenever the app resumes
 * or the focus event passes false; it also reports tapped notifications to analytics.
 * SendLocalNotification schedules a notification, keeps its id and writes all ids to PlayerPrefs
 * under "LN". ClearLocalNotifications reads those ids back, cancels them and empties the key.
 * Cloud data, review prompting and push registration are empty, and the store link comes from
 * PlatformData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

//! Core adapter for Google Play
/** Uses Prime31 for basic interactions **/
public class CoreAdapterGP : ICoreAdapter
{
    private string cloudData = string.Empty;
    /// <summary>
    /// Ids scheduled in this session. The list is only ever added to, so each save writes the whole
    /// list.
    /// </summary>
    private List<int> notifIds = new List<int>();

    public CoreAdapterGP() : base()
    {

    }

    protected override void Init()
    {
        PluginManager.OnApplicationPauseEvent += (pause) =>
        {
            // false means the app has resumed.
            if (!pause)
            {
                ClearLocalNotifications();
            }
        };
        EtceteraAndroidManager.notificationReceivedEvent += (s) =>
        {
            // Each tapped notification becomes a LocalNotificationTouch event, with the received
            // string under "Name".
            Debug.Log("NOTIKA:" + s);
            Dictionary<string, object> pars = new Dictionary<string, object>();
            pars.Add("Name", s);
            PluginManager.analytics.TrackEvent(eEvent.LocalNotificationTouch, pars, false);
        };
        ClearLocalNotifications();
        PluginManager.OnApplicationFocusEvent += (pause) =>
        {
            if (!pause)
            {
                ClearLocalNotifications();
            }
        };
    }

    public override void AskForReview(int launchesUntilPrompt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage)
    {
    }

    public override bool IsCracked()
    {
        return false;
    }

    public override string GetCloudData()
    {
        return cloudData;
    }
    public override void LoadCloudData()
    {
    }

    public override string GetStoreLink()
    {
        return PlatformData.StoreLink;
    }

    public override void ReviewNow()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorlevio.gcz");
    }

    public override void SaveCloudData(string data)
    {
    }

    public override void SendLocalNotification(float seconds, string message, string extraData, CoreManager.eLocalNotificationRepeatInterval repeat)
    {
        // The long cast truncates seconds, so 90.7 becomes 90. The returned id is what later
        // cancelling relies on.
        var id = EtceteraAndroid.scheduleNotification((long)seconds, "Guns Cars Zombies", message, string.Empty, extraData);
        notifIds.Add(id);
        // The ids are also stored as JSON under "AndroidNoti"; ClearLocalNotifications reads only
        // the "LN" key written next.
        PlayerPrefs.SetString("AndroidNoti", MiniJSON.JsonEncode(notifIds));
        SaveLocalNotifications();
    }

    private void ClearLocalNotifications()
    {
        EtceteraAndroid.checkForNotifications();
        string stringLastNotifications = PlayerPrefs.GetString("LN", string.Empty);
        // Splitting an empty string yields one empty entry, which TryParse rejects, so an empty
        // key cancels nothing.
        string[] arrLastNotifications = stringLastNotifications.Split(',');
        foreach (string id in arrLastNotifications)
        {
            int notifId;
            if (int.TryParse(id, out notifId))
            {
                EtceteraAndroid.cancelNotification(notifId);
            }
        }
        // Emptying the key stops the same ids being cancelled again on the next resume.
        PlayerPrefs.SetString("LN", string.Empty);
    }

    private void SaveLocalNotifications()
    {
        // Builds a comma-joined list, so ids 3, 7 and 12 give "3,7,12" with no trailing comma: the
        // format ClearLocalNotifications splits.
        string result = string.Empty;
        for(int i = 0; i < notifIds.Count;i++)
        {
            result += notifIds[i].ToString();
            if (i < notifIds.Count - 1)
            {
                result += ",";
            }
        }
        PlayerPrefs.SetString("LN", result);
    }
    public override void RegisterPushnotification()
    {
    }
}
