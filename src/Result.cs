/// <summary>
/// Holds the outcome of a run: cash rewards with their breakdown, run statistics with best values
/// and flags for new records, and the end state, elapsed time and completion flags. It has no
/// behaviour of its own.
/// </summary>
public class Result
{
	public int CashReward;

	public int CashRewardWithDoubleCoins;

	public int CashRewardVIP;

	public int CashReward_score;

	public int CashReward_kills;

	public int CashReward_collected;

	public int CashReward_vehicle;

	public int VehicleCashBonus;

	public int DoubleCashBonus;

	public bool IsBestCash;

	public GameMode GameMode;

	public float Time;

	public int Score;

	public int BestScore;

	public bool IsBestScore;

	public int Kills;

	public int BestKills;

	public bool IsBestKills;

	public float Distance;

	public float BestDistance;

	public bool IsBestDistance;

	public int Combo;

	public int BestCombo;

	public bool IsBestCombo;

	public int CoinsCollected;

	public GameLogic.eState State;

	public float ElapsedTime;

	public bool IsJustCompleted;

	public bool IsTurretCompleted;
}
