using System.Collections.Generic;

/// <summary>
/// Base of the social adapters. Every member is a default: not logged in, no user, no friends,
/// no progress; derived adapters override what their service offers. SocialManager calls Init
/// once after building each adapter.
/// </summary>
public abstract class ISocialAdapter
{
    protected eSocialAdapter socialType;
    protected FeatureMatrix featureMatrix;

    public virtual void Init() { }

    public virtual void Login() { }

    public virtual void Logout() { }

    public virtual void LoadFriends() { }

    public virtual SocialFriend GetMe() { return null; }

    public virtual List<SocialFriend> GetFriends() { return null; }

    public virtual void Share(Dictionary<string, string> pars) { }

    public virtual string GetID() { return null; }

    public virtual bool IsLoggedIn() { return false; }

    public virtual bool IsFriendsLoaded() { return false; }

    public virtual void SendNotification(List<SocialFriend> to, Dictionary<string, string> pars) { }

    public virtual void LoadLeaderboards() { }

    public virtual void ShowLeaderboards() { }

    public virtual void SubmitScore(string leaderboardId, float score) { }

    public virtual void ShowAchievements() { }

    public virtual void RevealAchievement(string achievementId) { }

    public virtual void ReportAchievement(string achievementId, float current, float max) { }

    /// <summary>
    /// A percentage: 100 means unlocked.
    /// </summary>
    public virtual float GetAchievementProgress(string achievementId) { return 0; }

    // The helpers raise the SocialManager delegates with this adapter's type.
    protected void OnLoggedIn()
    {
        if (PluginManager.social != null && PluginManager.social.OnLoggedIn != null)
            PluginManager.social.OnLoggedIn(socialType);
    }

    protected void OnLoggedOut()
    {
        if (PluginManager.social != null && PluginManager.social.OnLoggedOut != null)
            PluginManager.social.OnLoggedOut(socialType);
    }

    protected void OnLogInFailed(string error)
    {
        if (PluginManager.social != null && PluginManager.social.OnLogInFailed != null)
            PluginManager.social.OnLogInFailed(socialType, error);
    }
}
