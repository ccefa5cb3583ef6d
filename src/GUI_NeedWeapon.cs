/*
 * Displays a popup telling the player a weapon is needed, with a generic message for MIN_WEAPON
 * and the weapon's name for any other part type. The popup slides from the top via go_anim.
 * Closing it, whether through the close button or through OnCloseAction, waits for the popup to
 * close and then restarts the buyWeapon menu tutorial from its first step.
 */
using UnityEngine;
using System.Collections;

public class GUI_NeedWeapon : GUI_Base 
{
    public TextMesh lbl_title;
    public TextMesh lbl_desc;

    public Transform btn_close;
    public GameObject go_anim;  

    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        // Routes the base class's close request through the same routine as the close button, so
        // both paths restart the tutorial.
        OnCloseAction = OnClose;

        ePartType weaponType = (ePartType)values[0];
        WeaponDatas data = WeaponDatas.GetDatas(weaponType);

        if (weaponType == ePartType.MIN_WEAPON)
        {
            lbl_title.SetText(Localization.Localize("NEEDWEAPON_title_1"));
            lbl_desc.SetText(Localization.Localize("NEEDWEAPON_desc_1"));
        }
        else
        {
            // Only the title carries the weapon name here, and the description stays empty.
            lbl_title.SetText(string.Format(Localization.Localize("NEEDWEAPON_title_2"), data.Name));
            lbl_desc.SetText(string.Empty);
        }

        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }

    protected override void Update()
    {
        base.Update();

        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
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
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim));
    }
    public override IEnumerator PlayHideAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
    }

    public IEnumerator OnClose()
    {
        // Clearing inputEnabled on the first call means repeated taps during the close animation
        // do not start it again.
        if (inputEnabled)
        {
            inputEnabled = false;
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_NeedWeapon>());
            
            // Runs only after the popup has finished closing: the buyWeapon tutorial is reset,
            // made the active one and shown from step 0.
            User.RemoveTutorial(MenuTutorial.eID.buyWeapon);
            User.ActualTutorialId = MenuTutorial.eID.buyWeapon;
            MenuTutorial.ActualTutorialIdx = 0;
            MenuTutorial.Show(MenuTutorial.eID.buyWeapon, 0);
        }
    }
}
