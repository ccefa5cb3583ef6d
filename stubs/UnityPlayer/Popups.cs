// The start's prefab data for popups that play their own clip: the VIP level-up carries the Animation its
// show clip plays on.
using UnityEngine;

static partial class Player
{
	static void Popups()
	{
		Resources.Load<GUI_VIPLevelUp>("GUI_VIPLevelUp").gameObject.AddComponent<Animation>();
	}
}
