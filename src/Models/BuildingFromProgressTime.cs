using System;
using System.Text;

namespace President.Models
{
	/// <summary>
	/// 経過時間を参照する条件. ある時間経過しているか
	/// </summary>
	[SubClass(ConditionType.FROM_PROGRESS_TIME)]
	public class BuildingFromProgressTime : TargetBuildingCondtion
	{
		[SerializableField("time", "判定する時間")]
		protected TimeSpan m_time;

		/// <summary>
		/// 判定に使用する時間
		/// </summary>
		public TimeSpan time {
			get {	return m_time;	}
		}

		/// <summary>
		/// 説明文章を取得
		/// </summary>
		/// <returns>コンディションを説明した文章</returns>
		public override string GetDescription()
		{
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), GetTargetValue());
		}

		/// <summary>
		/// 目標値を取得
		/// </summary>
		/// <returns>目標数値</returns>
		public override long GetTargetValue()
		{
			return 1;
		}

		/// <summary>
		/// 現在値を取得
		/// </summary>
		/// <param name="model">判定対象</param>
		/// <returns>現在数値</returns>
		public override long GetCurrentValue(BuildingModel model)
		{
			// The comparison is inclusive, so the target of 1 is reached exactly at completedAt
			// plus time. For example, a building finished at 10:00 with a 2-hour time passes from
			// 12:00 on.
			return (TimeProvider.time >= model.completedAt + time) ? 1 : 0;
		}
	}
}
