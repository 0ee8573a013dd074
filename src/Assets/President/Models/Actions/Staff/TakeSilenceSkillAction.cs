/*
 * Gives a building's silence skill its time limit; the base start-ability action handles
 * everything else and calls this override for the duration.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;
using UnityEngine;

namespace Assets.President.Models.Actions.Staff
{
	[PresidentActionAttribute(ActionType.BuildingSkill_takeSilence)]
	[MultiPlayActionAttribute(false)]
	public class TakeSilenceSkillAction : StartAbilitySkillAction<SilenceAbilityModel>
	{
		public TakeSilenceSkillAction()
		{
		}
		public TakeSilenceSkillAction(BuildingModel building) : base(building)
		{
		}
		protected override ScalableTimeSpan GetTimeLimit (BuildingActiveSkill ss)
		{
			// A direct cast, so an active skill of any other type throws InvalidCastException.
			TakeSilenceActiveSkill skill = (TakeSilenceActiveSkill)ss;
			return skill.skillParam.time;
		}
	}
}
