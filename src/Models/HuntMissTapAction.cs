/*
 * Records a tap that missed the hunting target. The action carries the hunt id, the target user
 * and the building, and on execution it asks that building to search for the hunting target on
 * behalf of the acting user. It is flagged as a local action for the sender and as not sequential.
 */
namespace President.Models
{
    using President.Networking;

    [PresidentAction(ActionType.Hunt_missTap)]
    [NotSequencial]
    [Version(3)]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class HuntMissTapAction : PresidentAction
    {
        [SerializableField("userHuntId")]
        XorInt m_id;
        [SerializableField("toUserId")]
        Users.Ref m_owner;

        [SerializableField("hash")]
        CollectionManager<BuildingModel>.Ref m_building;

        public HuntMissTapAction()
        {

        }

        public HuntMissTapAction(BuildingModel building, HuntingModel hunt, UserModel owner)
        {
            this.m_id = hunt.id;
            this.m_owner = (Users.Ref)owner;
            this.m_building = building.Reference();
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var building = m_building.GetValue(currentSession.buildings);
            // A hash that no longer resolves to a building is skipped, and the action still
            // reports success.
            if (building != null) building.SearchHuntingTarget(context);
            return true;
        }
    }

    static class HuntMissTapActionExtensions
    {
        public static HuntMissTapAction HuntSearch(this IHasUserExecutor user, BuildingModel building, HuntingModel hunt, UserModel owner)
        {
            return user.Execute(new HuntMissTapAction(building, hunt, owner));
        }
    }
}
