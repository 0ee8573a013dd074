/*
 * Moves the hunting target to another building. The extension picks a movable building for the
 * hunt, and ExecuteImpl passes the matching session hunt and the resolved building to the
 * session's UpdateHunt with a count of -1. The action is not sequential.
 */
namespace President.Models
{
    using President.Networking;

    [PresidentAction(ActionType.Hunt_update)]
    [NotSequencial]
    [NotNeedSenderObject]
    [Version(3)]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    public class HuntUpdateAction : PresidentAction
    {
        [SerializableField("userHuntId")]
        XorInt m_id;

        [SerializableField("hash"), OverwriteField]
        CollectionManager<BuildingModel>.Ref m_building;

        public HuntUpdateAction()
        {

        }

        public HuntUpdateAction(HuntingModel hunt, BuildingModel next)
        {
            this.m_id = hunt.id;
            if (next != null)
            {
                this.m_building = next.Reference();
            }
            else
            {
                // A missing next building is stored as a reference to an empty hash, so the field
                // is never null.
                this.m_building = new CollectionManager<BuildingModel>.Ref(string.Empty);
            }
        }

        public HuntingModel GetHuntingModel()
        {
            // A hunt id that differs from the session's current hunt yields null, which is passed
            // to UpdateHunt as is.
            if (currentSession.hunt != null && currentSession.hunt.id == m_id)
                return currentSession.hunt;
            return null;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var building = m_building.GetValue(currentSession.buildings);
            currentSession.UpdateHunt(GetHuntingModel(), building, -1);
            return true;
        }
    }

    static class HuntUpdateActionExtensions
    {
        public static HuntUpdateAction HuntUpdate(this IHasUserExecutor user, HuntingModel hunt, BuildingModel building)
        {
            return user.Execute(new HuntUpdateAction(hunt, hunt.GetMovableBuilding(building)));
        }
    }
}
