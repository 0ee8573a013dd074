namespace President.Models
{
    using President.Networking;

    /// <summary>
    /// サプライズをタップ
    /// One tap (or count taps) on the surprise object. Every tap, whoever makes it, brings the
    /// surprise closer to done and pays the default reward (SurpriseBase.OnAction).
    /// </summary>
    [PresidentAction(ActionType.Surprise_tap)]
    [NotSequencial]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class SurpriseTapAction : PresidentAction
    {
        [SerializableField("surpriseId", "サプライズのID")]
        int m_surpriseId;

        [SerializableField("tapUserId", "タップしたユーザのID")]
        int m_tapUserId;

        [SerializableField("count", "タップ数")]
        int m_count;

        public SurpriseTapAction()
        {
        }

        public SurpriseTapAction(int surpriseId, int tapUserId, int count)
        {
            m_surpriseId = surpriseId;
            m_tapUserId = tapUserId;
            m_count = count;
        }

        public override bool IsCollectingAction()
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var surprise = currentSession.surprise;
            // A tap on a surprise that is gone or already done changes nothing.
            if (surprise == null || surprise.id != m_surpriseId || surprise.isCompleted)
                return true;

            var totalCount = surprise.totalCount + m_count;
            if (currentSession.surpriseObject != null)
            {
                currentSession.surpriseObject.OnAction(m_tapUserId, totalCount);
            }
            else
            {
                surprise.OnAction(totalCount);
            }
            return true;
        }
    }

    static class SurpriseTapActionExtensions
    {
        public static SurpriseTapAction SurpriseObjectTapped(this IHasUserExecutor user, int surpriseId, int tapUserId, int count)
        {
            var action = new SurpriseTapAction(surpriseId, tapUserId, count);
            return user.Execute(action);
        }
    }
}
