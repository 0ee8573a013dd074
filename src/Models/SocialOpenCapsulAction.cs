namespace President.Models
{
    using President.Grid;
    using President.Models.Defs;
    using President.Networking;

    /// <summary>
    /// カプセルを開ける
    /// The owner of the city opens the gift capsule a visitor holds and gets what is inside.
    /// Everyone in the room sees the visitor open it.
    /// </summary>
    [PresidentAction(ActionType.Social_openCapsule)]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class SocialOpenCapsulAction : PresidentAction
    {
        [SerializableField("toUserId", "カプセルを持ってきた訪問者のID")]
        int m_visitorId;

        [SerializableField("itemId", "カプセルのID")]
        int m_itemId;

        /// <summary>
        /// What the capsule holds: the capsule item itself unless the server says otherwise.
        /// </summary>
        [SerializableField("reward", "カプセルの中身"), Optional, OverwriteField]
        Reward m_reward;

        public SocialOpenCapsulAction()
        {
        }

        public SocialOpenCapsulAction(VisitorModel visitor)
        {
            m_visitorId = visitor.id;
            m_itemId = visitor.capsuleId;
            var reward = new ItemReward();
            reward.item = Def<ItemDef>.Get(m_itemId);
            reward.value = 1;
            m_reward = reward;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            // The opener gets the content; the other clients only see the visitor open it.
            if (IsManageable(context) && m_reward != null)
            {
                m_reward.Apply(context);
            }

            var visitor = SingletonBehaviour<FriendSocialManager>.Instance.GetVisitor(m_visitorId);
            if (visitor != null)
            {
                visitor.model.hasCapsule = false;
                var openerId = userId;
                visitor.stateManager.Enter<VisitorOpenCapsule>(s => s.StartOpen(openerId, m_visitorId, m_reward));
            }
            return true;
        }
    }

    static class SocialOpenCapsulActionExtensions
    {
        public static SocialOpenCapsulAction OpenCapsule(this IHasUserExecutor user, VisitorModel visitor)
        {
            var action = new SocialOpenCapsulAction(visitor);
            return user.Execute(action);
        }
    }
}
