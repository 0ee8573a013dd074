/*
 * Ends a monster happening as beaten. The action carries only the happening's id. PrepareImpl
 * finds the happening and locks it, so the other monster actions that check IsLocked are refused
 * while this one is pending. ExecuteImpl looks the happening up again, beats it, grants its
 * rewards and removes it from the session.
 */
namespace President.Models
{
    /// <summary>
    /// 怪獣撃退
    /// The monster's hp ran out: it is beaten and leaves, and the user gets its rewards.
    /// </summary>
    [PresidentAction(ActionType.Happening_movableComplete, "怪獣撃退")]
    [MultiPlayAction(false)]
    public class MoveHappeningCompleteAction : PresidentAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        public MoveHappeningCompleteAction()
        {
        }

        public MoveHappeningCompleteAction(MoveHappeningModel happening)
        {
            m_userHappeningId = happening.userHappeningId;
        }

        public override bool PrepareImpl(UserModel user)
        {
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            // Preparation fails when the happening is gone or another action has already locked
            // it.
            if (happening == null || IsLocked(happening))
            {
                return false;
            }
            Lock(happening);
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            // The happening is looked up again by id rather than kept from preparation. If it is
            // missing, nothing is granted, but the session is still marked dirty and true is
            // returned.
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            if (happening != null)
            {
                happening.Beat();
                // Rewards are granted before the happening leaves the session.
                user.GetRewards(happening.rewards, false);
                currentSession.happenings.Remove(happening);
            }
            currentSession.SetDirty();
            return true;
        }
    }

    public static class MoveHappeningCompleteActionExtensions
    {
        public static MoveHappeningCompleteAction MonsterComplete(this IHasUserExecutor user, MoveHappeningModel happening)
        {
            return user.Execute(new MoveHappeningCompleteAction(happening));
        }
    }
}
