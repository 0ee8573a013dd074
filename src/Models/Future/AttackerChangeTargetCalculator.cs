/*
 * Reassigns targets for attackers that have lost a valid one. It only considers attackers whose
 * owner still resolves in the current session, that are unlocked, and that have no valid target.
 * GetNextEvent fires at the current time whenever any such attacker exists. Take then runs
 * ProcessAttacker on every matching attacker, not only the one in the event. ProcessAttacker
 * prefers a nearby enemy unit, then an enemy building, and otherwise finishes the attacker.
 */
namespace President.Models.Future
{
	using UnityEngine;
	using System;
	using System.Linq;
	using System.Collections;
	using System.Collections.Generic;

	public class AttackerChangeTargetCalculator : ProxyableCalculator<AttackerModel>
	{
		protected override void Take(AttackerModel attacker)
		{
			// The lazy query is passed through ProtectFromRemove with the session's attacker
			// collection before the loop, because ProcessAttacker may call Finish on attackers
			// while the loop runs.
			var attackers = GetTargetAttackers()
				.ProtectFromRemove(Session.current.attackers);

			var user = attacker.owner.GetValue(Session.current);
			foreach (var a in attackers)
				ProcessAttacker(a);
		}

		void ProcessAttacker(AttackerModel attacker)
		{
			var user = attacker.owner.GetValue(Session.current);
            var buildings = Session.current.buildings;
            var attackers = Session.current.attackers;

            // Attackers that can counterattack, and all defenders, look for an enemy unit first;
            // when one is found they return without considering buildings.
            if (attacker.def.canCounterattack || attacker.IsDefender)
            {
                AttackerModel newTargetDefender = null;

                // Defenders search attackers of their own defense type, and attackers search
                // defenders of it.
                var defenderAttackers = attacker.IsDefender
                    ? attackers.GetDefenceTypeAttackers(attacker.def.defenseType)
                    : attackers.GetDefenceTypeDefenders(attacker.def.defenseType);

                // Keeps living units of other users or teams, limits only non-defenders to
                // searchRange, sorts by distance and lets Choose pick among the three nearest,
                // with null as the fallback. Example: with searchRange 5, a unit at distance 6 is
                // dropped for an attacker but kept for a defender.
                newTargetDefender = defenderAttackers
                    .Where(x => { return x.hp > 0 && !x.owner.IsSameUserOrTeam(attacker.owner); })
                    .Where(x => { return attacker.IsDefender ? true : (attacker.gridPos - x.gridPos).magnitude < attacker.def.searchRange; })
                    .OrderBy(x => { return (attacker.gridPos - x.gridPos).magnitude; })
                    .Take(3)
                    .Choose(null);

                if (newTargetDefender != null)
                {
                    user.ChangeTargetDefender(attacker, newTargetDefender);
                    return;
                }
            }

			if (!attacker.IsDefender)
			{
				var targetBuilding = (BuildingModel)null;

				bool hasAttackableBuildings = false;
				// Team play checks only the first user of the first opposing team. Free-for-all
				// ORs the check over every user not on the same user or team. Single play checks
				// the owner's own attackables entry.
				if (Session.current.isMulti)
				{
					if (Session.current.isTeamMulti)
					{
						var opponentTeam = Session.current.GetOppositeTeams(user).FirstOrDefault();
						if (opponentTeam != null)
						{
							var opponentUser = opponentTeam.users.FirstOrDefault();
							hasAttackableBuildings = buildings.attackables[opponentUser].HasAttackableBuildings(new[] { attacker.def });
						}
					}
					else
					{
						var opponents = Session.current.allUsers.Where(x => x.IsSameUserOrTeam(user) == false);
						foreach (var opponent in opponents)
							hasAttackableBuildings |= buildings.attackables[opponent].HasAttackableBuildings(new[] { attacker.def });
					}
				}
				else
				{
					hasAttackableBuildings = buildings.attackables[user].HasAttackableBuildings(new[] { attacker.def });
				}

				// GetNextTargetBuilding is only called when some building is attackable; otherwise
				// the target stays null and the attacker is finished.
				if (hasAttackableBuildings)
					targetBuilding = attacker.GetNextTargetBuilding(buildings);

                if (targetBuilding == null)
				{
					user.Finish(attacker);
				}
				else
				{
					user.ChangeTarget(attacker, targetBuilding);
				}
			}
			else
			{
				// A defender that found no enemy unit is finished.
				user.Finish(attacker);
			}
		}

		IEnumerable<AttackerModel> GetTargetAttackers()
		{
			var buildings = Session.current.buildings;
			return Session.current.attackers
				.Where(x => x.owner.GetValue(Session.current) != null)			// 내가 죽인 놈은 타겟 바꾸면 안됨
				.Unlocked()
				.Where(x => !x.HasValidTarget(Session.current));
		}

        protected override Event GetNextEvent()
		{
			var attacker = GetTargetAttackers().FirstOrDefault();

			if (attacker != null)
				return new Event(TimeProvider.time, attacker);
			return Never;
		}
	}
}
