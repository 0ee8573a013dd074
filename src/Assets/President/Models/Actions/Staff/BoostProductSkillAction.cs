/*
 * Starts a product-boost ability on a building through the generic start-ability base. This
 * subclass only supplies the time limit, which it takes from the product-boost skill's parameters.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
	[PresidentActionAttribute(ActionType.BuildingSkill_increaseProductItem)]
	[MultiPlayActionAttribute (false)]
	public class BoostProductSkillAction : StartAbilitySkillAction<BoostProductAbilityModel>
	{
		public BoostProductSkillAction()
		{
		}

		public BoostProductSkillAction(BuildingModel building)
			: base(building)
		{
		}

		protected override ScalableTimeSpan GetTimeLimit(BuildingActiveSkill ss)
		{
			// The direct cast throws InvalidCastException for any skill that is not a
			// BoostGenerateProductActiveSkill.
			var skill = (BoostGenerateProductActiveSkill)ss;

			return skill.skillParam.time;
		}
	}
}
