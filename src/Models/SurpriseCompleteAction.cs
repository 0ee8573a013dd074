namespace President.Models
{
    using System;
    using President.Networking;

    /// <summary>
    /// サプライズ達成
    /// The surprise's count is used up: it turns into a treasure box that can be opened until
    /// expire and holds rewards. Both come from the surprise unless the server's copy of the
    /// action brings others.
    /// </summary>
    [PresidentAction(ActionType.Surprise_complete)]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    public class SurpriseCompleteAction : PresidentAction
    {
        [SerializableField("surpriseId", "サプライズのID")]
        int m_surpriseId;

        [SerializableField("completeUserId", "達成したユーザのID")]
        int m_completeUserId;

        [SerializableField("expire", "宝箱を開けられる期限"), Optional, OverwriteField]
        DateTime m_expire;

        [SerializableField("rewards", "宝箱の中身"), Optional, OverwriteField]
        Reward[] m_rewards;

        public SurpriseCompleteAction()
        {
        }

        public SurpriseCompleteAction(SurpriseModel surprise, int completeUserId)
        {
            m_surpriseId = surprise.id;
            m_completeUserId = completeUserId;
            // A surprise without its own expiry keeps the box open for its duration (seconds).
            m_expire = surprise.expire.IsValid() ? surprise.expire : TimeProvider.time + TimeSpan.FromSeconds(surprise.duration);
            m_rewards = surprise.rewards;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var surprise = currentSession.surprise;
            if (surprise == null || surprise.id != m_surpriseId)
                return true;
            currentSession.OnCompleteSurprise(m_expire, m_rewards);
            return true;
        }
    }

    static class SurpriseCompleteActionExtensions
    {
        /// <summary>
        /// Nothing is sent when the surprise is not the current one.
        /// </summary>
        public static SurpriseCompleteAction OnCompleteSurprise(this IHasUserExecutor user, int surpriseId, int completeUserId)
        {
            var surprise = Session.current.surprise;
            if (surprise == null || surprise.id != surpriseId)
                return null;
            var action = new SurpriseCompleteAction(surprise, completeUserId);
            return user.Execute(action);
        }
    }
}
