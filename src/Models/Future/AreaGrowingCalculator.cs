/*
 * Fires an immediate event whenever the session has a pending area growing for an unlocked user.
 * Take enlarges the user's inviolable area to at least the growing's size and passes the result to
 * ExtendInMulti.
 */
using System;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Future
{
	public class AreaGrowingCalculator : ProxyableCalculator<UserModel>
	{
		
		public AreaGrowingCalculator ()
		{
		}

		public AreaGrowingCalculator (UserModel user)
		{
			m_user = user;
		}
		
		protected override void Take (UserModel context)
		{
			AreaGrowing ag = Session.current.GetNextGrowing (m_user, false);
			if (ag == null) {
				return;
			}
			InviolableArea iviArea = Session.current.GetInviolableArea (m_user);
			var ra = iviArea.rect;

			// Grows the rectangle one step at a time and stops at the first size whose Count
			// reaches ag.size.
			while (ra.Count < ag.size) {
				ra = ra.GetExpandedArea (1);
			}
			ExtendLandActionExtensions.ExtendInMulti (m_user, ra);
		}
		
		protected override Takable<UserModel>.Event GetNextEvent ()
		{
			if(m_user.IsLocked())
			{
				return Takable<UserModel>.Never;
			}

			AreaGrowing ag = Session.current.GetNextGrowing (m_user, false);
			if (ag != null) {
				return new Takable<UserModel>.Event (TimeProvider.time, m_user);
			} else {
				return Takable<UserModel>.Never;
			}
			
		}

	}
}
