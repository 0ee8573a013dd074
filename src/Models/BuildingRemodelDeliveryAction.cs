/*
 * Delivers a remodel design, charging a price up front. PrepareImpl pays the stored price, then
 * ExecuteImpl passes the same price to the session remodel's Delivery and marks the user dirty.
 * The building is kept only as a hash, not as a BuildingAction target.
 */
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// 建物の改装意匠配送のActionクラス
    /// </summary>
    [PresidentAction(ActionType.BuildingRemodel_delivery)]
    public class BuildingRemodelDeliveryAction : PresidentAction
    {
        [SerializableField("price")]
        protected PriceModel m_price;

        [SerializableField("remodelId")]
        protected Def<BuildingRemodelDef>.Ref m_remodelId;

        /// <summary>
        /// 配送対象の建物
        /// </summary>
        [SerializableField("hash")]
        protected string m_hash;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuildingRemodelDeliveryAction() { }

        public BuildingRemodelDeliveryAction(PriceModel price, BuildingRemodelModel model, BuildingModel building)
        {
            m_price = price;
            m_remodelId = model.remodel.Reference;
            // Only the hash is stored; ExecuteImpl never looks the building up.
            m_hash = building.hash;
        }

        /// <summary>
        /// Payment happens in the prepare phase, so it is taken before ExecuteImpl changes the
        /// remodel.
        /// </summary>
        public override bool PrepareImpl(UserModel user)
        {
            user.Pay(m_price);
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var model = currentSession.remodels.Get(m_remodelId.Value);
            // The remodel receives the same price that was paid.
            model.Delivery(m_price);
            user.SetDirty(false, false);
            return true;
        }
    }

    static class BuildingRemodelDeliveryActionExtensions
    {
        /// <summary>
        /// 建物の改装意匠配送のAction生成用拡張
        /// </summary>
        public static BuildingRemodelDeliveryAction RemodelDelivery(this IHasUserExecutor user, BuildingRemodelModel model, PriceModel price, BuildingModel building)
        {
            var action = new BuildingRemodelDeliveryAction(price, model, building);
            return user.Execute(action);
        }

    }
}
