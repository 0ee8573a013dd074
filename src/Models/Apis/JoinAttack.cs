using UnityEngine;


using President.Networking;
using President.Models;

namespace President.Models.Apis
{
	/// <summary>
	/// 攻撃先の街チャネルにつなぐ
	/// </summary>
    [EntryPoint("/attack/join", "攻撃先の街チャネルにつなぐ")]
    public class JoinAttack : Api<None>
    {
		/// <summary>
		/// UserId
		/// </summary>
        [PostParam("userId", "飛ぶ先のユーザーID")]
        protected int m_userId;

		/// <summary>
		/// goto API
		/// </summary>
		/// <param name="userId">飛びたいユーザーid</param>
		public JoinAttack(int userId)
        {
            // Sent as the userId post parameter; the response body is None, so nothing is
            // returned.
            m_userId = userId;
        }

    }
}
