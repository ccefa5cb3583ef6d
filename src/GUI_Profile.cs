/*
 * Builds the profile screen: sub-menu tabs, the selected avatar with left/right cycling, player
 * name editing, a statistics panel, leaderboard access, VIP progress with per-level benefit
 * popups, and debug buttons. Show must run first: it records the avatar selected on entry, fills
 * the labels and opens the tab index passed as values[0]. Update routes the tap that GUI_2D
 * reports to the matching handler and rewrites the statistics text every frame. OnDestroy compares
 * the avatar against the one recorded in Show and, only if it changed, saves it, sends it to the
 * server and logs an analytics event, so avatar changes made with the arrows are persisted there.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Main menu gui profile.cs.
/// </summary>
/// 
public class GUI_Profile : GUI_Base
{
    #region VARIABLES

    /// <summary>
    /// Matched by index with goSubMenusContent; goSubMenuSelected is the highlight moved onto the
    /// chosen tab button.
    /// </summary>
    public Transform[]   btnSubMenus;
    public GameObject[]  goSubMenusContent;
    public GameObject    goSubMenuSelected;

    [Header("Menu")]
    public GameObject     go_submenu;

    [Header("Avatar")]
    public GameObject     go_avatar;
    public Transform      btn_avatar;
    public Transform      btn_left;
    public Transform      btn_right;
    public Transform      avatar_pic_parent;
    public GUI_Avatar     p_avatar_pic;
    private GUI_Avatar    avatar_pic;
    public TextMesh       lbl_avatar_description;

    [Header("User")]
    public TextMesh       lbl_name;
    public Transform      btn_change_name;

    [Header("Statistics")]
    public TextMesh       lbl_statistics_title;
    public TextMesh       lbl_statistics_value;

    [Header("Leaderboard")]
    public Transform      btn_leaderboard;

    [Header("VIP")]
    public TextMesh       lblVipLevel;
    public TextMesh       lblVipPrevLevel;
    public TextMesh       lblVipPrevPoint;
    public TextMesh       lblVipNextLevel;
    public TextMesh       lblVipNextPoint;
    public GameObject     goVipActualPoint;
    public TextMesh       lblVipActualPoint;
    public GameObject[]   vipButtons;
    public Progressbar    pbProgress;
    public GameObject     goBenefits;
    public TextMesh       lblbenefitsTitle;
    public TextMesh       lblBenefitsDesc;
    public Transform      btnCloseBenefits;

    [Header("Debug")]
    public Transform      btn_reset;
    public Transform      btn_completeLevel;
    public TextMesh       lbl_completeLevel;

    private TouchScreenKeyboard   tskb;
    /// <summary>
    /// Stays -1 until Show runs, so OnDestroy skips the avatar save when the screen was never
    /// shown.
    /// </summary>
    private int                   lastAvatarId  = -1;

    private string tempUserName = string.Empty;
    private string tempTier = string.Empty;
    private string tempLevelId = string.Empty;

    #endregion

    #region UNITY

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        RefreshVIP();

        // The tab width is 170 times the screen aspect factor, applied to both the highlight's x
        // scale and each tab's collider width, so the tap area stays the same width as the
        // highlight.
        float scale = 170f * CGame.GetScreenAspectScale();
        Vector3 scaleVec = goSubMenuSelected.transform.localScale;
        scaleVec.x = scale;
        goSubMenuSelected.transform.localScale = scaleVec;

        for (int i=0; i<btnSubMenus.Length; ++i)
        {
            Vector2 size = btnSubMenus[i].GetComponent<BoxCollider2D>().size;
            size.x = scale;
            btnSubMenus[i].GetComponent<BoxCollider2D>().size = size;
        }
    }

    /// <summary>
    /// Show the specified values.
    /// </summary>
    public override IEnumerator Show(params object[] values)
    {
        this.gameObject.SetActive(true);

        // Close action.
        OnCloseAction = OnClose;

        InitLabels();

        // Snapshot used by OnDestroy to tell whether OnLeft/OnRight changed the avatar while the
        // screen was open.
        lastAvatarId = User.SelectedAvatar;

        RefreshVIP();
        RefreshAvatar();

        tempUserName = User.Name;
        tempTier = "" + (int)User.LastSelectedMissionTier;
        tempLevelId = "" + User.LastSelectedLevelId;

        // The debug buttons are hidden on every Show.
        btn_reset.gameObject.SetActive(false);
        btn_completeLevel.gameObject.SetActive(false);


        RefreshVIP();

        // values[0] must be a boxed int tab index; 2 opens the platform leaderboards instead of
        // switching content.
        int idx = (int)values[0];

        ShowSubMenu(idx);

        // The top bar is attached only after the base show coroutine has finished.
        yield return GUI_2D.Instance.StartCoroutine(base.Show());

        // Init popup top bar.
        GUI_2D.Instance.ShowTopBar(this.transform, false);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Two separate chains run: the first handles avatar arrows, name and reset, the second
        // starts a new if, so a tap is tested against both; the tab and VIP loops run only when
        // the second chain matches nothing.
        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
			if (GUI_2D.Instance.tappedObject == btn_left)
			{
                GUI_2D.Instance.StartCoroutine(OnLeft());
			}
			else if (GUI_2D.Instance.tappedObject == btn_right)
			{
                GUI_2D.Instance.StartCoroutine(OnRight());
			}
            else if (GUI_2D.Instance.tappedObject == btn_change_name)
            {
                GUI_2D.Instance.StartCoroutine(OnChangeName());
            }
            else if (GUI_2D.Instance.tappedObject == btn_reset)
            {
                // Wipes user data, then quits the application.
                User.Reset();
                Application.Quit();
            }

            if (GUI_2D.Instance.tappedObject == btn_leaderboard)
            {
                PluginManager.social.ShowLeaderboards(eSocialAdapter.GooglePlayServices);
            }
            else if (GUI_2D.Instance.tappedObject == btn_completeLevel)
            {
                // Debug shortcut: takes the current stage of the last selected tier, grants its
                // reward, advances the stage by one, saves, and refreshes the labels and the map;
                // nothing happens on the tier's last level or when no level data is found.
                GameMode levelData = MissionSystem.GetLevel(User.LastSelectedTier, User.ActualMissionLevel[User.LastSelectedTier]);

                if (levelData != null && !levelData.IsLastLevel())
                {
                    User.AddReward(levelData.GetReward(), true);
                    User.ActualMissionLevel[User.LastSelectedTier]++;
                    User.SaveData();

                    InitLabels();

                    if(GUI_2D.Instance.guiMap != null)
                    {
                        GUI_2D.Instance.guiMap.Refresh();
                    }
                }
            }
            else if (GUI_2D.Instance.tappedObject == btnCloseBenefits)
            {
                HideBenefits();
            }
            else
            {
                // Tab tap: plays the button sound and switches to the tab at the same index.
                for (int i=0; i<btnSubMenus.Length; ++i)
                {
                    if (GUI_2D.Instance.tappedObject == btnSubMenus[i])
                    {
                        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                        ShowSubMenu(i);
                        break;
                    }
                }

                // VIP...
                for (int i=0; i<vipButtons.Length; ++i)
                {
                    // VIP buttons also accept tappedObject2; button index 0 is VIP level 1, so
                    // level i + 1 is shown.
                    if (GUI_2D.Instance.tappedObject2 == vipButtons[i].transform ||
                        GUI_2D.Instance.tappedObject == vipButtons[i].transform)
                    {
                        ShowBenefits(i + 1);
                        break;
                    }
                }
            }
        }

        // Called every frame, not only on taps, so the live play-time value keeps advancing.
        UpdateStats();   
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Only when Show has run and the avatar differs from the one on entry: log the event, save
        // locally, then push the avatar ID to the server.
        if (lastAvatarId != -1)
        {
            if (User.SelectedAvatar != lastAvatarId)
            {
                Dictionary<string, object> evtData = new Dictionary<string, object>()
					{
						{ "Placement", "ProfileScreen" },
						{ "AvatarID", User.SelectedAvatar },
						{ "LevelID", User.LastSelectedLevelId },
						{ "Tier", (int)User.LastSelectedTier }
					};

                PluginManager.analytics.TrackEvent(eEvent.SelectAvatar, evtData);

                User.SaveData();
                User.SERVER_UpdateUserAvatarID();
            }
        }
    }

    #endregion

    #region SETUP

    private void ShowSubMenu(int idx)
    {
        // The leaderboard tab leaves the current content and highlight as they are.
        if (idx == 2) // leaderboard
        {
            PluginManager.social.ShowLeaderboards();
        }
        else
        {
            for (int i=0; i<goSubMenusContent.Length; ++i)
            {
                // Only the content at idx is active; the highlight moves onto that tab, offset 0.1
                // along -z.
                goSubMenusContent[i].SetActive(idx == i);
                if (idx == i)
                {
                    goSubMenuSelected.transform.position = btnSubMenus[i].transform.position + Vector3.back * 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// Inits the labels.
    /// </summary>
    private void InitLabels()
    {
        // Name.
        lbl_name.SetText(User.Name.ToUpper());

        // Seven titles joined with newlines, with no newline after the last; their order must
        // match the value lines built in UpdateStats so each title lines up with its value.
        string statisticsTitle = string.Empty;
        statisticsTitle += Localization.Localize("PROFILE_info_highscore") + "\n";
        statisticsTitle += Localization.Localize("PROFILE_info_mostkills") + "\n";
        statisticsTitle += Localization.Localize("PROFILE_info_totalkills") + "\n";
        statisticsTitle += Localization.Localize("PROFILE_info_bestdistance") + "\n";
        statisticsTitle += Localization.Localize("PROFILE_info_totaldistance") + "\n";
        statisticsTitle += Localization.Localize("PROFILE_info_playtime") + "\n";
        statisticsTitle += Localization.Localize("PROFILE_info_timeonroad") + string.Empty;
        lbl_statistics_title.SetText(statisticsTitle);

        if (lbl_completeLevel != null)
        {
            // Debug label, e.g. "Complete <tier> stage 3" when that tier's current stage is 3.
            lbl_completeLevel.SetText("Complete " + User.LastSelectedTier + " stage " + User.ActualMissionLevel[User.LastSelectedTier]);
        }

		UpdateStats();
    }

    private void UpdateStats()
    {
		string statistics = string.Empty;
		statistics += Util.FormatCash(User.BestScore) + "\n";
		statistics += Util.FormatCash(User.BestKills) + "\n";
		statistics += Util.FormatCash(User.TotalKills) + "\n";
		// Distances are divided by 1000 and shown with a km suffix, e.g. 2500 becomes 2.5 km
		// before formatting.
		statistics += Util.FormatFloat(User.BestDistance / 1000f) + " km\n";
		statistics += Util.FormatFloat(User.TotalDistance / 1000f) + " km\n";
		// Stored play time plus the seconds since CGame.lastPlayTime, so the current session is
		// counted live.
		statistics += Util.GetFormattedTime3(User.PlayTime + (Time.realtimeSinceStartup - CGame.lastPlayTime)) + "\n";
		statistics += Util.GetFormattedTime3(User.IngameTime) + string.Empty;
		lbl_statistics_value.SetText(statistics);
    }

    /// <summary>
    /// Refreshs the avatar.
    /// </summary>
    private void RefreshAvatar()
    {
        // The avatar picture is instantiated only once, parented, centred and scaled 1.5x in x and
        // y; later calls only re-init it with the selected avatar.
        if (avatar_pic == null)
        {
            avatar_pic = Object.Instantiate(p_avatar_pic) as GUI_Avatar;
            avatar_pic.transform.parent = avatar_pic_parent;
            avatar_pic.transform.localPosition = Vector3.zero;
            avatar_pic.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        }

        avatar_pic.Init(User.SelectedAvatar);

        AvatarDatas ad = AvatarDatas.GetAvatar(User.SelectedAvatar);

        lbl_avatar_description.SetText(ad.Description);
    }

    #endregion

    #region EVENTS

    /// <summary>
    /// Raises the left event.
    /// </summary>
    public IEnumerator OnLeft()
	{
        // Only changes the selection in memory and redraws this screen and the top bar; saving
        // waits for OnDestroy.
        User.SelectedAvatar = AvatarDatas.GetPrevAvatar(User.SelectedAvatar).ID;
        RefreshAvatar();
        if(GUI_2D.Instance.guiTopBar != null)
        {
            GUI_2D.Instance.guiTopBar.RefreshAvatar();
        }

		yield return 0;
	}

    /// <summary>
    /// Raises the right event.
    /// </summary>
    public IEnumerator OnRight()
    {
        // Same as OnLeft but moves to the next avatar.
        User.SelectedAvatar = AvatarDatas.GetNextAvatar(User.SelectedAvatar).ID;
        RefreshAvatar();
        if (GUI_2D.Instance.guiTopBar != null)
        {
            GUI_2D.Instance.guiTopBar.RefreshAvatar();
        }
        yield return 0;
    }

    /// <summary>
    /// Raises the change name event.
    /// </summary>
    private IEnumerator OnChangeName()
    {
        // Opens the system keyboard pre-filled with the current name and polls it once per frame
        // until it closes.
        tskb = TouchScreenKeyboard.Open(User.Name, TouchScreenKeyboardType.ASCIICapable);

        while (tskb.active)
        {
            yield return null;
        }

        if (!tskb.wasCanceled)
        {
            // Accepted text is cut to at most 16 characters, e.g. a 20-character entry keeps its
            // first 16; it is saved, sent to the server, shown in upper case and logged. A cancel
            // leaves the name unchanged.
            string newName = tskb.text.Substring(0, Mathf.Min(16, tskb.text.Length));
            User.Name = newName;
            User.SaveData();
            User.SERVER_UpdateUserName(User.Name);

            lbl_name.SetText(User.Name.ToUpper());

            Dictionary<string, object> evtData = new Dictionary<string, object>()
					{
						{ "Placement", "ProfileScreen" },
						{ "LevelID", User.LastSelectedLevelId },
						{ "Tier", User.LastSelectedTier }
					};

            PluginManager.analytics.TrackEvent(eEvent.UniqueName, evtData);
        }
    }

    /// <summary>
    /// Raises the close event.
    /// </summary>
    private IEnumerator OnClose()
    {
        // Closing the profile returns to the map.
        yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnMap());
    }


    #endregion
     
    #region VIP
    
    public void RefreshVIP()
    {
        // When no next level exists, the current level stands in, so prevVal equals nextVal and
        // the bar is full (t = 1).
        int lvl = VIPSystem.Instance.Level;

        VIPSystem.VIPLevel currentLevel = VIPSystem.GetVIPLevelInfo(lvl);
        VIPSystem.VIPLevel nextLevel = VIPSystem.GetVIPLevelInfo(lvl+1);

        if (nextLevel == null)
        {
            nextLevel = currentLevel;
        }

        float prevVal = currentLevel.pointRequirement;
        float nextVal = nextLevel.pointRequirement;

        lblVipLevel.SetText("" + currentLevel.level);
        lblVipPrevLevel.SetText(string.Format(Localization.Localize("VIP_level"), currentLevel.level));
        lblVipPrevPoint.SetText("(" + Util.FormatCash((int)prevVal) + ")");
        lblVipNextLevel.SetText(string.Format(Localization.Localize("VIP_level"), nextLevel.level));
        lblVipNextPoint.SetText("(" + Util.FormatCash((int)nextVal) + ")");
        lblVipActualPoint.SetText("(" + Util.FormatCash((int)User.VIPPoints) + ")");

        // Progress within the current band, clamped to 0..1: with prevVal 100, nextVal 300 and 200
        // points, t = 0.5.
        float t = nextVal > prevVal ? Mathf.Clamp01((User.VIPPoints - prevVal) / (nextVal - prevVal)) : 1f;

        pbProgress.SetProgress(t);

        Vector3 pos = lblVipPrevPoint.transform.position;
        // The points marker slides between the previous and next point labels by t, 80 units below
        // them; with t = 0.5 it sits halfway.
        pos.x = Mathf.Lerp(lblVipPrevPoint.transform.position.x, lblVipNextPoint.transform.position.x, t);
        pos.y -= 80f;
        goVipActualPoint.transform.position = pos;

        // Any open benefits panel is closed whenever VIP data is refreshed.
        goBenefits.SetActive(false);

        for (int i=0; i<vipButtons.Length; ++i)
        {
            // Button i stands for level i + 1 and shows its locked background when i >= lvl; at
            // level 2, buttons 0 and 1 are unlocked.
            vipButtons[i].transform.FindChild("bgr_locked").gameObject.SetActive(i >= lvl);
            vipButtons[i].transform.FindChild("lbl_title").GetComponent<TextMesh>().SetText(string.Format(Localization.Localize("VIP_level"), i + 1));
        }
    }

    private void ShowBenefits(int lvl)
    {
        // If the level has no info, the panel stays as it is.
        VIPSystem.VIPLevel vipLevel = VIPSystem.GetVIPLevelInfo(lvl);

        if (vipLevel != null)
        {
            goBenefits.SetActive(true);

            lblbenefitsTitle.SetText(string.Format(Localization.Localize("VIP_level"), lvl));
            lblBenefitsDesc.SetText(vipLevel.ToString());
        }
    }

    private void HideBenefits()
    {
        goBenefits.SetActive(false);
    }

    #endregion
}
