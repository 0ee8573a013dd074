/*
 * A skill action that does nothing: preparation and execution both report success without touching
 * the user or any building, and the extension method builds it for a building and runs it through
 * the executor.
 */
using President.Models;

namespace Assets.President.Models.Actions.Staff
{
    [PresidentActionAttribute(ActionType.BuildingSkill_none)]
    [MultiPlayAction(true)]
    public class NoneActiveSkillAction : ActiveSkillAction
    {
        public NoneActiveSkillAction()
        {
        }
        
        public NoneActiveSkillAction(BuildingModel building)
            : base(building)
        {
        }

        public override bool PrepareImpl(UserModel user)
        {
           return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
             return true;
        }

    }

    static class NoneActiveSkillActionExtension
    {
        /// <summary>
        /// Returns whatever Execute returns for the new action.
        /// </summary>
        public static NoneActiveSkillAction NoneActiveSkill(this IHasUserExecutor user, BuildingModel building)
        {
            return user.Execute(new NoneActiveSkillAction(building));
        }
    }

}
