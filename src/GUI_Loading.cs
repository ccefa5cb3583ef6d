/*
 * Shows a full-screen loading cover whose hint text is either blank or a random hint, then runs
 * the base show.
 */
using UnityEngine;
using System.Collections;

public class GUI_Loading : GUI_Base
{
    public TextMesh lbl_hint;
    public Transform bgr;

    public override IEnumerator Show(params object[] values)
    {
		// Five units are added to each screen dimension so the background covers the edges.
		bgr.localScale = new Vector3(CGame.GetScreenWidth() + 5, CGame.GetScreenHeight() + 5, 1);
        // A random hint appears only for an empty argument list. A null list or any argument
        // leaves the hint blank.
        if (values == null || values.Length > 0)
            lbl_hint.SetText(string.Empty);
        else
            lbl_hint.SetText(string.Empty + HintDatas.GetRandomHint());
		yield return GUI_2D.Instance.StartCoroutine(base.Show(new object[]{}));
    }
}
