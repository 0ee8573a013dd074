namespace President.Models
{
	/// <summary>
	/// Rates of BattleRewardModel.rate, a percentage of the base reward: RATE_100 means no bonus.
	/// </summary>
	public static class RateType
	{
		public const int RATE_100 = 100;
	}
}
