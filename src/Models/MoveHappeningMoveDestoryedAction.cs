/*
 * Carries out a monster crossing a building it passes over. The action stores the happening id,
 * the building (through BuildingAction) and a damage hash; on execution it looks both objects up
 * in the current session and lets the happening break the building. The MonsterMoveDestroyed
 * extension builds the action and runs it through the user's executor.
 */
namespace President.Models
{
    /// <summary>
    /// 怪獣通過
    /// The monster walks over a building it does not target and breaks it in passing.
    /// </summary>
    [PresidentAction(ActionType.Happening_movableMoveDestroyed, "怪獣通過")]
    [MultiPlayAction(false)]
    public class MoveHappeningMoveDestoryedAction : BuildingAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        /// <summary>
        /// Generated once here and sent, so every client gives the damage the same hash.
        /// </summary>
        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        public MoveHappeningMoveDestoryedAction()
        {
        }

        public MoveHappeningMoveDestoryedAction(MoveHappeningModel happening, BuildingModel building)
            : base(building)
        {
            m_userHappeningId = happening.userHappeningId;
            m_abilityHash = HashGenerator.defaultGenerator.Generate();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            var building = GetValue(currentSession.buildings);
            // A monster or building that is no longer in the session is skipped, yet the action
            // still marks the session dirty and returns true.
            if (happening != null && building != null)
            {
                using (currentSession.buildings.Modify(building, true))
                {
                    // Pass runs inside the buildings' Modify scope, so the damage is made while
                    // that scope is open.
                    happening.Pass(building, m_abilityHash);
                }
            }
            currentSession.SetDirty();
            return true;
        }
    }

    static class MoveHappeningMoveDestoryedActionExtensions
    {
        public static MoveHappeningMoveDestoryedAction MonsterMoveDestroyed(this IHasUserExecutor user, MoveHappeningModel happening, BuildingModel building)
        {
            return user.Execute(new MoveHappeningMoveDestoryedAction(happening, building));
        }
    }
}
