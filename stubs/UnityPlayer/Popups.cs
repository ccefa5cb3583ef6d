// The start's prefab data for popups and panels: the VIP level-up carries the Animation its show clip plays
// on, and the upgrade panel's speed-up button sits in its timer panel, shown only while an upgrade runs.
using UnityEngine;

static partial class Player
{
	static void Popups()
	{
		Resources.Load<GUI_VIPLevelUp>("GUI_VIPLevelUp").gameObject.AddComponent<Animation>();
		var timer = Resources.Load<GUI_Upgrade_Component>("GUI_Upgrade_Component").timerDatas;
		timer.btn_speedup.SetParent(timer.go.transform, false);
	}
}
