/*
 * Finishes an in-progress rank-up on a target building at once, with a second building acting as
 * the skill source.
 */
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// ランクアップ中の建物を、即座に完了状態とする。
    /// </summary>
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_immediatelyCompleteBuilding)]
    public class ImmediatelyCompleteBuildingAction : DoubleTargetActiveSkillAction<BuildingModel>
    {
        public ImmediatelyCompleteBuildingAction()
        {
        }

        public ImmediatelyCompleteBuildingAction(BuildingModel building,BuildingModel target)
            : base(building,target)
        {
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var skillBuilding = GetPrimaryValue(user.buildings);
            var target = GetSecondaryValue(user.buildings);

            // When manageable, the completion and camera move are handed to the SKILL_INVOKE
            // context as a callback, so they run only when that context calls it; otherwise the
            // rank-up completes right away with no camera move.
            System.Action action = () => {
                user.buildings.ImmediatelyRankUpComplete(user, target);
                Grid.GridCamera.Instance.MoveToGrid(target.pos);
            };
            if (IsManageable(user))
            {   
                user.Emit(UserModel.EventType.SKILL_INVOKE, new Grid.SkillInvokeContext(skillBuilding, new List<BuildingModel> { target }, action));
            }
            else
            {
                user.buildings.ImmediatelyRankUpComplete(user, target);
            }
            Session.current.SetDirty();
            return true;
        }
    }

    static class ImmediatelyCompleteBuildingActionExtensions {
        /// <summary>
        /// Unlike the other helpers, this returns the action it built rather than Execute's result.
        /// </summary>
        public static ImmediatelyCompleteBuildingAction ImmedeitelyRankUpBuilding(this IHasUserExecutor user, BuildingModel building, BuildingModel target) {
            var action = new ImmediatelyCompleteBuildingAction(building, target); 
            user.Execute(action);
            return action;
        }
    }
}
