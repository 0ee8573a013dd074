/*
 * Cancels a reserved happening before it starts, found by its user happening id. Preparation fails
 * when the session holds no reservation with that id, and otherwise locks it. Execution removes
 * the reservation and raises the user's notice count.
 */
using System.Linq;

namespace President.Models
{
	/// <summary>
	/// ハプニング未然防止
	/// </summary>
	[PresidentActionAttribute(ActionType.Happening_prevention)]
	[FriendSocialActionAttibute(false)]
	public class PreventionHappeningAction : PresidentAction
	{
		[SerializableField("userHappeningId")]
		int m_happening;

		public PreventionHappeningAction()
		{
		}

		/// <summary>
		/// 施設の未然防止
		/// </summary>
		public PreventionHappeningAction(HappeningReservedModel happening)
		{
			m_happening = happening.userHappeningId;
		}

		public override bool PrepareImpl(UserModel user)
		{
			var reserve = currentSession.reservedHappenings.FirstOrDefault(x => x.userHappeningId == m_happening);
			if (reserve != null)
			{
				Lock(reserve);
				return true;
			}
			return false;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			// The reservation is searched for again here. If it is missing, execution skips the
			// removal instead of failing, and the session is still marked dirty.
			var reserve = currentSession.reservedHappenings.FirstOrDefault(x => x.userHappeningId == m_happening);
			if (reserve != null)
			{
				currentSession.reservedHappenings.Remove(reserve);
				user.notice++;
			}
			currentSession.SetDirty();
			return true;
		}
	}

	static class PreventionHappeningActionExtensions
	{
		public static PreventionHappeningAction PreventionHappening(this IHasUserExecutor user, HappeningReservedModel reserve)
		{
			PreventionHappeningAction action = new PreventionHappeningAction(reserve);
			return UserActionExecutions.Execute(user, action);
		}
	}
}
