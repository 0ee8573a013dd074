/*
 * Applies a friend's boost to a building on the receiving side. A building still under
 * construction or in promotion has its start time moved one hour earlier, and a gold-use effect
 * plays on its grid node. The extension methods create the send and receive actions and run them
 * through a user's executor.
 */
namespace President.Models
{
    using President.Grid;
    using System;
    using UnityEngine;

    [PresidentAction(ActionType.Social_recvBoost)]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    [NotNeedSenderObject]
    [Version(105)]
    public class HelpRecvAction : BuildingAction
    {
        [SerializableField("visitorUserId")]
        protected Users.Ref m_visitor;

        public HelpRecvAction()
        {

        }

        public HelpRecvAction(BuildingModel building, UserModel visitor)
            : base(building)
        {
            m_visitor = (Users.Ref)visitor;
        }

        /// <summary>
        /// Example: a build started at 10:00 is moved to 9:00, so one hour of remaining time is
        /// skipped.
        /// </summary>
        static readonly TimeSpan BoostTime = new TimeSpan(1, 0, 0);

        public override bool ExecuteImpl(UserModel context)
        {
            var building = target.GetValue(currentSession.buildings);
            // Only one phase is boosted: construction takes precedence, and a phase that can
            // already be completed gets no boost.
            if (!building.completed && !building.isCompletable)
            {
                building.buildStartedAt = building.buildStartedAt - BoostTime;
            }
            else if (building.isPromoting && !building.isPromotionCompletable)
            {
                building.promotion.startedAt = building.promotion.startedAt - BoostTime;
            }

            var node = SingletonBehaviour<GridFacade>.Instance.Retrieve(building);
            // The effect is skipped when the building has no node on the grid.
            if (node != null)
                SingletonBehaviour<GridFacade>.Instance.PlayGoldUseEffect(node);

            return true;
        }
    }

    static class HelpActionExtensions
    {
        public static HelpSendAction HelpSend(this IHasUserExecutor user, BuildingModel building, UserModel owner)
        {
            return user.Execute(new HelpSendAction(building, owner));
        }

        public static HelpRecvAction HelpRecv(this IHasUserExecutor user, BuildingModel building, UserModel visitor)
        {
            return user.Execute(new HelpRecvAction(building, visitor));
        }
    }
}
