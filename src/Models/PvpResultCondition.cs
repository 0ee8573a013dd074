/*
 * Rank condition for a match result; rank defaults to 99 when the optional field is absent.
 */
namespace President.Models
{
	/// <summary>
	/// 演習ミッション成績条件クラス
	/// </summary>
	[StaticSerializable,
	SubClass(ConditionType.PVP_RESULT)]
	public class PvpResultCondition : TargetUserCondtion
	{
		/// <summary>順位</summary>
		[SerializableField("rank"), Optional]
		protected int m_rank = 99;

		/// <summary>進捗可能かどうか</summary>
		public override bool CanProgress(object param)
		{
			// リザルト時に達成を反映する。このメソッドは利用しない。
			return false;
		}

		/// <summary>現在値</summary>
		public override long GetCurrentValue(UserModel model)
		{
			// Current value is fixed at zero regardless of the user model.
			return 0;
		}
	}
}
