// The start (stands in for the Unity player): the endurance and challenge modes' prefab and scene data, in
// its plainest form: the ranking rows of the endurance panels and results, the camera's hit overlay and the
// endurance road's pattern.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static partial class Player
{
	const int RankingRows = 10;

	/// <summary>Prefab data: a league group's rows, each a slot with its labels and "me" mark.</summary>
	static void ModePrefabs()
	{
		var map = Resources.Load<GUI_Map>("GUI_Map").guiEnduranceInfo;
		var panel = Resources.Load<GUI_Map_InfoPanel_Endurance>("GUI_Map_InfoPanel_Endurance");
		var results = Resources.Load<GUI_Results_Endurance>("GUI_Results_Endurance");
		foreach (var (owner, slots) in new (Component, List<GUI_Map_InfoPanel_Endurance.RankingSlot>)[] { (map, map.rankingSlots), (panel, panel.rankingSlots), (results, results.rankingSlots) })
			for (int i = 0; i < RankingRows; i++)
			{
				var row = Part<Animation>(owner, "rankingSlot" + i);
				row.transform.localPosition = new Vector3(0, -30 * i, 0);
				slots.Add(new GUI_Map_InfoPanel_Endurance.RankingSlot { go = row.gameObject, lbl_rank = Part<TextMesh>(row, "lbl_rank"),
					lbl_name = Part<TextMesh>(row, "lbl_name"), lbl_score = Part<TextMesh>(row, "lbl_score"), go_me = Part<Transform>(row, "go_me").gameObject });
			}
	}

	/// <summary>Scene data: the camera's hit overlay is a plane with its mesh.</summary>
	static void ModeScene(CameraLogic cam)
	{
		var hit = Child<HitCameraEffect>(cam, "roadObjectHit_effect");
		hit.plane = Child<MeshRenderer>(hit, "plane");
		hit.plane.gameObject.AddComponent<MeshFilter>();
		hit.cam = cam.GetComponent<Camera>();
		cam.roadObjectHit_effect = hit;
		// An endurance road: one zombie each 200 m and no pickups, so the beast mode's combo dies out and the fuel runs out.
		foreach (var gm in MissionSystem.MissionLevels.OfType<GMEndurance>())
		{
			var list = Resources.Load<Transform>("Patterns/Endurance/" + gm.levelID);
			if (list.childCount > 0) continue;
			var pattern = Part<RoadObjectPattern>(list, "pattern");
			pattern.length = 2 * RoadLength;
			var zombie = Part<RoadObjectPatternElement>(pattern, "zombie");
			zombie.type = RoadObject.eRoadObjectType.zombie_normal;
			zombie.transform.localPosition = new Vector3(0, 0, 15);
		}
	}
}
