/*
 * Marks a mini mission as finished on behalf of a recorded user; the type is marked Obsolete. The
 * extension takes the completing user from the executor cast to UserModel. The executor must
 * therefore be a UserModel, because the cast result is dereferenced directly.
 */
using System;
using UnityEngine;

namespace President.Models
{
    [PresidentAction(ActionType.AreaMission_complete)]
    [MultiPlayAction(false)]
    [Obsolete]
    public class FinishMiniMissionAction : SingleTargetAction<MiniMissionModel>
    {
        [SerializableField("completeUserId")]
        private Users.Ref m_completeUser;

        public FinishMiniMissionAction()
        {
        }

        public FinishMiniMissionAction(MiniMissionModel model, Users.Ref user)
            : base(model)
        {
            this.m_completeUser = user;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var mission = this.GetValue(user.miniMissions);
            // The mission is finished for the user recorded at construction, not for the user
            // executing the action.
            user.miniMissions.Finish(mission, m_completeUser);
            // The action's own user is marked dirty with both flags true, whereas the collecting
            // actions pass false to the executing user.
            this.self.SetDirty(true, true);
            return true;
        }
    }

    static class FinishMiniMissionActionExtensions
    {
        public static FinishMiniMissionAction FinishMiniMission(this IHasUserExecutor user, MiniMissionModel model)
        {
            var action = new FinishMiniMissionAction(model, (user as UserModel).Reference);
            return UserActionExecutions.Execute(user, action);
        }
    } // FinishMiniMissionActionExtensions
} // President.Models
