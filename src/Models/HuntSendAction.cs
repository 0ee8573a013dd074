/*
 * Asks friends for help with a running hunt event. The action carries the hunt id and, when
 * executed, opens the help flow on the session's reserved hunt.
 */
namespace President.Models
{
    using President.Networking;

    [PresidentAction(ActionType.Hunt_send)]
    [NotNeedSenderObject]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    public class HuntSendAction : PresidentAction
    {
        [SerializableField("userHuntId", "開催されているネコイベントのID")]
        protected int m_userHuntId;

        public HuntSendAction()
            : base()
        {

        }

        public HuntSendAction(int userHuntId)
        {
            m_userHuntId = userHuntId;
        }

        /// <summary>
        /// Exposes the id given at construction; the parameterless constructor leaves it at 0.
        /// </summary>
        public int userHuntId { get { return m_userHuntId; } }

        public override bool ExecuteImpl(UserModel context)
        {
            currentSession.reservedHunt.OpenHelp();
            return true;
        }
    }

    static class HuntSendActionExtensions
    {
        public static HuntSendAction HuntHelpSend(this IHasUserExecutor user, int userHuntId)
        {
            // アタッチされていないのにここに来たら、nullを返してリクエスト送信を回避
            if (Session.current.hunt == null && Session.current.reservedHunt == null)
            {
                return null;
            }
            var action = new HuntSendAction(userHuntId);
            return user.Execute(action);
        }
    }
}
