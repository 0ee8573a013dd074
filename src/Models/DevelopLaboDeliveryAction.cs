/*
 * Delivers machines to a labo development. The constructor stores the price, laboId, building hash
 * and live model. PrepareImpl pays the price in advance, and ExecuteImpl passes the same price to
 * the model's Delivery and calls SetDirty(false). The action derives from PresidentAction, so no
 * building is passed to a base constructor.
 */
namespace President.Models
{
    /// <summary>
    /// 極東エリアの機械配送
    /// </summary>
    [PresidentAction(ActionType.DevelopLabo_delivery)]
    public class DevelopLaboDeliveryAction : PresidentAction
    {
        protected BuildingLaboModel m_model;
        /// <summary>
        /// Serialized as "delivery"; used both as the user's payment and as the delivered amount.
        /// </summary>
        [SerializableField("delivery")]
        protected PriceModel m_price;
        [SerializableField("laboId")]
        protected XorLong m_laboId;
        [SerializableField("hash")]
        protected string m_hash;

        public DevelopLaboDeliveryAction()
        {
        }

        public DevelopLaboDeliveryAction(PriceModel price, BuildingLaboModel model, BuildingModel building)
        {
            m_price = price;
            m_laboId = model.laboId;
            m_model = model;
            m_hash = building.hash;
        }

		// アクション前準備
		// @param user 実際に動かさない場合はnullが来る
		public override bool PrepareImpl(UserModel user)
		{
            // 前払い
            user.Pay(m_price);
			return true;
		}

		// アクション実行
		// @param user 実際に動かさない場合はnullが来る
		public override bool ExecuteImpl(UserModel user)
        {
            // 機械の配送処理
            m_model.Delivery(m_price);

            // ビルに依存する情報をすべてセット
            user.SetDirty(false);

            return true;
        }
    }

    static class DevelopLaboDeliveryActionExtensions {

        public static DevelopLaboDeliveryAction LaboDelivery(this IHasUserExecutor user, BuildingLaboModel model, PriceModel price, BuildingModel building) {
            // The extension's argument order is model then price; the constructor expects price
            // first.
            var action = new DevelopLaboDeliveryAction(price, model, building);
            return UserActionExecutions.Execute(user, action);
        }

    }

}
