/*
 * Mission condition for joining a tournament, optionally limited to one area.
 */
namespace President.Models
{
	/// <summary>
	/// 出撃条件クラス
	/// </summary>
	[StaticSerializable,
	SubClass(ConditionType.PVP_JOIN)]
	public class PvpJoinCondition : TargetUserCondtion
	{
		/// <summary>エリア</summary>
		[SerializableField("area"), Optional]
		protected int m_area;

		/// <summary>演習出撃できるかどうかを判定する</summary>
		public override bool CanProgress(object param)
		{
			// Area 0 accepts any param without casting; otherwise param must be a TournamentModel
			// with a matching id.
			return (m_area == 0 || ((TournamentModel)param).id == m_area) && base.CanProgress(param);
		}

		/// <summary>現在値</summary>
		public override long GetCurrentValue(UserModel model)
		{
			return 0;
		}
	}
}
