/*
 * Core adapter for the editor, where most services do nothing. Cloud data stays empty, the store
 * link is a fixed label, IsCracked returns false, and notification, review and push members are
 * empty.
 */
using System;
using UnityEngine;

//! Core adapter for the editor
public class CoreAdapterEditor : ICoreAdapter
{
    private string cloudData = string.Empty;

    public CoreAdapterEditor() : base()
    {
    }

    protected override void Init()
    {
    }

    public override void AskForReview(int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage)
    {
        // A stored RateNever of 1 suppresses all review prompting.
        if (PlayerPrefs.GetInt("RateNever", 0) == 1)
        {
            return;
        }

        // LastRate holds a date string, or the default "no" when none is saved. DateTime.Parse
        // throws if the stored text is not a date.
        string lastRate = PlayerPrefs.GetString("LastRate", "no");

        if (lastRate != "no")
        {
            DateTime t = DateTime.Parse(lastRate);
            var time = DateTime.Now - t;
            // Compares the Minutes component of the elapsed time with the interval truncated to
            // whole minutes. For example, hoursBetweenPrompts 0.5 gives 30, so 10 minutes elapsed
            // returns early and 45 does not.
            if (time.Minutes < (int)(hoursBetweenPrompts * 60))
            {
                return;
            }
        }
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
        return "Editor";
    }

    public override void RegisterPushnotification()
    { 
    }

    public override void ReviewNow()
    {
    }

    public override void SaveCloudData(string data)
    {
    }

    public override void SendLocalNotification(float seconds, string message, string extraData, CoreManager.eLocalNotificationRepeatInterval repeat)
    {
    }
}
