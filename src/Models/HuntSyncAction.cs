/*
 * Synchronises the session's hunt state. The constructor records only the hunt id and the target
 * user, and ExecuteImpl installs whatever HuntingModel the hunt field holds into the session
 * through SetHunt.
 */
namespace President.Models
{
    using President.Networking;

    [PresidentAction(ActionType.Hunt_sync)]
    [NotNeedSenderObject]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    [Version(3)]
    public class HuntSyncAction : PresidentAction
    {
        [SerializableField("userHuntId")]
        XorInt m_id;
        [SerializableField("toUserId")]
        Users.Ref m_owner;

        /// <summary>
        /// The constructor never sets this field; if it holds nothing, SetHunt receives null.
        /// </summary>
        [SerializableField("hunt"), DontSerialize, OverwriteField]
        HuntingModel m_hunt;

        public HuntSyncAction()
        {

        }

        public HuntSyncAction(HuntingModel hunt, UserModel owner)
        {
            this.m_id = hunt.id;
            this.m_owner = (Users.Ref)owner;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            currentSession.SetHunt(m_hunt);
            return true;
        }
    }

    static class HuntSyncActionExtensions
    {
        public static HuntSyncAction HuntSync(this IHasUserExecutor user, HuntingModel hunt, UserModel owner)
        {
            return user.Execute(new HuntSyncAction(hunt, owner));
        }
    }
}
