/*
 * Game state that applies a follow or unfollow of the session's own user and then returns to the
 * in-game state; SetUp must set the wanted value before this state is entered.
 */
using UnityEngine;
using President.ViewModels;
using President.Models;

namespace President.App.MainStates
{
	public class FollowingState : InGameState
	{
		bool m_requestFollow;

		public void SetUp(bool follow)
		{
			m_requestFollow = follow;
		}

		protected override void EnterImpl()
		{
			SetFollow(m_requestFollow);
		}

		protected override void LeaveImpl()
		{

		}

		protected override void HandleAlert()
		{
			// ここでは強制終了
			Enter<InGameState>();
		}

		private void SetFollow(bool follow)
		{
			// Requests the change only when the shown state differs or is still unknown (null);
			// otherwise it just refreshes and leaves.
			if (gameUI.viewModel.isFollowedVisiable != follow || gameUI.viewModel.isFollowedVisiable == null)
			{
				UserRelationshipModel.SetFollow(currentUser.session.self.id, follow, (model) =>
					{
						gameUI.viewModel.isFollowedVisiable = follow;
						gameUI.viewModel.SetDirty();

						Enter<InGameState>();
					});
			}
			else
			{
				gameUI.viewModel.SetDirty();

				Enter<InGameState>();
			}
		}

	}
}
