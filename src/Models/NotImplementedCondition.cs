/*
 * Placeholder condition whose effect check rejects every pair of buildings, so it never applies.
 */
namespace President.Models
{
	/// <summary>
	/// 未実装
	/// </summary>
	[SubClass(ConditionType.NOT_IMPLEMENTED)]
	public class NotImplementedCondition : Condition
	{
		public override bool IsEffected (BuildingModel self, BuildingModel target)
		{
			// 未実装の為、常にfalse
			return false;
		}
	}
}
