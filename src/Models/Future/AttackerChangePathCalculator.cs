/*
 * Recomputes paths for attackers that have a non-null owner, are unlocked, and have a valid target
 * building but no valid path. GetNextEvent returns the candidate with the earliest change-path
 * time, or Never if none qualifies. Take repaths every candidate with that same time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Arr = System.Collections.ArrayList;
using Hash = System.Collections.Hashtable;
using Dict = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Future
{
	public class AttackerChangePathCalculator : ProxyableCalculator<AttackerModel>
	{
		protected override void Take(AttackerModel attacker)
		{
			// path_id holds the change-path time used to group attackers, not an identifier.
			var path_id = attacker.GetNextChangePathTime();
			var attackers = GetTargetAttackers()
				.Where(x => x.GetNextChangePathTime() == path_id)
				.ProtectFromRemove(Session.current.attackers);

			// A fresh cost map is created for each Take and shared by every SearchPathToTarget
			// call in that batch.
			var cost = new Dictionary<Vector2, int>();
			foreach (var a in attackers)
				ProcessAttacker(a, cost);
		}
		
		private void ProcessAttacker(AttackerModel attacker, Dictionary<Vector2, int> cost)
		{
			var user = attacker.owner.GetValue(Session.current);
			var path = attacker.SearchPathToTarget(Session.current, cost);

			user.ChangePath(attacker, path);
		}

		private IEnumerable<AttackerModel> GetTargetAttackers ()
		{
			var buildings = Session.current.buildings;
			return Session.current.attackers
				.Where (x => x.owner.GetValue(Session.current) != null)
				.Unlocked()
				.Where(x => x.HasValidTarget(Session.current))
				.Where(x => x.GetTargetBuilding(buildings) != null)
				.Where(x => !x.HasValidPath());
		}

		protected override Event GetNextEvent ()
		{
			var next = GetTargetAttackers().MinOrDefault(x => x.GetNextChangePathTime());
			if (next != null)
			{
				var t = next.GetNextChangePathTime();
				return new Event(t, next);
			}
			return Never;
		}
	}
}
