/*
 * Gives a building a time-limited product-generation boost through the shared start-ability flow;
 * this subclass only fixes the ability type and supplies how long it lasts.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
    /// <summary>
    /// アイテムランダム生成でのドロップアップ
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_increaseProductGenerateItem)]
    [MultiPlayAction(false)]
    public class BoostGenerateProductSkillAction : StartAbilitySkillAction<BoostGenerateProductAbilityModel>
    {
        public BoostGenerateProductSkillAction() { }

        public BoostGenerateProductSkillAction(BuildingModel building)
            : base(building)
        { }

        /// <summary>
        /// The duration comes from the skill's own parameters, and the cast requires the building's
        /// active skill to be a BoostGenerateProductActiveSkill.
        /// </summary>
        protected override ScalableTimeSpan GetTimeLimit(BuildingActiveSkill ss)
        {
            var skill = (BoostGenerateProductActiveSkill)ss;
            return skill.skillParam.time;
        }
    }
}
