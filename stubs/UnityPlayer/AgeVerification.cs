// The age list of GUI_AgeVerification as its prefab holds it: a row a year from 11 (index 0) to 99 showing its age,
// one unit apart down the container; a row snaps to the list's centre, and the container starts on index 1, the row Show picks.
using System.Linq;
using UnityEngine;

static partial class Player
{
	static void AgeVerification()
	{
		var list = Resources.Load<GUI_AgeVerification>("GUI_AgeVerification").scrollList;
		list.snapToObjects = Enumerable.Range(0, 89).Select(i =>
		{
			var row = Resources.Load<Transform>(list.GetInstanceID() + "/" + (11 + i));
			row.SetParent(list.container, false);
			row.localPosition = new Vector3(0, -i, 0);
			row.gameObject.AddComponent<TextMesh>().text = (11 + i).ToString();
			return row;
		}).ToArray();
		list.maxContainerPos = 88;
		list.container.localPosition = new Vector3(0, 1, 0);
	}
}
