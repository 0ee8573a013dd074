/*
 * Covers the bookkeeping shared by skills that send no channel request: the building's SP is
 * emptied and its skill point cost is added to the team.
 */
using President.Models;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
    public static class NoneActiveSkillActionExtension
    {
        public static void NoneActiveSkill(this UserModel user, BuildingModel building)
        {
            building.AddSP(-building.maxSP);
            user.teamStatus.AddSkillPoint((int)building.skillPointCost);
        }
    }
}
