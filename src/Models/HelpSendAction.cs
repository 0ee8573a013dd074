/*
 * Sends a boost from a visitor to the owner of a building, naming the building by hash and the
 * owner by user reference.
 */
namespace President.Models
{
    using President.Grid;
    using President.Networking;
    using System;
    using UnityEngine;

    [PresidentAction(ActionType.Social_sendBoost)]
    [NotNeedSenderObject]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    [Version(105)]
    public class HelpSendAction : PresidentAction
    {
        [SerializableField("hash")]
        protected CollectionManager<BuildingModel>.Ref m_building;
        [SerializableField("ownerUserId")]
        protected Users.Ref m_owner;

        public HelpSendAction()
            : base()
        {
        }

        public HelpSendAction(BuildingModel building, UserModel owner)
        {
            this.m_building = building.Reference();
            this.m_owner = (Users.Ref)owner;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            var building = m_building.GetValue(currentSession.buildings);
            // The boost is applied only when the context is neither self nor an NPC and the
            // session shows the player's own city. It then runs HelpRecv through the current
            // user's executor, with the sender as the visitor.
            if (IsManageable(context))
            {
            }
            else if (currentSession.isMyCity)
            {
                currentSession.user.HelpRecv(building, context);
            }
            return true;
        }
    }
}
