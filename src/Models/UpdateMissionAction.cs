/*
 * Carries a snapshot of a mission's condition progress. The constructor copies the progress list,
 * so counting that happens after construction does not change what is sent. On execution, only a
 * remote copy applies the progress through UpdateCondition; a local execution just marks the user
 * dirty.
 */
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// ミッション進捗
    /// Sends the progress of a mission's conditions. The progress is already counted here
    /// (Missions.CheckCondition); a copy that comes from elsewhere takes it over.
    /// </summary>
    [PresidentAction(ActionType.Mission_update)]
    [MultiPlayAction(false)]
    public class UpdateMissionAction : SingleTargetAction<MissionModel>
    {
        [SerializableField("progresses", "条件の進捗")]
        protected List<MissionConditionProgressModel> m_progresses = new List<MissionConditionProgressModel>();

        public UpdateMissionAction()
        {
        }

        public UpdateMissionAction(MissionModel mission)
            : base(mission)
        {
            m_progresses = new List<MissionConditionProgressModel>(mission.progresses);
        }

        public override bool ExecuteImpl(UserModel user)
        {
            if (isRemoteAction)
            {
                // A remote copy whose mission is not found changes nothing but still succeeds.
                var mission = GetValue(user.missions);
                if (mission != null)
                {
                    user.missions.UpdateCondition(mission, m_progresses);
                }
            }
            // This call passes two false flags, unlike the plain SetDirty() of the other mission
            // actions.
            user.SetDirty(false, false);
            return true;
        }
    }

    static class UpdateMissionActionExtensions
    {
        public static UpdateMissionAction UpdateMission(this IHasUserExecutor user, MissionModel mission)
        {
            return user.Execute(new UpdateMissionAction(mission));
        }
    }
}
