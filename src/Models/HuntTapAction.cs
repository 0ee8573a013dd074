/*
 * Handles a tap that catches the hunting target. The extension works out the next tap count and,
 * while more taps remain, the building the target moves to. ExecuteImpl applies the tap through
 * the session's TapHunt and, when the action belongs to this player or their city, grants the
 * reward for that tap with on-screen effects.
 */
namespace President.Models
{
    using President.Grid;
    using President.Networking;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    [PresidentAction(ActionType.Hunt_tap)]
    [NotNeedSenderObject]
    [Version(3)]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    public class HuntTapAction : PresidentAction
    {
        [SerializableField("userHuntId")]
        XorInt m_id;
        [SerializableField("toUserId")]
        Users.Ref m_owner;

        [SerializableField("hash"), Optional, OverwriteField]
        CollectionManager<BuildingModel>.Ref m_building;

        [SerializableField("count"), OverwriteField]
        XorInt m_count;

        [SerializableField("rewards"), Optional, OverwriteField, DontSerialize]
        List<Reward> m_rewards;

        /// <summary>
        /// Stays -1 on instances made by the parameterless constructor, which tells ExecuteImpl to
        /// use the serialized count instead.
        /// </summary>
        int m_myTapCount = -1;

        public HuntTapAction()
        {

        }

        public HuntTapAction(HuntingModel hunt, UserModel user, BuildingModel building, int count)
        {
            this.m_id = hunt.id;
            this.m_owner = (Users.Ref)user;
            if (building != null)
            {
                this.m_building = building.Reference();
            }
            else
            {
                // When there is no next building, the reference is built from an empty hash, so
                // the field is never null.
                this.m_building = new CollectionManager<BuildingModel>.Ref(string.Empty);
            }
            m_count = count;
            m_myTapCount = count;
        }

        /// <summary>
        /// ネコタップ(catch)する場合はnon-nullで返す
        /// </summary>
        public HuntingModel GetHuntingModel()
        {
            // Returns the session's hunt only when its id matches this action's hunt id; otherwise
            // the tap is applied with a null hunt.
            if (currentSession.hunt != null && currentSession.hunt.id == m_id)
                return currentSession.hunt;
            return null;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            // Example: built locally with count 3, tap is 3; an instance built by the
            // parameterless constructor uses m_count.
            int tap = m_myTapCount >= 0 ? m_myTapCount : m_count;
            var building = m_building.GetValue(currentSession.buildings);
            var hunt = GetHuntingModel();
            BuildingModel huntingbuilding = null;
            if (hunt != null)
            {
                // The hunt's building is captured before TapHunt runs, and the effects below use
                // that captured building.
                hunt.SetCompleteRewards(m_rewards);
                huntingbuilding = hunt.building;
            }

            currentSession.TapHunt(hunt, tap, context, building, m_count);
            if (hunt != null)
            {
                // 発生した場合
                if ((IsManageable(context) || currentSession.isMyCity) && tap > 0 && tap <= hunt.rewards.Count())
                {
                    // In the player's own city the reward goes to the session user; otherwise it
                    // goes to the acting context.
                    var user = currentSession.isMyCity ? currentSession.user : context;

                    // Taps are 1-based: tap 2 takes rewards[1]. A tap of 0, or one beyond the
                    // reward count, skips the reward entirely.
                    var reward = hunt.rewards[tap - 1];
                    if (huntingbuilding != null)
                    {
                        var node = SingletonBehaviour<GridFacade>.Instance.Retrieve(huntingbuilding);
                        reward.RequestStar(node.transform, UnityEngine.Vector3.zero);

                        if (reward is BattlePointReward)
                        {
                            CollectCoinEffect.I.ShotBattlePoint(node.transform.position, reward.GetAmount(user), true);
                        }
                        else if (reward is CoinReward)
                        {
                            CollectCoinEffect.I.ShotCoin(node.transform.position, reward.GetAmount(user), true);
                        }
                        else if (reward is ItemReward)
                        {
                            var item = (ItemReward)reward;
                            var itemm = new ItemModel(item.item.Reference, item.GetAmount(user));
                            CollectCoinEffect.I.ShotItem(node.transform.position, itemm);
                        }
                        // When the count has reached the hunt's maximum, an extra catch-bonus
                        // effect is shown 40 units above the building.
                        if (m_count >= hunt.maxCount)
                        {
                            CollectCoinEffect.I.ShotCatchBonus(node.transform.position + new Vector3(0f, 40f, 0f));
                        }
                    }
                    // The reward is applied even when there is no hunting building to show effects
                    // on.
                    reward.Apply(user);
                }
            }
            return true;
        }
    }

    static class HuntTapActionExtensions
    {
        public static HuntTapAction HuntTap(this IHasUserExecutor user, BuildingModel building, HuntingModel hunt, UserModel owner)
        {
            BuildingModel movable = null;
            // Example: currentCount 3 and maxCount 5 give 4 < 5, so a movable building is picked.
            // At currentCount 4 the tap reaches the maximum and no next building is sent.
            if (hunt.currentCount + 1 < hunt.maxCount)
                movable = hunt.GetMovableBuilding(building);
            return user.Execute(new HuntTapAction(hunt, owner, movable, hunt.currentCount + 1));
        }
    }
}
