/*
 * Records a gold-paid boost of a building remodel's development and applies it to the session's
 * remodel list. The constructor stores the remodel reference and a gold amount that
 * PriceModel.TimeBoostGold gives for the remaining time. ExecuteImpl looks the remodel up again by
 * that id, moves its development start back by the def's developmentTime measured from now, and
 * emits REMODEL_BOOST on the building. The extension class creates and runs both this action and
 * the ticket variant through the user executor.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// 建物の改装開発加速用のActionクラス
    /// </summary>
    [PresidentAction(ActionType.BuildingRemodel_boostDevelopCompleteWithGold)]
    public class BuildingRemodelBoostWithGoldAction : BuildingAction
    {
        [SerializableField("remodelId")]
        protected Def<BuildingRemodelDef>.Ref m_remodelId;

        /// <summary>
        /// ゴールド
        /// </summary>
        [SerializableField("gold")]
        protected XorInt m_gold;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuildingRemodelBoostWithGoldAction() { }
        public BuildingRemodelBoostWithGoldAction(BuildingRemodelModel model, BuildingModel building)
            : base(building)
        {
            m_remodelId = model.remodel.Reference;
            // The gold is fixed when the action is created, from the remaining time at that
            // moment, and is serialized rather than recomputed when the action executes.
            m_gold = PriceModel.TimeBoostGold(model.remainingTime).gold;
        }


        /// <summary>
        /// Returning true tells the base action to leave version handling out for this action.
        /// </summary>
        protected override bool DontManipulateVersion()
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var model = currentSession.remodels.Get(m_remodelId.Value);
            var building = GetValue(user.buildings);
            // Using now minus the full developmentTime as the new start makes development count as
            // fully elapsed. For example, a 2h developmentTime at 15:00 gives a start of 13:00.
            model.DevelopBoost(TimeProvider.time - model.remodel.developmentTime);
            building.Emit(BuildingModel.EventType.REMODEL_BOOST, model);
            user.SetDirty(false, false);
            return true;
        }
    }

    static class BuildingRemodelBoostWithGoldActionExtensions
    {
        /// <summary>
        /// 建物の改装開発加速用のAction生成用拡張
        /// </summary>
        public static BuildingRemodelBoostWithGoldAction RemodelBoostWithGold(this IHasUserExecutor user, BuildingRemodelModel model, BuildingModel building)
        {
            var action = new BuildingRemodelBoostWithGoldAction(model, building);
            return user.Execute(action);
        }

        /// <summary>
        /// 建物の改装開発加速用のAction生成用拡張
        /// </summary>
        public static BuildingRemodelBoostWithTicketAction RemodelBoostWithTicket(this IHasUserExecutor user, BuildingRemodelModel model, BuildingModel building, List<ItemModel> items)
        {
            var action = new BuildingRemodelBoostWithTicketAction(model, building, items);
            return user.Execute(action);
        }

    }
}
