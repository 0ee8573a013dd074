/*
 * Promotion form of the waiting-for-start state: it waits while a promotion context exists and
 * falls back once that context stops being executable or payable.
 */
using President.Models;

namespace President.Grid.PromotionControllerStates
{
	public class WaitingForStartPromoteState : WaitingForStartState
	{
		protected override bool IsWaiting()
		{
			return model.promotionContext != null;
		}

		protected override bool CheckResource()
		{
			var ctx = model.promotionContext;

			return ctx.executable && m_user.IsPayable(ctx.promotion);
		}

		protected override void Backward()
		{
			Enter<WaitingForPromotionResourceState>();
		}
	}
}
