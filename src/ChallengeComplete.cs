/*
 * Record of how many times a challenge, identified by level id and sub-level index, was completed;
 * ToString prints all three.
 */
using UnityEngine;

public class ChallengeComplete
{
	public int LevelID;
	public int SubLevelIdx;
	public int Count = 0;

	public ChallengeComplete (int levelID, int subLevelIdx, int count)
	{
		LevelID = levelID;
		SubLevelIdx = subLevelIdx;
		Count = count;
	}

	public void SetCount(int newCount)
	{
		Count = newCount;
	}

	public override string ToString ()
	{
		return "LevelID = " + LevelID + " - SubLevelIdx = " + SubLevelIdx + " - Count = " + Count + "";
	}
}
