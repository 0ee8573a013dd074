/*
 * Schedules area abilities that belong to the current user and are unlocked, taking the one with
 * the earliest completedAt first. Take calls DeleteInvoke and then AreaAbilityFinish for it.
 */
using System;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Future
{
	public class AreaAbilityCalculator : ProxyableCalculator<AreaAbilityModel>
	{
		protected override void Take (AreaAbilityModel model)
		{
			model.DeleteInvoke(m_user);
			m_user.AreaAbilityFinish (model);
		}
		

		protected override Takable<AreaAbilityModel>.Event GetNextEvent ()
		{
			AreaAbilityModel nextModel = 
				Session.current.abilities.Where(x => !x.IsLocked() && x.user == m_user)
							.MinOrDefault(x => x.completedAt);
			if(nextModel != null)
			{
				// A completion time already in the past is clamped to now, so the event fires at
				// once.
				DateTime time = nextModel.completedAt < TimeProvider.time ? TimeProvider.time : nextModel.completedAt;
				return new Takable<AreaAbilityModel>.Event(time, nextModel);
			}
			else
			{
				return Takable<AreaAbilityModel>.Never;
			}
		}
	}
}
