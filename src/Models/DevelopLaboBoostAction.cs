/*
 * Gold and ticket boosts for a labo development, built like the building boosts but keyed by
 * laboId and working on a BuildingLaboModel. The gold action records a gold price from
 * TimeBoostGold on the remaining time and calls DevelopBoost with the current time minus
 * developmentTime. The ticket action moves developmentAt back by every ticket's value, charges the
 * tickets with a PriceModel that holds only items, and boosts to the shifted start. Neither action
 * sets any Session flag, and both only mark the user dirty with SetDirty(false).
 */
using System;
using System.Collections.Generic;


namespace President.Models
{
    /// <summary>
    /// 極東エリアの開発をゴールドで加速するアクション
    /// </summary>
    [PresidentAction(ActionType.DevelopLabo_completeWithGold)]
    public class DevelopLaboBoostWithGoldAction : BuildingAction
    {
        /// <summary>
        /// Live labo model used by ExecuteImpl; it is not serialized, and laboId identifies it.
        /// </summary>
        protected BuildingLaboModel m_model;
        [SerializableField("laboId")]
        protected XorLong m_laboId;
        /// <summary>
        /// Gold price fixed at construction from the remaining time then, not recomputed in
        /// ExecuteImpl.
        /// </summary>
        [SerializableField("gold")]
        protected XorInt m_gold;
        [SerializableField("hash")]
        protected string m_hash;

        public DevelopLaboBoostWithGoldAction()
        {
        }

        public DevelopLaboBoostWithGoldAction(BuildingLaboModel model, BuildingModel building)
            : base(building)
        {
            m_laboId = model.laboId;
            m_gold = PriceModel.TimeBoostGold(model.remainingTime).gold;
            m_model = model;
            m_hash = building.hash;
        }

        protected override bool DontManipulateVersion()
        {
            return true;
        }

        // アクション実行
        // @param user 実際に動かさない場合はnullが来る
        public override bool ExecuteImpl(UserModel user)
        {
            // ビルの加速処理
            m_model.DevelopBoost(TimeProvider.time - m_model.developmentTime);

            // ビルに依存する情報をすべてセット
            user.SetDirty(false);

            return true;
        }
    }

    /// <summary>
    /// 極東エリアの開発をチケットで加速するアクション
    /// </summary>
    [PresidentAction(ActionType.DevelopLabo_completeWithTicket)]
    public class DevelopLaboBoostWithTicketAction : BuildingAction
    {
        protected BuildingLaboModel m_model;
        [SerializableField("laboId")]
        protected XorLong m_laboId;
        /// <summary>
        /// Start time after all tickets, computed once in the constructor and sent with the action.
        /// </summary>
        [SerializableField("fastedStartedAt")]
        protected DateTime fastedStartedAt;   // チケット使用後の開始時間

        [SerializableField("hash")]
        protected string m_hash;
        [SerializableField("items", "使用したチケット")]
        protected List<ItemModel> m_items = new List<ItemModel>();

        public DevelopLaboBoostWithTicketAction()
        {
        }

        public DevelopLaboBoostWithTicketAction(BuildingLaboModel model, BuildingModel building, List<ItemModel> items)
            : base(building)
        {
            m_laboId = model.laboId;
            m_items = items;
            // チケット使用後の開始時間を算出
            fastedStartedAt = model.developmentAt;

            // For example, developmentAt 12:00 with one ticket worth 2 hours gives 10:00. No
            // tickets leave it unchanged. An item that is not a TicketItemDef makes the as-cast
            // null and throws on value.
            foreach (var e in m_items)
            {
                fastedStartedAt -= (e.item as Defs.TicketItemDef).value;
            }

            m_model = model;
            m_hash = building.hash;
        }

        protected override bool DontManipulateVersion()
        {
            return true;
        }

        // アクション実行
        // @param user 実際に動かさない場合はnullが来る
        public override bool ExecuteImpl(UserModel user)
        {
            // チケットの支払い
            var price = new PriceModel(0, 0, 0, m_items);
            // Tickets are charged before the boost; this labo version sets no completion or boost
            // flags afterward.
            user.Pay(price);

            m_model.DevelopBoost(fastedStartedAt);

            // ビルに依存する情報をすべてセット
            user.SetDirty(false);

            return true;
        }
    }

    /// <summary>
    /// Entry points that construct each labo boost action and return the result of
    /// UserActionExecutions.Execute.
    /// </summary>
    static class DevelopLaboBoostWithGoldActionExtensions {

        public static DevelopLaboBoostWithGoldAction LaboBoostWithGold(this IHasUserExecutor user, BuildingLaboModel model, BuildingModel building)
        {
            var action = new DevelopLaboBoostWithGoldAction(model, building);
            return UserActionExecutions.Execute(user, action);
        }

        public static DevelopLaboBoostWithTicketAction LaboBoostWithTicket(this IHasUserExecutor user, BuildingLaboModel model, BuildingModel building, List<ItemModel> items)
        {
            var action = new DevelopLaboBoostWithTicketAction(model, building, items);
            return UserActionExecutions.Execute(user, action);
        }

    }

}
