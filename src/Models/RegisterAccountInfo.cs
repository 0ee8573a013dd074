/*
 * Email account registration checks mail, password, matching confirmation and secret answer in
 * that order, reports the first failure, and sends all five fields in its request.
 */
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// アカウント登録用情報
	/// </summary>
	public class RegisterAccountInfo : RegistrationInfo
	{
		public override string GetErrorDetail()
		{
			return EmailError() ?? PasswordError() ?? PasswordCheckError() ?? SecretError();
		}

		/// <summary>
		/// Api作成
		/// </summary>
		public Apis.SetUp.RegisterEmailAccount CreateRequest()
		{
			return new Apis.SetUp.RegisterEmailAccount(mail, password, passwordConfirm, secretQuestionType, secretAnswer);
		}
	}
}
