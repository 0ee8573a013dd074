/*
 * Produces attackers from buildings that have a generation ability. GetNextEvent picks the
 * unlocked producing building with the earliest nextProductAttackerAt. It schedules that building
 * at that time, or at the current time if it has passed. Take then chooses a target building for
 * the owner from the building's position. It generates an attacker with the ability's def and
 * level.
 */
namespace President.Models.Future
{
	using System;
	using System.Linq;
	using UnityEngine;
	using Models.Defs;

	// userAttackerProduction
	public class AttackerGenerateCalculator : ProxyableCalculator<BuildingModel>
	{
		protected Session currentSession
		{
			get { return Session.current; }
		}

        protected override void Take(BuildingModel context)
		{
			var user = context.user.GetValue(currentSession);
			var buildings = currentSession.buildings; // 여전히 쓰는 부분이 있어서 
			var def = context.generateAttackerAbility.attacker;
			var level = context.generateAttackerAbility.level;
			var targetBuilding = Attackers.GetTargetBuilding(user, def, context.pos, buildings);
			user.generateAttacker(context, def, level, context.pos, targetBuilding);
		}
		
		protected override Event GetNextEvent()
		{
			var buildings = currentSession.buildings;
			var attackers = currentSession.attackers;
			var nextBuilding2 = buildings.producingAttackerBuildings.GetAll()
				.Unlocked()
				.Where(x => x.generateAttackerAbility != null)
				.MinOrDefault(x => x.nextProductAttackerAt);

			if (nextBuilding2 != null)
				return new Event(TimeProvider.time.Max(nextBuilding2.nextProductAttackerAt), nextBuilding2);

			return Never;
		}
	}
}
