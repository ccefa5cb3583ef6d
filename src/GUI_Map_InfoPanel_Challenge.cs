using UnityEngine;

/// <summary>
/// Info panel of a challenge: the task of its current level and that task's reward. A challenge
/// whose every level is done cannot be started again.
/// </summary>
public class GUI_Map_InfoPanel_Challenge : GUI_Map_InfoPanel_Base
{
	public TextMesh lbl_task;
	public TextMesh lbl_special;
	public GameObject go_maxed;

	public override void Refresh()
	{
		base.Refresh();
		GMChallenge.Task task = ((GMChallenge)gameMode).GetActualTask();
		go_maxed.SetActive(task == null);
		btnStart.gameObject.SetActive(task != null);
		lbl_task.SetText(task != null ? task.Description : string.Empty);
		lbl_special.SetText(task != null ? task.SpecialText : string.Empty);
	}
}
