/*
 * Tells the friend-social manager that the user given by userId has started writing a message; the
 * action is not sequential.
 */
namespace President.Models
{
    using President.Networking;

    [PresidentAction(ActionType.Social_beginWriteMessage)]
    [NotSequencial]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    public class SocialBeginWriteMessage : PresidentAction
    {
        public SocialBeginWriteMessage()
            : base()
        {
        }

        public override bool ExecuteImpl(UserModel context)
        {
            SingletonBehaviour<FriendSocialManager>.Instance.BeginWriteMessage(userId);
            return true;
        }
    }

    static class SocialBeginWriteMessageExtensions
    {
        public static SocialBeginWriteMessage NotifyBeginWriteMessage(this IHasUserExecutor user)
        {
            var action = new SocialBeginWriteMessage();
            // Only a social action executor runs the action; with any other executor it is dropped
            // and null is returned.
            if (user.executor is SocialActionExecutor)
                return user.Execute(action);
            return null;
        }
    }
}
