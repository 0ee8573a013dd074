/*
 * Carries only the id of a happening being sent. Executing it changes no user state and returns
 * true, and the extension builds and runs it for the given id.
 */
namespace President.Models
{
	/// <summary>
	/// ハプニング発生
	/// </summary>
	[PresidentActionAttribute(ActionType.Happening_send)]
	[FriendSocialActionAttibute(false)]
	public class SendHappeningAction : PresidentAction
	{
		[SerializableField("userHappeningId", desc: "ハプニングのID")]
		protected int m_userHappeningId;

		public SendHappeningAction()
		{
		}

		public SendHappeningAction(int userHappeningId)
		{
			m_userHappeningId = userHappeningId;
		}

		public int userHappeningId
		{
			get { return m_userHappeningId; }
		}

		public override bool ExecuteImpl(UserModel context)
		{
			// Returns true without touching the user.
			return true;
		}
	}

	static class SendHappeningActionExtensions
	{
		public static SendHappeningAction SendHappening(this IHasUserExecutor user, int userHappeningId)
		{
			SendHappeningAction action = new SendHappeningAction(userHappeningId);
			return UserActionExecutions.Execute(user, action);
		}
	}

}
