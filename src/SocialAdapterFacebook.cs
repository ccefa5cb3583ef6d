/*
 * Social adapter over the Facebook Unity SDK, covering init, login with the user_friends read
 * permission, and logout. Init waits until online, sets the adapter type and feature matrix, and
 * starts FB.Init. The FB.Init callback refreshes the access token if a session already exists. The
 * token-refresh and login callbacks handle outcomes the same way: a cancellation or an error
 * reports OnLogInFailed, and a token stores its user id and reports OnLoggedIn. Friend loading,
 * sharing and notifications are empty, so friends and me are never set and IsFriendsLoaded returns
 * false.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

//! Facebook based social adapter
public class SocialAdapterFacebook : ISocialAdapter
{
    private bool loggedIn;
    private SocialFriend me;
    private List<SocialFriend> friends;
    private int friendPicCounter;
    private bool initied;

    private string id;

    public SocialAdapterFacebook() : base()
    {
    }

    public override void Init()
    {
        // When offline, or once already initialised, Init subscribes itself to OnConnectionOpened
        // and stops. Otherwise it unsubscribes, so a later connection event does not run it.
        if (Application.internetReachability == NetworkReachability.NotReachable || initied)
        {
            PluginManager.OnConnectionOpened += Init;
            return;
        }
        else
            PluginManager.OnConnectionOpened -= Init;

        socialType = eSocialAdapter.Facebook;
        featureMatrix = new FeatureMatrix(false, false, false, true, true);

        FB.Init(delegate
        {
            OnInitComplete();

        }, null, null);

        // Set once FB.Init has been requested, not when its callback runs.
        initied = true;
    }

    public override void Login()
    {
        FB.LogInWithReadPermissions(new List<string>() { "user_friends" }, OnFacebookLoggingIn);
    }

    public override void Logout()
    {
        FB.LogOut();
        // OnLoggedOut is raised straight after FB.LogOut, without waiting for any result.
        OnLoggedOut();
    }

    public override void LoadFriends()
    {
    }

    public override SocialFriend GetMe()
    {
        return me;
    }

    public override List<SocialFriend> GetFriends()
    {
        return friends;
    }

    public override void Share(Dictionary<string, string> pars)
    {

    }
    public override string GetID()
    {
        return id;
    }
    
    public override bool IsLoggedIn()
    {
        // Login state comes from the SDK, not from the loggedIn field.
        return FB.IsLoggedIn;
    }

    public override bool IsFriendsLoaded()
    {
        return friends != null;
    }

    public override void SendNotification(List<SocialFriend> to, Dictionary<string, string> pars)
    {

    }

    private void OnInitComplete()
    {
        // Only an existing session is refreshed. Otherwise nothing is reported until Login is
        // called.
        if (IsLoggedIn())
        {
            FB.Mobile.RefreshCurrentAccessToken(OnAccessTokenChanged);
        }
    }

    private void OnAccessTokenChanged(IAccessTokenRefreshResult result)
    {
        if (result.Cancelled)
        {
            OnLogInFailed("Cancelled");
        }
        else if (result.Error != null && result.Error != string.Empty)
        {
            OnLogInFailed(result.Error);
        }
        else
        {
            // A result with no error and no token reports neither success nor failure.
            if (result.AccessToken == null)
            {
                return;
            }

            id = result.AccessToken.UserId;
            OnLoggedIn();
        }
    }

    private void OnFacebookLoggingIn(ILoginResult result)
    {
        if (result.Cancelled)
        {
            OnLogInFailed("Cancelled");
        }
        else if (result.Error != null && result.Error != string.Empty)
        {
            OnLogInFailed(result.Error);
        }
        else
        {
            // Same outcome rule as the token refresh: no token means no report.
            if (result.AccessToken == null)
            {
                return;
            }

            id = result.AccessToken.UserId;
            OnLoggedIn();
        }
    }
}
