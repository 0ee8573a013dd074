/*
 * Refreshes a shipping request at once for gold. Only the gold part of the given price is kept, as
 * an int. PrepareImpl rebuilds a price holding only that gold and charges it for a manageable
 * context before the base preparation. ExecuteImpl changes nothing locally. ShipUpdateNow returns
 * the action it built rather than the result of Execute.
 */
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// 出荷依頼を即時更新する
    /// </summary>
    [PresidentAction(ActionType.Building_updateShippingWithGold)]
    public class UpdateShippingNowAction : BuildingAction
    {
        [SerializableField("shippingHash")]
        protected CollectionManager<ShippingModel>.Ref m_shipping;

        [SerializableField("gold")]
        protected int m_gold;

        public UpdateShippingNowAction()
        {
        }

        public UpdateShippingNowAction(BuildingModel building, ShippingModel shipping, PriceModel price)
        : base(building)
        {
            m_shipping = new CollectionManager<ShippingModel>.Ref(shipping);
            // The cast to int truncates, so only the whole-number part of the gold is kept and
            // later charged.
            m_gold = (int)price.gold;
        }

        protected PriceModel price
        {
            // Rebuilt from m_gold on every read, so the charge depends only on the stored gold
            // value; the other price parts are zero.
            get { return new PriceModel(0, m_gold, 0); }
        }

        public override bool PrepareImpl(UserModel context)
        {
            // A context that is not manageable pays nothing here but still runs the base
            // preparation.
            if (this.IsManageable(context))
            {
                context.Pay(price);
            }
            return base.PrepareImpl(context);
        }

        public override bool ExecuteImpl(UserModel user)
        {
            return true;
        }
    }

    static class UpdateShippingNowActionExtensions
    {
        public static UpdateShippingNowAction ShipUpdateNow(this IHasUserExecutor user, BuildingModel model, ShippingModel shipping, PriceModel price, Features features = null)
        {
            UpdateShippingNowAction act = new UpdateShippingNowAction(model, shipping, price);
            UserActionExecutions.Execute(user, act);
            return act;
        }
    }
}
