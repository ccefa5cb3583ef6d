/// <summary>
/// Plain data pairing one reward type with a count of it.
/// </summary>
public class cItemCardParam
{
	public RewardType rewardType;
	public int count;
}
