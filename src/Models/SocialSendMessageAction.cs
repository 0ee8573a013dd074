namespace President.Models
{
    using President.Networking;

    /// <summary>
    /// メッセージ送信
    /// A chat line to everyone in the room (friends visiting a city, or the players of a match).
    /// It shows when the server hands it back, for the sender too.
    /// </summary>
    [PresidentAction(ActionType.Social_sendMessage)]
    [MultiPlayAction(false)]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    public class SocialSendMessageAction : PresidentAction
    {
        [SerializableField("message", "メッセージ")]
        string m_message;

        [SerializableField("system", "ゲームが出すメッセージか"), Optional]
        bool m_system;

        public SocialSendMessageAction()
        {
        }

        public SocialSendMessageAction(string message, bool system)
        {
            m_message = message;
            m_system = system;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            // userId is the user who wrote the message.
            SingletonBehaviour<FriendSocialManager>.Instance.UpdateMessage(userId, m_message, m_system);
            return true;
        }
    }

    static class SocialSendMessageActionExtensions
    {
        /// <summary>
        /// system marks a message the game writes for the player, such as a leave notice.
        /// </summary>
        public static SocialSendMessageAction SendMessageToFriend(this IHasUserExecutor user, string message, bool system)
        {
            var action = new SocialSendMessageAction(message, system);
            return user.Execute(action);
        }
    }
}
