/*
 * Drives the startup connection screen. Show records when the screen appeared, runs
 * CheckConnection once, and then keeps its coroutine alive until the screen is hidden or
 * CheckConnection clears isShown2 on a successful login. CheckConnection tests conditions in a
 * fixed priority, and ChangeState shows the single panel for the chosen state. Update sends button
 * taps to Facebook login, guest continuation, the retries, or the new-version store page. Every
 * close goes through OnClose, which also marks the guest notice as seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_ServerConnection : GUI_Base
{
    #region Visual Components

    public GameObject goLoading;
    public GameObject goLoaded;
    public GameObject goLoaded_FB;
    public GameObject goErrorNoNet;
    public GameObject goErrorServerIssue;
    public GameObject goGuestLoginAttention;
    public GameObject goNewVersionAvailable;
    #endregion

    #region Controls
    public Transform btn_login_fb;
    public Transform btn_login_guest;
    public Transform btn_login_guest_ok;
    public Transform btn_login_guest_fb;
    public Transform btn_retry_nointernet;
    public Transform btn_retry_noserver;
    public Transform btn_fb_logged_in;
    public Transform btn_new_version;
    #endregion

    #region Internal Data
    /// <summary>
    /// Stored as 1 or 0 in PlayerPrefs. Once OnClose has set it, later guest taps close the screen
    /// without showing the notice, across sessions too.
    /// </summary>
    private bool IsNotificationShowed
    {
        get { return PlayerPrefs.GetInt("zz_scns", 0) == 1; }
        set { PlayerPrefs.SetInt("zz_scns", value ? 1 : 0); }
    }
    private float timeAtShow = 0;
    /// <summary>
    /// Minimum number of seconds the screen stays up before it closes by itself after a successful
    /// login.
    /// </summary>
    private const float FIX_WAITING_TIME = 2f;

    public enum eState {loading, loaded, error_noNet, error_noServer, login_guest_attention, loaded_FB, newVersion}

    private eState State = eState.loaded;
    #endregion

    #region Methods

    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        yield return GUI_2D.Instance.StartCoroutine(base.Show());
        timeAtShow = Time.time;
        yield return GUI_2D.Instance.StartCoroutine(CheckConnection());
        // Returning from CheckConnection does not end Show. Show keeps waiting until the screen is
        // hidden or isShown2 is cleared on the auto-close path.
        while (isShown && isShown2)
        {
            yield return 0;
        }

    }

    bool isShown2 = true;
    /// <summary>
    /// Checks run in this order: network reachability, then gameplay not yet enabled (shown as
    /// loading), then a pending new version, then a logged-in user. Server errors and Facebook
    /// login are checked only after that, for users without an avatar or ID. Exits at once if the
    /// screen is not shown.
    /// </summary>
    public IEnumerator CheckConnection()
    {

        if (!isShown) yield break;

        if (!GUI_2D.Instance.IsInternetReachable())
        {
            ChangeState(eState.error_noNet);
        }
        else if (!ServerCommunication.Instance.IsGameplayEnabled)
        {
            ChangeState(eState.loading);
        }
        else if (ServerCommunication.Instance.HasNewVersion)
        {
            ChangeState(eState.newVersion);
        }
        else if (User.IsAvatarSet && User.ID > 0)
        {
            if (ServerCommunication.Instance.HasError)
            {
                ChangeState(eState.error_noServer);
                Debug.LogError("SERVER ERROR");
            }
            else
            {
                // Keeps the loading panel up until two seconds after Show. For example, shown at
                // t=10 and checked at t=10.5 gives 8.5 < 10, so it waits 10 - 8.5 = 1.5 s and
                // closes at t=12.
                if (Time.time - FIX_WAITING_TIME < timeAtShow)
                {//Waiting needed for good anim look
                    ChangeState(eState.loading);
                    yield return new WaitForSeconds(timeAtShow - (Time.time - FIX_WAITING_TIME));
                }
                // Cleared before closing so that Show's wait loop ends.
                isShown2 = false;
                yield return new WaitForEndOfFrame();
                yield return GUI_2D.Instance.StartCoroutine(OnClose());
            }
        }
        else if (ServerCommunication.Instance.HasError)
        {
            ChangeState(eState.error_noServer);
        }
        else if (PluginManager.social.IsLoggedIn(eSocialAdapter.Facebook))
        {
            ChangeState(eState.loaded_FB);
        }
        else
        {
            // Leaves the guest-notice panel in place if a recheck runs while it is displayed.
            if (State != eState.login_guest_attention)
                ChangeState(eState.loaded);
        }
    }

    /// <summary>
    /// After each call only the panel that matches st is active, and every state has its own panel.
    /// </summary>
    private void ChangeState(eState st)
    {
        State = st;
        goLoading.SetActive(st == eState.loading);
        goLoaded.SetActive(st == eState.loaded);
        goLoaded_FB.SetActive(st == eState.loaded_FB);
        goErrorNoNet.SetActive(st == eState.error_noNet);
        goErrorServerIssue.SetActive(st == eState.error_noServer);
        goGuestLoginAttention.SetActive(st == eState.login_guest_attention);
        goNewVersionAvailable.SetActive(st == eState.newVersion);
    }

    public void CheckOK()
    {

    }

    protected override void Update()
    {
        base.Update();
        // Taps are ignored while inputEnabled is false. OnClose sets it false, so a second close
        // cannot start.
        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if ((GUI_2D.Instance.tappedObject == btn_login_fb) || (GUI_2D.Instance.tappedObject == btn_login_guest_fb))
            {
                PluginManager.social.Login(eSocialAdapter.Facebook);
            }
            else if (GUI_2D.Instance.tappedObject == btn_login_guest)
            {
                // The first guest tap shows the notice panel. Its OK button closes through
                // OnClose, which records the notice as seen.
                if (!IsNotificationShowed)
                {
                    ChangeState(eState.login_guest_attention);
                }
                else
                {
                    GUI_2D.Instance.StartCoroutine(OnClose());
                }
            }
            else if ((GUI_2D.Instance.tappedObject == btn_login_guest_ok) || (GUI_2D.Instance.tappedObject == btn_fb_logged_in))
            {
                GUI_2D.Instance.StartCoroutine(OnClose());
            }
            else if (GUI_2D.Instance.tappedObject == btn_retry_nointernet)
            {
                GUI_2D.Instance.StartCoroutine(CheckConnection());
            }
            else if (GUI_2D.Instance.tappedObject == btn_new_version)
            {
                GUI_2D.Instance.StartCoroutine(OnNewVersion());
            }
            else if (GUI_2D.Instance.tappedObject == btn_retry_noserver)
            {
                GUI_2D.Instance.StartCoroutine(OnServerRetry());
            }
        }
    }

    /// <summary>
    /// Does nothing once input is disabled. Repeated taps, or an auto-close that races a button
    /// close, therefore close the screen only once.
    /// </summary>
    IEnumerator OnClose()
    {
        if (inputEnabled)
        {
            IsNotificationShowed = true;
            inputEnabled = false;
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_ServerConnection>());
        }
    }
    IEnumerator OnNewVersion()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorlevio.gcz");
        yield return 0;
    }
    /// <summary>
    /// Shows loading for one second, then asks User to recheck the server. This coroutine does not
    /// change the state again afterwards.
    /// </summary>
    private IEnumerator OnServerRetry()
    {
        ChangeState(eState.loading);
        yield return new WaitForSeconds(1);
        User.SERVER_CheckConnection();
    }
    #endregion
}
