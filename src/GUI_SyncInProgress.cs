/*
 * Shows a sync-in-progress screen using only the base open transition and update loop.
 */
using UnityEngine;
using System.Collections;

public class GUI_SyncInProgress : GUI_Base
{
    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);

        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }

    protected override void Update()
    {
        base.Update();
    }
}
