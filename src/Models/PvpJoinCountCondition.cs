/*
 * Join-count condition gated by an optional area filter plus the base check.
 */
namespace President.Models
{
	/// <summary>
	/// 出撃回数条件クラス
	/// </summary>
	[StaticSerializable,
	SubClass(ConditionType.PVP_JOIN_COUNT)]
	public class PvpJoinCountCondition : TargetUserCondtion
	{
		/// <summary>エリアID</summary>
		[SerializableField("area"), Optional]
		protected int m_area;

		/// <summary>演習出撃できるかどうかを判定する</summary>
		public override bool CanProgress(object param)
		{
			// Area 0 skips the cast; a nonzero area requires a TournamentModel param whose id
			// matches.
			return (m_area == 0 || ((TournamentModel)param).id == m_area) && base.CanProgress(param);
		}

		/// <summary>現在値</summary>
		public override long GetCurrentValue(UserModel model)
		{
			return 0;
		}
	}
}
