using System.Reflection;
using Xunit;

// The save: what User.SaveData writes into PlayerData, the next launch's User load reads back.
public class SaveTests
{
	// User's static constructor runs this once per process; a second launch runs it again.
	static readonly MethodInfo LoadData = typeof(User).GetMethod("LoadData", BindingFlags.NonPublic | BindingFlags.Static);

	[Fact]
	public void ASavedUserLoadsAgainWithTheSameCoinsGoldAndLevels()
	{
		Scenes.Reset();
		User.Params[RewardType.coin] = 1234;
		User.Params[RewardType.gold] = 56;
		User.ActualMissionLevel[eTier.tier1] = 7;
		User.SaveData();

		User.Params[RewardType.coin] = 0;
		User.Params[RewardType.gold] = 0;
		User.ActualMissionLevel[eTier.tier1] = 1;
		LoadData.Invoke(null, null);

		Assert.Equal(1234, User.Params[RewardType.coin]);
		Assert.Equal(56, User.Params[RewardType.gold]);
		Assert.Equal(7, User.ActualMissionLevel[eTier.tier1]);
	}
}
