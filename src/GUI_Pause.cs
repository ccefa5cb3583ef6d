/*
 * Runs the in-game pause overlay. Show sets a random hint, pauses vehicle sounds and mutes music,
 * makes OnResume the close action and slides the panel in from the top. Update sends taps to
 * OnResume or OnGarage. Each of these checks inputEnabled and clears it at once, so repeated taps
 * run it only once, and each restores Time.timeScale to 1. Resuming closes the overlay, hides the
 * bars and puts the game back in progress. Going to the garage cancels the match, destroys the
 * game logic and loads the garage level.
 */
using System.Collections;

using UnityEngine;


public class GUI_Pause : GUI_Base
{
    public GameObject go_anim_comp;

    public Transform btn_resume;
    public Transform btn_garage;

    public TextMesh lbl_hint;

    //=================================

    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);

        OnCloseAction = OnResume;

        lbl_hint.SetText(HintDatas.GetRandomHint());

        GameLogic.Instance.vehicle.vehicleSound.Pause(true);

        GameLogic.Instance.vehicle.vehicleSound.MuteMusicFull();

        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }

    protected override void Update()
    {
        base.Update();

        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_resume)
            {
                GUI_2D.Instance.StartCoroutine(OnResume());
            }
            else if (GUI_2D.Instance.tappedObject == btn_garage)
            {
                GUI_2D.Instance.StartCoroutine(OnGarage());
            }
        }
    }

    public override void PrepareShowAnim()
    {
        GUIAnimation.PrepareAnimation(go_anim_comp);
    }
    public override IEnumerator PlayShowAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim_comp));
    }

    //--------------------

    public IEnumerator OnResume()
    {
        if (inputEnabled)
        {
            inputEnabled = false;

            // Time scale goes back to 1 before the close animation is awaited.
            Time.timeScale = 1f;

            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Pause>());

            GUI_2D.Instance.HideTopBar();
            GUI_2D.Instance.HideBackgrounds();

            GameLogic.Instance.hud.Resume();
            GameLogic.Instance.ChangeState(GameLogic.eState.inprogress);

            GameLogic.Instance.vehicle.vehicleSound.Pause(false);
            GameLogic.Instance.vehicle.vehicleSound.UnMuteMusic();
        }
    }

    public IEnumerator OnGarage()
    {
        if (inputEnabled)
        {
            inputEnabled = false;

            Time.timeScale = 1f;

            // The match is cancelled before the game logic is destroyed.
            MissionSystem.OnMatchCanceled();

            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Pause>());

            // Game logic is destroyed only after the overlay has closed, then the loading screen
            // is shown before the garage level is set.
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
            CGame.SetLevel(eLevel.Garage);
        }
    }
}
