namespace President.Models
{
    using President.Grid;
    using President.Networking;

    /// <summary>
    /// お礼
    /// The owner of the city thanks a visitor, who waves back.
    /// </summary>
    [PresidentAction(ActionType.Social_thankYou)]
    [NotSequencial]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    [Version(App.VersionNumber.ThankYou)]
    public class SocialThankYouAction : PresidentAction
    {
        [SerializableField("toUserId", "お礼をされる訪問者のID")]
        int m_visitorId;

        public SocialThankYouAction()
        {
        }

        public SocialThankYouAction(int visitorId)
        {
            m_visitorId = visitorId;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var visitor = SingletonBehaviour<FriendSocialManager>.Instance.GetVisitor(m_visitorId);
            // A visitor that is gone or busy is left as it is, and the action still succeeds.
            if (visitor == null || !visitor.isMovable)
                return true;
            visitor.stateManager.Enter<VisitorHappy>();
            return true;
        }
    }

    static class SocialThankYouActionExtensions
    {
        public static SocialThankYouAction VisitorThankYou(this IHasUserExecutor user, int visitorId)
        {
            var action = new SocialThankYouAction(visitorId);
            return user.Execute(action);
        }
    }
}
