/*
 * Runs the options screen, with tabs for general toggles, controls, graphics quality and language,
 * plus a credits page and links. Show remembers the current quality in _openQuality, opens the
 * general tab, widens the tab buttons to fit the screen and then runs the base show. Update turns
 * each tap into a click sound and a call to a handler. Most handlers change a User setting and
 * call Refresh, which redraws the toggles and moves the selection markers. A quality choice is
 * only held in _openQuality until OnDestroy applies it, reloads LUTs and saves the user data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.SceneManagement;


public class GUI_Options : GUI_Base
{
    /// <summary>
    /// Tab ids for SetMenu; credits is a full-page view rather than a tab.
    /// </summary>
    enum eMenu
    {
        general,
        controls,
        quality,
        languages,
        credits
    }

    [Header("Menu")]
    public GameObject go_main;
    public Transform btn_close;
    public Transform btn_menu_general;
    public Transform btn_menu_controls;
    public Transform btn_menu_quality;
    public Transform btn_menu_language;
    public Transform btn_menu_language_lock;
    public Transform btn_menu_selected;

    [Header("General")]
    public GameObject go_general;
    public Transform btn_music;
    public Transform btn_sound;
    public Transform btn_noti;
    public Transform btn_goremode;
    public Transform btn_facebook;
    public GameObject music_off;
    public GameObject music_on;
    public GameObject sound_off;
    public GameObject sound_on;
    public GameObject noti_off;
    public GameObject noti_on;
    public GameObject gore_off;
    public GameObject gore_on;

    [Header("Control settings")]
    public GameObject go_controls;
    public Transform btn_control_touch_1;
    public Transform btn_control_touch_2;
    public Transform btn_control_tilt;
    public Transform btn_tilt_sensitivity_plus;
    public Transform btn_tilt_sensitivity_minus;
    public TextMesh lbl_tilt_sensitivity;
    public Progressbar pb_tilt_sensitivity;
    public Transform control_selection;

    [Header("Quality settings")]
    public GameObject go_quality;
    public Transform btn_quality_low;
    public Transform btn_quality_med;
    public Transform btn_quality_high;
    public Transform btn_quality_ultra;
    public Transform quality_selection;

    [Header("Language settings")]
    public GameObject go_languages;
    public Transform btn_lang_en;
    public Transform btn_lang_ge;
    public Transform btn_lang_sp;
    public Transform btn_lang_po;
    public Transform btn_lang_ru;
    public Transform btn_lang_cn;
    public Transform btn_lang_jp;
    public Transform btn_lang_ko;
    public Transform btn_lang_th;
    public Transform btn_lang_hu;
    public Transform lang_selection;

    [Header("Credits")]
    public GameObject go_credits;
    public Transform btn_credits_close;
    public Transform btn_credits;

    [Header("Others")]
    public Transform btn_intro;
    public Transform btn_tos;
    public Transform btn_privacy;
    public Transform btn_support;
    public Transform btn_restore;

    /// <summary>
    /// Quality chosen on this screen. Show sets it from User.Quality, OnQuality changes it, and it
    /// is applied to User.Quality only in OnDestroy.
    /// </summary>
    private eQuality _openQuality;

    /// <summary>
    /// Shows exactly one content panel for m. Credits also hides the main panel, so the tab bar
    /// disappears while credits are open.
    /// </summary>
    private void SetMenu(eMenu m)
    {
        go_general.SetActive(m == eMenu.general);
        go_controls.SetActive(m == eMenu.controls);
        go_quality.SetActive(m == eMenu.quality);
        go_languages.SetActive(m == eMenu.languages);

        go_credits.SetActive(m == eMenu.credits);
        go_main.SetActive(m != eMenu.credits);

        var pos = btn_menu_general.transform.position; pos.z -= 0.05f;
        // Moves the selected-tab highlight onto the chosen tab, 0.05 toward negative z so it sits
        // in front of the tab. Credits has no case, so the highlight stays where it was.
        switch (m)
        {
            case eMenu.general: btn_menu_selected.transform.position = btn_menu_general.transform.position + Vector3.back * 0.05f; break;
            case eMenu.controls: btn_menu_selected.transform.position = btn_menu_controls.transform.position + Vector3.back * 0.05f; break;
            case eMenu.quality: btn_menu_selected.transform.position = btn_menu_quality.transform.position + Vector3.back * 0.05f; break;
            case eMenu.languages: btn_menu_selected.transform.position = btn_menu_language.transform.position + Vector3.back * 0.05f; break;
        }
    }

    //=================================

    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        // Taps are ignored while the screen is being built.
        inputEnabled = false;

        // Runs when the screen is closed through the base close path and takes the player to the
        // map.
        OnCloseAction = OnClose;
        // Setting _openQuality here means OnDestroy sees no change unless the player picks a
        // different quality.
        _openQuality = User.Quality;

        // The screen always opens on the general tab.
        SetMenu(eMenu.general);
        Refresh();

        /* Fix menu buttons width and positions for screens wider than 16:9 */
        List<Transform> btnSubMenus = new List<Transform>()
        {
            btn_menu_general,
            btn_menu_controls,
            btn_menu_quality,
            btn_menu_language
        };
        // Gives each of the four tabs an equal share of the screen width; for example, a width of
        // 20 gives 5 per tab.
        float menuBtnWidth = CGame.GetScreenWidth()/btnSubMenus.Count;

        // The highlight and the language lock overlay are scaled to one tab width so they cover
        // exactly one tab.
        var scale = btn_menu_selected.transform.localScale;
        scale.x = menuBtnWidth;
        btn_menu_selected.transform.localScale = scale;

        var scaleLock = btn_menu_language_lock.transform.localScale;
        scaleLock.x = menuBtnWidth;
        btn_menu_language_lock.transform.localScale = scaleLock;

        // Only the tap area (the BoxCollider2D width) of each tab is resized here; positions are
        // not changed.
        for (int i = 0; i < btnSubMenus.Count; i++)
        {
            var size = btnSubMenus[i].GetComponent<BoxCollider2D>().size;
            size.x = menuBtnWidth;
            btnSubMenus[i].GetComponent<BoxCollider2D>().size = size;
        }

        // Waits for the base show to finish before showing the top bar.
        yield return GUI_2D.Instance.StartCoroutine(base.Show());
        GUI_2D.Instance.ShowTopBar(transform, false);
    }

    protected override void Update()
    {
        base.Update();

        // Taps are handled only once input is enabled.
        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            // The tab, credits and close checks are separate ifs that run before the else-if
            // chain, which handles the settings buttons.
            if (GUI_2D.Instance.tappedObject == btn_menu_general) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); SetMenu(eMenu.general); }
            if (GUI_2D.Instance.tappedObject == btn_menu_controls) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); SetMenu(eMenu.controls); }
            if (GUI_2D.Instance.tappedObject == btn_menu_language) { }
            if (GUI_2D.Instance.tappedObject == btn_menu_quality) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); SetMenu(eMenu.quality); }
            if (GUI_2D.Instance.tappedObject == btn_credits) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); SetMenu(eMenu.credits); }

            // Closing runs as a coroutine on GUI_2D, because this screen is destroyed while it
            // closes.
            if (GUI_2D.Instance.tappedObject == btn_close) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Options>()); }
            if (GUI_2D.Instance.tappedObject == btn_credits_close) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); SetMenu(eMenu.general); }

            // General
            if (GUI_2D.Instance.tappedObject == btn_music) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnMusic(); }
            else if (GUI_2D.Instance.tappedObject == btn_sound) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnSounds(); }
            else if (GUI_2D.Instance.tappedObject == btn_noti) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnNotifications(); }
            else if (GUI_2D.Instance.tappedObject == btn_goremode) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnGoremode(); }

            // Quality
            else if (GUI_2D.Instance.tappedObject == btn_quality_low) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnQuality(eQuality.low); }
            else if (GUI_2D.Instance.tappedObject == btn_quality_med) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnQuality(eQuality.medium); }
            else if (GUI_2D.Instance.tappedObject == btn_quality_high) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnQuality(eQuality.high); }
            else if (GUI_2D.Instance.tappedObject == btn_quality_ultra) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnQuality(eQuality.ultra); }

            // Language
            else if (GUI_2D.Instance.tappedObject == btn_lang_en) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.USA); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_ge) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.German); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_po) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Portugal); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_sp) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Spanish); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_ru) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Russian); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_cn) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Chinese); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_jp) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Japanese); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_ko) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Korean); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_th) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Thai); }
            else if (GUI_2D.Instance.tappedObject == btn_lang_hu) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnLanguage(Language.eLanguage.Hungarian); }


            // Controls
            else if (GUI_2D.Instance.tappedObject == btn_control_touch_1) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnControl_Touch_1(); }
            else if (GUI_2D.Instance.tappedObject == btn_control_touch_2) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnControl_Touch_2(); }
            else if (GUI_2D.Instance.tappedObject == btn_control_tilt) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnControl_Tilt(); }
            else if (GUI_2D.Instance.tappedObject == btn_tilt_sensitivity_plus) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnControl_TiltSensitivity(+1); }
            else if (GUI_2D.Instance.tappedObject == btn_tilt_sensitivity_minus) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnControl_TiltSensitivity(-1); }

            // Others
            else if (GUI_2D.Instance.tappedObject == btn_intro) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnIntro(); }
            else if (GUI_2D.Instance.tappedObject == btn_facebook) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnFacebook(); }
            else if (GUI_2D.Instance.tappedObject == btn_restore) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnRestorePurchase(); }
            else if (GUI_2D.Instance.tappedObject == btn_privacy) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnPrivacy(); }
            else if (GUI_2D.Instance.tappedObject == btn_support) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnSupport(); }
            else if (GUI_2D.Instance.tappedObject == btn_tos) { SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01); OnTOS(); }
        }

        // Key shortcut, checked whether or not input is enabled: reads the stored PlayerData
        // string (empty if none), converts it with User.ToHashTable and shows GUI_FBLoggedIn with
        // it.
        if (Input.GetKeyDown(KeyCode.J))
        {
            var pdRaw = PlayerPrefs.GetString("PlayerData", string.Empty);
            GUI_2D.Instance.Show<GUI_FBLoggedIn>(User.ToHashTable(pdRaw));
        }
    }

    /// <summary>
    /// Makes every visual state on the screen match the current settings. Every handler calls it
    /// after a change.
    /// </summary>
    public void Refresh()
    {
        // Each on/off pair is set from the same flag, so exactly one image of each pair is
        // visible.
        music_off.SetActive(!User.IsMusicEnabled);
        sound_off.SetActive(!User.IsSoundEnabled);
        noti_off.SetActive(!User.IsNotificationEnabled);
        gore_off.SetActive(!User.IsGoreModeEnabled);

        music_on.SetActive(User.IsMusicEnabled);
        sound_on.SetActive(User.IsSoundEnabled);
        noti_on.SetActive(User.IsNotificationEnabled);
        gore_on.SetActive(User.IsGoreModeEnabled);

        // Quality selection
        var targetQuality = Vector3.down * 10000f;
        // The marker starts 10000 units below the screen, so it stays out of view if no case
        // matches.
        switch (_openQuality)
        {
            case eQuality.low: targetQuality = btn_quality_low.position; break;
            case eQuality.medium: targetQuality = btn_quality_med.position; break;
            case eQuality.high: targetQuality = btn_quality_high.position; break;
            case eQuality.ultra: targetQuality = btn_quality_ultra.position; break;
        }
        // Places the marker at the button, offset by (-2, 4) and 0.1 toward negative z so it draws
        // in front. For example, a button at (10, 20, 0) puts the marker at (8, 24, -0.1).
        quality_selection.position = targetQuality + Vector3.back * 0.1f + new Vector3(-2f, 4f, 0f);


        // Controls selection
        var targetControl = Vector3.down * 10000f;
        switch (User.Control)
        {
            case eControl.touch: targetControl = btn_control_touch_1.position; break;
            case eControl.touch2: targetControl = btn_control_touch_2.position; break;
            case eControl.tilt: targetControl = btn_control_tilt.position; break;
        }
        // The control marker uses a vertical offset of 5 instead of 4.
        control_selection.position = targetControl + Vector3.back * 0.1f + new Vector3(-2f, 5f, 0f);

        // The label shows one decimal place, for example 0.7. The progress bar gets the raw value,
        // which OnControl_TiltSensitivity keeps between 0.1 and 1.
        lbl_tilt_sensitivity.SetText(User.TiltSensitivity.ToString("0.0"));
        pb_tilt_sensitivity.SetProgress(User.TiltSensitivity);

        // Language selection
        var targetLanguage = Vector3.down * 10000f;
        // Uses the language Localization reports as current, not a value stored in this screen.
        switch (Localization.Instance.CurrentLanguageId)
        {
            case Language.eLanguage.USA: targetLanguage = btn_lang_en.position; break;
            case Language.eLanguage.German: targetLanguage = btn_lang_ge.position; break;
            case Language.eLanguage.Portugal: targetLanguage = btn_lang_po.position; break;
            case Language.eLanguage.Spanish: targetLanguage = btn_lang_sp.position; break;
            case Language.eLanguage.Russian: targetLanguage = btn_lang_ru.position; break;
            case Language.eLanguage.Chinese: targetLanguage = btn_lang_cn.position; break;
            case Language.eLanguage.Japanese: targetLanguage = btn_lang_jp.position; break;
            case Language.eLanguage.Korean: targetLanguage = btn_lang_ko.position; break;
            case Language.eLanguage.Thai: targetLanguage = btn_lang_th.position; break;
            case Language.eLanguage.Hungarian: targetLanguage = btn_lang_hu.position; break;
        }
        lang_selection.position = targetLanguage + Vector3.back * 0.1f + new Vector3(-2f, 4f, 0f);

        // Facebook button
        btn_facebook.gameObject.SetActive(!PluginManager.social.IsLoggedIn(eSocialAdapter.Facebook));
    }

    /// <summary>
    /// Applies the settings when the screen goes away. The quality is written and
    /// QualitySetting.Set is called only if the choice differs from User.Quality.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_openQuality != User.Quality)
        {
            User.Quality = _openQuality;
            QualitySetting.Set(_openQuality);
        }

        // LUTs are reloaded only when a GameLogic instance exists.
        if (GameLogic.Instance != null)
        {
            GameLogic.Instance.LoadLUTs();
        }

        // Saves every toggle, control and sensitivity change made while the screen was open.
        User.SaveData();
    }

    //=================================
    public void OnSounds()
    {
        // Each general toggle flips a User flag and redraws the screen.
        User.IsSoundEnabled = !User.IsSoundEnabled;
        Refresh();
    }

    public void OnMusic()
    {
        User.IsMusicEnabled = !User.IsMusicEnabled;
        Refresh();

        // Also mutes or unmutes garage music at once when a GarageSounds instance exists.
        if (GarageSounds.instance != null)
            GarageSounds.instance.Mute_Music(!User.IsMusicEnabled);
    }

    public void OnNotifications()
    {
        User.IsNotificationEnabled = !User.IsNotificationEnabled;
        Refresh();
    }

    public void OnGoremode()
    {
        User.IsGoreModeEnabled = !User.IsGoreModeEnabled;
        Refresh();
    }

    //-------------------------
    public void OnLanguage(Language.eLanguage lang)
    {
        // The font is reset before the language changes.
        Localization.ResetFont();

        Localization.Instance.SetLanguage(lang);
        Refresh();
        // After switching, the GUI map is reloaded and this screen is closed and shown again, so
        // its texts are built in the new language.
        GUI_2D.Instance.ReloadGUIMap();
        GUI_2D.Instance.CloseImmediate<GUI_Options>();
        GUI_2D.Instance.Show<GUI_Options>(eMenu.languages);

        // The top bar is outside this screen, so its texts are refreshed separately when it
        // exists.
        if (GUI_2D.Instance.guiTopBar != null)
        {
            GUI_2D.Instance.guiTopBar.RefreshLocalizations();
        }
    }

    public void OnControl_Touch_1()
    {
        // Each control handler sends a ControlSelection event with the placement, control type and
        // the last selected level and tier, then sets User.Control.
        Dictionary<string, object> eventData = new Dictionary<string, object>()
        {
            {"Placement" , "Options"},
            {"Type" , "Touch1"},
            {"LevelID" , User.LastSelectedLevelId},
            {"Tier" , User.LastSelectedTier},
        };
        PluginManager.analytics.TrackEvent(eEvent.ControlSelection, eventData, false);
        User.Control = eControl.touch;
        Refresh();
    }
    public void OnControl_Touch_2()
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>()
        {
            {"Placement" , "Options"},
            {"Type" , "Touch2"},
            {"LevelID" , User.LastSelectedLevelId},
            {"Tier" , User.LastSelectedTier},
        };
        PluginManager.analytics.TrackEvent(eEvent.ControlSelection, eventData, false);
        User.Control = eControl.touch2;
        Refresh();
    }
    public void OnControl_Tilt()
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>()
        {
            {"Placement" , "Options"},
            {"Type" , "Tilt"},
            {"LevelID" , User.LastSelectedLevelId},
            {"Tier" , User.LastSelectedTier},
        };
        PluginManager.analytics.TrackEvent(eEvent.ControlSelection, eventData, false);
        User.Control = eControl.tilt;
        Refresh();
    }
    public void OnControl_TiltSensitivity(int sign)
    {
        // Moves in steps of 0.1 and clamps to [0.1, 1]. For example, 0.95 + 0.1 gives 1.0, and 0.1
        // - 0.1 gives 0.1.
        User.TiltSensitivity += 0.1f * sign;
        User.TiltSensitivity = Mathf.Clamp(User.TiltSensitivity, 0.1f, 1f);
        Refresh();
    }

    public void OnQuality(eQuality q)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>()
        {
            {"Placement" , "Options"},
            {"Quality" , q.ToString()},
        };
        // The event is sent as soon as the player picks a quality, even though the setting is
        // applied only in OnDestroy.
        PluginManager.analytics.TrackEvent(eEvent.SetQuality, eventData, false);
        _openQuality = q;
        Refresh();
    }

    public void OnIntro()
    {
        // Started on CGame.Instance rather than this component, so the coroutine is not tied to
        // this screen's lifetime.
        CGame.Instance.StartCoroutine(IE_OnIntro());
    }
    private IEnumerator IE_OnIntro()
    {
        // Shows the loading screen and waits for the music to fade out before loading the scene
        // with build index 3.
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
        UnityEngine.Debug.Log("mutemusic");
        yield return GUI_2D.Instance.StartCoroutine(GarageSounds.instance.MuteMusic());
        SceneManager.LoadScene(3);
    }

    // -------------  Facebook  -------------
    private void OnFacebook()
    {
        // Stops here if the internet check fails.
        if (!GUI_2D.Instance.CheckInternet(true))
            return;

        // Login is started only when the player is not already logged in; Refresh hides the button
        // once logged in.
        if (!PluginManager.social.IsLoggedIn(eSocialAdapter.Facebook))
        {
            PluginManager.social.Login(eSocialAdapter.Facebook);
        }
    }

    // -------------  Others  -------------
    private void OnPrivacy()
    {
        Application.OpenURL("http://studio.example/download/privacy_policy.html");
    }
    private void OnTOS()
    {
        Application.OpenURL("http://studio.example/download/terms_of_service.html");
    }
    private void OnSupport()
    {
        string email = "support@studio.example";
        // The subject and body are escaped so they can go into the mailto query string.
        string subject = MyEscapeURL("Support - GCZ");
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    private void OnRestorePurchase()
    {
        PluginManager.iap.RestorePurchase();
    }

    /// <summary>
    /// Close action set in Show; it waits for GUI_TopBar.OnMap to finish.
    /// </summary>
    private IEnumerator OnClose()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnMap());
    }
}
