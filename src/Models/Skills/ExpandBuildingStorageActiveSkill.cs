/*
 * Paid skill that enlarges a building's storage. Its description fills the first placeholder with
 * skillParam.value. Invoke goes through PriceCheck, whose success callback expands the storage.
 */
using President.Models.Actions;
using President.Models;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.EXPAND_BUILDING_STORAGE)]
    public class ExpandBuildingStorageActiveSkill : DefalutBuildingActiveSkill
    {

        protected override string GetDescription()
        {
            return string.Format(descDef.description, skillParam.value);
        }

        public override SkillTargetType skillTargetType
        {
            get
            {
                return SkillTargetType.NONE;
            }
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            // The building's PrepareActiveSkill is passed to PriceCheck as one more callback,
            // after the success action.
            PriceCheck(user, building, () =>
            {
                user.ExpandBuildingStorage(building);
            },
                    building.PrepareActiveSkill);
        }
    }
}
