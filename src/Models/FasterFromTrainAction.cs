/*
 * Boosts a building with trains: the constructor moves the building's collectedAt back by the
 * boost span and stores that start time, and execution finds the building among the user's
 * buildings, emits the boost event and then hands it that start time.
 */
namespace President.Models
{
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Building_fasterFromTrain)]
    public class FasterFromTrainAction : BuildingAction
    {
        [SerializableField("train")]
        protected Def<Defs.TrainDef>.Ref m_train;
        [SerializableField("times")]
        protected XorInt m_times;
        [SerializableField("fastedStartedAt")]
        protected System.DateTime m_fastedStartedAt;

        public FasterFromTrainAction() { }

        public FasterFromTrainAction(BuildingModel building, Defs.TrainDef train, int times)
            : base(building)
        {
            m_train = train.Reference;
            m_times = times;
            // Relies on m_train and m_times being set above; capacity 30 and times 2 give 60
            // seconds, so the start is one minute before collectedAt.
            m_fastedStartedAt = building.collectedAt.Subtract(GetBoostTime(building));
        }

        private System.TimeSpan GetBoostTime(BuildingModel tar)
        {
            // Capacity is taken per building, so the same train can give different spans.
            int time = m_train.Value.GetCapacity(tar) * m_times;
            var span = System.TimeSpan.FromSeconds(time);
            return span;
        }

        public override bool PrepareImpl(UserModel context)
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var model = GetValue(user.buildings);
            model.Emit(BuildingModel.EventType.BOOST_FROM_TRAIN, GetBoostTime(model));
            model.FasterFromTrain(m_fastedStartedAt);
            return true;
        }
    }

    public static class FasterFromTrainActionExtensions
    {
        public static FasterFromTrainAction FasterFromTrain(this IHasUserExecutor user,
            BuildingModel model, Defs.TrainDef train, int times)
        {
            var action = new FasterFromTrainAction(model, train, times);
            // Runs the new action through the shared executor and returns it.
            return UserActionExecutions.Execute(user, action);
        }
    }
}
