/*
 * Models one rank-up requirement tab: an item, how many are required, how many the user holds, and
 * the price of the shortfall. Pressing the tab raises OnUsedItem if the user holds any of the
 * item, otherwise OnBuyItem, and then marks the view dirty. The callbacks start as empty lambdas,
 * so handlers are simply added to them.
 */
using UnityEngine;
using President.Models;
using System.Linq;

namespace President.ViewModels
{
    public class RankUpTabViewModel : ViewModel
    {
        public Command OnItem = () => { };
        public Command OnFriend = () => { };

        public System.Action<ItemModel> OnUsedItem = (x) => { };
        public System.Action<ItemModel> OnBuyItem = (x) => { };

        private ItemModel m_itemModel;
        private UserModel m_user;

        public RankUpTabViewModel(ItemModel itemModel,BuildingModel buildingModel, UserModel user, bool unlock)
        {
            m_itemModel = itemModel;
            m_user = user;
            unlocked = unlock;

            // The friend command keeps its empty default and gains this handler.
            OnFriend += OnApplyFriend;
        }

        public SpriteRepresentation itemIcon
        {
            get { return m_itemModel.item.icon; }
        }

        public string itemName
        {
            get { return m_itemModel.item.name; }
        }

        public bool enoughItem
        {
            get { return m_user.IsPayable(m_itemModel); }
        }

        public bool haveItem
        {
            // Returns false when the user's item collection is null.
            get { return m_user.items != null ? (m_user.items.GetCount(m_itemModel.item) > 0) : false; }
        }

        public bool completed
        {
            // True once the held count reaches the requirement, since currentCount is capped at
            // maxCount.
            get { return currentCount >= maxCount; }
        }

        public bool unlocked { get; private set; }

        public int currentCount
        {
            // Capped at the requirement. For example, needing 3 and holding 5 gives 3, while
            // userHaveCount still gives 5.
            get { return Mathf.Min(maxCount, m_user.items.GetCount(m_itemModel.item)); }
        }

        public int maxCount
        {
            get { return m_itemModel.count; }
        }

        public int userHaveCount
        {
            get { return m_user.items.GetCount(m_itemModel.item); }
        }

        public PriceModel price
        {
            get
            {
                // Charges only for the missing items. For example, needing 3 and holding 1 gives
                // the unit price times 2, and a completed tab gives times 0.
                var count = maxCount - currentCount;
                return m_itemModel.item.price.Mul(count);
            }
        }

        private void OnUsed()
        {
            // Branches on holding at least one item, not on enoughItem, so holding 1 of 3 still
            // takes the use path.
            if (haveItem)
            {
                OnUsedItem.SafeInvoke(m_itemModel);
            }
            else
            {
                OnBuyItem.SafeInvoke(m_itemModel);
            }

            SetDirty();
        }

        private void OnApplyFriend()
        {
            logger.Error("TODO フレンド依頼");
            SetDirty();
        }
    }
}
