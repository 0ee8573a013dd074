/*
 * Waits while a promotion context exists. It moves to WaitingForStartPromoteState once the context
 * is executable, the user can pay, and the user's level reaches the promotion's level.
 */
using UnityEngine;
using President.Models;

namespace President.Grid.PromotionControllerStates
{
	public class WaitingForPromotionResourceState : WaitingForResourceState
	{
		public WaitingForPromotionResourceState () : base () { }
		
		protected override bool IsWaiting ()
		{
			return model.promotionContext != null;
		}
		
		protected override bool CheckResource ()
		{
			PromotionContext context = model.promotionContext;
			return context.executable && m_user != null
				&& m_user.IsPayable(context.promotion)
				&& !(context.promotion.level > m_user.level);
		}
		
		protected override void Foward ()
		{
			Enter<WaitingForStartPromoteState> ();
		}
	}
}
