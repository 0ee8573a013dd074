/*
 * Request object for the attack result endpoint. The constructor fills four fields marked as post
 * parameters: the attack id, the player's own maximum building count, the target's building count
 * and whether the head office fell. The response is read as an AttackFinishModel.
 */
using UnityEngine;

using President.Models.Apis;
using President.Models.Apis.Attack;

using President.Networking;

namespace President.Models.Apis.Attack
{
    [EntryPoint("/attack/result")]
	public class AttackFinish : Api<AttackFinishModel>
    {
        [PostParam("userAttackId")]
        private int m_userAttackId;

        /// <summary>
        /// 自分の街の最大建物数
        /// </summary>
        [PostParam("maxBuildingNum")]
		private int m_maxBuildingNum;
		/// <summary>
		/// 攻撃対象の建物数
		/// </summary>
        [PostParam("attackBuildingNum")]
		private int m_attackBuildingNum;

		/// <summary>
		/// 本舗を破壊したか
		/// </summary>
        [PostParam("headOffice")]
		private int m_destroyedHeadOffice;

		public AttackFinish(
			int userAttackId,
			int maxBuildingNum,
			int attackBuildingNum,
			bool destroyedHeadOffice)
		{
			m_userAttackId = userAttackId;
			m_maxBuildingNum = maxBuildingNum;
			m_attackBuildingNum = attackBuildingNum;
			// The head office parameter is an integer field, so true is sent as 1 and false as 0.
			m_destroyedHeadOffice = destroyedHeadOffice?1:0;
		}

	}
	
}
