/*
 * Describes the email account creation request to /registers/create-president-account, posting
 * email, password, its confirmation, a secret question type and the answer. All are set once in
 * the constructor, and the response type is None.
 */
namespace President.Models.Apis.SetUp {
	[President.Networking.EntryPoint("/registers/create-president-account")]
	public class RegisterEmailAccount : President.Networking.Api<None> {
		[President.Networking.PostParam("email")]
		protected string m_email;

		[President.Networking.PostParam("password")]
		protected string m_password;

		[President.Networking.PostParam("confirmPassword")]
		protected string m_confirm;

		[President.Networking.PostParam("secretQuestionType")]
		protected int m_questionType;

		[President.Networking.PostParam("secretQuestionAnswer")]
		protected string m_questionAnswer;

		/// <summary>
		/// Each value is stored as given, and the password and its confirmation are not compared
		/// here.
		/// </summary>
		public RegisterEmailAccount(string email, string password, string confirmPassword, int questionType, string questionAnwser) {
			m_email = email;
			m_password = password;
			m_confirm = confirmPassword;
			m_questionType = questionType;
			m_questionAnswer = questionAnwser;
		}
	}
}
