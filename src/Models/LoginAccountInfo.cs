/*
 * Email login: checks mail then password, returning the first error message, and builds the login
 * request with a device id.
 */
namespace President.Models
{
	/// <summary>
	/// アカウントログイン用情報
	/// </summary>
	public class LoginAccountInfo : RegistrationInfo
	{
		public override string GetErrorDetail()
		{
			return EmailError() ?? PasswordError();
		}

		/// <summary>
		/// ログインAPI作成
		/// </summary>
		public Apis.SetUp.AdvancedLogin CreateRequest(string deviceId)
		{
			return new Apis.SetUp.AdvancedLogin(mail, password, deviceId);
		}
	}
}
