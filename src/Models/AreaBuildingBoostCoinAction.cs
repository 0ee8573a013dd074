/*
 * Defines two area skills built on ActiveSkillAction, plus extension methods that build and
 * execute them. At construction each action stores references to completed coin-supplying
 * buildings that lie wholly inside the given rectangle. The boost takes the current user's own
 * buildings; the reset takes buildings of every other user. ExecuteImpl resolves each stored
 * reference against the executing user's building collection. It then either boosts that
 * building's coin or resets it at the action's time. The base class supplies the price, the cool
 * time and the effect.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// 範囲内の商業施設をブーストする
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_boostCoinCommercial, "範囲内の自分の商業施設を時短する")]
    [MultiPlayAction(false)]
    public class AreaBuildingBoostCoinAction : ActiveSkillAction
    {
        /// <summary>
        /// Targets are fixed when the action is built; a building that enters or leaves the area
        /// afterwards is not added or removed.
        /// </summary>
        [SerializableField("buildingHashes")]
        protected List<CollectionManager<BuildingModel>.Ref> m_buildingHashes = new List<CollectionManager<BuildingModel>.Ref>();

        public AreaBuildingBoostCoinAction()
        {
        }

        public AreaBuildingBoostCoinAction(BuildingModel building, RectArea area) : base(building)
        {
            var user = this.currentSession.user;
            // Only the current user's buildings whose whole area is inside the rectangle; a
            // building that only overlaps the edge is left out.
            m_buildingHashes = user.buildings.userBuildings[user]
                .Completed()
                .Where(x => x.completed && x.IsCoinSupplier() && area.IsSuperSetOf(x.GetArea()))
                .Select(x => new CollectionManager<BuildingModel>.Ref(x))
                .ToList();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);
            foreach (var @ref in this.m_buildingHashes)
            {
                var model = @ref.GetValue(user.buildings);
                // The value given to BoostCoin is the action's time minus the building's
                // increaseTime.
                DateTime span = time - model.increaseTime;
                model.BoostCoin(span);
            }

            return true;
        }
    }

    /// <summary>
    /// AreaBuildingBoostCoinActionを発行するための拡張メソッドを定義
    /// </summary>
    static class AreaBuildingBoostCoinActionExtensions
    {
        public static AreaBuildingBoostCoinAction AreaBuildingBoostCoin(this IHasUserExecutor user, BuildingModel building, RectArea area)
        {
            // The action is built from the current session, then handed to
            // UserActionExecutions.Execute, and that call's result is returned.
            return UserActionExecutions.Execute(user, new AreaBuildingBoostCoinAction(building, area));
        }
    }


    /// <summary>
    /// 範囲内の他ユーザーの商業施設のコイン量をリセットする
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_resetCollectCoinCommercial, "範囲内の自分の商業施設をコイン量をリセットする")]
    [MultiPlayAction(false)]
    public class AreaBuildingResetCoinAction : ActiveSkillAction
    {
        [SerializableField("buildingHashes")]
        protected List<CollectionManager<BuildingModel>.Ref> m_buildingHashes = new List<CollectionManager<BuildingModel>.Ref>();

        public AreaBuildingResetCoinAction()
        {
        }

        public AreaBuildingResetCoinAction(BuildingModel building, RectArea area)
            : base(building)
        {
            var user = this.currentSession.user;
            // The owner filter runs first, so buildings of any number of other users can be
            // selected, while the caller's own are excluded.
            m_buildingHashes = user.buildings.Where(x => !x.user.IsSameUser(user))
                                  .Completed()
                                  .Where(x => x.completed && x.IsCoinSupplier() && area.IsSuperSetOf(x.GetArea()))
                                  .Select(x => new CollectionManager<BuildingModel>.Ref(x))
                                  .ToList();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);
            foreach (var @ref in this.m_buildingHashes)
            {
                var model = @ref.GetValue(user.buildings);
                // Each target's coin is reset using the action's time, not the time the action was
                // built.
                model.ResetCoin(time);
            }

            return true;
        }
    }

    /// <summary>
    /// AreaBuildingResetCoinActionを発行するための拡張メソッドを定義
    /// </summary>
    static class AreaBuildingResetCoinActionActionExtensions
    {
        public static AreaBuildingResetCoinAction AreaBuildingResetCoin(this IHasUserExecutor user, BuildingModel building, RectArea area)
        {
            return UserActionExecutions.Execute(user, new AreaBuildingResetCoinAction(building, area));
        }
    }
}
