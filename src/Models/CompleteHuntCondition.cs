namespace President.Models
{
	/// <summary>
	/// 発見物探索条件
	/// </summary>
	[StaticSerializable,
	SubClass(ConditionType.COMPLETE_HUNT)]
	public class CompleteHuntCondition : TargetUserCondtion
	{
		/// <summary>
		/// 現在値
		/// </summary>
		public override long GetCurrentValue(UserModel model)
		{
			// Always 0; finished searches are not derived from the user model.
			return 0;
		}
	}
}
