using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A stretch of road objects placed by hand. Its elements are the child objects, ordered by z,
/// and the generator walks them in that order as the vehicle comes near.
/// </summary>
public class RoadObjectPattern : MonoBehaviour
{
	public enum ePattern
	{
		General,
		Narrow,
	}

	public float width;
	public float length;
	[HideInInspector]
	public RoadObjectPatternElement[] elements;

	// -1 lets the pattern run on every level of its list.
	public int GameModeLevelID = -1;
	public int ChallengeLevel;
	public ePattern patternType = ePattern.General;
	public float minDistance = 0f;
	public float maxDistance = float.MaxValue;
	public List<LevelFix> levelFixes = new List<LevelFix>();
	public CatmullRomSpline spline;

	// Set when the pattern is cut short; 0 means the full length.
	[HideInInspector]
	public float tmpLength;

	Dictionary<int, bool> groupRolls = new Dictionary<int, bool>();

	void Awake()
	{
		Reset();
	}

	public void Reset()
	{
		tmpLength = 0f;
		groupRolls = new Dictionary<int, bool>();
		elements = GetComponentsInChildren<RoadObjectPatternElement>();
		System.Array.Sort(elements, (a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
	}

	public float GetLength()
	{
		return tmpLength > 0f ? tmpLength : length;
	}

	public void CleanUp()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// A group is rolled once per pattern, with the probability of its first element, so its
	/// elements spawn all together or not at all.
	/// </summary>
	public bool CanSpawnGroupID(int group)
	{
		if (!groupRolls.ContainsKey(group))
		{
			RoadObjectPatternElement first = System.Array.Find(elements, e => e != null && e.group == group);
			groupRolls[group] = first != null && Random.value * 100 <= first.probability;
		}
		return groupRolls[group];
	}
}
