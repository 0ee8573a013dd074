namespace President.Models
{
	/// <summary>
	/// サプライズ広告視聴条件
	/// </summary>
	[StaticSerializable,
	SubClass(ConditionType.COMPLETE_SURPRISE)]
	public class CompleteSurpriseCondition : TargetUserCondtion
	{
		/// <summary>
		/// 現在値
		/// </summary>
		public override long GetCurrentValue(UserModel model)
		{
			// Always 0; watched surprise ads are not derived from the user model.
			return 0;
		}
	}
}
