/*
 * Schedules and runs attacks in the current session. Candidates are attackers with a non-null
 * owner, unlocked, with a valid target and ready to attack. GetNextEvent picks the candidate with
 * the earliest next attack time, or Never if there is none, and caches that event for the current
 * frame. Take then attacks with every candidate sharing that exact time, so simultaneous attacks
 * resolve in one step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Arr = System.Collections.ArrayList;
using Hash = System.Collections.Hashtable;
using Dict = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Future
{
	public class AttackerAttackCalculator : ProxyableCalculator<AttackerModel>
	{
		private Event cachedEvent;
		private int lastGetEventFrame = -1;

		protected Session currentSession { get { return Session.current; } }
		
		protected override void Take(AttackerModel context)
		{
			var attackers = GetTargetAttackers()
				.Where(x => x.GetNextAttackableAt() == context.GetNextAttackableAt())
				.ProtectFromRemove(Session.current.attackers);

			foreach (var attacker in attackers)
			{
				// Rechecked for each attacker because earlier attackers in this same loop have
				// already attacked.
				if (IsTarget(attacker))
					ProcessAttacker(attacker);
			}
			// Clearing the cache makes the next GetNextEvent recompute even within the same frame.
			cachedEvent = null;
		}

		private void ProcessAttacker(AttackerModel context)
		{
			var user = context.owner.GetValue(currentSession);
			var building = context.GetTargetBuilding(currentSession.buildings);
			var targetAttacker = context.GetTargetAttacker(currentSession.attackers);

			// Building and defender targets are handled independently; an attacker with both makes
			// both attacks.
			if (building != null)
			{
				var targetBuildings = context.GetTargetBuildings(currentSession);
				user.AttackBuilding(context, targetBuildings);
			}

			if (targetAttacker != null)
				user.AttackDefender(context, new List<AttackerModel> { targetAttacker });
		}

		private bool IsTarget(AttackerModel attacker)
		{
			return attacker.HasValidTarget(currentSession) && attacker.IsReadyForAttack(currentSession);
		}

		private IEnumerable<AttackerModel> GetTargetAttackers()
		{
			return Session.current.attackers
				.Where (x => x.owner.GetValue(Session.current) != null)
				.Unlocked()
				.Where(x => IsTarget(x));
		}

		protected override Event GetNextEvent()
		{
			if (lastGetEventFrame == Time.frameCount && cachedEvent != null)
				return cachedEvent;

			lastGetEventFrame = Time.frameCount;

			var next = GetTargetAttackers().MinOrDefault(x => x.GetNextAttackableAt());
			var result = next != null ?
				new Event(next.GetNextAttackableAt(), next) :
				Takable<AttackerModel>.Never;

			cachedEvent = result;
			return result;
		}
	}
}
