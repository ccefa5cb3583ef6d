using UnityEngine;

/// <summary>
/// Every member is a no-op default that derived adapters override. The base reports no cloud data
/// (null), an empty store link and not cracked.
/// </summary>
public abstract class ICoreAdapter
{

    /// <summary>
    /// As in IAnalyticsAdapter, Init overrides run before the derived constructor body.
    /// </summary>
    public ICoreAdapter() { Init(); }

    protected virtual void Init() { }

    public virtual void ReviewNow() { }

    public virtual void AskForReview(int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage) { }

    /// <summary>
    /// Request to download the cloud data.
    /// </summary>
    public virtual void LoadCloudData() { }

    /// <summary>
    /// Save the data given to the cloud.
    /// </summary>
    public virtual void SaveCloudData(string data) { }

    /// <summary>
    /// Get the last cloud data avaiable in the local cache.
    /// </summary>
    /// <returns>The cloud data.</returns>
    public virtual string GetCloudData() { return null; }

    /// <summary>
    /// Get the link to the store page.
    /// </summary>
    public virtual string GetStoreLink() { return string.Empty; }

    /// <summary>
    /// Checks, if the .apk is cracked.
    /// </summary>
    /// <returns><c>true</c>, if cracked, <c>false</c> otherwise.</returns>
    public virtual bool IsCracked() { return false;}


    public virtual void RegisterPushnotification() { }

    public virtual void SendLocalNotification(float seconds, string message, string extraData, CoreManager.eLocalNotificationRepeatInterval repeat) { }

    public virtual void ClearLocalNotifications() { }

}
