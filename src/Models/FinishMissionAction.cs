namespace President.Models
{
    /// <summary>
    /// ミッション完了
    /// The mission is done: it is marked finished and its rewards are paid.
    /// </summary>
    [PresidentAction(ActionType.Mission_complete)]
    [MultiPlayAction(false)]
    public class FinishMissionAction : SingleTargetAction<MissionModel>
    {
        public FinishMissionAction()
        {
        }

        public FinishMissionAction(MissionModel mission)
            : base(mission)
        {
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var mission = GetValue(user.missions);
            // A mission finished before is not paid twice.
            if (mission != null && !mission.completed)
            {
                user.missions.Finish(mission);
                user.missions.GetReward(mission);
            }
            user.SetDirty();
            return true;
        }
    }

    static class FinishMissionActionExtensions
    {
        public static FinishMissionAction FinishMission(this IHasUserExecutor user, MissionModel mission)
        {
            return user.Execute(new FinishMissionAction(mission));
        }
    }
}
