/*
 * Rate-prompt popup. Show disables input, so taps are ignored until inputEnabled becomes true.
 * Both handlers check inputEnabled and clear it first, so a second tap cannot start a second
 * close. Rating closes the popup before marking the user as rated, saving and opening the store
 * review. Closing through the popup's close action and closing through its button share the same
 * handler.
 */
using UnityEngine;
using System.Collections;

public class GUI_RateNowPopup : GUI_Base
{
    #region VARIABLES

    public Transform btn_rate;
    public Transform btn_close;

    public GameObject go_anim;


    #endregion

    #region UNITY

    public override IEnumerator Show(params object[] values)
    {
        this.gameObject.SetActive(true);
        inputEnabled = false;

        OnCloseAction = OnClose;

        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }

    protected override void Update()
    {
        base.Update();

        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_rate)
            {
                GUI_2D.Instance.StartCoroutine(OnRate());
            }
            if (GUI_2D.Instance.tappedObject == btn_close)
            {
                GUI_2D.Instance.StartCoroutine(OnClose());
            }
        }
    }

    public override void PrepareShowAnim()
    {
        GUIAnimation.PrepareAnimation(go_anim);
    }

    public override IEnumerator PlayShowAnim()
    {
        // Show and hide both animate go_anim with the bottom-edge variants.
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_BOTTOM(go_anim));
    }

    public override IEnumerator PlayHideAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_BOTTOM(go_anim));
    }

    #endregion

    #region EVENTS

    private IEnumerator OnRate()
    {
        if (inputEnabled)
        {
            inputEnabled = false;
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            // The user is marked as rated and saved only after the popup has finished closing.
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_RateNowPopup>());

            User.IsRated = true;
            User.SaveData();

            PluginManager.core.ReviewNow();
        }
    }

    private IEnumerator OnClose()
    {
        if (inputEnabled)
        {
            inputEnabled = false;
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_RateNowPopup>());
        }
    }
    #endregion
}
