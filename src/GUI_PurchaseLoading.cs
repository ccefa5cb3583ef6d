/*
 * Shows the purchase-loading popup by activating it and running the shared GUI_Base show.
 */
using System.Collections;

using UnityEngine;

public class GUI_PurchaseLoading : GUI_Base
{
    #region VARIABLES

    public TextMesh lbl_title;


    #endregion
    #region COROUTINES

    /// <summary>
    /// Show the specified values.
    /// </summary>
    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }
    #endregion
}
