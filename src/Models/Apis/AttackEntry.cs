/*
 * Asks the attack entry endpoint for a target. It posts the target user id and how many times the
 * town search was retried, and reads a UserRelationshipModel back.
 */
using UnityEngine;


using President.Networking;
using President.Models;

namespace President.Models.Apis
{
	[EntryPoint("/attack/entry")]
	public class AttackEntry : Api<UserRelationshipModel>
    {
		[PostParam("targetUserId","ターゲットのUserId")]
		protected int m_targetUserId;

        [PostParam("retryCount","敵の街探索をリトライした回数")]
		protected int m_retryCount;

		public AttackEntry(int targetUserId,int retryCount)
		{
			m_targetUserId = targetUserId;
			m_retryCount = retryCount;
		}

	}
	
}
