/*
 * Ends attackers when their lifetime runs out. The next event is the unlocked attacker with a
 * resolvable owner and the earliest deadTime, fired at that time or now if past. Take then
 * finishes it through its owner.
 */
namespace President.Models.Future
{
	using System;
	using System.Linq;
	using UnityEngine;
	using Models.Defs;

	public class AttackerLifetimeCalculator : ProxyableCalculator<AttackerModel>
	{
		protected Session currentSession
		{
			get { return Session.current; }
		}

		protected override void Take(AttackerModel context)
		{
			var user = context.owner.GetValue(currentSession);
			user.Finish(context);
		}

		protected override Event GetNextEvent()
		{
			var attackers = currentSession.attackers;

			var nextBuilding2 = attackers
				.Where (x => x.owner.GetValue(currentSession) != null)
				.Unlocked()
				.MinOrDefault(x => x.deadTime);

			if (nextBuilding2 != null)
				return new Event(TimeProvider.time.Max(nextBuilding2.deadTime), nextBuilding2);

			return Never;
		}
	}
}
