/*
 * Team win/loss condition; the optional win flag defaults to false, and this class never advances
 * progress through CanProgress.
 */
namespace President.Models
{
	/// <summary>
	/// 演習ミッション成績条件クラス
	/// </summary>
	[StaticSerializable,
	SubClass(ConditionType.PVP_TEAM_RESULT)]
	public class PvpTeamResultCondition : TargetUserCondtion
	{
		/// <summary>勝敗</summary>
		[SerializableField("win"), Optional]
		protected bool m_win = false;

		/// <summary>進捗可能かどうか</summary>
		public override bool CanProgress(object param)
		{
			// リザルト時に達成を反映する。このメソッドは利用しない。
			return false;
		}

		/// <summary>現在値</summary>
		public override long GetCurrentValue(UserModel model)
		{
			// Current value is fixed at zero.
			return 0;
		}
	}
}
