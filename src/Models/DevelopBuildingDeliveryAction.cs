/*
 * Delivers machines to a building development. The constructor stores the delivery price, the
 * development id and the building hash. PrepareImpl charges the user that price in advance, and
 * ExecuteImpl then passes the same price to the model's Delivery and marks the user dirty. The
 * class derives from PresidentAction, not BuildingAction, so no building is passed to a base
 * constructor.
 */
namespace President.Models
{
    /// <summary>
    /// ビルの機械配送
    /// </summary>
    [PresidentAction(ActionType.DevelopBuilding_delivery)]
    public class DevelopBuildingDeliveryAction : PresidentAction
    {
        protected DevelopBuildingModel m_model;
        /// <summary>
        /// Serialized under "delivery"; one value serves as both the payment and the delivered
        /// amount.
        /// </summary>
        [SerializableField("delivery")]
        protected PriceModel m_price;
        [SerializableField("developId")]
        protected XorLong m_developId;
        [SerializableField("hash")]
        protected string m_hash;

        public DevelopBuildingDeliveryAction()
        {
        }

        public DevelopBuildingDeliveryAction(PriceModel price, DevelopBuildingModel model, BuildingModel building)
        {
            m_price = price;
            m_developId = model.developId;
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

    static class DevelopBuildingDeliveryActionExtensions {

        public static DevelopBuildingDeliveryAction DevelopBuildingDelivery(this IHasUserExecutor user, DevelopBuildingModel model, PriceModel price, BuildingModel building) {
            // The extension takes model before price, while the constructor takes price first, so
            // the arguments are reordered here.
            var action = new DevelopBuildingDeliveryAction(price, model, building);
            return UserActionExecutions.Execute(user, action);
        }

    }

}
