/*
 * Popup that lets the player pay gold to skip the current map mission. Show expects values[0] to
 * be the mission index passed to MissionSystem.SkipMission, values[1] a map object carrying
 * GUI_HighlightObject, and values[2] the anchor position. It reads the skip price from the
 * selected tier's current level. A successful skip plays effects, finishes the match, refreshes
 * the map and start screen, saves and closes. A failed skip opens the not-enough popup with
 * SkipAfterTopUp as the retry, and every close path removes the map object's highlight.
 */
using UnityEngine;
using System.Collections;

public class GUI_SkipMission : GUI_Base
{
    #region Visual Components
    public GameObject go_anim;
    #endregion

    #region Controls
    public Transform btn_close;
    public Transform btn_skip;
    #endregion

    #region Unity Methods
    public ParticleSystem  ps_upgrade_golds;
    public TextMesh lbl_coins;
    #endregion

    #region Internal Data
   int _idx;
    eTier _tier;
    int _levelId;
    int golds;
    GameObject goHighLightted;

    #endregion

    #region Init
    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        OnCloseAction = OnClose;
        inputEnabled = false;

        _idx = (int)values[0];
        _tier = User.LastSelectedTier;
        _levelId = User.ActualMissionLevel[_tier];
        GameMode gm = MissionSystem.GetLevel(_tier, _levelId);
        goHighLightted = (GameObject)values[1];

        golds = gm.skipPrice;
        lbl_coins.SetText(golds.FormatCash());

        instantShow = true;
        // Places the popup 10 units toward the camera and 100 below the anchor, then clamps x to
        // half the screen width minus 200. For example, width 1280 gives 440, so x = -600 becomes
        // -440.
        starterLocalPosition = (Vector3)values[2] + Vector3.back * 10 + Vector3.down * 100;
        float maxWidth = (CGame.GetScreenWidth() / 2) - 200;
        if (Mathf.Abs(starterLocalPosition.x) > maxWidth)
        {
            starterLocalPosition.x = Mathf.Sign(starterLocalPosition.x) * maxWidth;
        }


        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }
    #endregion

    #region Unity Methods
    protected override void Update()
    {
        base.Update();
        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_close)
            {
                GUI_2D.Instance.StartCoroutine(OnClose());
            }
            else if (GUI_2D.Instance.tappedObject == btn_skip)
            {
                GUI_2D.Instance.StartCoroutine(OnSkip());
            }
        }
    }

    /// <summary>
    /// Set on a successful skip so that a tap during the half-second effect delay cannot start a
    /// second skip.
    /// </summary>
    bool isSkipInProgress = false;
    public IEnumerator OnSkip()
    {
        if (inputEnabled && !isSkipInProgress)
        {

            // SkipMission's result picks the branch. On failure the popup is passed the shortfall,
            // price minus current gold, for example 50 - 20 = 30.
            if (MissionSystem.SkipMission(_idx))
            {
                isSkipInProgress = true;
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
                ps_upgrade_golds.Play(true);
                yield return new WaitForSeconds(0.5f);
                DoSkip();
            }
            else
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(SkipAfterTopUp, RewardType.gold, golds - User.Params[RewardType.gold]));
            }
        }
    }
    /// <summary>
    /// Callback run by the not-enough popup. It tries the skip once more, and if gold is still
    /// short it removes the highlight and closes this popup without the effect.
    /// </summary>
    IEnumerator SkipAfterTopUp()
    {
        if (MissionSystem.SkipMission(_idx))
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);
            ps_upgrade_golds.Play(true);
            yield return new WaitForSeconds(0.5f);
            DoSkip();
        }
        else
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            UnHighLight();
            GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_SkipMission>());
        }
        yield break;
    }

    /// <summary>
    /// Finishes the match first so mission progress moves on, then refreshes the views that show
    /// it, and saves before closing.
    /// </summary>
    void DoSkip()
    {
        MissionSystem.OnMatchFinished();
        GUI_2D.Instance.RefreshMap();
        if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
        {
            GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
        }
        User.SaveData();
        UnHighLight();
        GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_SkipMission>());
    }
    void UnHighLight()
    {
        goHighLightted.GetComponent<GUI_HighlightObject>().Highlight(false);
    }
    public IEnumerator OnClose()
    {
        if (inputEnabled)
        {
            inputEnabled = false;
            GUI_2D.Instance.RefreshMap();
            UnHighLight();
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_SkipMission>());
        }
    }

    #endregion
}
