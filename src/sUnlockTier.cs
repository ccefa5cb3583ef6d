/// <summary>
/// Pairs a tier value with a level ID in a plain value-type record.
/// </summary>
public struct sUnlockTier
{
	public eTier tier;
	public int levelID;
	
}
