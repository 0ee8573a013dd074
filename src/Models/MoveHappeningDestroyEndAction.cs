/*
 * Finishes a monster's attack on a building. The constructor records the happening id and
 * generates the ability hash. PrepareImpl locks the happening in the same way as the other monster
 * actions. ExecuteImpl applies Destruction only while the happening is attacking a building that
 * still exists.
 */
namespace President.Models
{
    /// <summary>
    /// 怪獣破壊終了
    /// The monster has finished wrecking the building it stopped at: the building takes the
    /// damage and the monster walks on.
    /// </summary>
    [PresidentAction(ActionType.Happening_movableDestroyEnd, "怪獣破壊終了")]
    [MultiPlayAction(false)]
    public class MoveHappeningDestroyEndAction : PresidentAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        /// <summary>
        /// Generated once here and sent, so every client gives the damage the same hash.
        /// </summary>
        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        public MoveHappeningDestroyEndAction()
        {
        }

        public MoveHappeningDestroyEndAction(MoveHappeningModel happening)
        {
            m_userHappeningId = happening.userHappeningId;
            m_abilityHash = HashGenerator.defaultGenerator.Generate();
        }

        public override bool PrepareImpl(UserModel user)
        {
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            if (happening == null || IsLocked(happening))
            {
                return false;
            }
            Lock(happening);
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            // When isAttack is false or the building is missing, this is a no-op that still
            // returns true and marks the session dirty.
            if (happening != null && happening.isAttack)
            {
                var building = happening.building;
                if (building != null)
                {
                    // Destruction runs inside the session's Modify scope for that building, and
                    // the using block disposes the scope even if Destruction throws.
                    using (currentSession.buildings.Modify(building, true))
                    {
                        happening.Destruction(m_abilityHash);
                    }
                }
            }
            currentSession.SetDirty();
            return true;
        }
    }

    static class MoveHappeningDestroyEndActionExtensions
    {
        public static MoveHappeningDestroyEndAction MonsterDestroyEnd(this IHasUserExecutor user, MoveHappeningModel happening)
        {
            return user.Execute(new MoveHappeningDestroyEndAction(happening));
        }
    }
}
