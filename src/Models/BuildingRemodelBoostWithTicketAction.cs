/*
 * Boosts a remodel's development by spending ticket items instead of gold. The constructor works
 * out the boosted start time, and ExecuteImpl pays with the items, applies that stored start to
 * the session's remodel, and emits REMODEL_BOOST on the building.
 */
using System.Collections.Generic;
using President.Models.Defs;
namespace President.Models
{
    /// <summary>
    /// 建物の改装開発加速用のActionクラス
    /// </summary>
    [PresidentAction(ActionType.BuildingRemodel_fasterDevelopCompleteWithTicket)]
    public class BuildingRemodelBoostWithTicketAction : BuildingAction
    {
        [SerializableField("remodelId")]
        protected Def<BuildingRemodelDef>.Ref m_remodelId;

        /// <summary>
        /// アイテム
        /// </summary>
        [SerializableField("items", "使用したチケット")]
        protected List<ItemModel> m_items = new List<ItemModel>();

        /// <summary>
        /// 加速後、開始時刻（チケットを減算した時刻）
        /// </summary>
        [SerializableField("fastedStartedAt")]
        protected System.DateTime fastedStartedAt;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuildingRemodelBoostWithTicketAction() { }
        public BuildingRemodelBoostWithTicketAction(BuildingRemodelModel model, BuildingModel building, List<ItemModel> items)
            : base(building)
        {
            m_remodelId = model.remodel.Reference;
            m_items = items;

            // The boosted start begins at the current developmentAt and is moved earlier by each
            // ticket.
            fastedStartedAt = model.developmentAt;
            foreach (var i in m_items)
            {
                // Each ticket shifts the start back by its value, so two 30-minute tickets on a
                // 10:00 start give 09:00. Every item must be a TicketItemDef, because the as-cast
                // yields null for any other item.
                fastedStartedAt = fastedStartedAt - (i.item as TicketItemDef).value;
            }
        }


        protected override bool DontManipulateVersion()
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var model = currentSession.remodels.Get(m_remodelId.Value);
            var building = GetValue(user.buildings);
            // Only the recorded items are charged; the coin, gold and point amounts are zero.
            var price = new PriceModel(coin: 0, gold: 0, point: 0, items: m_items);
            user.Pay(price);
            // The start time computed at construction is used, not one recomputed from the current
            // time.
            model.DevelopBoost(fastedStartedAt);
            building.Emit(BuildingModel.EventType.REMODEL_BOOST, model);
            user.SetDirty(false, false);
            return true;
        }
    }
}
