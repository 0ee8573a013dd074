namespace President.Models
{
    using System.Linq;
    using President.Networking;

    /// <summary>
    /// 宝箱を開ける
    /// The owner of the city opens the treasure box of a completed surprise and gets its
    /// rewards. The others in the room see the box open when the action reaches them; the owner's
    /// own screen opens it right after sending (SurpriseBase).
    /// </summary>
    [PresidentAction(ActionType.Surprise_open)]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class SurpriseOpenAction : PresidentAction
    {
        [SerializableField("surpriseId", "サプライズのID")]
        int m_surpriseId;

        [SerializableField("openUserId", "開けたユーザのID")]
        int m_openUserId;

        [SerializableField("rewards", "宝箱の中身"), Optional, OverwriteField]
        Reward[] m_rewards;

        public SurpriseOpenAction()
        {
        }

        public SurpriseOpenAction(SurpriseModel surprise, int openUserId)
        {
            m_surpriseId = surprise.id;
            m_openUserId = openUserId;
            m_rewards = surprise.rewards;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var surprise = currentSession.surprise;
            if (surprise == null || surprise.id != m_surpriseId || !surprise.isCompleted || surprise.isOpened)
                return true;

            surprise.Open();
            if (IsManageable(context) && m_rewards != null)
            {
                context.GetRewards(m_rewards.ToList(), false);
            }
            if (isRemoteAction)
            {
                currentSession.OnOpenSurprise(m_rewards);
            }
            return true;
        }
    }

    static class SurpriseOpenActionExtensions
    {
        /// <summary>
        /// Nothing is sent when the surprise is not the current one.
        /// </summary>
        public static SurpriseOpenAction OnOpenSurprise(this IHasUserExecutor user, int surpriseId, int openUserId)
        {
            var surprise = Session.current.surprise;
            if (surprise == null || surprise.id != surpriseId)
                return null;
            var action = new SurpriseOpenAction(surprise, openUserId);
            return user.Execute(action);
        }
    }
}
