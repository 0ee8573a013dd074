namespace President.Models
{
	/// <summary>
	/// 識別質問変更
	/// </summary>
	public class AccountChangeQuestionInfo : RegistrationInfo
	{
		/// <summary>
		/// 識別子テーブルに合致しているかを検証する
		/// </summary>
		public override string GetErrorDetail()
		{
			// Only the answer is checked. secretQuestionType is not validated and defaults to 1.
			return SecretError();
		}


		/// <summary>
		/// 変更API作成
		/// </summary>
		public Apis.SetUp.ChangeQuestion CreateRequest()
		{
			return new Apis.SetUp.ChangeQuestion(secretQuestionType, secretAnswer);
		}
	}
}
