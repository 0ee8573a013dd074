/*
 * Data for recovering a forgotten account: GetErrorDetail returns the first failing check's
 * message, or null when every check passes.
 */
namespace President.Models
{
	/// <summary>
	/// アカウント再登録用情報
	/// </summary>
	public class ForgotAccountInfo : RegistrationInfo
	{
		public string userName { get; set; }
		public string rank { get; set; }
		public int accountType { get; set; }

		public override string GetErrorDetail()
		{
			// Only email accounts also check the secret answer; every other account type checks
			// email, user name and rank.
			if(accountType == (int)Native.AccountType.EMAIL)
			{
				return EmailError() ?? SecretError() ?? UserNameError() ?? UserRankError();
			}
			else
			{
				return EmailError() ?? UserNameError() ?? UserRankError();
			}
		}

		private string UserNameError()
		{
			if (string.IsNullOrEmpty(userName))
			{
				return GameString.GetString(Message.Common_msg.ACCOUNT_FORGOT_USER_NAME);
			}

			return null;
		}

		private string UserRankError()
		{
			if (string.IsNullOrEmpty(rank))
			{
				return GameString.GetString(Message.Common_msg.ACCOUNT_FORGOT_USER_RANK);
			}

			return null;
		}

	}
}
