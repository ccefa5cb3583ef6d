// The start (stands in for the Unity player): the endurance and challenge modes' prefab and scene data, in
// its plainest form: the ranking rows of the endurance panels and results, the clear-road deadline's
// trigger, and the endurance and challenge roads' patterns.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RO = RoadObject.eRoadObjectType;

static partial class Player
{
	const int RankingRows = 10;

	/// <summary>Prefab data: a league group's rows, each a slot with its labels and "me" mark, and the clear-road deadline's trigger.</summary>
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
		// The clear-road challenge's deadline: a trigger across the road, on its own layer.
		Box(Resources.Load<ClearRoadDeadline>("ClearRoadDeadline"), new Vector3(0, 1, 0), new Vector3(40, 2, 1), LayerMask.NameToLayer("Deadline")).isTrigger = true;
	}

	/// <summary>Scene data: the endurance and challenge roads' patterns.</summary>
	static void ModeScene()
	{
		// An endurance road: one zombie each 200 m and no pickups, so the beast mode's combo dies out and the fuel runs out.
		foreach (var gm in MissionSystem.MissionLevels.OfType<GMEndurance>())
			if (NewPatternList("Endurance/" + gm.levelID) is Transform list)
				ModePattern(list, 0, 0, (RO.zombie_normal, 0, 15));
		// A challenge task's road: after the start's drive-in (a clear pattern), a fuel pickup and zombies beside the lane,
		// so the car on its one armour point reaches the task's distance.
		foreach (var gm in MissionSystem.MissionLevels.OfType<GMChallenge>())
			for (int i = 0; i < gm.Tasks.Count; i++)
				if (NewPatternList("Challenge/" + gm.levelID + "/" + i) is Transform list)
				{
					ModePattern(list, i, 0).maxDistance = 0;
					ModePattern(list, i, 1, (RO.powerup_fuel, 0, 50), (RO.zombie_normal, -5, 80), (RO.zombie_normal, 5, 95));
				}
	}

	/// <summary>A mode's pattern list, while nothing fills it yet (the patterns are given once, before PatternLists gives the others).</summary>
	static Transform NewPatternList(string path)
	{
		var list = Resources.Load<Transform>("Patterns/" + path);
		return list.childCount == 0 ? list : null;
	}

	/// <summary>A pattern 200 m long, for a challenge's task, that may start from that distance on.</summary>
	static RoadObjectPattern ModePattern(Transform list, int task, float from, params (RO type, float x, float z)[] elements)
	{
		var pattern = Part<RoadObjectPattern>(list, "pattern" + from);
		pattern.length = 2 * RoadLength;
		pattern.ChallengeLevel = task;
		pattern.minDistance = from;
		foreach (var (type, x, z) in elements)
		{
			var el = Part<RoadObjectPatternElement>(pattern, "element" + z);
			el.type = type;
			el.transform.localPosition = new Vector3(x, 0, z);
		}
		return pattern;
	}
}
