/*
 * Routes every social call through a map of ISocialAdapter instances supplied by the caller. The
 * constructor stores that map and runs Init once on each adapter, and SetDefaultAdapter picks the
 * adapter that the overloads without a type argument use. Each call then goes through Get or
 * HasDefault before delegating. No adapter becomes the default by itself, so until
 * SetDefaultAdapter names a type present in the map, every default-only call does nothing but log.
 * The On* delegates are held here for the adapters and their listeners, and this class never
 * invokes them itself.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Forwards calls to the adapter named, or to the default adapter. Leaderboard and achievement
/// ids come from PlatformData by enum index. A missing adapter only logs, and getters return
/// null, false or 0.
/// </summary>
public class SocialManager
{
    // Fields rather than events, so the adapters can raise them.
    public Action<eSocialAdapter> OnLoggedIn;
    public Action<eSocialAdapter> OnLoggedOut;
    public Action<eSocialAdapter, string> OnLogInFailed;
    public Action<eSocialAdapter> OnShared;
    public Action<eSocialAdapter, string> OnShareFailed;
    public Action<eSocialAdapter> OnLoadedFriends;
    public Action<eSocialAdapter, string> OnLoadFriendsFailed;

    /// <summary>
    /// The caller's dictionary itself, not a copy, so Get sees any later additions or removals,
    /// though only adapters present at construction had Init called.
    /// </summary>
    private Dictionary<eSocialAdapter, ISocialAdapter> socialAdapters;
    /// <summary>
    /// Null until SetDefaultAdapter finds its type; calling it with a type not in the map sets it
    /// back to null, because Get returns null then.
    /// </summary>
    private ISocialAdapter defaultAdapter;

    public SocialManager(Dictionary<eSocialAdapter, ISocialAdapter> socialAdapters)
    {
        this.socialAdapters = socialAdapters;
        // A null map throws here; an empty one makes every later call log and do nothing.
        foreach (var adapter in socialAdapters.Values)
        {
            adapter.Init();
        }
    }

    public void SetDefaultAdapter(eSocialAdapter type)
    {
        defaultAdapter = Get(type);
    }

    public bool IsLoggedIn(eSocialAdapter type)
    {
        var adapter = Get(type);
        return adapter != null && adapter.IsLoggedIn();
    }

    public string GetID(eSocialAdapter type)
    {
        var adapter = Get(type);
        return adapter != null ? adapter.GetID() : null;
    }

    public void Login(eSocialAdapter type)
    {
        var adapter = Get(type);
        if (adapter != null)
            adapter.Login();
    }

    public void Login()
    {
        if (HasDefault())
            defaultAdapter.Login();
    }

    public void ShowLeaderboards(eSocialAdapter type)
    {
        var adapter = Get(type);
        if (adapter != null)
            adapter.ShowLeaderboards();
    }

    public void ShowLeaderboards()
    {
        if (HasDefault())
            defaultAdapter.ShowLeaderboards();
    }

    public void ShowAchievements(eSocialAdapter type)
    {
        var adapter = Get(type);
        if (adapter != null)
            adapter.ShowAchievements();
    }

    public SocialFriend GetMe()
    {
        return HasDefault() ? defaultAdapter.GetMe() : null;
    }

    public void LoadLeaderboards()
    {
        if (HasDefault())
            defaultAdapter.LoadLeaderboards();
    }

    public void SubmitScore(eLeaderboard leaderboard, float score)
    {
        // The table is indexed only after HasDefault passes, using the enum's integer value: an
        // eLeaderboard worth 2 submits under PlatformData.Leaderboards[2], so the table order must
        // follow the enum.
        if (HasDefault())
            defaultAdapter.SubmitScore(PlatformData.Leaderboards[(int)leaderboard], score);
    }

    public void ReportAchievement(eAchievement achievement, float current, float max)
    {
        if (HasDefault())
            defaultAdapter.ReportAchievement(PlatformData.Achievements[(int)achievement], current, max);
    }

    public float GetAchievementProgress(eAchievement achievement)
    {
        return HasDefault() ? defaultAdapter.GetAchievementProgress(PlatformData.Achievements[(int)achievement]) : 0;
    }

    public void RevealAchievement(eAchievement achievement)
    {
        if (HasDefault())
            defaultAdapter.RevealAchievement(PlatformData.Achievements[(int)achievement]);
    }

    public void Share(Dictionary<string, string> pars)
    {
        if (HasDefault())
            defaultAdapter.Share(pars);
    }

    private ISocialAdapter Get(eSocialAdapter type)
    {
        ISocialAdapter adapter;
        // On a miss TryGetValue leaves adapter null, which every caller treats as no adapter.
        if (!socialAdapters.TryGetValue(type, out adapter))
            Logger.Log("There is no socialAdapter " + type + " attached!");
        return adapter;
    }

    private bool HasDefault()
    {
        if (defaultAdapter == null)
            Logger.Log("There is no default socialAdapter attached!");
        return defaultAdapter != null;
    }
}
