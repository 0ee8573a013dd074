using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// パスワード変更識別子情報
	/// </summary>
	public class AccountChangePasswordInfo : RegistrationInfo
	{
		/// <summary>
		/// 現在のパスワード。
		/// </summary>
		public string currentPassword { get; set; }

		/// <summary>
		/// 識別子テーブルに合致しているかを検証する
		/// </summary>
		public override string GetErrorDetail()
		{
			// Order: current password, new password, then confirmation match. Only the first error
			// is returned.
			return PasswordError(currentPassword) ?? PasswordError() ?? PasswordCheckError();
		}

		/// <summary>
		/// 変更API作成
		/// </summary>
		public virtual Networking.Api<None> CreateRequest()
		{
			return new Apis.SetUp.ChangePassword(currentPassword, password, passwordConfirm);
		}

	}
}
