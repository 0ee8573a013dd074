namespace President.Models
{
    /// <summary>
    /// ミッション開始
    /// The user takes on a mission; its time limit starts now.
    /// </summary>
    [PresidentAction(ActionType.Mission_start)]
    [MultiPlayAction(false)]
    public class StartMissionAction : SingleTargetAction<MissionModel>
    {
        public StartMissionAction()
        {
        }

        public StartMissionAction(MissionModel mission)
            : base(mission)
        {
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var mission = GetValue(user.missions);
            // A mission that is gone or already started is left as it is.
            if (mission != null && !mission.started)
            {
                user.missions.Accept(mission, time);
            }
            user.SetDirty();
            return true;
        }
    }

    static class StartMissionActionExtensions
    {
        public static StartMissionAction StartMission(this IHasUserExecutor user, MissionModel mission)
        {
            return user.Execute(new StartMissionAction(mission));
        }
    }
}
