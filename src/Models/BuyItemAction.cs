/*
 * Defines a user action that buys an item, plus a shortcut that hands a new instance to the user's
 * executor. When executed, the action charges the stored price and adds the stored item count to
 * the user's items. Both steps happen only if IsManageable accepts the user.
 */
using UnityEngine;

using President.Models;
using President.Models.Apis;

namespace President.Models 
{
    [MultiPlayAction(false)]
    [PresidentActionAttribute(ActionType.User_buyItem, "アイテムを購入")]
    public class BuyItemAction : PresidentAction
    {
        [SerializableField("item", "購入するアイテム")]
        protected ItemModel m_item;

        [SerializableField("price")]
        protected PriceModel m_price;

        public BuyItemAction()
        {
        }

        public BuyItemAction(
            ItemModel item,
            PriceModel price
        )
        {
            m_item = item;
            m_price = price;
        }

        #region overrides
        /// <summary>
        /// Preparation does no checks and reports success.
        /// </summary>
        public override bool PrepareImpl(UserModel context)
        {
            return true;
        }
        public override bool ExecuteImpl(UserModel user)
        {
            // If the check fails, nothing is paid or added, but the method still returns true.
            if (IsManageable(user))
            {
                user.Pay(m_price);
                // The item count is cast to uint before it is added.
                user.items.Add(m_item.item, (uint)m_item.count);
            }

            return true;
        }
        #endregion
    }

    static class BuyItemActionExteions
    {
        public static BuyItemAction BuyItem(this IHasUserExecutor user,
            ItemModel item, PriceModel price)
        {
            return user.Execute<BuyItemAction>(new BuyItemAction(item, price));
        }
    }
}
