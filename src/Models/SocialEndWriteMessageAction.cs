/*
 * Counterpart to SocialBeginWriteMessage: tells the friend-social manager that the user given by
 * userId has stopped writing a message.
 */
namespace President.Models
{
    using President.Networking;

    [PresidentAction(ActionType.Social_endWriteMessage)]
    [NotSequencial]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    public class SocialEndWriteMessage : PresidentAction
    {
        public SocialEndWriteMessage()
            : base()
        {
        }

        public override bool ExecuteImpl(UserModel context)
        {
            SingletonBehaviour<FriendSocialManager>.Instance.EndWriteMessage(userId);
            return true;
        }
    }

    static class SocialEndWriteMessageExtensions
    {
        public static SocialEndWriteMessage NotifyEndWriteMessage(this IHasUserExecutor user)
        {
            var action = new SocialEndWriteMessage();
            // As with the begin notice, only a social action executor runs it; otherwise null is
            // returned without executing.
            if (user.executor is SocialActionExecutor)
                return user.Execute(action);
            return null;
        }
    }

}
