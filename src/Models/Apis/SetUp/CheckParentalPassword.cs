/*
 * Posts a single password to /user-settings/check-password and expects a SuccessModel; the
 * constructor stores the value under key password.
 */
using President.Models;
using President.Networking;

namespace President.Models.Apis.SetUp
{
	[EntryPoint("/user-settings/check-password")]
	public class CheckParentalPassword : Api<SuccessModel>
	{
		[PostParam("password")]
		protected string m_password;

		//コンストラクター
		public CheckParentalPassword(string password) {
			m_password = password;
		}
	}
}
