/*
 * A level-up finish that is paid for with gold. It behaves like FinishLevelUpBuildingAction except
 * that PrepareImpl charges m_gold when the user is manageable.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 建物の昇格完了サーバーアクション
	/// </summary>
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_completeLevelUpWithGold)]
	public class FinishLevelUpBuildingWithGoldAction : FinishLevelUpBuildingAction {
		#region ShijimiTrace('s)
		public FinishLevelUpBuildingWithGoldAction():base(){}

		public FinishLevelUpBuildingWithGoldAction(BuildingModel building, int gold):base(building)
		{
			m_gold = gold;
		}

		[SerializableField("gold")]
		protected int m_gold;
		#endregion

		#region SocketAction's methods
		/// <summary>お金と資材の消費</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool PrepareImpl(UserModel user) {
			
			if (IsManageable (user)) {
				// Gold sits in the second slot. Example: m_gold 50 gives a price of 0 coin, 50
				// gold and 0 point.
				PriceModel costs = new PriceModel (0, m_gold, 0);
				user.Pay (costs);
			}
			// Returns true without calling the base PrepareImpl.
			return true;
		}

		#endregion
	}

}
