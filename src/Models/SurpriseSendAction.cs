namespace President.Models
{
    using President.Networking;

    /// <summary>
    /// サプライズの応援依頼
    /// Asks friends to come and help with the surprise. It only goes out to them; nothing
    /// changes here.
    /// </summary>
    [PresidentAction(ActionType.Surprise_send)]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class SurpriseSendAction : PresidentAction
    {
        [SerializableField("surpriseId", "サプライズのID")]
        int m_surpriseId;

        public SurpriseSendAction()
        {
        }

        public SurpriseSendAction(int surpriseId)
        {
            m_surpriseId = surpriseId;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            return true;
        }
    }

    static class SurpriseSendActionExtensions
    {
        public static SurpriseSendAction SurpriseSendActionTapped(this IHasUserExecutor user, int surpriseId)
        {
            var action = new SurpriseSendAction(surpriseId);
            return user.Execute(action);
        }
    }
}
