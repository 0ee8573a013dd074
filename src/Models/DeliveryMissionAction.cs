/*
 * Delivers one item to a mission. The action is built from the mission and the wanted delivery,
 * keeps only the item's reference, and on execution reports that item id as delivered to the
 * user's missions.
 */
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// ミッション納品
    /// Hands one of the items a mission asks for over to it; the items are paid then.
    /// </summary>
    [PresidentAction(ActionType.Mission_delivery)]
    [MultiPlayAction(false)]
    public class DeliveryMissionAction : SingleTargetAction<MissionModel>
    {
        [SerializableField("itemId", "納品するアイテム")]
        protected Def<ItemDef>.Ref m_item;

        public DeliveryMissionAction()
        {
        }

        public DeliveryMissionAction(MissionModel mission, DeliveryItemModel delivery)
            : base(mission)
        {
            m_item = delivery.item.Reference;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            // If the mission is no longer among the user's missions, nothing is delivered, but the
            // user is still marked dirty and the action still returns true.
            var mission = GetValue(user.missions);
            if (mission != null)
            {
                user.missions.DeliveryComplete(mission, m_item.id);
            }
            user.SetDirty();
            return true;
        }
    }

    static class DeliveryMissionActionExtensions
    {
        /// <summary>
        /// Builds the action, runs it through the user's executor and returns it.
        /// </summary>
        public static DeliveryMissionAction delivery(this IHasUserExecutor user, MissionModel mission, DeliveryItemModel item)
        {
            return user.Execute(new DeliveryMissionAction(mission, item));
        }
    }
}
