/*
 * Starts a coin-boost ability on a building through the generic start-ability base. This subclass
 * only supplies the time limit, which it takes from the coin-boost skill's parameters.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;
using Message;
using UnityEngine;

namespace Assets.President.Models.Actions.Staff
{
	[PresidentActionAttribute(ActionType.BuildingSkill_increaseCoin)]
	[MultiPlayActionAttribute (false)]
	public class BoostCoinSkillAction : StartAbilitySkillAction<BoostCoinAbilityModel>
	{
		public BoostCoinSkillAction()
		{
		}

		public BoostCoinSkillAction(BuildingModel building)
			: base(building)
		{
		}

		protected override ScalableTimeSpan GetTimeLimit(BuildingActiveSkill ss)
		{
			// The direct cast throws InvalidCastException for any skill that is not a
			// BoostCoinActiveSkill.
			var skill = (BoostCoinActiveSkill)ss;

			return skill.skillParam.time;
		}
	}
}
