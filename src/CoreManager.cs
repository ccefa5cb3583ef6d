/*
 * Exposes platform services (review prompts, cloud saves, store link, a cracked-build check, local
 * and push notifications) through one held ICoreAdapter. Each public method forwards its arguments
 * unchanged to the adapter when one is set. Otherwise it logs the same message and returns a
 * fallback: null for cloud data, an empty string for the store link, false for the cracked check.
 * Only SaveCloudData checks anything else first, a PlayerPrefs switch.
 */
using UnityEngine;
using System;

public class CoreManager
{
    /// <summary>
    /// Passed unchanged to the adapter by SendLocalNotification, so the adapter decides what each
    /// interval means.
    /// </summary>
    public enum eLocalNotificationRepeatInterval {
        Never, // This is the default value for no repeat interval.
        Minute,
        Hour,
        Day,
        Week,
    }

    public Action<string> OnCloudDataArrived;

    /// <summary>
    /// Stored without a check, so it may be null; every method below tests it before use rather
    /// than throwing.
    /// </summary>
    private ICoreAdapter coreAdapter;
    public CoreManager(ICoreAdapter coreAdapter)
    {
        this.coreAdapter = coreAdapter;
    }

    public void ReviewNow()
    {
        if (coreAdapter != null)
        {
            coreAdapter.ReviewNow();
        }
        else
        {
            Logger.Log("There is no coreAdapter attached!");
        }
    }

    public void AskForReview(int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage)
    {
        if (coreAdapter != null)
        {
            coreAdapter.AskForReview(launchesUntilPromt,hoursUntilFirstPromt,hoursBetweenPrompts,title, IngameMessage);
        }
        else
        {
            Logger.Log("There is no coreAdapter attached!");
        }
    }

    public void LoadCloudData()
    {
        if (coreAdapter != null)
        {
            coreAdapter.LoadCloudData();
        }
        else
        {
            Logger.Log("There is no coreAdapter attached!");
        }
    }

    public void SaveCloudData(string data)
    {
        // The default of -1 means only an explicit 0 blocks saving: an unset key gives -1 and a
        // stored 1 gives 1, and both go on to save. The check comes before the adapter test, so a
        // disabled save returns quietly without logging.
        if (PlayerPrefs.GetInt("CloudEnabled", -1) == 0)
            return;

        if (coreAdapter != null)
        {
            coreAdapter.SaveCloudData(data);
        }
        else
        {
            Logger.Log("There is no coreAdapter attached!");
        }
    }

    public string GetCloudData()
    {
        if (coreAdapter != null)
        {
            return coreAdapter.GetCloudData();
        }
        else
        {
            Logger.Log("There is no coreAdapter attached!");
        }
        // Null here, unlike GetStoreLink's empty string, so callers must null-check loaded data.
        return null;
    }

    public string GetStoreLink()
    {
        if (coreAdapter != null)
        {
            return coreAdapter.GetStoreLink();
        }
        Logger.Log("There is no coreAdapter attached!");
        return string.Empty;
    }

    public bool IsCracked()
    {
        if (coreAdapter != null)
        {
            return coreAdapter.IsCracked();
        }
        Logger.Log("There is no coreAdapter attached!");
        return false;
    }

    /// <summary>
    /// Seconds and repeat reach the adapter as given, with no range check here.
    /// </summary>
    public void SendLocalNotification(float seconds, string message, string extraData,eLocalNotificationRepeatInterval repeat)
    {
        if (coreAdapter != null)
        {
            coreAdapter.SendLocalNotification(seconds, message, extraData,repeat);
        }
        else
        {
            Logger.Log("There is no coreAdapter attached!");
        }
    }

    public void RegisterPushnotification()
    {
        if (coreAdapter != null)
        {
            coreAdapter.RegisterPushnotification();
        }
        else
        {
            Logger.Log("There is no coreAdapter attached!");
        }
    }
}
