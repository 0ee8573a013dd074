namespace President.Models
{
    using President.Grid;
    using President.Networking;

    /// <summary>
    /// 訪問者の移動
    /// A visitor walks to a building of the city being visited. It counts as a local action for
    /// the one who moves, and the others see it through the server.
    /// </summary>
    [PresidentAction(ActionType.Social_move)]
    [NotSequencial]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class SocialMoveVisitorAction : PresidentAction
    {
        [SerializableField("visitorId", "移動する訪問者のID")]
        int m_visitorId;

        [SerializableField("buildingHash", "移動先の建物")]
        CollectionManager<BuildingModel>.Ref m_building;

        public SocialMoveVisitorAction()
        {
        }

        public SocialMoveVisitorAction(int visitorId, BuildingModel building)
        {
            m_visitorId = visitorId;
            m_building = new CollectionManager<BuildingModel>.Ref(building);
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var visitor = SingletonBehaviour<FriendSocialManager>.Instance.GetVisitor(m_visitorId);
            var building = m_building.GetValue(currentSession.buildings);
            // A visitor that is gone or cannot move stays as it is, and the action still succeeds.
            if (visitor == null || building == null || !visitor.isMovable)
                return true;
            visitor.targetBuildingModel = building;
            visitor.stateManager.Enter<VisitorWalk>();
            return true;
        }
    }

    public static class SocialMoveVisitorActionExtensions
    {
        public static SocialMoveVisitorAction MoveVisitorTo(this IHasUserExecutor user, int visitorId, BuildingModel building)
        {
            var action = new SocialMoveVisitorAction(visitorId, building);
            return user.Execute(action);
        }
    }
}
