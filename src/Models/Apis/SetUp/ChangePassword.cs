/*
 * Describes the password change request to /registers/change-pass-president, posting the current
 * password, the new one and its confirmation. The constructor stores all three strings as given
 * and does not compare the new password with its confirmation.
 */
namespace President.Models.Apis.SetUp {
	[President.Networking.EntryPoint("/registers/change-pass-president")]
	public class ChangePassword : President.Networking.Api<None> {

		[President.Networking.PostParam("currentPassword")]
		protected string m_currentPassword;

		[President.Networking.PostParam("newPassword")]
		protected string m_newPassword;

		[President.Networking.PostParam("newPasswordConfirm")]
		protected string m_newPasswordConfirm;

		public ChangePassword(string current, string newPassword, string newConfirm) {
			m_currentPassword = current;
			m_newPassword = newPassword;
			m_newPasswordConfirm = newConfirm;
		}
	}
}
