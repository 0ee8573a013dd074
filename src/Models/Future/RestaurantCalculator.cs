/*
 * Simulates a restaurant event across an offline window from the constructor's two times.
 * Forwarding sums guests per minute from the guest-increase skills and turns it into one arrival
 * per interval. Each arrival hits a random target that still has hp, and the register skill
 * records it. The register's offline count is then set from spa coin and the latest sheet dirty
 * time. The coroutine finishes in a single step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using President.Models;
using President.Models.Future;
using President.Models.Skills.Passive;


namespace President.Models.Future
{
	public class RestaurantCalculator {
		private TimeSpan m_span;
		private DateTime m_from;
		public RestaurantCalculator(DateTime from,DateTime to)
		{
			m_span = to - from;
			m_from = from;
		}

		private static Logger s_logger = new Logger ("restaurant");
		public IEnumerator Forwarding(Session session)
		{
			RestaurantEventModel restaurant = Session.current.restaurantEvent;
			if (restaurant == null) {
				yield break;
			}
			
			UserModel user = session.user;
			
			var register = user
				.buildings.passiveSkillTypes[user]
				.Get (PassiveSkillType.RESTAURANT_REGISTER)
				.FirstOrDefault ();
			
			if (register == null) {
				yield break;
			}
			
			var guests = user
			.buildings.passiveSkillTypes[user]
			.Get (PassiveSkillType.RESTAURANT_INCREASE_GUEST)
			.Distinct ()
			.ToList ();
			
			var skills = guests.SelectMany (b => b.availablePassiveSkills.OfType<RestaurantIncreaseGuestPassiveSkill> ()).ToList ();
			int guestPerMin = skills.Sum (skill => skill.registerParam.m_gurestPerMin);
			// Seconds between guests, stretched by offlineScale; e.g. 4 guests/min and scale 2
			// give 30s, so a 300s window yields 10 arrivals. A guest sum of zero makes the
			// interval infinite, so no arrivals happen.
			float span = (60f / guestPerMin) * restaurant.offlineScale;
			var times = Math.Floor (m_span.TotalSeconds / span);
			
			for (int i = 0; i < times; i++) {
				// Live targets are gathered again on each arrival because the previous hit may
				// have dropped one to 0 hp, and the loop stops once none are left.
				var tt = restaurant.targets.Where (t => t.hp > 0).ToList ();
				if (tt.Count <= 0) {
					break;
				}

				var target = UnityUtils.Choose (tt);
				int damage = restaurant.power;
				target.hp = Mathf.Clamp(target.hp - damage, 0, target.maxHp);
				
				if (register.offlineTargets == null) {
					register.offlineTargets = new List<BattleTargetModel>();
				}
				// One entry per hit, so a target struck twice appears twice.
				register.offlineTargets.Add(target);
			}
			
			long spaCoin = session.user.population.spaMaxCoin;
			float spaTime = (float)user
				.buildings.passiveSkillTypes[user]
				.Get (PassiveSkillType.RESTAURANT_SHEET)
				.Select (b => (b.GetDirtyTime() - m_from).TotalSeconds)
				.MaxOrDefault(s => s);
			
			float spaMaxCoin = spaCoin * (spaTime * guestPerMin / 60);
			float spaIncreaseTime = spaTime * restaurant.offlineScale;
			// Coin is scaled by the fraction of spaIncreaseTime covered by one guest interval,
			// clamped to 0..1.
			register.offlineCount = (int)Mathf.Floor (spaMaxCoin * Mathf.Clamp01(span / spaIncreaseTime));
			
			yield break;
		}
	}
}
