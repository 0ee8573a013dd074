/*
 * Places a capsule item in a friend's city. The constructor records the item and both user ids
 * from the session, and ExecuteImpl asks the friend-social manager to set the capsule for the
 * acting user.
 */
namespace President.Models
{
    using President.Models.Defs;
    using President.Networking;

    [PresidentAction(ActionType.Social_selectCapsule)]
    [FriendSocialActionAttibute(false)]
    public class SocialCapsuleSelectAction : PresidentAction
    {
        [SerializableField("itemId", "カプセルのID")]
        int m_itemId;

        [SerializableField("toUserId", "カプセルを受け取る町の所有者のID")]
        int m_toUserId;

        [SerializableField("fromUserId", "カプセルを送った訪問者のID")]
        int m_fromUserId;

        public SocialCapsuleSelectAction()
        {
        }

        public SocialCapsuleSelectAction(int itemId)
        {
            this.m_itemId = itemId;
            // toUserId comes from the session's self, and fromUserId from the session's current
            // user.
            this.m_toUserId = Session.current.self.id;
            this.m_fromUserId = Session.current.user.id;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            // メインスレッド
            if (SingletonBehaviour<FriendSocialManager>.Instance.SetCapsule(userId, m_itemId))
            {
                // One capsule is taken from the current user's items only when the manager accepts
                // it, so a rejected selection costs nothing.
                Session.current.user.items.Sub(Def<ItemDef>.Get(m_itemId), 1);
            }
            return true;
        }
    }

    static class SocialCapsuleSelectActionExtensions
    {
        public static SocialCapsuleSelectAction SelectCapsule(this IHasUserExecutor user, int itemId)
        {
            SocialCapsuleSelectAction action = new SocialCapsuleSelectAction(itemId);
            return user.Execute(action);
        }
    }
}
