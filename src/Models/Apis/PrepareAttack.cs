/*
 * Posts a user id to the bind endpoint and reads a MsgAttackSettingModel back. The parameterless
 * constructor leaves the id at 0.
 */
using UnityEngine;

using President.Models.Apis;

using President.Networking;

namespace President.Models.Apis
{
	// 街の情報を取得するAPI
	[EntryPoint("/attack/bind")]
	public class PrepareAttack : Api<MsgAttackSettingModel>
	{
		[PostParam("userId")]
		protected int m_userId;
		
		public PrepareAttack()
		{
			
		}

		public PrepareAttack(int userId)
		{
			m_userId = userId;
		}
	}
	
}
