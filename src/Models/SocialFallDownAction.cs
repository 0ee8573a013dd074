/*
 * Makes a visiting user's character fall down. The action carries the visitor's user id, and on
 * execution the friend-social manager's visitor with that id enters the fall-down state. It is
 * flagged as local for the sender and as not sequential.
 */
namespace President.Models
{
    using President.Grid;
    using President.Networking;

    [PresidentAction(ActionType.Social_mobTap)]
    [NotSequencial]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class SocialFallDownAction : PresidentAction
    {
        [SerializableField("toUserId", "転ばせられるユーザーのID")]
        int m_falldownUserId;

        public SocialFallDownAction()
        {

        }

        public SocialFallDownAction(int targetId)
        {
            m_falldownUserId = targetId;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var visitor = SingletonBehaviour<FriendSocialManager>.Instance.GetVisitor(m_falldownUserId);
            // A visitor that cannot move is left as it is, and the action still succeeds.
            if (!visitor.isMovable)
                return true;
            visitor.stateManager.Enter<VisitorFallDown>();
            return true;
        }
    }

    static class SocialFallDownVisitorActionExtensions
    {
        public static SocialFallDownAction FallDownVisitor(this IHasUserExecutor user, Visitor v)
        {
            SocialFallDownAction action = new SocialFallDownAction(v.model.id);
            return user.Execute(action);
        }
    }
}
