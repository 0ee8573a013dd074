/*
 * Google login data; off Android the mail is validated and later becomes the account name with an
 * empty key.
 */
namespace President.Models
{
	/// <summary>
	/// Googleアカウントログイン用情報
	/// </summary>
	public class GoogleLoginAccountInfo : RegistrationInfo
	{
		public GoogleAccount account { get; set; }

		public override string GetErrorDetail()
		{
			// Android版は登録しているアカウントの情報を使うため、パスワードだけチェックする
			if (!Native.isAndroid)
			{
				return EmailError() ?? PasswordError();

			}
			else
			{
				return PasswordError();
			}
		}

		/// <summary>
		/// ログインAPI作成
		/// </summary>
		public Apis.SetUp.AdvancedLoginGoogle CreateRequest(string deviceId)
		{
			// Android版は登録しているアカウントの情報を使う
			if (!Native.isAndroid)
			{
				// Off Android any preset account is replaced with one built from the typed mail.
				account = new GoogleAccount();
				account.name = mail;
				account.key = string.Empty;
			}
			// On Android account is used as assigned earlier, so it must already be set.
			return new Apis.SetUp.AdvancedLoginGoogle(account.name, account.key, password, deviceId);
		}
	}
}
