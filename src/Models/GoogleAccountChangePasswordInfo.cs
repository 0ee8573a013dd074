/*
 * The Google-account password change inherits validation unchanged; only the request built from
 * the same three fields differs.
 */
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// Googleアカウントパスワード変更
	/// </summary>
	public class GoogleAccountChangePasswordInfo : AccountChangePasswordInfo
	{
		/// <summary>
		/// 変更API作成
		/// </summary>
		public override Networking.Api<None> CreateRequest()
		{
			return new Apis.SetUp.ChangePasswordGoogle(currentPassword, password, passwordConfirm);
		}
	}
}
