/*
 * Two actions shorten a building development, one paid in gold and one in tickets, and each has an
 * extension method that builds it and passes it to UserActionExecutions.Execute. Each constructor
 * copies the development id and building hash into serialized fields and keeps the live
 * DevelopBuildingModel for ExecuteImpl. The gold action prices the boost from the remaining time
 * and then calls DevelopBoost with the current time minus developmentTime. The ticket action moves
 * the start time back by every ticket's value, charges the tickets, and boosts to that earlier
 * start. Both mark the user dirty and set the session flags that the list-driven boost flow reads.
 */
using System;
using System.Collections.Generic;


namespace President.Models
{
    /// <summary>
    /// ビルの開発をゴールドで加速するアクション
    /// </summary>
    [PresidentAction(ActionType.DevelopBuilding_completeWithGold)]
    public class DevelopBuildingBoostWithGoldAction : BuildingAction
    {
        /// <summary>
        /// Live model that ExecuteImpl works on; it has no SerializableField, so it is not part of
        /// the serialized action, and only developId identifies the development.
        /// </summary>
        protected DevelopBuildingModel m_model;
        [SerializableField("developId")]
        protected XorLong m_developId;
        /// <summary>
        /// Gold price taken once at construction from TimeBoostGold on the model's remainingTime,
        /// so it reflects the remaining time at that moment.
        /// </summary>
        [SerializableField("gold")]
        protected XorInt m_gold;
        [SerializableField("hash")]
        protected string m_hash;

        public DevelopBuildingBoostWithGoldAction()
        {
        }

        public DevelopBuildingBoostWithGoldAction(DevelopBuildingModel model, BuildingModel building)
            : base(building)
        {
            m_developId = model.developId;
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

            // Completion is flagged only when the boost was started from the list; unlike the
            // ticket action, isFinished is not checked first.
            if (Session.current.isDevelopBuildongsBoostFromList)
            {
                Session.current.isDevelopBuildongsComplete = true;
            }

            return true;
        }
    }

    /// <summary>
    /// ビルの開発をチケットで加速するアクション
    /// </summary>
    [PresidentAction(ActionType.DevelopBuilding_completeWithTicket)]
    public class DevelopBuildingBoostWithTicketAction : BuildingAction
    {
        protected DevelopBuildingModel m_model;
        [SerializableField("developId")]
        protected XorLong m_developId;
        /// <summary>
        /// Start time with every ticket applied, computed in the constructor so the serialized
        /// action carries the exact value passed to DevelopBoost.
        /// </summary>
        [SerializableField("fastedStartedAt")]
        protected DateTime fastedStartedAt;   // チケット使用後の開始時間

        [SerializableField("hash")]
        protected string m_hash;
        [SerializableField("items", "使用したチケット")]
        protected List<ItemModel> m_items = new List<ItemModel>();

        public DevelopBuildingBoostWithTicketAction()
        {
        }

        public DevelopBuildingBoostWithTicketAction(DevelopBuildingModel model, BuildingModel building, List<ItemModel> items)
            : base(building)
        {
            m_developId = model.developId;
            m_items = items;
            // チケット使用後の開始時間を算出
            fastedStartedAt = model.developmentAt;

            // Each ticket's value is subtracted from developmentAt: a start of 10:00 with tickets
            // worth 30 minutes and 1 hour gives 8:30. With an empty list the start stays at
            // developmentAt. Every item must be a TicketItemDef, or the as-cast gives null and
            // reading value throws.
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
            // The price holds only the ticket items, with the three other amounts at zero, and it
            // is paid before the boost is applied.
            user.Pay(price);

            m_model.DevelopBoost(fastedStartedAt);

            // ビルに依存する情報をすべてセット
            user.SetDirty(false);

            // When the shifted start has not finished the development, the partial-boost flag is
            // set. When it has finished, the completion flag is set only for a list-driven boost.
            if (m_model.isFinished)
            {
                if (Session.current.isDevelopBuildongsBoostFromList)
                {
                    Session.current.isDevelopBuildongsComplete = true;
                }
            }
            else
            {
                Session.current.isDevelopBuildongsBoost = true;
            }

            return true;
        }
    }

    /// <summary>
    /// Each entry point builds its action from the given models and returns the result of
    /// UserActionExecutions.Execute.
    /// </summary>
    static class DevelopBuildingBoostWithGoldActionExtensions {

        public static DevelopBuildingBoostWithGoldAction DevelopBuildingBoostWithGold(this IHasUserExecutor user, DevelopBuildingModel model, BuildingModel building)
        {
            var action = new DevelopBuildingBoostWithGoldAction(model, building);
            return UserActionExecutions.Execute(user, action);
        }

        public static DevelopBuildingBoostWithTicketAction DevelopBuildingBoostWithTicket(this IHasUserExecutor user, DevelopBuildingModel model, BuildingModel building, List<ItemModel> items)
        {
            var action = new DevelopBuildingBoostWithTicketAction(model, building, items);
            return UserActionExecutions.Execute(user, action);
        }

    }

}
