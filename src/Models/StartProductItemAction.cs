/*
 * Starts production of a chosen item on a building. The base action pays the item's own price; the
 * gold subclass pays a price supplied by the caller. PrepareImpl builds the product model from its
 * definition when needed and charges the price for a manageable context. ExecuteImpl starts the
 * product inside a Modify scope for the owning user, then refreshes the UI view model and marks
 * the user dirty. The subclass replaces only the price.
 */
using UnityEngine;

namespace President.Models
{
    [PresidentAction(ActionType.Product_create)]
    [MultiPlayAction(true)]
    public class StartProductItemAction : BuildingAction
    {
        [SerializableField("buildingProductItemId")]
        protected Defs.BuildingProductItemDef.Ref m_Item;

        /// <summary>
        /// Not serialized. It is built in PrepareImpl, and the base price getter dereferences it,
        /// so the price must not be read before PrepareImpl.
        /// </summary>
        ProductItemModel product = null;

        public StartProductItemAction()
        {
        }

        public StartProductItemAction(BuildingModel building, Defs.BuildingProductItemDef itemId) : base(building)
        {
            // Only the definition's id is kept, wrapped in a new reference.
            this.m_Item = new Defs.BuildingProductItemDef.Ref(itemId.id);
        }

        protected virtual PriceModel price
        {
            // The charge is the price of the first item in the product model.
            get { return product.GetItem(0).price; }
        }

        public override bool PrepareImpl(UserModel context)
        {
            if (product == null)
            {
                product = new ProductItemModel(m_Item.Value); // 生成済みされてない可能性があるので強制生成
            }
            if (this.IsManageable(context))
            {
                context.Pay(price);
            }
            return base.PrepareImpl(context);
        }

        protected override bool DontManipulateVersionInTeam()
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);

            if (this.self.id == user.id)
            {
                // StartProduct runs inside the using scope returned by Modify, so the scope is
                // disposed even if StartProduct throws.
                using (user.buildings.Modify(building, true, BuildingModel.EventType.NONE))
                {
                    building.StartProduct(user, m_Item);
                }
            }
            // The UI refresh and the dirty mark run for every executing user, not only the owner.
            GameUI.Instance.viewModel.SetDirty();
            user.SetDirty(false, false);
            return true;
        }
    }


    [DontBuffer]
    [PresidentAction(ActionType.Product_createWithGold)]
    [MultiPlayAction(true)]
    public class StartProductItemWithGoldAction : StartProductItemAction
    {
        [SerializableField("gold", "アイテムの代わりに消費するゴールド")]
        protected int m_gold;

        /// <summary>
        /// Unlike m_gold it has no SerializableField attribute, so it is set only by the
        /// constructor that takes a price.
        /// </summary>
        PriceModel m_price;


        public StartProductItemWithGoldAction()
        {
        }

        public StartProductItemWithGoldAction(PriceModel price, BuildingModel building, Defs.BuildingProductItemDef itemId) : base(building, itemId)
        {
            this.m_price = price;
            this.m_gold = (int)price.gold;
        }

        protected int gold
        {
            get { return m_gold; }
        }

        /// <summary>
        /// With this override, PrepareImpl charges the caller's price instead of the item price;
        /// the product model is still built first.
        /// </summary>
        protected override PriceModel price
        {
            get { return this.m_price; }
        }
    }

    static class StartProductItemActionExtensions
    {
        public static StartProductItemAction ProduceStart(this IHasUserExecutor user, BuildingModel model, Defs.BuildingProductItemDef productItem)
        {
            var action = new StartProductItemAction(model, productItem);
            return UserActionExecutions.Execute(user, action);
        }

        public static StartProductItemWithGoldAction ProduceStartWithGold(this IHasUserExecutor user, PriceModel price, BuildingModel model, Defs.BuildingProductItemDef productItem)
        {
            var action = new StartProductItemWithGoldAction(price, model, productItem);
            return UserActionExecutions.Execute(user, action);
        }
    }
}
