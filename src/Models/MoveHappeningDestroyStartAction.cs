/*
 * Starts a monster's attack. The action names its target building through the BuildingAction base
 * and carries the happening id. ExecuteImpl points the happening at that building, passing the
 * action's time.
 */
namespace President.Models
{
    /// <summary>
    /// 怪獣破壊開始
    /// The monster stops at a building it targets and starts wrecking it; it stands still until
    /// MoveHappeningDestroyEndAction.
    /// </summary>
    [PresidentAction(ActionType.Happening_movableDestroyStart, "怪獣破壊開始")]
    [MultiPlayAction(false)]
    public class MoveHappeningDestroyStartAction : BuildingAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        public MoveHappeningDestroyStartAction()
        {
        }

        public MoveHappeningDestroyStartAction(MoveHappeningModel happening, BuildingModel building)
            : base(building)
        {
            m_userHappeningId = happening.userHappeningId;
        }

        /// <summary>
        /// This class does not override PrepareImpl, so unlike the complete, destroy-end and failed
        /// actions it takes no lock on the happening.
        /// </summary>
        public override bool ExecuteImpl(UserModel user)
        {
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            var building = GetValue(currentSession.buildings);
            // If either the happening or the building is gone, nothing happens, but the action
            // still succeeds and marks the session dirty.
            if (happening != null && building != null)
            {
                happening.Attack(building, time);
            }
            currentSession.SetDirty();
            return true;
        }
    }

    static class MoveHappeningDestroyStartActionExtensions
    {
        public static MoveHappeningDestroyStartAction MonsterDestroyStart(this IHasUserExecutor user, MoveHappeningModel happening, BuildingModel building)
        {
            return user.Execute(new MoveHappeningDestroyStartAction(happening, building));
        }
    }
}
