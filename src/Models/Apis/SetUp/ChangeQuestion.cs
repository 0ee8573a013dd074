/*
 * Describes the secret question change request to /registers/change-question, posting the question
 * type as an int and the answer as a string, with None as the response type.
 */
namespace President.Models.Apis.SetUp {
	[President.Networking.EntryPoint("/registers/change-question")]
	public class ChangeQuestion : President.Networking.Api<None> {

		[President.Networking.PostParam("secretQuestionType")]
		protected int m_questionType;

		[President.Networking.PostParam("secretQuestionAnswer")]
		protected string m_questionAnswer;

		public ChangeQuestion(int questionType, string questionAnwser) {
			m_questionType = questionType;
			m_questionAnswer = questionAnwser;
		}
	}
}
