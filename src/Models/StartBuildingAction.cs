/*
 * Places a new building from a store entry at a grid position. The constructor records the store
 * reference, position, rotation, the items from the given price, and whether the purchase is free.
 * PrepareImpl checks and charges the spending price when the user manages the building and the
 * purchase is not free. ExecuteImpl creates the model with the action's hash and adds it,
 * finishing it at once if its def completes automatically. Visualize shows a temporary building
 * between prepare and execute. StartBuildingWithGoldAction only adds a gold amount to the spending
 * price, and the extensions choose between the two by the price's gold and also check purchase
 * limits.
 */
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// <c>PresidentAction</c>
    /// 支社建設
    /// </summary>
    [DontBuffer]
    [PresidentAction(ActionType.Building_create)]
    [MultiPlayAction(true)]
    public class StartBuildingAction : ModelGeneratingAction<BuildingModel>
    {
        [SerializableField("storeBuildingId")]
        protected Def<StoreBuildingDef>.Ref m_store;

        [SerializableField("x")]
        protected int x;

        [SerializableField("y")]
        protected int y;

        [SerializableField("rotation")]
        protected bool rotate;

        /// <summary>
        /// 支払いを行わずに建てるなら
        /// </summary>
        protected bool m_freeBuy;

        /// <summary>
        /// 実際に購入に使用したアイテム
        /// </summary>
        [SerializableField("items", "実際に購入に使用したアイテム")]
        protected List<ItemModel> m_items = new List<ItemModel>();

        public StartBuildingAction() { }
        public StartBuildingAction(PriceModel price, StoreBuildingDef store, int x, int y, bool rotate, bool freeBuy)
        {
            // ToList copies the items into a new list, so later changes to the price's collection
            // do not reach the action.
            m_items = price.items.ToList();

            m_store = store.Reference;
            this.x = x;
            this.y = y;
            this.rotate = rotate;
            m_freeBuy = freeBuy;
        }

        StoreBuildingDef store
        {
            get { return m_store.Value; }
        }

        BuildingDef building
        {
            get { return store.building; }
        }
        /// <summary>
        /// The base class spends no gold; the gold subclass overrides this with its stored amount.
        /// </summary>
        protected virtual int gold { get { return 0; } }

        public BuildingModel model { get; private set; }

        public PriceModel GetSpendingPrice(UserModel user)
        {
            PriceModel price = store.GetPrice(user);
            // Coin and point come from the store's current price for the user, while gold and
            // items come from the action. For example, a 100-coin store price with gold 20 in the
            // subclass gives 100 coin and 20 gold plus the recorded items.
            return new PriceModel(price.coin, gold, price.point, m_items);
        }

        public void ChangeCompleteTime(float multiplier)
        {
        }

        public override bool PrepareImpl(UserModel user)
        {
            // Free purchases and users who do not manage the building skip both the check and the
            // payment.
            if (IsManageable(user) && !m_freeBuy)
            {
                if (!user.IsPayable(GetSpendingPrice(user)))
                {
                    return false;
                }

                // Payment happens only after IsPayable succeeds; otherwise the action fails before
                // any model is created.
                user.Pay(GetSpendingPrice(user));
            }

            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            // The new building takes the action's hash, which lets later actions find it by that
            // hash.
            model = new BuildingModel(store.building.defaultParam, x, y, rotate, hash, user, version: 0);

            if (IsManageable(user))
            {
                model.speed = 1.0f;
            }
            user.buildings.Add(model);

            // For buildings that complete automatically, a FinishBuildingAction runs inline on the
            // new model. It shares self and calls ExecuteImpl, FinishImpl and RestoreVersion
            // directly instead of going through the executor.
            if (store.building.GetTemporary().CanCompleteAutomatically())
            {
                FinishBuildingAction acion = new FinishBuildingAction(model);
                acion.self = self;
                acion.ExecuteImpl(user);
                acion.FinishImpl(user);
                acion.RestoreVersion();
            }
            currentSession.SetDirty();
            return true;
        }

        public override IEnumerable<Event> Visualize(UserModel user)
        {
            // A virtual building is held from the start of visualization until the execute phase
            // completes, and is then released.
            Building b = SingletonBehaviour<GridFacade>.Instance.virtualBuildings.AcquireForVisualization(user, store.building, new UnityEngine.Vector2(x, y), rotate, store.building.GetTemporary().CanCompleteAutomatically());
            yield return Event.WaitForCompletePrepare;
            yield return Event.WaitForCompleteExecute;
            SingletonBehaviour<GridFacade>.Instance.virtualBuildings.Release(b);
        }
    }

    /// <summary>
    /// ゴールドで建物を作る
    /// </summary>
    [DontBuffer]
    [PresidentAction(ActionType.Building_createWithGold)]
    [MultiPlayAction(true)]
    public class StartBuildingWithGoldAction : StartBuildingAction
    {
        [SerializableField("gold", "アイテムの代わりに消費するゴールド")]
        protected int m_gold;

        public StartBuildingWithGoldAction() { }
        /// <summary>
        /// The price's gold is truncated to int.
        /// </summary>
        public StartBuildingWithGoldAction(PriceModel price, StoreBuildingDef store, int x, int y, bool rotate, bool freeBuy) : base(price, store, x, y, rotate, freeBuy) { m_gold = (int)price.gold; }
        protected override int gold { get { return m_gold; } }
    }
    static class StartBuildingActionExtensions
    {
        /// <summary>
        /// 支社建設アクションを生成する
        /// (ユーザアクション)
        /// </summary>
        public static PresidentAction Build(this UserModel user, PriceModel price, StoreBuildingDef store, int x, int y, bool rotate, bool freeBuy = false)
        {
            // Any price with gold above zero builds the gold subclass; zero or negative gold
            // builds the plain action.
            var action = price.gold <= 0
                ? (PresidentAction)new StartBuildingAction(price, store, x, y, rotate, freeBuy)
                : new StartBuildingWithGoldAction(price, store, x, y, rotate, freeBuy); ;
            return user.Execute(action);
        }

        /// <summary>
        /// ストックから支社を建設するAction
        /// </summary>
        public static PresidentAction BuildFromStock(this UserModel user, PriceModel price, BuildingDef building, int level, int x, int y, bool rotate)
        {
            return user.Execute(new StartBuildingFromStock(price, building, level, x, y, rotate));
        }


        /// <summary>
        /// Only buildings with a purchase limit are checked; any other building is always buyable.
        /// </summary>
        public static CheckBuyableResult IsBuyable(this UserModel user,IBuildingStoreItem store)
        {
            // 購買制限があるなら
            if(user.HasBuyableLimit(store.building, Session.current))
            {
                // 制限以内か検査
                int num = user.GetBuyableNum(store.building, Session.current);
                // A remaining count of zero or less fails; for example, a limit of 3 with 3 bought
                // gives 0 and FailedByLimit.
                if(num <= 0)
                {
                    return CheckBuyableResult.FailedByLimit;
                }
            }

            return CheckBuyableResult.Succeeded;
        }
    }
}
