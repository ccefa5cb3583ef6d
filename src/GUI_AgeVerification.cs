/*
 * Asks the player's age with a snapping scroll list, then stores it and closes. Show preselects
 * entry 1 and waits while the screen is shown. Update shows the active continue button only when
 * an entry other than 0 is snapped, and routes taps to continue or to the policy and terms pages.
 * Continuing runs OnClose, which derives the age, sets gore mode, saves, reports the choice to
 * analytics and closes the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_AgeVerification : GUI_Base
{

    public GameObject go_anim;

    public Transform btn_continue;
    public Transform btn_continue_disabled;

    public Transform btn_policy;
    public Transform btn_tos;

    public GUI_ScrollList_Simple scrollList;


    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        OnCloseAction = OnClose;

        // Preselects entry 1, which maps to age 12 in OnClose.
        scrollList.SetSnapedObjectIndex(1);


        yield return GUI_2D.Instance.StartCoroutine(base.Show());

        while (isShown)
        {


            yield return 0;
        }
    }

    protected override void Update()
    {
        base.Update();

        int snappedIndex = scrollList.GetSnappedObjectIndex();

        // When entry 0 is snapped, the disabled button is shown and the tappable continue button
        // is hidden.
        btn_continue.gameObject.SetActive(snappedIndex != 0);
        btn_continue_disabled.gameObject.SetActive(snappedIndex == 0);

        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {


            if (GUI_2D.Instance.tappedObject == btn_continue)
            {
                GUI_2D.Instance.StartCoroutine(OnCloseAction());
            }
            else if (GUI_2D.Instance.tappedObject == btn_policy)
            {
                Application.OpenURL("http://studio.example/download/PrivacyPolicy.html");
            }
            else if (GUI_2D.Instance.tappedObject == btn_tos)
            {
                Application.OpenURL("http://studio.example/download/TermsOfService.html");
            }
        }



    }

    public override void PrepareShowAnim()
    {
        GUIAnimation.PrepareAnimation(go_anim);
    }


    public override IEnumerator PlayShowAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim));
    }

    public override IEnumerator PlayHideAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
    }

    private IEnumerator OnClose()
    {
        // The flag is cleared at once, so repeated taps while closing do nothing.
        if (inputEnabled)
        {
            inputEnabled = false;

            // The entry index maps to an age by adding 11. Entry 7 gives 18, the first age that
            // enables gore mode.
            User.Age = 11 + scrollList.GetSnappedObjectIndex();
            User.IsGoreModeEnabled = User.Age >= 18;
            User.SaveData();

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("Age", User.Age);

            Dictionary<string, object> a_data = data;

            PluginManager.analytics.TrackEvent (eEvent.ChooseAge, a_data);

            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_AgeVerification>());
        }
    }
}
