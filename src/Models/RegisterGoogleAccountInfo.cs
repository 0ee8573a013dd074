/*
 * Google account registration checks only the password and its confirmation; mail is filled from
 * account when the request is built.
 */
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// Googleアカウント登録用情報
	/// </summary>
	public class RegisterGoogleAccountInfo : RegistrationInfo
	{
		public GoogleAccount account { get; set; }

		public override string GetErrorDetail()
		{
			return PasswordError() ?? PasswordCheckError();
		}

		/// <summary>
		/// Google用Api作成
		/// </summary>
		public Apis.SetUp.RegisterGoogleAccount CreateRequest()
		{
			// account must be set before this call; mail is overwritten with its name.
			mail = account.name;
			return new Apis.SetUp.RegisterGoogleAccount(account.name, account.key, this.password);
		}
	}
}
