using System.Collections.Generic;

namespace President.Models
{
	public class RewardResponseModel
	{
		#region インスタンス変数
		
		/// <summary>
		/// 報酬モデルの配列。
		/// </summary>
		[SerializableField( "reward" )]
		protected List<Reward> m_rewards;
		#endregion
		#region プロパティ
		
		public List<Reward> rewards
		{
			// Returns the stored list itself, so edits made by callers change this model.
			get { return m_rewards; }
		}
		#endregion
	} // public class RewardResponseModel
} // namespace President.Models
