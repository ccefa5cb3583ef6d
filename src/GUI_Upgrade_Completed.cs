/*
 * Shows an upgrade-completed panel. Show reads an upgrade type and a level from its arguments,
 * turns on only the visuals for that type, fills two labels with the previous and new level, then
 * runs the base show with input blocked. Taps on the continue button are handled in Update, and
 * the close action is also set to OnContinue, which closes the panel.
 */
using System.Collections;
using UnityEngine;

public class GUI_Upgrade_Completed : GUI_Base
{
    public Transform btn_continue;
    public TextMesh lbl_level_start;
    public TextMesh lbl_level_end;

    public GameObject[] typeObjects;
    public GameObject[] typeObjects2;
    public GameObject[] particleObjects;

    public Animation animShow;

    public override IEnumerator Show(params System.Object[] values)
    {
        this.gameObject.SetActive(false);

        OnCloseAction = OnContinue;

        // values[0] must be an eUpgradeType and values[1] an int, or these casts throw.
        GUI_Upgrade_Component.eUpgradeType type = (GUI_Upgrade_Component.eUpgradeType)values[0];
        int level = (int)values[1];

        for (int i = 0; i < this.typeObjects.Length; i++)
        {
            // All three arrays are indexed up to typeObjects.Length, so the other two need at
            // least that many entries.
            this.typeObjects[i].SetActive((int)type == i);
            this.typeObjects2[i].SetActive((int)type == i);
            this.particleObjects[i].SetActive((int)type == i);
        }

        inputEnabled = false;

        // For level 3, the start label shows 2 and the end label shows 3.
        lbl_level_start.SetText(string.Format(Localization.Localize("UPGRADE_completed_level"), (level - 1).ToString()), eFont.Font1, true, true);
        lbl_level_end.SetText(string.Format(Localization.Localize("UPGRADE_completed_level"), level.ToString()), eFont.Font1, true, true);

        yield return GUI_2D.Instance.StartCoroutine(base.Show());

        inputEnabled = true;

        // Show does not finish until the panel is hidden, so a caller waiting on it resumes only
        // after it closes.
        while (isShown)
        {
            yield return 0;
        }

    }

    public override IEnumerator PlayShowAnim()
    {
        float time = animShow.GetClip("GUI_Upgrade_Complete").length;
        animShow.Play("GUI_Upgrade_Complete");
        yield return new WaitForSeconds(time);
    }

    public override IEnumerator Hide()
    {
        return base.Hide();
    }

    protected override void Update()
    {
        base.Update();

        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_continue)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                GUI_2D.Instance.StartCoroutine(OnContinue());
            }
        }
    }

    private IEnumerator OnContinue()
    {
        if (inputEnabled)
        {
            // The flag is cleared before closing, so a second tap or close request during the
            // close does nothing.
            inputEnabled = false;
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Upgrade_Completed>());
        }
    }
}
