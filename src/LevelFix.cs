using System;

/// <summary>
/// Forces a road pattern on a level: the fixedID-th pattern generated on level levelID is this one.
/// </summary>
[Serializable]
public class LevelFix
{
	public int levelID;
	public int fixedID;
}
