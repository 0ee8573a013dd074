using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// Npcクエストモデル.
	/// </summary>

	public class NpcQuestModel : ModelBase
	{
		#region Properties

		
		/// <summary>
		/// クエストID
		/// </summary>
		[SerializableField("questId")] public int questId = 1;
		
		/// <summary>
		/// Gets the type of the condition.
		/// </summary>
		/// <value>The type of the condition.</value>
		[SerializableField("conditionType")]
		public string conditionType{get;private set;}
		
		/// <summary>
		/// Gets the parameter of the condition.
		/// </summary>
		/// <value>The parameter of the condition.</value>
		[SerializableField("conditionParam")]
		public string conditionParam{get;private set;}

		
		/// <summary>
		/// Rewardの種類
		/// </summary>
		[SerializableField("rewardType")]
		public string RewardType{get;private set;}
		
		
		/// <summary>
		/// 報酬数
		/// </summary>
		[SerializableField("rewardValue")]
		public int rewardValue{get;private set;}
		
		/// <summary>
		/// クエスト成功したかどうかを調べる
		/// </summary>
		/// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
		[SerializableField("complete")]
		public bool complete{get; private set;}
		
		/// <summary>
		/// 報酬を受け取ったのかどうかを調べるフラグ
		/// </summary>
		[SerializableField("getReward")]
		public bool getReward{get; private set;}


		#endregion
	}
}
