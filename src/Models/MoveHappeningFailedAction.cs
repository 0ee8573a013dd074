/*
 * Removes a monster happening that left without being beaten. PrepareImpl locks it like the other
 * monster actions. ExecuteImpl calls Left and removes it from the session, and no rewards are
 * granted.
 */
namespace President.Models
{
    /// <summary>
    /// 怪獣退場
    /// The monster reached the far side of the city without being beaten and leaves it; there
    /// is no reward.
    /// </summary>
    [PresidentAction(ActionType.Happening_movableFailed, "怪獣退場")]
    [MultiPlayAction(false)]
    public class MoveHappeningFailedAction : PresidentAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        public MoveHappeningFailedAction()
        {
        }

        public MoveHappeningFailedAction(MoveHappeningModel happening)
        {
            m_userHappeningId = happening.userHappeningId;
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
            // A missing happening is skipped, and the action still returns true and marks the
            // session dirty.
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            if (happening != null)
            {
                // Left runs before removal, matching the order of Beat in the complete action.
                happening.Left();
                currentSession.happenings.Remove(happening);
            }
            currentSession.SetDirty();
            return true;
        }
    }
}
